/*
 * Builds the list of test results shown for one test point and test type over a date range,
 * formatted for display. It looks up the test point's name and location, reads matching ResultId,
 * MeasurementId and ThresholdType values from DashBoardView, then uses them to filter a join of
 * TestPointResult and TestPointMaster. The rows are projected and loaded while the context is
 * open, then turned into TestResultData, with values scaled and dates formatted by CommonFunctions
 * helpers. The lists are merged with Union and sorted by the retest flag. Any failure is logged
 * and rethrown as a plain Exception carrying the inner exception's message when there is one,
 * otherwise its own.
 */
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Common;
using System;
using System.Diagnostics;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class Results
    {
        /// <summary>
        /// Method to GetTestResult data
        /// </summary>
        /// <param name="startDate">Denotes start Date</param>
        /// <param name="endDate">Denotes end Date</param>
        /// <param name="testPointId">Denotes TestPointId</param>
        /// <param name="testTypeName">Denotes TestType</param>
        /// <param name="orgId">Denotes OrgId</param>
        /// <param name="userId">Denotes UserId</param>
        /// <returns>List<TestResultData></returns>
        public List<TestResultData> GetTestResultData(DateTime startDate, DateTime endDate, string testPointId, string testTypeName, int orgId, int userId, short? numberFormat)
        {
            // Declared outside the try so the using block can fill them and the return after that
            // block can still read queryResult.
            List<TestResultData> queryResult;
            List<TestResultData> nameResult;
            List<TestResultData> locationResult;
            try
            {
                // Every query below is deferred until ToList, so it must run before this block
                // disposes the context; that is why filterResult is loaded inside it.
                using (var context = new DataModelContainer())
                {
                    // Convert.ToInt32 returns 0 for a null id and throws on text that is not an
                    // integer; either exception is handled by the catch below.
                    int testpoint = Convert.ToInt32(testPointId);
                    var objtestpoint = new TestPoint();
                    TestPointMaster objdetails = objtestpoint.GetTestPointDetails(orgId, testpoint);
                    // The name and location are what the later filters match on; the numeric id is
                    // not used again after this lookup.
                    string tpName = objdetails.TestPointName;
                    int tpLocId = objdetails.LocationId;
                    // Filter query using TestType and TestPointName, read from the view for this call
                    var resultList = context.DashBoardView.Where(x => x.OrganizationId == orgId && x.ResultDate >= startDate && x.ResultDate < endDate && x.TestPointName == tpName && x.TestTypeName == testTypeName).Select(x => new { x.ResultId, x.MeasurementId, x.ThresholdType }).ToList();
                    // These Select calls are deferred over the in-memory list and are enumerated
                    // when the entity query below runs, where each Contains becomes a membership
                    // test on their values. An empty view result makes every Contains false, so no
                    // rows are returned.
                    var ResultId = resultList.Select(x => x.ResultId);
                    var measurementId = resultList.Select(x => x.MeasurementId);
                    var thresholdType = resultList.Select(x => x.ThresholdType);

                    // AsNoTracking reads the joined rows without attaching them to the context;
                    // here they are only projected and never saved.
                    var results = (from testPointResult in context.TestPointResult.AsNoTracking()
                                   join testpointmaster in context.TestPointMaster.AsNoTracking()
                                   on testPointResult.TestPointId equals testpointmaster.TestPointId
                                   select new
                                   {
                                       testPointResult,
                                       testpointmaster
                                   });
                    // Both date bounds are inclusive. The test point is matched by organization, name
                    // and location, not id, so results from every test point with that name at that
                    // location are kept. Each Contains
                    // check is independent, so a row passes if its ResultId, MeasurementId and
                    // ThresholdType each appear somewhere in the view rows, even in different
                    // ones.
                    var resultAfterfilter = results.Where(m => m.testPointResult.ResultDate >= startDate &&
                                               m.testPointResult.ResultDate <= endDate &&
                                               m.testpointmaster.OrganizationId == orgId &&
                                               m.testpointmaster.TestPointName.Equals(tpName) &&
                                               m.testpointmaster.LocationId == tpLocId &&
                                               ResultId.Contains(m.testPointResult.ResultId) &&
                                               measurementId.Contains(m.testPointResult.MeasurementId) &&
                                               thresholdType.Contains(m.testPointResult.ThresholdType));
                    // This is still a deferred query; nothing runs against the database until the
                    // ToList below.
                    var finalResult = (from result in resultAfterfilter
                                       select new
                                       {
                                           // When a result has no stored TimeZoneShortCode,
                                           // TimeZonecode falls back to the TimeZoneShortName of
                                           // the first TimezoneMaster row whose Timezone equals
                                           // the result's TimeZoneName; otherwise the stored code
                                           // is used.
                                           ResultId = result.testPointResult.ResultId,
                                           TimeZoneval = result.testPointResult.TimeZoneName,
                                           Result = result.testPointResult.Result,
                                           ATPPassThreshold = result.testPointResult.ATPPassThreshold,
                                           ATPFailThreshold = result.testPointResult.ATPFailThreshold,
                                           ResultTakenByName = result.testPointResult.ResultTakenByName,
                                           IsRetest = result.testPointResult.IsRetest,
                                           ResultDate = result.testPointResult.ResultDate,
                                           ResultValue = result.testPointResult.ResultValue,
                                           TimeZonecode = result.testPointResult.TimeZoneShortCode == null ? (from x in context.TimezoneMaster where x.Timezone == result.testPointResult.TimeZoneName select x).Take(1).Select(y => y.TimeZoneShortName).FirstOrDefault().ToString() : result.testPointResult.TimeZoneShortCode,
                                           ThresholdType = result.testPointResult.ThresholdType,
                                           UnitName = result.testPointResult.UnitName,
                                       });

                    // Runs the filtered, projected query, including the nested timezone lookup,
                    // while the context is still open.
                    var filterResult = finalResult.ToList();

                    queryResult = new List<TestResultData>();
                    nameResult = new List<TestResultData>();
                    locationResult = new List<TestResultData>();

                    // This format string is used to render ResultDate for this organization and
                    // user.
                    string dateTimeFormat = CommonFunctions.getDateAndTimeFormat(orgId, userId);

                    // A numeric field stays null when its stored value is null; otherwise it is
                    // converted to long and passed, with the row's ThresholdType and numberFormat,
                    // to setResult or setThreshold. IsRetest becomes "Yes" only for true, so false
                    // and null both read "No". UnitName is blank unless the row is MEASURABLE and
                    // has a non-blank unit, and a null ResultDate becomes an empty string.
                    queryResult = filterResult.Select(m => new TestResultData
                    {
                        ResultId = m.ResultId,
                        TimeZoneVal = m.TimeZoneval,
                        Result = m.Result != null ? (long?)CommonFunctions.setResult(Convert.ToInt64(m.Result), m.ThresholdType, numberFormat) : null,
                        ATPPassThreshold = m.ATPPassThreshold != null ? (long?)CommonFunctions.setThreshold(Convert.ToInt64(m.ATPPassThreshold), m.ThresholdType, numberFormat) : null,
                        ATPFailThreshold = m.ATPFailThreshold != null ? (long?)CommonFunctions.setThreshold(Convert.ToInt64(m.ATPFailThreshold), m.ThresholdType, numberFormat) : null,
                        ResultTakenBy = m.ResultTakenByName,
                        IsRetest = m.IsRetest == true ? "Yes" : "No",
                        UnitName = string.IsNullOrWhiteSpace(m.UnitName) || !(m.ThresholdType == (short)EnumerationValues.ThresholdType.MEASURABLE) ? string.Empty : m.UnitName,
                        TimeZoneCode = m.TimeZonecode,
                        ResultDate = m.ResultDate != null ? ((DateTime)m.ResultDate).ToString(dateTimeFormat) : string.Empty,
                    }).ToList();
                    // Built from the same rows with the same mapping as queryResult.
                    nameResult = filterResult.Select(m => new TestResultData
                    {
                        ResultId = m.ResultId,
                        TimeZoneVal = m.TimeZoneval,
                        Result = m.Result != null ? (long?)CommonFunctions.setResult(Convert.ToInt64(m.Result), m.ThresholdType, numberFormat) : null,
                        ATPPassThreshold = m.ATPPassThreshold != null ? (long?)CommonFunctions.setThreshold(Convert.ToInt64(m.ATPPassThreshold), m.ThresholdType, numberFormat) : null,
                        ATPFailThreshold = m.ATPFailThreshold != null ? (long?)CommonFunctions.setThreshold(Convert.ToInt64(m.ATPFailThreshold), m.ThresholdType, numberFormat) : null,
                        ResultTakenBy = m.ResultTakenByName,
                        IsRetest = m.IsRetest == true ? "Yes" : "No",
                        UnitName = string.IsNullOrWhiteSpace(m.UnitName) || !(m.ThresholdType == (short)EnumerationValues.ThresholdType.MEASURABLE) ? string.Empty : m.UnitName,
                        TimeZoneCode = m.TimeZonecode,
                        ResultDate = m.ResultDate != null ? ((DateTime)m.ResultDate).ToString(dateTimeFormat) : string.Empty,
                    }).ToList();
                    // Built from the same rows with the same mapping as queryResult and
                    // nameResult.
                    locationResult = filterResult.Select(m => new TestResultData
                    {
                        ResultId = m.ResultId,
                        TimeZoneVal = m.TimeZoneval,
                        Result = m.Result != null ? (long?)CommonFunctions.setResult(Convert.ToInt64(m.Result), m.ThresholdType, numberFormat) : null,
                        ATPPassThreshold = m.ATPPassThreshold != null ? (long?)CommonFunctions.setThreshold(Convert.ToInt64(m.ATPPassThreshold), m.ThresholdType, numberFormat) : null,
                        ATPFailThreshold = m.ATPFailThreshold != null ? (long?)CommonFunctions.setThreshold(Convert.ToInt64(m.ATPFailThreshold), m.ThresholdType, numberFormat) : null,
                        ResultTakenBy = m.ResultTakenByName,
                        IsRetest = m.IsRetest == true ? "Yes" : "No",
                        UnitName = string.IsNullOrWhiteSpace(m.UnitName) || !(m.ThresholdType == (short)EnumerationValues.ThresholdType.MEASURABLE) ? string.Empty : m.UnitName,
                        TimeZoneCode = m.TimeZonecode,
                        ResultDate = m.ResultDate != null ? ((DateTime)m.ResultDate).ToString(dateTimeFormat) : string.Empty,
                    }).ToList();
                    // Union drops items that TestResultData's Equals and GetHashCode treat as
                    // duplicates and keeps first-seen order, so the combined list starts with
                    // queryResult's rows.
                    queryResult = queryResult.Union(nameResult).ToList();
                    queryResult = queryResult.Union(locationResult).ToList();


                }
                // Ordering the "Yes"/"No" strings puts "No" before "Yes", so first-time results
                // come before retests. OrderBy is stable, so each group keeps the order produced
                // by the merge above.
                return queryResult.OrderBy(x => x.IsRetest).ToList();
            }
            catch (Exception e)
            {
                // Only one level of InnerException is read, so the message is the direct inner
                // exception's when there is one, otherwise the outer exception's.
                string message = e.InnerException != null ? e.InnerException.Message : e.Message;
                // Frame 0 of a stack trace built here is this method's own frame; it is logged
                // with the current UTC time and the message.
                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, message);
                // Callers receive a plain Exception holding just this message; the original
                // exception's type, stack trace and inner exception are not carried over.
                throw new Exception(message);
            }
        }
    }
}
