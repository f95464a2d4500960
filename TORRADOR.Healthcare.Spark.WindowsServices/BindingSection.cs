using System.Configuration;

namespace TORRADOR.Healthcare.Spark.WindowsServices
{
    /// <summary>
    /// Defines binding section class.
    /// </summary>
    public class BindingSection : ConfigurationSection
    {
        /// <summary>
        /// Gets service info.
        /// </summary>
        [ConfigurationProperty("Sections", IsDefaultCollection = false)]
        public SectionCollection ServiceInfo
        {
            get
            {
                // Returns the entries of the "Sections" element; ServiceHelper searches them by
                // interface name.
                return (SectionCollection)this["Sections"];
            }
        }
    }
}
