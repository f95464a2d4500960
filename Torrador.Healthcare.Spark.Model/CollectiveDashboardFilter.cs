namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// A saved report filter: the dashboard filter, the additional filter and its schedule.
    /// </summary>
    public class CollectiveDashboardFilter
    {
        /// <summary>
        /// Gets or sets the id of the saved filter.
        /// </summary>
        public int ReportFilterId { get; set; }

        /// <summary>
        /// Gets or sets the name of the report.
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the report is a favorite.
        /// </summary>
        public bool IsFavorite { get; set; }

        /// <summary>
        /// Gets or sets the dashboard filter.
        /// </summary>
        public DashboardFilter Filter { get; set; }

        /// <summary>
        /// Gets or sets the additional filter.
        /// </summary>
        public AdditionalDashboardFilter AdditionalFilter { get; set; }

        /// <summary>
        /// Gets or sets the schedule of the report.
        /// </summary>
        public ReportScheduleModel Schedule { get; set; }
    }
}
