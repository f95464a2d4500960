using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// The thresholds a test point's test method uses.
    /// </summary>
    public class TestMethodThresholdsEntity
    {
        /// <summary>
        /// The test method id.
        /// </summary>
        public int TestMethodId { get; set; }

        /// <summary>
        /// The test method name.
        /// </summary>
        public string TestMethodName { get; set; }

        /// <summary>
        /// The test type.
        /// </summary>
        public int TestType { get; set; }

        /// <summary>
        /// The threshold type.
        /// </summary>
        public int ThresholdType { get; set; }

        /// <summary>
        /// The pass threshold.
        /// </summary>
        public Nullable<decimal> PassThreshold { get; set; }

        /// <summary>
        /// The fail threshold.
        /// </summary>
        public Nullable<decimal> FailThreshold { get; set; }
    }
}
