namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// One result row of the sample plan details grid of the dashboard.
    /// </summary>
    public class SamplePlanDetailsGridItem
    {
        /// <summary>
        /// Gets or sets the unique id of the row.
        /// </summary>
        public string UniqueId { get; set; }

        /// <summary>
        /// Gets or sets the test point id.
        /// </summary>
        public int TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the test point name.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// Gets or sets the test method id.
        /// </summary>
        public int TestMethodId { get; set; }

        /// <summary>
        /// Gets or sets the test method name.
        /// </summary>
        public string TestTypeName { get; set; }

        /// <summary>
        /// Gets or sets the test method short name.
        /// </summary>
        public string TestMethodShortName { get; set; }

        /// <summary>
        /// Gets or sets the measurement id.
        /// </summary>
        public int? MeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the retest order (0 for the first test).
        /// </summary>
        public int RetestOrder { get; set; }

        /// <summary>
        /// Gets or sets the result date.
        /// </summary>
        public DateTime? LastResultDate { get; set; }

        /// <summary>
        /// Gets or sets the result date as text.
        /// </summary>
        public string DateTimeString { get; set; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        public short LastResultStatus { get; set; }

        /// <summary>
        /// Gets or sets the result value as text.
        /// </summary>
        public string LastResultValue { get; set; }

        /// <summary>
        /// Gets or sets the time zone abbreviation.
        /// </summary>
        public string TimeZoneShortName { get; set; }

        /// <summary>
        /// Gets or sets the CAPA comments.
        /// </summary>
        public string CapaComments { get; set; }

        /// <summary>
        /// Gets or sets the full location path.
        /// </summary>
        public string HierarchicalLocationName { get; set; }

        /// <summary>
        /// Gets or sets the location name.
        /// </summary>
        public string LocationName { get; set; }
    }
}
