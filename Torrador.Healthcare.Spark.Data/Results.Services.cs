using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Result figures the dashboard and report services call.
    /// </summary>
    public partial class Results
    {
        /// <summary>
        /// The fails of a test point and test type between two dates (the report's additional
        /// filter narrows the dashboard only through the dates it gives).
        /// </summary>
        public double GetTotalFailCount(DateTime startDate, DateTime endDate, string testPointName, string testTypeName, bool fromReport, AdditionalDashboardFilter additionalFilter)
        {
            return this.GetTotalFailCount(startDate, endDate, testPointName, testTypeName);
        }

        /// <summary>
        /// How the fail rate of a test point and test type moved from the previous period to the
        /// current one (DashboardTrend name: Up, Down or NoChange). The timeframe (1 week, 2
        /// month, 3 year) only names the periods.
        /// </summary>
        public string GetFailRateTrend(DateTime currentStartDate, DateTime currentEndDate, DateTime prevStartDate, DateTime prevEndDate, string testPointName, string testTypeName, int timeframe)
        {
            double current = this.GetFailRate(currentStartDate, currentEndDate, testPointName, testTypeName);
            double previous = this.GetFailRate(prevStartDate, prevEndDate, testPointName, testTypeName);
            return (current > previous ? DashboardTrend.Up : current < previous ? DashboardTrend.Down : DashboardTrend.NoChange).ToString();
        }

        /// <summary>
        /// The fail-rate trend counted on final tests (the last test of each measurement).
        /// </summary>
        public string GetFailRateTrendForFinalTest(DateTime currentStartDate, DateTime currentEndDate, DateTime prevStartDate, DateTime prevEndDate, string testPointName, string testTypeName, AdditionalDashboardFilter additionalFilter, int timeframe)
        {
            double current = FinalFailRate(currentStartDate, currentEndDate, testPointName, testTypeName);
            double previous = FinalFailRate(prevStartDate, prevEndDate, testPointName, testTypeName);
            return (current > previous ? DashboardTrend.Up : current < previous ? DashboardTrend.Down : DashboardTrend.NoChange).ToString();
        }

        /// <summary>
        /// Passes and tests among the given results of the test points between two dates.
        /// </summary>
        public Tuple<double, double> GetPassRateForTestPointDetailForReport(DateTime startDate, DateTime endDate, List<string> testPointName, int orgId, List<long> resultIds)
        {
            using (var context = new DataModelContainer())
            {
                var results = ReportRows(context, startDate, endDate, orgId, resultIds).ToList().Where(x => testPointName == null || testPointName.Contains(x.TestPointName)).Select(x => x.Result).ToList();
                return new Tuple<double, double>(results.Count(x => x == (short)TestResult.Pass), results.Count);
            }
        }

        /// <summary>
        /// The number of the given results of the test points (by id) between two dates.
        /// </summary>
        public int GetTotalCountForReport(DateTime startDate, DateTime endDate, List<string> testPointId, int orgId, List<long> resultIds)
        {
            using (var context = new DataModelContainer())
            {
                return ReportRows(context, startDate, endDate, orgId, resultIds).ToList().Count(x => testPointId == null || testPointId.Contains(Convert.ToString(x.TestPointId)));
            }
        }

        /// <summary>
        /// The results of a test point (by id, or by name at a location) and test type between
        /// two dates, with thresholds and who took them.
        /// </summary>
        public List<TestResultData> GetTestResultData(DateTime startDate, DateTime endDate, string testPointId, string testPointName, string testTypeName, int orgId, int userId, short? numberFormat, bool fromReport, int locationId, AdditionalDashboardFilter additionalFilter)
        {
            int pointId;
            int.TryParse(testPointId, out pointId);
            using (var context = new DataModelContainer())
            {
                var rows = context.DashBoardView.Where(x => x.OrganizationId == orgId && x.ResultDate >= startDate && x.ResultDate <= endDate && x.TestMethodName == testTypeName).ToList()
                    .Where(x => pointId > 0 ? x.TestPointId == pointId : x.TestPointName == testPointName && (locationId == 0 || x.LocationId == locationId))
                    .Where(x => additionalFilter == null || additionalFilter.IncludeRetest || !x.Retest)
                    .OrderBy(x => x.ResultDate).ToList();
                return rows.Select(x => new TestResultData
                {
                    ResultId = x.ResultId ?? 0,
                    Result = x.Result,
                    ResultValue = x.ResultValue,
                    ResultDate = x.ResultDate.HasValue ? x.ResultDate.Value.ToString("yyyy-MM-dd HH:mm:ss") : null,
                    ResultTakenBy = x.TesterName,
                    IsRetest = x.Retest ? "Yes" : "No",
                    ATPPassThreshold = x.PassThreshold.HasValue ? (long?)decimal.ToInt64(x.PassThreshold.Value) : null,
                    ATPFailThreshold = x.FailThreshold.HasValue ? (long?)decimal.ToInt64(x.FailThreshold.Value) : null,
                    ATPPassThresholdHover = Convert.ToString(x.PassThreshold),
                    ATPFailThresholdHover = Convert.ToString(x.FailThreshold),
                    ResultValueHover = x.ThresholdType == 1 ? (x.Result == (short)TestResult.Pass ? "Pass" : "Fail") : Convert.ToString(x.ResultValue),
                    ThresholdType = x.ThresholdType,
                    UnitName = x.UnitName,
                    TimeZoneCode = x.TimeZoneShortName,
                    TimeZoneVal = x.TimeZoneName
                }).ToList();
            }
        }

        /// <summary>
        /// The location (id, as text) a result was taken at.
        /// </summary>
        public string RetestResultFacilityId(long resultId, bool isAdhoc)
        {
            using (var context = new DataModelContainer())
            {
                return isAdhoc
                    ? Convert.ToString(context.AdhocTestPointResult.Where(x => x.AdhocResultId == resultId).Select(x => (int?)x.TestPointLocationId).FirstOrDefault())
                    : Convert.ToString(context.TestPointResult.Where(x => x.ResultId == resultId).Select(x => (int?)x.TestPointLocationId).FirstOrDefault());
            }
        }

        private static IQueryable<DashBoardView> ReportRows(DataModelContainer context, DateTime startDate, DateTime endDate, int orgId, List<long> resultIds)
        {
            var rows = context.DashBoardView.Where(x => x.OrganizationId == orgId && x.ResultDate >= startDate && x.ResultDate <= endDate);
            if (resultIds != null)
            {
                rows = rows.Where(x => x.ResultId.HasValue && resultIds.Contains(x.ResultId.Value));
            }

            return rows;
        }

        private static double FinalFailRate(DateTime startDate, DateTime endDate, string testPointName, string testTypeName)
        {
            using (var context = new DataModelContainer())
            {
                var results = context.TestPointResult.Where(x => x.ResultDate >= startDate && x.ResultDate <= endDate && x.TestPointName == testPointName && x.TestMethodName == testTypeName && x.IsFinal == true).Select(x => x.Result).ToList();
                return results.Count == 0 ? 0 : results.Count(x => x == (short)TestResult.Fail) * 100.0 / results.Count;
            }
        }
    }
}
