/*
 * Links a test point version to a test method and can hold its own thresholds, ranges and
 * threshold type.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class TestPointTestMethodMapping
    {
        public int OrganizationId { get; set; }
        public int TestPointId { get; set; }
        public short TestPointVersion { get; set; }
        public short TestMethodId { get; set; }
        /// <summary>
        /// OrganizationTestMethodMaster.ChangeTestPointVersion sets this to true after copying the
        /// method's current thresholds here.
        /// </summary>
        public bool IsThresholdOverridden { get; set; }
        public Nullable<decimal> ATPPassThreshold { get; set; }
        public Nullable<decimal> ATPFailThreshold { get; set; }
        public short ThresholdType { get; set; }
        public Nullable<decimal> PassThresholdMax { get; set; }
        public Nullable<decimal> FailThresholdMin { get; set; }
        public Nullable<int> MinRange { get; set; }
        public Nullable<int> MaxRange { get; set; }
    }
}
