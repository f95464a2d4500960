/*
 * Holds one string per label, heading and message that a report needs in a given locale. The
 * report renders its text from this object instead of fixed strings. The properties are grouped by
 * report section: report details, result overview, top failures, trends, the result list and the
 * failure distribution. Each prefix groups the text for one grid's columns.
 */
namespace Torrador.Healthcare.Spark.Data.StringTranslation
{
    public class ReportEntityForLocale
    {
        /// <summary>
        /// Labels for the report details header, each filter and the created-by line.
        /// </summary>
        public string DateRangeLocale { get; set; }
        public string ReportDetailsLocale { get; set; }
        public string LocationsFacilityLocale { get; set; }
        public string CreatedByLocale { get; set; }
        public string SamplePlansLocale { get; set; }
        public string TestTypesLocale { get; set; }
        public string UsersLocale { get; set; }
        public string CleaningChemicalsLocale { get; set; }
        public string ResultsLocale { get; set; }
        public string ResultRangeLocale { get; set; }
        public string TestLocale { get; set; }
        public string ResultOverviewLocale { get; set; }
        /// <summary>
        /// The singular labels name a single result status. The plural forms that follow are used
        /// where counts are shown.
        /// </summary>
        public string PassLocale { get; set; }
        public string CautionLocale { get; set; }
        public string FailLocale { get; set; }
        public string UndefinedLocale { get; set; }
        public string CreatedDateLocale { get; set; }
        public string PassesLocale { get; set; }
        public string CautionsLocale { get; set; }
        public string FailsLocale { get; set; }
        public string ResultOverviewNoteLocale { get; set; }
        /// <summary>
        /// Column headers for the grid whose properties begin with RO.
        /// </summary>
        public string ROGridTestLocale { get; set; }
        public string ROGridTotalsLocale { get; set; }
        public string ROGridResultsLocale { get; set; }
        public string ROGRidPassRateLocale { get; set; }
        public string TopFailuresTextLocale { get; set; }
        /// <summary>
        /// Column headers for the top failures grid.
        /// </summary>
        public string TFGridTestPointLocale { get; set; }
        public string TFGridFailsTestsLocale { get; set; }
        public string TPGridFailRateLocale { get; set; }
        public string TrendsGraphMiniTextLocale { get; set; }
        public string ResultRangeTextLocale { get; set; }
        public string AverageResultLocale { get; set; }
        /// <summary>
        /// Column headers for the result list grid. Two properties name the result column, and both
        /// stay because each is a separate member that callers may set.
        /// </summary>
        public string RLGridTestPointLocale { get; set; }
        public string RDLGridTestTypeLocale { get; set; }
        public string RLGridResultLoale { get; set; }
        public string RLGridDateLocale { get; set; }
        public string RLGridTimeLocale { get; set; }
        public string RLGridPassValueLocale { get; set; }
        public string RLGridFailValueLocale { get; set; }
        public string RLGridResultLocale { get; set; }
        public string RLGridRetestLocale { get; set; }
        public string RLGridTakenByLocale { get; set; }
        public string RLGridCommentLocale { get; set; }
        public string RLGridResultValueLocale { get; set; }
        /// <summary>
        /// Text for the failure distribution section, its legends and its grid columns.
        /// </summary>
        public string FailureTextLocale { get; set; }
        public string FailureDitributionLocale { get; set; }
        public string DistributionGridTestsLocale { get; set; }
        public string DistributionGridTotalsLocale { get; set; }
        public string DistributionGridResultLocale { get; set; }
        public string DistributionGridFailRateLocale { get; set; }
        public string DistributionFailLegendLocale { get; set; }
        public string FailureOtherLegendLocale { get; set; }
        public string FailureGraphResultsLocale { get; set; }
        public string FailureGridFailRateLocale { get; set; }
        public string FailureGridFailTestLocale { get; set; }
        public string FailureGridTestPointLocale { get; set; }
        public string FailureGridTestTypeLocale { get; set; }
        public string FailureGridSamplePlanLocale { get; set; }
        public string FailureGridFailAverageLocale { get; set; }
        public string TrendHeaderLocale { get; set; }
        public string FirstTestPassTextLocale { get; set; }
        public string AverageATPResultLocale { get; set; }
        public string FailureAllTestResultLocale { get; set; }
        /// <summary>
        /// Messages shown when a section has no results to display.
        /// </summary>
        public string NoResultTrendLocale { get; set; }
        public string NoResultLocale { get; set; }
        public string NoResultFailureLocale { get; set; }
    }
}
