using System.Collections.Generic;
using Torrador.Healthcare.Spark.Model;

namespace Torrador.Healthcare.Spark.Web
{
    /// <summary>
    /// One graph of the trend report's full view: a test point of a sample plan with its results.
    /// </summary>
    public class TrendFullViewgraphData
    {
        /// <summary>Gets or sets the sample plan id.</summary>
        public int testPlanId { get; set; }

        /// <summary>Gets or sets the sample plan name.</summary>
        public string samplePlanName { get; set; }

        /// <summary>Gets or sets the results shown.</summary>
        public List<TestResultData> resultData { get; set; }

        /// <summary>Gets or sets the test point.</summary>
        public SamplePlanTestPointModel TestPoints { get; set; }

        /// <summary>Gets or sets the test point name.</summary>
        public string TestPointName { get; set; }

        /// <summary>Gets or sets the test type names.</summary>
        public string TestTypeName { get; set; }
    }
}
