namespace Torrador.Healthcare.Spark.Business
{
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Holds the readiness requirements of the chosen analyzer, read from its requirements file in
    /// the application folder. One shared instance, filled by AnalyzerFactory.CreateAnalyzer.
    /// </summary>
    public class XmlUtility
    {
        private static XmlUtility instance;

        private XmlUtility()
        {
        }

        /// <summary>
        /// Gets the shared instance.
        /// </summary>
        public static XmlUtility Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new XmlUtility();
                }

                return instance;
            }
        }

        /// <summary>
        /// Gets the requirements last loaded; null before any file is loaded.
        /// </summary>
        public ConfigurationData ConfigurationData { get; private set; }

        /// <summary>
        /// Reads a requirements file (Constants.Xml) from the application folder.
        /// </summary>
        public void LoadConfigurationData(string fileName)
        {
            var serializer = new XmlSerializer(typeof(ConfigurationData));
            using (XmlReader reader = XmlReader.Create(Path.Combine(FileUtility.GetAppPath(), fileName)))
            {
                this.ConfigurationData = (ConfigurationData)serializer.Deserialize(reader);
            }
        }
    }
}
