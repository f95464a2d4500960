/*
 * Gathers every section of a scheduled PDF report into one object. Single-valued parts sit beside
 * lists of rows for failures and results, and a TrendDataFilter holds the date range and
 * formatting settings that apply to the whole report.
 */
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System.Collections.Generic;

namespace Torrador.Healthcare.Spark.Data.SchedulePdf
{
    public class SchedulePdfCustomEntity
    {
        public ReportDetailsEntity ReportDetails { get; set; }

        public FirstTestSummaryEntity TestSummary { get; set; }
        public ResultsOverviewEntity ResultOverView { get; set; }
        public List<TopFailureResults> TopFailureResults { get; set; }
        public List<TestResultEntity> AllTestResults { get; set; }
        public List<FailureGridEntity> AllFailureResult { get; set; }
        public FailureDistributionChart FailureDistribution { get; set; }
        public FailureDoughnutChart FailureDoughnutChart { get; set; }
        public TrendDataFilter dataFilter { get; set; }
        public List<ResultListFilterData> resultFilterData { get; set; }
    }
}
