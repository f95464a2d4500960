namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// The data of the report dashboard.
    /// </summary>
    public class ReportDashboardModel
    {
        /// <summary>
        /// Gets or sets the dashboard data.
        /// </summary>
        public DashboardModel DashboardModel { get; set; }

        /// <summary>
        /// Gets or sets the first level locations.
        /// </summary>
        public List<LocationModel> FirstLevelLocations { get; set; }

        /// <summary>
        /// Gets or sets the favourite reports.
        /// </summary>
        public List<FavoritesGridRow> FavoriteReports { get; set; }

        /// <summary>
        /// Gets or sets the missed sample schedule grid.
        /// </summary>
        public MSSGridModel MSSGrid { get; set; }

        /// <summary>
        /// Gets or sets the result details.
        /// </summary>
        public List<ResultDetailsGridModel> ResultDetails { get; set; }

        /// <summary>
        /// Gets or sets the result overview.
        /// </summary>
        public List<ResultOverviewModel> ResultOverview { get; set; }

        /// <summary>
        /// Gets or sets the test summary.
        /// </summary>
        public TestSummaryModel TestSummary { get; set; }

        /// <summary>
        /// Gets or sets the sample plans and testers the report covers.
        /// </summary>
        public ReportInformationModel ReportInformation { get; set; }
    }
}
