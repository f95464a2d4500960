namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A saved report filter and its schedule.
    /// </summary>
    public class ReportFilterAttributes
    {
        /// <summary>
        /// Gets or sets the report filter id.
        /// </summary>
        public int ReportFilterId { get; set; }

        /// <summary>
        /// Gets or sets the filter name.
        /// </summary>
        public string FilterName { get; set; }

        /// <summary>
        /// Gets or sets the report type.
        /// </summary>
        public short ReportType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the filter is a favourite.
        /// </summary>
        public bool IsFavorite { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether an existing filter is updated.
        /// </summary>
        public bool IsUpdate { get; set; }

        /// <summary>
        /// Gets or sets the schedule of the report.
        /// </summary>
        public ReportScheduleModel Schedule { get; set; }
    }
}
