using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public enum ReportType
    {
        [Description("MSSReport")]
        MSSReport = 1,

        [Description("TrendReport")]
        TrendReport = 2,

        [Description("RankingReport")]
        RankingReport = 3,

        /// <summary>
        /// Implicit values continue from 3, so ResultReport is 4 and Favorites is 5.
        /// </summary>
        [Description("ResultReport")]
        ResultReport,

        [Description("Favorites")]
        Favorites,

        /// <summary>
        /// The dashboard's own filter (a report opened from the dashboard).
        /// </summary>
        [Description("DashBoard")]
        DashBoard,

        /// <summary>
        /// The business services' names: report kinds rendered from the report definition of the
        /// same name (Chart, MSS, Summary, DetailView) and the dashboard widgets a request asks for.
        /// </summary>
        [Description("Chart")]
        Chart,

        [Description("Summary")]
        Summary,

        [Description("DetailView")]
        DetailView,

        [Description("MSSGrid")]
        MSSGrid,

        [Description("ResultOverview")]
        ResultOverview,

        [Description("TestSummaryWidget")]
        TestSummaryWidget,

        MSS = MSSReport,
        Trend = TrendReport,
        FavoriteReports = Favorites
    }
}
