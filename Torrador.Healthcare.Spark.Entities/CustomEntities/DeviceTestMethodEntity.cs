using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A test method of a test point with its thresholds, as a luminometer downloads it.
    /// </summary>
    public class DeviceTestMethodEntity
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
        /// The threshold type.
        /// </summary>
        public short ThresholdType { get; set; }

        /// <summary>
        /// The pass threshold.
        /// </summary>
        public Nullable<decimal> PassThreshold { get; set; }

        /// <summary>
        /// The fail threshold.
        /// </summary>
        public Nullable<decimal> FailThreshold { get; set; }

        /// <summary>
        /// The pass threshold max.
        /// </summary>
        public Nullable<decimal> PassThresholdMax { get; set; }

        /// <summary>
        /// The fail threshold min.
        /// </summary>
        public Nullable<decimal> FailThresholdMin { get; set; }

        /// <summary>
        /// The min range.
        /// </summary>
        public Nullable<int> MinRange { get; set; }

        /// <summary>
        /// The max range.
        /// </summary>
        public Nullable<int> MaxRange { get; set; }

        /// <summary>
        /// The is applicable.
        /// </summary>
        public bool IsApplicable { get; set; }

        /// <summary>
        /// The order.
        /// </summary>
        public Nullable<int> Order { get; set; }
    }
}
