using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// An imported test point with its mappings and sample plan.
    /// </summary>
    public class TestPointWithMapping
    {
        /// <summary>
        /// Starts with no custom parameter mappings; the import adds those the point's parameters name.
        /// </summary>
        public TestPointWithMapping()
        {
            this.parameterMapping = new List<TestPointCustomParameterMapping>();
        }

        /// <summary>
        /// The test point.
        /// </summary>
        public TestPointMaster testPoint { get; set; }

        /// <summary>
        /// The point's test method mapping.
        /// </summary>
        public TestPointTestMethodMapping methodMapping { get; set; }

        /// <summary>
        /// The point's custom parameter mappings.
        /// </summary>
        public List<TestPointCustomParameterMapping> parameterMapping { get; set; }

        /// <summary>
        /// The sample plan the point is imported into.
        /// </summary>
        public TestPlanMaster testPlan { get; set; }

        /// <summary>
        /// The point's mapping to the sample plan.
        /// </summary>
        public TestPlanTestPointMapping testPlanTestPointMapping { get; set; }
    }
}
