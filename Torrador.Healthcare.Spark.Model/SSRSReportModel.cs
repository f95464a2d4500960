namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// The data of a printed dashboard report: results, charts, grids and the filter's names.
    /// </summary>
    public class SSRSReportModel
    {
        /// <summary>
        /// Gets or sets the result rows.
        /// </summary>
        public List<SparkReportModel> ReportModel { get; set; }

        /// <summary>
        /// Gets or sets the first test summary.
        /// </summary>
        public List<FirstTestSummaryModel> FirstTestSummary { get; set; }

        /// <summary>
        /// Gets or sets the result overview.
        /// </summary>
        public List<AllResultOverviewModel> ResultOverview { get; set; }

        /// <summary>
        /// Gets or sets the sample plan trends.
        /// </summary>
        public List<TestPlanTrendModel> TestPlanTrend { get; set; }

        /// <summary>
        /// Gets or sets the missed sample schedule grid.
        /// </summary>
        public List<MSSReportModel> MssDataModel { get; set; }

        /// <summary>
        /// Gets or sets the variables of the filter.
        /// </summary>
        public List<Variables> Variables { get; set; }

        /// <summary>
        /// Gets or sets the location names of the filter.
        /// </summary>
        public List<string> LocationName { get; set; }

        /// <summary>
        /// Gets or sets the tester names of the filter.
        /// </summary>
        public List<string> TesterName { get; set; }

        /// <summary>
        /// Gets or sets the note shown when non-brand swabs were used.
        /// </summary>
        public string Non3MswabMessage { get; set; }
    }
}
