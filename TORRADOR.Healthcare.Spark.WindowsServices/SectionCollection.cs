using System.Configuration;

namespace TORRADOR.Healthcare.Spark.WindowsServices
{
    /// <summary>
    /// Defines section collection class.
    /// </summary>
    public class SectionCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SectionCollection" /> class.
        /// </summary>
        public SectionCollection()
        {
            // Entries are written as "Section" elements instead of the default "add".
            this.AddElementName = "Section";
        }

        /// <summary>
        /// Create new element.
        /// </summary>
        /// <returns>element.</returns>
        protected override ConfigurationElement CreateNewElement()
        {
            return new Section();
        }

        /// <summary>
        /// Get element key.
        /// </summary>
        /// <param name="element">Element.</param>
        /// <returns>element key.</returns>
        protected override object GetElementKey(ConfigurationElement element)
        {
            // Entries are keyed by Name, so a second entry with the same Name is rejected when the
            // configuration is loaded.
            return ((Section)element).Name;
        }
    }
}
