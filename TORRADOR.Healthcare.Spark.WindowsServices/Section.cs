using System.Configuration;

namespace TORRADOR.Healthcare.Spark.WindowsServices
{
    /// <summary>
    /// Defines a section class.
    /// </summary>
    public class Section : ConfigurationElement
    {
        /// <summary>
        /// Gets Name.
        /// </summary>
        [ConfigurationProperty("Name")]
        public string Name
        {
            get
            {
                // Must equal the simple type name of the service interface. It is also the
                // collection key, so it must be unique.
                return (string)this["Name"];
            }
        }

        /// <summary>
        /// Gets binding type.
        /// </summary>
        [ConfigurationProperty("BindingType")]
        public string BindingType
        {
            get
            {
                // Must be "Http" or "Https"; it picks both the binding and the property that holds
                // the URL.
                return (string)this["BindingType"];
            }
        }

        /// <summary>
        /// Gets named pipe.
        /// </summary>
        [ConfigurationProperty("NamedPipe")]
        public string NamedPipe
        {
            get
            {
                // A NamedPipe binding type is never turned into a channel by ServiceHelper.
                return (string)this["NamedPipe"];
            }
        }

        /// <summary>
        /// Gets http url.
        /// </summary>
        [ConfigurationProperty("Http")]
        public string Http
        {
            get
            {
                return (string)this["Http"];
            }
        }

        /// <summary>
        /// Gets https url.
        /// </summary>
        [ConfigurationProperty("Https")]
        public string Https
        {
            get
            {
                return (string)this["Https"];
            }
        }
    }
}
