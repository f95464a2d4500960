namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A test method of an organization as sent to devices.
    /// </summary>
    public class TestMethodModel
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
        /// Gets or sets the test type.
        /// </summary>
        public short TestType { get; set; }

        /// <summary>
        /// Gets or sets the threshold type.
        /// </summary>
        public short ThresholdType { get; set; }

        /// <summary>
        /// Gets or sets the unit id.
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// Gets or sets the unit name.
        /// </summary>
        public string UnitName { get; set; }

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
        public int? MinRange { get; set; }

        /// <summary>
        /// Gets or sets the highest allowed value.
        /// </summary>
        public int? MaxRange { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the test method applies to the device.
        /// </summary>
        public bool IsApplicable { get; set; }
    }
}
