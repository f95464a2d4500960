using System;
using System.Linq;
using System.Data.Entity.SqlServer;
using System.Data.Entity;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class Results
    {
        /// <summary>
        /// Gets the total count.
        /// </summary>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="testPointId">The test point identifier.</param>
        /// <param name="testTypeName">Name of the test type.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public int GetTotalCount(DateTime startDate, DateTime endDate, string testPointId, string testTypeName, int orgId)
        {
            int count = 0;
            using (var entities = new DataModelContainer())
            {
                try
                {
                    DateTime sDate = startDate;
                    DateTime eDate = endDate;
                    string testtypeName = testTypeName;
                    // testPointId must be numeric. A non-numeric value throws here, and the
                    // exception is logged and rethrown below; null converts to 0.
                    int locId = Convert.ToInt32(testPointId);
                    var testPointModel = new TestPoint();
                    // If no test point is found, the next line throws; the exception is logged and
                    // rethrown.
                    var testPoint = testPointModel.GetTestPointDetails(orgId, locId);
                    // Results are matched by test point name, not id, so results from every test
                    // point sharing this name are counted.
                    var tpName = testPoint.TestPointName;
                    var tpLocId = testPoint.LocationId;
                    // The result ids of the test point's results of the test type in the dates are
                    // read from the view, as the pass rate reads them, and used as a list in the
                    // query below; an empty list matches nothing and gives a count of 0.
                    var testtypenameResultId = entities.DashBoardView.Where(x => x.OrganizationId == orgId && x.ResultDate >= sDate && x.ResultDate < eDate && x.TestPointName == tpName && x.TestTypeName == testtypeName).Select(x => x.ResultId).ToList();
                    // Both date bounds are inclusive, and retests are excluded so only first
                    // attempts count. Test point ids run per organization, so only this
                    // organization's test points are joined, else a result would count once more
                    // for another organization's test point of the same id and name.
                    var filteredResult = entities.TestPointResult.AsNoTracking().Join(entities.TestPointMaster.AsNoTracking(),
                        testPointResult => testPointResult.TestPointId,
                        testpointmaster => testpointmaster.TestPointId, (testPointResult,
                        testpointmaster) => new
                        {
                            testPointResult,
                            testpointmaster
                        })
                                    .Where(h => (h.testPointResult.ResultDate) >= (sDate) && (h.testPointResult.ResultDate) <= (eDate)
                                    && h.testpointmaster.OrganizationId == orgId && h.testpointmaster.TestPointName.Equals(tpName) && testtypenameResultId.Contains(h.testPointResult.ResultId)
                                    && !h.testPointResult.IsRetest);
                    var results = filteredResult.Select(h => h.testPointResult.Result).ToList();
                    count = results.Count();
                }
                catch (Exception e)
                {
                    // The inner exception's message is used if there is one. The rethrown
                    // exception carries only that message, without the original type or stack
                    // trace.
                    string message = (e.InnerException ?? e).Message;
                    // Frame 0 is this method, so the log entry names GetTotalPassCount.
                    PerfLogger.LogToFile(new System.Diagnostics.StackTrace(true).GetFrame(0), DateTime.UtcNow, message);
                    throw new Exception(message);
                }
            }
            return count;
        }
        /// <summary>
        /// Gets the total count pass.
        /// </summary>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="testPointId">The test point identifier.</param>
        /// <param name="testTypeName">Name of the test type.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public int GetTotalPassCount(DateTime startDate, DateTime endDate, string testPointId, string testTypeName, int orgId)
        {
            int countPass = 0;
            using (var entities = new DataModelContainer())
            {
                try
                {
                    DateTime sDate = startDate;
                    DateTime eDate = endDate;
                    string testtypeName = testTypeName;
                    int locId = Convert.ToInt32(testPointId);
                    var testPointModel = new TestPoint();
                    var testPoint = testPointModel.GetTestPointDetails(orgId, locId);
                    var tpName = testPoint.TestPointName;
                    var tpLocId = testPoint.LocationId;
                    var testtypenameResultId = entities.DashBoardView.Where(x => x.OrganizationId == orgId && x.ResultDate >= sDate && x.ResultDate < eDate && x.TestPointName == tpName && x.TestTypeName == testtypeName).Select(x => x.ResultId).ToList();
                    var filteredResult = entities.TestPointResult.AsNoTracking().Join(entities.TestPointMaster.AsNoTracking(),
                        testPointResult => testPointResult.TestPointId,
                        testpointmaster => testpointmaster.TestPointId, (testPointResult,
                        testpointmaster) => new
                        {
                            testPointResult,
                            testpointmaster
                        })
                        .Where(h => (h.testPointResult.ResultDate) >= (sDate) && (h.testPointResult.ResultDate) <= (eDate)
                        && h.testpointmaster.OrganizationId == orgId && h.testpointmaster.TestPointName.Equals(tpName) && testtypenameResultId.Contains(h.testPointResult.ResultId)
                        && !h.testPointResult.IsRetest);
                    var results = filteredResult.Select(h => h.testPointResult.Result).ToList();
                    // This uses the same filter as GetTotalCount, so the result is never above
                    // that count. Only results equal to PASS are counted, after loading them into
                    // memory.
                    countPass = results.Where(x => x == (short)TestResult.Pass).Count();
                }
                catch (Exception e)
                {
                    string message = (e.InnerException ?? e).Message;
                    PerfLogger.LogToFile(new System.Diagnostics.StackTrace(true).GetFrame(0), DateTime.UtcNow, message);
                    throw new Exception(message);
                }
            }
            return countPass;
        }
    }
}
