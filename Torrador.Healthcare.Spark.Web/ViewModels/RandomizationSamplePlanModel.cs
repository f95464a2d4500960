using System.Collections.Generic;

namespace Torrador.Healthcare.Spark.Web
{
    /// <summary>
    /// The test points of the sample plan being randomized.
    /// </summary>
    public class RandomizationSamplePlanModel
    {
        /// <summary>Gets or sets the test points.</summary>
        public List<RandomizationTestPointModel> TestPoints { get; set; }
    }
}
