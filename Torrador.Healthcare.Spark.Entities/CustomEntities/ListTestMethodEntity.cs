using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A test method of a test point with its thresholds.
    /// </summary>
    public class ListTestMethodEntity
    {
        /// <summary>
        /// The test method id.
        /// </summary>
        public short TestMethodId { get; set; }

        /// <summary>
        /// The test method name.
        /// </summary>
        public string TestMethodName { get; set; }

        /// <summary>
        /// The pass threshold.
        /// </summary>
        public Nullable<decimal> PassThreshold { get; set; }

        /// <summary>
        /// The fail threshold.
        /// </summary>
        public Nullable<decimal> FailThreshold { get; set; }

        /// <summary>
        /// Whether the test point has thresholds of its own for the method.
        /// </summary>
        public bool IsThresholdOverridden { get; set; }
    }
}
