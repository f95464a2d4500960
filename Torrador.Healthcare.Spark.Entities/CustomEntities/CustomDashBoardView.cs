using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// One result row of the custom dashboard procedure.
    /// </summary>
    public class CustomDashBoardView
    {
        /// <summary>
        /// The result id.
        /// </summary>
        public long ResultId { get; set; }

        /// <summary>
        /// The organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// The test plan id.
        /// </summary>
        public int TestPlanId { get; set; }

        /// <summary>
        /// The test plan name.
        /// </summary>
        public string TestPlanName { get; set; }

        /// <summary>
        /// The test point name.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// The id the test point keeps across its versions.
        /// </summary>
        public string TestPointUniqueId { get; set; }

        /// <summary>
        /// The test method name.
        /// </summary>
        public string TestMethodName { get; set; }

        /// <summary>
        /// The test type order.
        /// </summary>
        public Nullable<short> TestTypeOrder { get; set; }

        /// <summary>
        /// The threshold type.
        /// </summary>
        public short ThresholdType { get; set; }

        /// <summary>
        /// The location id.
        /// </summary>
        public Nullable<int> LocationId { get; set; }

        /// <summary>
        /// The level one location name.
        /// </summary>
        public string LevelOneLocationName { get; set; }

        /// <summary>
        /// The hierarchical location name.
        /// </summary>
        public string HierarchicalLocationName { get; set; }

        /// <summary>
        /// The tester id.
        /// </summary>
        public Nullable<int> TesterId { get; set; }

        /// <summary>
        /// The result.
        /// </summary>
        public Nullable<short> Result { get; set; }

        /// <summary>
        /// The result value.
        /// </summary>
        public Nullable<double> ResultValue { get; set; }

        /// <summary>
        /// The result date.
        /// </summary>
        public Nullable<DateTime> ResultDate { get; set; }

        /// <summary>
        /// The retest.
        /// </summary>
        public bool Retest { get; set; }

        /// <summary>
        /// The re test order.
        /// </summary>
        public Nullable<int> ReTestOrder { get; set; }

        /// <summary>
        /// The is3 m swab.
        /// </summary>
        public bool Is3MSwab { get; set; }

        /// <summary>
        /// The fail threshold.
        /// </summary>
        public Nullable<decimal> FailThreshold { get; set; }
    }
}
