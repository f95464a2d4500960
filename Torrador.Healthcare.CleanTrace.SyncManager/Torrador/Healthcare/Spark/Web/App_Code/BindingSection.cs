using System;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Security;
using System.ServiceModel.Web;

namespace Torrador.Healthcare.Spark.Web.App_Code
{
    /// <summary>
    /// Configuration class used for reading service end point information from config file
    /// </summary>
    public class BindingSection : ConfigurationSection
    {
        /// <summary>
        /// Retrieves the services information
        /// </summary>
        /// <returns></returns>
        [ConfigurationProperty("Sections", IsDefaultCollection = false)]
        public SectionCollection ServiceInfo
        {
            // Returns null rather than throwing when the Sections element is missing or of another
            // type.
            get
            {
                SectionCollection sectionCollection = null;
                if (this["Sections"] != null)
                {
                    sectionCollection = this["Sections"] as SectionCollection;
                }
                return sectionCollection;
            }
        }
    }

    /// <summary>
    /// Configuration element to represents a service end point
    /// </summary>
    public class Section : ConfigurationElement
    {
        /// <summary>
        /// Gets the name of the service.
        /// </summary>
        /// <value>
        /// The name of the service.
        /// </value>
        [ConfigurationProperty("Name")]
        public string Name
        {
            get { return this["Name"].ToString(); }
        }

        /// <summary>
        /// Gets the type of the binding.
        /// </summary>
        /// <value>
        /// The type of the binding.
        /// </value>
        [ConfigurationProperty("BindingType")]
        public string BindingType
        {
            get { return this["BindingType"].ToString(); }
        }

        /// <summary>
        /// Gets the named pipe end point url.
        /// </summary>
        /// <value>
        /// The named pipe.
        /// </value>
        [ConfigurationProperty("NamedPipe")]
        public string NamedPipe
        {
            get { return this["NamedPipe"].ToString(); }
        }

        /// <summary>
        /// Gets the HTTP end point url.
        /// </summary>
        /// <value>
        /// The HTTP.
        /// </value>
        [ConfigurationProperty("Http")]
        public string Http
        {
            get { return this["Http"].ToString(); }
        }

        /// <summary>
        /// Gets the HTTPS end point url.
        /// </summary>
        /// <value>
        /// The HTTPS.
        /// </value>
        [ConfigurationProperty("Https")]
        public string Https
        {
            get { return this["Https"].ToString(); }
        }
    }

    /// <summary>
    /// Reader configuration element collection
    /// </summary>
    public class SectionCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SectionCollection"/> class.
        /// </summary>
        public SectionCollection()
        {
            // Entries appear in config as <Section .../> elements rather than <add>.
            AddElementName = "Section";
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new Section();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // Name is the key; GetServiceChannel matches it against the contract type's simple
            // name.
            return ((Section)element).Name;
        }
    }

    /// <summary>
    /// Provides a way to choose service end point based on binding.
    /// </summary>
    public class ServiceHelper
    {
        /// <summary>
        /// Gets the service channel.
        /// </summary>
        /// <typeparam name="TClass">The type of the class.</typeparam>
        /// <returns></returns>
        /// <exception cref="System.ServiceModel.FaultException">Service binding not found in configuration.</exception>
        public static TClass GetServiceChannel<TClass>()
            where TClass : class
        {
            // Finds the Section whose Name equals typeof(TClass).Name, without the namespace.
            // BindingType names the Section property that holds the URL, e.g. "Https" reads the
            // Https attribute.
            string bindingType = string.Empty;
            string bindingUrl = string.Empty;
            var section = ConfigurationManager.GetSection("BindingSection") as BindingSection;

            if (section != null)
            {
                foreach (Section serviceSection in section.ServiceInfo)
                {
                    if (serviceSection.Name == typeof(TClass).Name)
                    {
                        bindingType = serviceSection.BindingType;
                        // A BindingType that is not a property of Section makes GetProperty return
                        // null, and this line throws.
                        bindingUrl = serviceSection.GetType().GetProperty(bindingType).GetValue(serviceSection).ToString();
                        break;
                    }
                }
            }
            WebChannelFactory<TClass> factory = null;
            switch (bindingType)
            {
                case "Https":
                    {
                        var httpsbinding = new WebHttpBinding();
                        // Message size and string and array quotas are raised to Int32.MaxValue so
                        // large payloads are not rejected.
                        httpsbinding.MaxReceivedMessageSize = Int32.MaxValue;
                        httpsbinding.MaxBufferPoolSize = Int32.MaxValue;
                        httpsbinding.ReaderQuotas.MaxDepth = 64;
                        httpsbinding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                        httpsbinding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                        httpsbinding.ReaderQuotas.MaxBytesPerRead = 4096;
                        httpsbinding.ReaderQuotas.MaxNameTableCharCount = 16384;
                        httpsbinding.Security.Mode = WebHttpSecurityMode.Transport;
                        factory = new WebChannelFactory<TClass>(httpsbinding, new System.Uri(bindingUrl));
                        // Credentials - UserName
                        factory.Credentials.UserName.UserName = "<username>";
                        factory.Credentials.UserName.Password = "<password>";
                        // Certificate - Server Certificate Validation
                        factory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode
                            = X509CertificateValidationMode.ChainTrust;
                        break;
                    }
                case "Http":
                    {
                        var httpbinding = new WebHttpBinding();
                        // TimeSpan(2, 0, 0, 0) is two days for each of the four timeouts.
                        httpbinding.SendTimeout = new TimeSpan(2, 0, 0, 0);
                        httpbinding.ReceiveTimeout = new TimeSpan(2, 0, 0, 0);
                        httpbinding.CloseTimeout = new TimeSpan(2, 0, 0, 0);
                        httpbinding.OpenTimeout = new TimeSpan(2, 0, 0, 0);
                        httpbinding.MaxReceivedMessageSize = Int32.MaxValue;
                        httpbinding.MaxBufferPoolSize = Int32.MaxValue;
                        httpbinding.ReaderQuotas.MaxDepth = 64;
                        httpbinding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                        httpbinding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                        httpbinding.ReaderQuotas.MaxBytesPerRead = 4096;
                        httpbinding.ReaderQuotas.MaxNameTableCharCount = 16384;
                        httpbinding.Security.Mode = WebHttpSecurityMode.None;
                        factory = new WebChannelFactory<TClass>(httpbinding, new System.Uri(bindingUrl));
                        break;
                    }
            }
            // Reached when no entry matches or BindingType is neither "Http" nor "Https", which
            // includes "NamedPipe".
            if (factory == null)
            {
                throw new FaultException("Service binding not found in configuration.");
            }

            return factory.CreateChannel();
        }
    }
}
