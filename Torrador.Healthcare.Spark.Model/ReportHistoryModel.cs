namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A saved report in the history list.
    /// </summary>
    public class ReportHistoryModel
    {
        /// <summary>
        /// Gets or sets the report filter id.
        /// </summary>
        public int ReportFilterId { get; set; }

        /// <summary>
        /// Gets or sets the report name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the report type.
        /// </summary>
        public short ReportType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the report is a favourite.
        /// </summary>
        public bool IsFavorite { get; set; }
    }
}
