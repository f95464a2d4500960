namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// One result of a test point's trend.
    /// </summary>
    public class TestResultData
    {
        /// <summary>
        /// Gets or sets the result id.
        /// </summary>
        public long ResultId { get; set; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        public long? Result { get; set; }

        /// <summary>
        /// Gets or sets the result value.
        /// </summary>
        public double? ResultValue { get; set; }

        /// <summary>
        /// Gets or sets the result date as text.
        /// </summary>
        public string ResultDate { get; set; }

        /// <summary>
        /// Gets or sets the tester.
        /// </summary>
        public string ResultTakenBy { get; set; }

        /// <summary>
        /// Gets or sets whether the result is a retest, as text.
        /// </summary>
        public string IsRetest { get; set; }

        /// <summary>
        /// Gets or sets the pass threshold.
        /// </summary>
        public long? ATPPassThreshold { get; set; }

        /// <summary>
        /// Gets or sets the fail threshold.
        /// </summary>
        public long? ATPFailThreshold { get; set; }

        /// <summary>
        /// Gets or sets the pass threshold tooltip.
        /// </summary>
        public string ATPPassThresholdHover { get; set; }

        /// <summary>
        /// Gets or sets the fail threshold tooltip.
        /// </summary>
        public string ATPFailThresholdHover { get; set; }

        /// <summary>
        /// Gets or sets the result value tooltip.
        /// </summary>
        public string ResultValueHover { get; set; }

        /// <summary>
        /// Gets or sets the threshold type.
        /// </summary>
        public short? ThresholdType { get; set; }

        /// <summary>
        /// Gets or sets the unit name.
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// Gets or sets the time zone abbreviation.
        /// </summary>
        public string TimeZoneCode { get; set; }

        /// <summary>
        /// Gets or sets the time zone.
        /// </summary>
        public string TimeZoneVal { get; set; }

        /// <summary>
        /// Gets or sets the number of categories.
        /// </summary>
        public int CategoryCount { get; set; }
    }
}
