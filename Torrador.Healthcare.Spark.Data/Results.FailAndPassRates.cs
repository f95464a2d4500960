/*
 * Counts failed results and works out rounded pass rates for a named test point over a date
 * window. Both methods read test point results joined to the test point master by TestPointId. The
 * pass rate first reads dashboard view rows to choose which ResultIds it may count. Each call
 * opens its own DataModelContainer, so nothing is shared between concurrent calls.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Common;

    public partial class Results
    {
        /// <summary>
        /// No call sets this any more: the services are called concurrently, so each pass-rate or
        /// count call reads its own rows of the view instead of sharing one static list.
        /// </summary>
        public static List<DashBoardView> DashboardResultView { get; set; }

        #region Public methods
        /// <summary>
        /// Returns how many matching results have the value 3, as a double; both ends of the date
        /// range are included.
        /// </summary>
        public double GetTotalFailCount(DateTime startDate, DateTime endDate, string testPointName, string testTypeName)
        {
            try
            {
                double failTestCount = 0;
                using (var ctx = new DataModelContainer())
                {
                    var result = from testPointResult in ctx.TestPointResult
                                 join testpointmaster in ctx.TestPointMaster on testPointResult.TestPointId equals testpointmaster.TestPointId
                                 where testPointResult.ResultDate >= startDate
                                 && testPointResult.ResultDate <= endDate
                                 && testpointmaster.TestPointName.Equals(testPointName)
                                 && testPointResult.TestMethodName.Equals(testTypeName)
                                 select testPointResult.Result;

                    // The Result values are loaded into memory before counting, so the value-3
                    // filter runs on the fetched list.
                    IEnumerable<short?> finalRes = result.ToList();
                    failTestCount = finalRes.Where(x => x == 3).Count();
                }
                return failTestCount;
            }
            catch (Exception ex)
            {
                // The message of the inner exception is used when there is one; otherwise the
                // caught exception's own message is logged.
                PerfLogger.LogToFile(new System.Diagnostics.StackTrace(true).GetFrame(0), DateTime.UtcNow, (ex.InnerException ?? ex).Message);
                // Callers receive a plain Exception that carries only that message, not the
                // original exception type.
                throw new Exception((ex.InnerException ?? ex).Message);
            }
        }
        /// <summary>
        /// Returns a percentage from 0 to 100, rounded with Math.Round.
        /// </summary>
        public double GetPassRateForTestPointDetail(DateTime startDate, DateTime endDate, string testPointId, string testTypeName, int orgId)
        {
            try
            {
                // A testPointId that is not numeric throws here and goes through the same
                // log-and-rethrow path.
                int testpointid = Convert.ToInt32(testPointId);
                double passRate = 0;
                TestPoint test = new TestPoint();
                // Only the test point's name is used to filter the later queries.
                var testpoint = test.GetTestPointDetails(orgId, testpointid);
                var testpointname = testpoint.TestPointName;
                var locationid = testpoint.LocationId;
                using (var ctx = new DataModelContainer())
                {
                    // This view window excludes endDate, and its ResultIds bound which results the
                    // later query can count.
                    var dashboardResultView = ctx.DashBoardView.Where(x => x.OrganizationId == orgId && x.ResultDate >= startDate && x.ResultDate < endDate && x.TestPointName == testpointname && x.TestMethodName == testTypeName).ToList();
                    List<long?> testtypenameResultId = dashboardResultView.Where(x => x.MethodName == testTypeName).Select(x => x.ResultId).ToList();
                    // Retests are left out; a null IsRetest still passes the != true test.
                    var result = from testPointResult in ctx.TestPointResult
                                 join testpointmaster in ctx.TestPointMaster on testPointResult.TestPointId equals testpointmaster.TestPointId
                                 where testPointResult.ResultDate >= startDate
                                && testPointResult.ResultDate <= endDate
                                 && testpointmaster.TestPointName.Equals(testpointname)
                                 && testtypenameResultId.Contains(testPointResult.ResultId) && testPointResult.IsRetest != true
                                 select testPointResult.Result;
                    IEnumerable<short?> finalTestRes = result.ToList();
                    double total = finalTestRes.Count();
                    double success = finalTestRes.Where(x => x == 1).Count();
                    // Zero successes gives 0 directly, which also avoids 0/0 when nothing matched;
                    // for example, 7 successes out of 9 gives 77.78.
                    passRate = success == 0 ? success : ((success / total)) * 100;
                }
                // Math.Round rounds to the nearest even number at midpoints, so 77.78 becomes 78
                // and 12.5 becomes 12.
                return Math.Round(passRate);
            }
            catch (Exception ex)
            {
                PerfLogger.LogToFile(new System.Diagnostics.StackTrace(true).GetFrame(0), DateTime.UtcNow, (ex.InnerException ?? ex).Message);
                throw new Exception((ex.InnerException ?? ex).Message);
            }
        }
        #endregion   

    }
}
