namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A test method (test type) of an organization with its thresholds and ranges.
    /// </summary>
    public class OrganizationTestMethodMasterModel
    {
        /// <summary>
        /// Gets or sets the test method id.
        /// </summary>
        public short TestMethodId { get; set; }

        /// <summary>
        /// Gets or sets the test method name.
        /// </summary>
        public string TestMethodName { get; set; }

        /// <summary>
        /// Gets or sets the short name of the test method.
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// Gets or sets the test method version.
        /// </summary>
        public short TestMethodVersion { get; set; }

        /// <summary>
        /// Gets or sets the test type (see TestType).
        /// </summary>
        public short TestType { get; set; }

        /// <summary>
        /// Gets or sets the threshold type.
        /// </summary>
        public short ThresholdType { get; set; }

        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the location the test method belongs to.
        /// </summary>
        public int? LocationId { get; set; }

        /// <summary>
        /// Gets or sets the location name.
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// Gets or sets the display order.
        /// </summary>
        public int? Order { get; set; }

        /// <summary>
        /// Gets or sets the pass threshold.
        /// </summary>
        public decimal? PassThreshold { get; set; }

        /// <summary>
        /// Gets or sets the fail threshold.
        /// </summary>
        public decimal? FailThreshold { get; set; }

        /// <summary>
        /// Gets or sets the upper pass threshold.
        /// </summary>
        public decimal? PassThresholdMax { get; set; }

        /// <summary>
        /// Gets or sets the lower fail threshold.
        /// </summary>
        public decimal? FailThresholdMin { get; set; }

        /// <summary>
        /// Gets or sets the lowest allowed value.
        /// </summary>
        public int? MinRangeValue { get; set; }

        /// <summary>
        /// Gets or sets the highest allowed value.
        /// </summary>
        public int? MaxRangeValue { get; set; }

        /// <summary>
        /// Gets or sets the unit id.
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// Gets or sets the unit name.
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the organization uses the test method.
        /// </summary>
        public bool TestMethodSelected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the test method is deleted.
        /// </summary>
        public bool? TestMethodDeleted { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a test point uses the test method.
        /// </summary>
        public bool? IsAssociatedToTestPoint { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the ATP test type is the only active one.
        /// </summary>
        public bool IsATPTypeAloneActive { get; set; }

        /// <summary>
        /// Gets or sets the number of test types of the master list.
        /// </summary>
        public int TestTypesMasterCount { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who edited the test method.
        /// </summary>
        public int? EditedBy { get; set; }
    }
}
