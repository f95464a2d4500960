namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Makes the readiness analyzer of an application and loads that application's requirements.
    /// </summary>
    public class AnalyzerFactory
    {
        /// <summary>
        /// Loads MDS.xml or Spark.xml into XmlUtility and returns the matching analyzer.
        /// </summary>
        public IAnalyzer CreateAnalyzer(AnalyzerType analyzerType)
        {
            if (analyzerType == AnalyzerType.MDS)
            {
                XmlUtility.Instance.LoadConfigurationData(Constants.Xml.XML_MDS_FILE_PATH);
                return new MDSAnalyzer();
            }

            XmlUtility.Instance.LoadConfigurationData(Constants.Xml.XML_SPARK_FILE_PATH);
            return new SparkAnalyzer();
        }
    }
}
