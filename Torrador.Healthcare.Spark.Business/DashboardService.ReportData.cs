/*
 * Builds a rendered dashboard report as a byte array from one organization's result rows, or
 * returns null when the filters match no rows. It resolves the date range and test type ids, loads
 * the rows and summary data, and works out pass percentages and trend values: per test plan, per
 * location for plan 1, and per failed test point. It then turns each row into a SparkReportModel,
 * whose trend values come from lookups into those earlier lists. It also fills in the first-test
 * summary and the per-test-order overview, sorts rows into groups newest first, and adds optional
 * variables, an MSS grid and the non-swab message. The resultSet and reportDataSet objects collect
 * all of this in step order before ReportService renders it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System.Web;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Class to get dashboard data
    /// </summary>
    public partial class DashboardService : IDashboardService
    {
        /// <summary>
        /// Returns data to render chart and grid 
        /// </summary>
        /// <param name="dashboardFilter">Dashboard filter information</param>
        /// <param name="additionalFilter">Additional dashboard filter information</param>
        /// <param name="requestedData">Requested data from client side</param>
        /// <param name="language">Language</param>
        /// <returns>Dashboard data</returns>
        public byte[] GetReportData(DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter, short requestedData, string language)
        {
            try
            {
                // Applies the requested language before any data is loaded or any Messages text is
                // read further down.
                KeyValueExtractor.SetLocaleInformation(language);
                // Collects every section of the report; the same object is passed to ReportService
                // at the end.
                var resultSet = new SSRSReportModel();

                // Two instances of the data Dashboard class are used: this one loads result rows
                // and variable details, and the one below resolves test type ids.
                var data = new Data.Dashboard();

                // The dictionary is read by its "startDate" and "endDate" keys, and both bounds
                // are used for test types and result rows alike.
                var dictDateForTestTypes = this.GetDateRange(dashboardFilter);
                var dashboard = new Torrador.Healthcare.Spark.Data.Dashboard();
                // Overwrites TestTypeArray on the caller's filter object, so the resolved ids also
                // reach RenderReport through that same filter.
                dashboardFilter.TestTypeArray = dashboard.GetTestTypeIds(dashboardFilter.OrganizationId, dashboardFilter.TestTypeArray, dashboardFilter.UserId, dictDateForTestTypes["startDate"], dictDateForTestTypes["endDate"]);
                // Each parameter filter becomes a (CategoryId, ParameterId) pair; with no
                // parameter filter, null is passed on instead of an empty list.
                var parameterDetailsList = additionalFilter.ParameterDetail != null ? additionalFilter.ParameterDetail.Select(x => new KeyValuePair<int, int>(x.CategoryId, x.ParameterId)).ToList() : null;
                // Returns both the row list and the summary sections (FirstTestSummary,
                // ResultOverview) used later in this method.
                PdfReportCustomEntity result = data.GetResultReportData(dashboardFilter.OrganizationId, dictDateForTestTypes["startDate"], dictDateForTestTypes["endDate"], dashboardFilter.TestTypeArray, dashboardFilter.SamplePlanArray, parameterDetailsList, additionalFilter.LocationId, dashboardFilter.UsersArray, additionalFilter.ResultFilter, additionalFilter.IncludeRetest, additionalFilter.ResultMin, additionalFilter.ResultMax);
                List<DashBoardView> DashBoard = result.DashBoardView;
                resultSet.LocationName = result.LocationName;
                resultSet.TesterName = result.TesterName;
                // With no rows nothing is rendered and callers receive null rather than a byte
                // array.
                if (!DashBoard.Any())
                {
                    return null;
                }

                // Slicing Data For Regression Analysis
                var slicedResultCollection = this.SliceDataForRegressionAnalysis(DashBoard);

                //// Trend By Test Plan
                var reportDataSet = new List<SparkReportModel>();

                // Plan id 1 is left out here and handled per location below. PassPercentage uses a
                // double division, so 3 passes out of 4 rows gives 75 instead of 0. The trend is 0
                // when no sliced data exists.
                resultSet.TestPlanTrend = DashBoard.Where(x => x.TestPlanId != 1).GroupBy(x => x.TestPlanId)
                        .Select(y => new TestPlanTrendModel
                        {
                            TestPlanId = y.FirstOrDefault().TestPlanId,
                            TestPlanName = y.FirstOrDefault().TestPlanName,
                            PassPercentage =
                                y.Count(z => z.Result == Convert.ToInt32(R12Status.Pass)) / (double)y.Count() * 100,
                            TrendByTestPlan = slicedResultCollection == null
                                ? (short)0
                                : Convert.ToInt16(this.CalculateTrendForReport(slicedResultCollection.Where(x => x.Value.TestPlanId == y.Key).ToList()))
                        }).ToList();

                //// Trend By Testplan and Location Name
                if (resultSet.TestPlanTrend != null)
                {
                    // Plan 1 rows are split per location and appended to the same TestPlanTrend
                    // list, so one list serves both plans and locations. Each location's entry
                    // takes the negated LocationId (0 when there is none) as its plan id, as its
                    // report rows do below.
                    var listTestPlanByLocationModel = DashBoard.Where(x => x.TestPlanId == 1).GroupBy(x => x.LocationId)
                        .Select(y => new TestPlanTrendModel
                        {
                            TestPlanId = y.Key == null ? 0 : -y.Key.Value,
                            TestPlanName = y.FirstOrDefault().TestPlanName,
                            PassPercentage =
                                y.Count(z => z.Result == Convert.ToInt32(R12Status.Pass)) / (double)y.Count() * 100,
                            TrendByTestPlan = slicedResultCollection == null
                                ? (short)0
                                : Convert.ToInt16(this.CalculateTrendForReport(slicedResultCollection.Where(x => x.Value.TestPlanId == 1 && x.Value.LocationId == y.Key).ToList()))
                        }).ToList();

                    // Collating two resultsets so that single resultset contains data for TestPlan and TestPlan By Location 
                    if (listTestPlanByLocationModel != null && listTestPlanByLocationModel.Count > 0)
                    {
                        // Location entries are appended after the plan entries, and the row loop
                        // later finds an entry by matching its mapped plan id with FirstOrDefault.
                        listTestPlanByLocationModel.ForEach(testResultPlan =>
                        {
                            resultSet.TestPlanTrend.Add(testResultPlan);
                        });
                    }
                }
                else
                {
                    // Starts an empty list so the per-location entries built below can be added to
                    // it.
                    resultSet.TestPlanTrend = new List<TestPlanTrendModel>();
                    var listTestPlanByLocationModel = DashBoard.Where(x => x.TestPlanId == 1).GroupBy(x => x.LocationId)
                        .Select(y => new TestPlanTrendModel
                        {
                            TestPlanId = y.Key == null ? 0 : -y.Key.Value,
                            TestPlanName = y.FirstOrDefault().TestPlanName,
                            PassPercentage =
                                y.Count(z => z.Result == Convert.ToInt32(R12Status.Pass)) / (double)y.Count() * 100,
                            TrendByTestPlan = slicedResultCollection == null
                                ? (short)0
                                : Convert.ToInt16(this.CalculateTrendForReport(slicedResultCollection.Where(x => x.Value.TestPlanId == 1 && x.Value.LocationId == y.Key).ToList()))
                        }).ToList();

                    // Collating two resultsets so that single resultset contains data for TestPlan and TestPlan By Location 
                    if (listTestPlanByLocationModel != null && listTestPlanByLocationModel.Count > 0)
                    {
                        listTestPlanByLocationModel.ForEach(testResultPlan =>
                        {
                            resultSet.TestPlanTrend.Add(testResultPlan);
                        });
                    }
                }

                // Trend By Test Point
                var trendPerFailedTestPoint = DashBoard.GroupBy(x => new { ResultId = x.ResultId, x.TestPointUniqueId, x.TestMethodId, x.TestPlanId })
                                 .Where(x => x.Any(y => y.Result == Convert.ToInt32(R12Status.Fail)))
                                 .Select(y =>
                                 {
                                     // The group key includes ResultId, so one test point, method
                                     // and plan can appear in several groups; all of them get the
                                     // same trend, because the filter below ignores ResultId.
                                     string testPointUniqueId = y.FirstOrDefault().TestPointUniqueId;
                                     short testMethodId = y.FirstOrDefault().TestMethodId;
                                     int testPlanId = y.FirstOrDefault().TestPlanId;

                                     // Only groups with at least one failed row reach this point,
                                     // so only failing test points get an entry that the row loop
                                     // can match.
                                     int trendFound = slicedResultCollection != null
                                         ? this.CalculateTrendForReport(slicedResultCollection.Where(x => x.Value.TestPlanId == y.Key.TestPlanId
                                                                                                     && x.Value.TestPointUniqueId == y.Key.TestPointUniqueId
                                                                                                     && x.Value.TestMethodId == y.Key.TestMethodId).ToList())
                                         : 0;

                                     return new
                                     {
                                         TestPointUniqueId = testPointUniqueId,
                                         TestMethodType = testMethodId,
                                         TestPlanId = testPlanId,
                                         TrendValue = trendFound
                                     };
                                 }).ToList();

                // Trend changes how retest dates are chosen below, and MSS adds the MSS grid.
                var reportType = (ReportType)requestedData;
                // These formats and the organization's short time zone name are used to build each
                // row's ResultDateString.
                var dateTimeFormat = CommonFunctions.getDateAndTimeFormat(dashboardFilter.OrganizationId, dashboardFilter.UserId);
                string orgTimezoneName = new OrganizationConfigurationManager().GetTimezoneOfOrganization(dashboardFilter.OrganizationId);
                string orgTimeZoneShortName = CommonFunctions.getTimeZoneShortName(orgTimezoneName);

                // The counter is advanced inside Select, so numbers follow the order in which each
                // (ResultId, TestPointUniqueId, TestMethodId) combination first appears. For
                // example, combinations A, B, A map to A=1 and B=2. ToList fixes these numbers
                // once.
                int uid = 1;
                // Values take the form ResultId_TestPointUniqueId_TestMethodId, and each row's
                // UniqueId below looks up its number by that same string.
                var mappingList = DashBoard.GroupBy(x => new { ResultId = x.ResultId, x.TestPointUniqueId, x.TestMethodId })
                    .Select(x => x.FirstOrDefault())
                    .Select(x => new KeyValuePair<int, string>(uid++, x.ResultId + "_" + x.TestPointUniqueId + "_" + x.TestMethodId))
                    .ToList();

                // Sorting by ReTestOrder within each result and test point puts the ReTestOrder 1
                // row in reportDataSet before rows with higher orders. The Trend date lookup below
                // searches the rows already added.
                DashBoard
                    .OrderBy(x => x.ResultId)
                    .ThenBy(x => x.TestPointId)
                    .ThenBy(x => x.ReTestOrder)
            .ToList()
            .ForEach(d =>
            {
                // Acts as a multiplier for NormalizedResultValue: a value up to three times
                // FailThreshold is kept, and a larger or null value becomes FailThreshold. With
                // threshold 100, 250 stays 250, but 400 becomes 100.
                var sparkReportWithNoStatusDefinition = 3;
                // Uses the same id mapping as TestPlanid below (plan 1 becomes the negated
                // location id, or 0), so each row finds its plan or location trend. A missing
                // entry gives a trend of 0.
                var resultTrendByTestplan = resultSet.TestPlanTrend.FirstOrDefault(x => x.TestPlanId == (d.TestPlanId == 1 ? (d.LocationId == null ? 0 : -d.LocationId.Value) : d.TestPlanId));
                // Test point ids are compared case-insensitively. When a point has no failing
                // group the result is null, and Convert.ToInt16 turns the missing TrendValue into
                // 0.
                var resultFailTrendByTestpoint = trendPerFailedTestPoint.FirstOrDefault(z => z.TestPointUniqueId.Equals(d.TestPointUniqueId, StringComparison.InvariantCultureIgnoreCase) && z.TestMethodType == d.TestMethodId && z.TestPlanId == d.TestPlanId);

                // The status columns are 0/1 flags: the Int variants count only first tests (not
                // retests), and AdditionalfailCol counts only failed retests. For Trend reports, a
                // retest takes the date of its ReTestOrder 1 row, matched through
                // OriginalMeasurementId, when that row has already been added. Test point names
                // not marked Is3MSwab get a leading "*".
                reportDataSet.Add(new SparkReportModel
                {
                    AdditionalfailCol = Convert.ToInt16(d.Retest && d.Result == Convert.ToInt32(R12Status.Fail) ? 1 : 0),
                    CapaComments = d.CapaComments,
                    CautionCol = Convert.ToInt16(d.Result == Convert.ToInt32(R12Status.Caution) ? 1 : 0),
                    CautionIntCol = Convert.ToInt16(!d.Retest && d.Result == Convert.ToInt32(R12Status.Caution) ? 1 : 0),
                    failCol = Convert.ToInt16(d.Result == Convert.ToInt32(R12Status.Fail) ? 1 : 0),
                    failIntCol = Convert.ToInt16(d.Retest == false && d.Result == Convert.ToInt32(R12Status.Fail) ? 1 : 0),
                    FailThreshold = d.FailThreshold,
                    FailTrendByTestPoint = Convert.ToInt16(resultFailTrendByTestpoint?.TrendValue),
                    LocationId = d.LocationId,
                    LocationName = d.LocationName,
                    MeasurementId = d.MeasurementId,
                    NormalizedResultValue = d.ResultValue != null && Convert.ToDecimal(d.ResultValue.Value) <= (d.FailThreshold * sparkReportWithNoStatusDefinition) ? (decimal?)d.ResultValue.Value : d.FailThreshold,
                    OrganizationId = d.OrganizationId,
                    OriginalMeasurementId = d.OriginalMeasurementId,
                    passCol = Convert.ToInt16(d.Result == Convert.ToInt32(R12Status.Pass) ? 1 : 0),
                    PassColIdentifier = Convert.ToInt16(d.Result == Convert.ToInt32(R12Status.Pass) ? 1 : 0),
                    passIntCol = Convert.ToInt16(d.Retest == false && d.Result == Convert.ToInt32(R12Status.Pass) ? 1 : 0),
                    PassThreshold = d.PassThreshold,
                    Result = d.Result,
                    ResultDate = reportType != ReportType.Trend ? d.ResultDate.Value : (d.Retest == false ? d.ResultDate.Value : reportDataSet.FirstOrDefault(r => r.ResultId == d.ResultId && r.MeasurementId == d.OriginalMeasurementId && r.TestPointUniqueId == d.TestPointUniqueId && r.OrganizationId == d.OrganizationId && r.ReTestOrder == 1) != null ? reportDataSet.FirstOrDefault(r => r.ResultId == d.ResultId && r.MeasurementId == d.OriginalMeasurementId && r.TestPointUniqueId == d.TestPointUniqueId && r.OrganizationId == d.OrganizationId && r.ReTestOrder == 1).ResultDate.Value : d.ResultDate.Value),
                    ResultDateString = CommonFunctions.getDateString(d.ResultDate != null ? d.ResultDate : null, dateTimeFormat, d.TimeZoneShortName, d.TimeZoneName == null, orgTimeZoneShortName),
                    ResultId = d.ResultId.Value,
                    ResultValue = d.ResultValue,
                    ReTest = d.Retest,
                    TesterId = d.TesterId,
                    TesterName = d.TesterName,
                    TestIntCol = Convert.ToInt16(!d.Retest ? 1 : 0),
                    TestPlanid = d.TestPlanId == 1 ? (d.LocationId == null ? 0 : -d.LocationId.Value) : d.TestPlanId,
                    TestPlanName = d.TestPlanName,
                    TestPointId = d.TestPointId,
                    TestPointName = d.Is3MSwab ? d.TestPointName : "*" + d.TestPointName,
                    TestType = d.TestMethodName,
                    TestTypeId = d.TestMethodId,
                    TrendByTestPlan = Convert.ToInt16(resultTrendByTestplan == null ? 0 : resultTrendByTestplan.TrendByTestPlan),
                    UntestedCol = Convert.ToInt16(d.Result == Convert.ToInt32(R12Status.Untested) ? 1 : 0),
                    ReTestOrder = d.ReTestOrder,
                    TestPointUniqueId = d.TestPointUniqueId,
                    UnitName = d.UnitName,
                    UniqueId = "R" + d.ResultId.ToString() + "_" + mappingList.FirstOrDefault(z => z.Value == d.ResultId + "_" + d.TestPointUniqueId + "_" + d.TestMethodId).Key
                });
            });
            #region 14453
            // Always holds exactly one summary entry, with all counts set to zero when the data
            // layer returns none.
            resultSet.FirstTestSummary = new List<FirstTestSummaryModel>();
            if (result.FirstTestSummary != null)
            {
                resultSet.FirstTestSummary.Add(
                    new FirstTestSummaryModel(result.FirstTestSummary.InitialTestsCount,
                                                result.FirstTestSummary.InitialPassTestsCount,
                                                result.FirstTestSummary.InitialCautionTestsCount,
                                                result.FirstTestSummary.InitialFailTestsCount,
                                                result.FirstTestSummary.RetestFailCount,
                                                result.FirstTestSummary.TotalTest)
                    );

            }
            else
            {
                resultSet.FirstTestSummary.Add(
                    new FirstTestSummaryModel(0, 0, 0, 0, 0, 0));
            }
            #endregion
            resultSet.ResultOverview = new List<AllResultOverviewModel>();

            // The highest test order gets the final-retest label. With orders 1, 2 and 3, the
            // names are first test, retest (1) and final retest; order 1 keeps the first-test
            // label because that check comes first.
            var MaxTestOrder = result.ResultOverview.Max(x => x.TestOrder);
            result.ResultOverview.ForEach(x =>
            {
                resultSet.ResultOverview.Add(new AllResultOverviewModel
                {
                    CautionCount = x.CautionCount,
                    CumulativePercentage = x.CumulativePercentage,
                    FailCount = x.FailCount,
                    PassCount = x.PassCount,
                    TestCount = x.TestCount,
                    TestOrder = x.TestOrder,
                    TestName = x.TestOrder == 1 ? Messages.Dashboard_FirstTest : (x.TestOrder == MaxTestOrder) ? Messages.Dashboard_FinalRetest : Messages.ReportDashboard_Retest + "(" + (x.TestOrder - 1).ToString() + ")",
                    UntestedCount = x.UntestedCount
                });
            });

            // Rows are grouped by UniqueId, so each group is one result, test point and method
            // with its retests, sorted from oldest to newest.
            var reportingResult = reportDataSet.GroupBy(x => x.UniqueId).Select(x => x.OrderBy(y => y.ResultDate).ToList()).ToList();
            List<SparkReportModel> orderedReportModel = new List<SparkReportModel>();
            // Groups are placed newest first, ranked by their earliest date.
            reportingResult.OrderByDescending(x => x.FirstOrDefault().ResultDate).ThenByDescending(x => x.FirstOrDefault().ResultDate?.TimeOfDay).ToList().ForEach(x =>
            {
                // Reversing each group puts its newest row first. A group dated day 1 and day 3 is
                // appended as day 3, then day 1.
                x.Reverse();
                orderedReportModel.AddRange(x);
            });
                resultSet.ReportModel = orderedReportModel;
                // Variable names are fetched only when at least one parameter filter is set, and
                // they are looked up by each filter's CompositeId.
                if (additionalFilter.ParameterDetail != null && additionalFilter.ParameterDetail.Count() > 0)
                {
                    resultSet.Variables = data.GetVariableDetails(dashboardFilter.OrganizationId, additionalFilter.ParameterDetail.Select(i => i.CompositeId).ToList()).Select(res => new Variables
                    {
                        CategoryId = res.OrganizationCategoryId,
                        ParameterId = res.ParameterId,
                        ParameterName = res.ParameterName
                    }).ToList();
                }

                // The MSS grid is built only from first-test rows that have a date, so retests are
                // left out.
                if (requestedData == (short)ReportType.MSS)
                {
                    resultSet.MssDataModel = this.SetUpDataForMSSGrid(reportDataSet.Where(r => r.ReTest == false && r.ResultDate != null), dashboardFilter);
                }

                // The "*" prefix added to non-swab test point names above is what this scan looks
                // for; one marked row is enough to show the message.
                bool non3MSwab = false;
                if (reportDataSet != null)
                {
                    foreach (var item in reportDataSet)
                    {
                        if (item.TestPointName.Contains('*'))
                        {
                            non3MSwab = true;
                            break;
                        }
                    }
                }

                if (non3MSwab)
                {
                    resultSet.Non3MswabMessage = Messages.Non3MswabMessage;
                }
                else
                {
                    // An empty string, not null, is set when every row is a swab test point.
                    resultSet.Non3MswabMessage = string.Empty;
                }

                // The rendered bytes from ReportService are returned as they are; the request type
                // picks the report inside RenderReport.
                var objReportService = new ReportService();
                return objReportService.RenderReport(resultSet, dashboardFilter, additionalFilter, requestedData);
            }
            catch (Exception)
            {
                // The bare throw rethrows the exception with its original stack trace.
                throw;
            }
        }
    }
}
