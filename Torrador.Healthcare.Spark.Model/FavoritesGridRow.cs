namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// A row of the favorite reports grid.
    /// </summary>
    public class FavoritesGridRow
    {
        /// <summary>
        /// Gets or sets the saved filter.
        /// </summary>
        public FilterDetails FilterDetail { get; set; }

        /// <summary>
        /// Gets or sets the schedule of the report as text.
        /// </summary>
        public string ScheduleDetails { get; set; }

        /// <summary>
        /// Gets or sets the date of the last change.
        /// </summary>
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets the report type.
        /// </summary>
        public short ReportType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the report is a favorite.
        /// </summary>
        public bool IsFavorite { get; set; }
    }
}
