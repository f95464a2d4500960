/*
 * Assembles sample-plan dashboard data from Dashboard.GetDashboardViewForSamplePlan rows and
 * updates a test point's required flag. The two read methods follow the same path: resolve the
 * date range with GetDateRange, replace the caller's dashboardFilter.TestTypeArray with looked-up
 * test type ids, and fetch the rows. They then drop rows whose result differs from
 * MapResultFilter's value unless the filter is All, and project what remains into grid or chart
 * items. The grid method also numbers distinct result/test point/method triples and uses those
 * numbers to build row ids for grouping retests. The update method checks the workflow, resolves
 * its organization, and delegates to Dashboard; any failure is rethrown as a WebFaultException
 * carrying the MessageDetail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Text.RegularExpressions;
using Accord.Statistics.Analysis;
using FileHelpers;
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;

namespace Torrador.Healthcare.Spark.Business
{
    public partial class DashboardService : IDashboardService
    {
        #region Sample Plan
        /// <summary>
        /// Get the details of sample plan for dashboard page
        /// </summary>
        /// <param name="dashboardFilter">Model for providing filter criteria</param>   
        /// <param name="SamplePlanId">Sample plan select</param>
        /// <param name="locationId">Location id (will be zero for all plants)</param>
        /// <returns></returns>
        public TestGridDetails GetSamplePlanResultDetails(DashboardFilter dashboardFilter, int SamplePlanId, int locationId = 0)
        {
            var dashboard = new Dashboard();
            // dateFilter is read below only through its "startDate" and "endDate" keys.
            var dateFilter = GetDateRange(dashboardFilter);
            // Overwrites TestTypeArray on the caller's filter object, so the caller sees the
            // narrowed ids after this call returns.
            dashboardFilter.TestTypeArray = dashboard.GetTestTypeIdsForSamplePlanGrid(dashboardFilter.TestTypeArray,
                dashboardFilter.OrganizationId).ToArray();
            // In the Where below, the All check short-circuits, so resultFilter is only compared
            // when a specific result is requested.
            var resultFilter = MapResultFilter(dashboardFilter.ResultFilter);

            // The single location goes in as a one-element array; how a zero id is treated is up
            // to GetDashboardViewForSamplePlan.
            var locationIdList = new int[] { locationId };
            var sampleData =
                dashboard.GetDashboardViewForSamplePlan(dashboardFilter.OrganizationId, dateFilter["startDate"],
                    dateFilter["endDate"], dashboardFilter.TestTypeArray, SamplePlanId, locationIdList, dashboardFilter.UsersArray).Where(
                        x =>
                            dashboardFilter.ResultFilter == (int)ResultFilter.All ||
                            x.Result == resultFilter).ToList();

            // The lambda captures uid and increments it as ToList enumerates, so keys run 1, 2, 3…
            // in the order the groups are first met.
            var uid = 1;
            // Builds one entry per distinct (ResultId, TestPointUniqueId, TestMethodId) triple,
            // with the triple joined by underscores as the value. For example, rows with triples
            // (10,A,3), (10,A,3), (10,B,3) give [(1,"10_A_3"), (2,"10_B_3")].
            var mappingList =
              sampleData.GroupBy(
                    x =>
                        new {x.ResultId, x.TestPointUniqueId, x.TestMethodId}).Select(
                            x => x.FirstOrDefault())
                .Select(
                    x =>
                        new KeyValuePair<int, string>((uid++),
                            x.ResultId + "_" + x.TestPointUniqueId + "_" + x.TestMethodId)).ToList();

            // The format is fetched once for this organization and user, then reused for every
            // row's DateTimeString.
            var datetimeFormat = CommonFunctions.getDateAndTimeFormat(dashboardFilter.OrganizationId, dashboardFilter.UserId);
            // Rows are sorted by ResultId, TestPointId, then ReTestOrder before projection.
            // Result, ReTestOrder and TestMethodId are read with .Value or an int cast, so each
            // row must have them non-null. Value text is empty for VI or a null value.
            // UXL100/AQF/AQT get no decimals, and Temp gets one decimal plus the unit's first
            // character (4.26 with unit "F" gives "4.3F"). Other methods get two decimals. Names
            // of rows that are not a 3M swab get a "*" prefix. UniqueId is "R" + ResultId + "_" +
            // mapping key, e.g. "R10_2". RetestOrder becomes zero-based.
            var testGridDetails = new TestGridDetails
            {
                SamplePlanId = SamplePlanId,
                GridData =
                    SamplePlanId != 1
                        ? sampleData.OrderBy(x => x.ResultId).ThenBy(x => x.TestPointId).ThenBy(x => x.ReTestOrder)
                            .Select(
                                x =>
                                    new SamplePlanDetailsGridItem
                                    {
                                        LastResultDate =
                                            x.ResultDate == null
                                                ? (DateTime?)null
                                                : x.ResultDate.Value,
                                        LastResultStatus = x.Result.Value,
                                        LastResultValue =
                                            x.TestMethodShortName != "VI"
                                            && x.ResultValue != null
                                                ? (x.TestMethodShortName == "UXL100" ||
                                                       x.TestMethodShortName == "AQF" ||
                                                       x.TestMethodShortName == "AQT")
                                                      ? x.ResultValue.Value.ToString("F0")
                                                      : (x.TestMethodShortName == "Temp")
                                                          ? x.ResultValue.Value.ToString("F1") + (!string.IsNullOrEmpty(x.UnitName) ? x.UnitName.Substring(0, 1) : "")
                                                          :  x.ResultValue.Value.ToString("F2")
                                                : "",
                                        TestPointName = x.Is3MSwab ? x.TestPointName : "*" + x.TestPointName,
                                        TestTypeName = x.TestMethodName,
                                        TestPointId = x.TestPointId == null ? 0 : (int)x.TestPointId,
                                        MeasurementId = x.MeasurementId,
                                        UniqueId =
                                            "R" + x.ResultId + "_" +
                                            mappingList.FirstOrDefault(y => y.Value == (x.ResultId + "_" + x.TestPointUniqueId + "_" + x.TestMethodId)).Key,
                                        RetestOrder = (int)x.ReTestOrder - 1,
                                        TimeZoneShortName = x.TimeZoneShortName,
                                        CapaComments = x.CapaComments,
                                        TestMethodId = (int)x.TestMethodId,
                                        TestMethodShortName = x.TestMethodShortName,
                                        HierarchicalLocationName = x.HierarchicalLocationName,
                                        LocationName = x.LocationName,
                                        DateTimeString = CommonFunctions.getDateString(
                                           x.ResultDate == null ? (DateTime?)null : x.ResultDate.Value,
                                           datetimeFormat, null, false, null)
                                    }).ToList()
                        : sampleData.OrderBy(x => x.ResultId).ThenBy(x => x.TestPointId).ThenBy(x => x.ReTestOrder)
                            .Select(
                                x =>
                                    new SamplePlanDetailsGridItem
                                    {
                                        LastResultDate =
                                            x.ResultDate == null
                                                ? (DateTime?)null
                                                : x.ResultDate.Value,
                                        LastResultStatus = x.Result.Value,
                                        LastResultValue = x.TestMethodShortName != "VI"
                                            && x.ResultValue != null
                                                ? (x.TestMethodShortName == "UXL100" ||
                                                       x.TestMethodShortName == "AQF" ||
                                                       x.TestMethodShortName == "AQT")
                                                      ? x.ResultValue.Value.ToString("F0")
                                                      : (x.TestMethodShortName == "Temp")
                                                          ? x.ResultValue.Value.ToString("F1") + (!string.IsNullOrEmpty(x.UnitName) ? x.UnitName.Substring(0, 1) : "")
                                                          : x.ResultValue.Value.ToString("F2")
                                                : "",
                                        TestPointName = x.Is3MSwab ? x.TestPointName : "*" + x.TestPointName,
                                        TestTypeName = x.TestMethodName,
                                        TestPointId = x.TestPointId == null ? 0 : (int)x.TestPointId,
                                        MeasurementId = x.MeasurementId,
                                        UniqueId =
                                            "R" + x.ResultId + "_" +
                                            mappingList.FirstOrDefault(y => y.Value == (x.ResultId + "_" + x.TestPointUniqueId + "_" + x.TestMethodId)).Key,
                                        RetestOrder = (int)x.ReTestOrder - 1,
                                        TimeZoneShortName = x.TimeZoneShortName,
                                        CapaComments = x.CapaComments,
                                        TestMethodId = (int)x.TestMethodId,
                                        TestMethodShortName = x.TestMethodShortName,
                                        HierarchicalLocationName = x.HierarchicalLocationName,
                                        LocationName = x.LocationName,
                                        DateTimeString = CommonFunctions.getDateString(
                                           x.ResultDate == null ? (DateTime?)null : x.ResultDate.Value,
                                           datetimeFormat, null, false, null)
                                    }).ToList()
            };
            // UniqueId encodes the whole triple, so each group holds every retest of one result,
            // test point and method. Within a group, rows sort oldest first, and a null date sorts
            // before any date.
            var groupedData =
                testGridDetails.GridData.GroupBy(x => x.UniqueId).Select(x => x.OrderBy(y => y.LastResultDate).ToList()).ToList();

            // GridData is emptied and then refilled group by group, so the final order comes only
            // from the loop below.
            testGridDetails.GridData = new List<SamplePlanDetailsGridItem>();
            // Order the groups by their earliest result date, newest group first.
            // Groups whose earliest row has no date sort last.
            groupedData.OrderByDescending(x => x.FirstOrDefault().LastResultDate).ThenByDescending(
                    x => x.FirstOrDefault().LastResultDate?.TimeOfDay).ToList()
                .ForEach(x =>
                {
                    // Reverses the group in place, so each group is written newest result first
                    // while groups keep the order chosen above.
                    x.Reverse();
                    testGridDetails.GridData.AddRange(x);
                });

            return testGridDetails;
        }
        #endregion

        #region Test Point Chart
        /// <summary>
        /// Fetch the details of the selected test point
        /// The time on the x-axis is in the selected organisation time
        /// </summary>
        /// <param name="dashboardFilter">Object containing all filter details</param>
        /// <param name="samplePlanId">Sample Plan Id</param>
        /// <param name="testPointUniqueId">Test point unique id</param>
        /// <param name="testTypeName">Test point type</param>
        /// <returns></returns>
        public TestPointChartModel GetTestPointChartData(DashboardFilter dashboardFilter, int samplePlanId,
            string testPointUniqueId, string testTypeName)
        {
            // This instance serves the row fetch; the test type lookup below uses its own
            // Dashboard.
            var dashboard = new Dashboard();

            var dateFilter = GetDateRange(dashboardFilter);
            // Unlike the grid method, the test types are resolved per user and date range, and the
            // caller's TestTypeArray is overwritten here too.
            dashboardFilter.TestTypeArray = new Dashboard().GetTestTypeIds(dashboardFilter.OrganizationId,
                dashboardFilter.TestTypeArray, dashboardFilter.UserId, dateFilter["startDate"], dateFilter["endDate"]);

            var resultFilter = MapResultFilter(dashboardFilter.ResultFilter);
            // The locations come from the filter's LocationPlantArray instead of a single location
            // id.
            var sampleData = dashboard.GetDashboardViewForSamplePlan(dashboardFilter.OrganizationId, dateFilter["startDate"],
                    dateFilter["endDate"], dashboardFilter.TestTypeArray, samplePlanId, dashboardFilter.LocationPlantArray,
                    dashboardFilter.UsersArray).Where(x => dashboardFilter.ResultFilter == (int)ResultFilter.All ||
                                                           x.Result == resultFilter).ToList();

            // Rows are narrowed to the requested test point only when the filter carries sample
            // plans; otherwise every fetched row for the plan goes into the chart.
            if (dashboardFilter.SamplePlanArray != null && dashboardFilter.SamplePlanArray.Length > 0)
            {
                sampleData =
                    sampleData.Where(
                        x =>
                            Regex.Replace(x.TestPointUniqueId, @"\s+", "%20") ==
                            Regex.Replace(testPointUniqueId, @"\s+", "%20")
                            &&
                            x.TestPlanId == samplePlanId
                            && x.TestMethodName.Replace(" ", "") == testTypeName.Replace(" ", "")).ToList();
            }

            var datetimeFormat = CommonFunctions.getDateAndTimeFormat(dashboardFilter.OrganizationId, dashboardFilter.UserId);
            // The organization's time zone, turned into a short name below, is passed to every
            // point's date string.
            var orgAndusertimezone = new OrganizationConfigurationManager().GetTimezoneOfOrganization(dashboardFilter.OrganizationId);
            var orgTimeZoneShortName = CommonFunctions.getTimeZoneShortName(orgAndusertimezone);

            // The fourth getDateString argument is true when the row has no TimeZoneName. A null
            // ResultValue is plotted as 0, and points sort by ResultDate after projection.
            var singleTestPointChartData = new TestPointChartModel
            {
                LineChartData =sampleData.Select(
                                x =>
                                    new SingleLineChartItem
                                    {
                                        ResultDate = x.ResultDate,
                                        ResultDateString = CommonFunctions.getDateString(
                                            x.ResultDate == null ? (DateTime?)null : x.ResultDate.Value,
                                             datetimeFormat,
                                             x.TimeZoneShortName, x.TimeZoneName == null ? true : false,
                                             orgTimeZoneShortName),
                                        ResultValue = x.ResultValue == null ? 0 : (double)x.ResultValue
                                    })
                    .OrderBy(x => x.ResultDate).ToList(),
                 SamplePlanId = samplePlanId,
                 TestPointUniqueId = testPointUniqueId
            };
            return singleTestPointChartData;
        }
        #endregion
        #region Update Test Point Required flag
        /// <summary>
        /// Update the required flag of test point against sample plan
        /// </summary>
        /// <param name="messageDetails">MessageDetail containg request-response message</param>
        /// <param name="language">The locale Id</param>
        /// <param name="samplePlanId">Sample plan id</param>
        /// <param name="testPointId">Test point id</param>
        /// <param name="isTestPointRequired">Flas is test point required</param>
        /// <returns></returns>
        public bool UpdateRequiredFlagOfTestPointsMapping(MessageDetail messageDetails, string language, int samplePlanId,
            int testPointId, bool isTestPointRequired)
        {
            // StatusCode stays 0 unless a check sets it; a 0 becomes 608 when the fault is built.
            short StatusCode = (short)0;
            string errorMessage = string.Empty;
            int organisationId = 0;
            bool reqFlag = false;
            WorkFlowMaster workFlowMasterObj = null;
            try
            {

                // The locale is set before anything else so later messages resolve in the
                // requested language.
                KeyValueExtractor.SetLocaleInformation(language);
                // StatusCode is passed by ref, so this check can set the code reported if it
                // throws.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref StatusCode);
                workFlowMasterObj = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                // An unknown workflow gets code 609 and a FaultException, which the first catch
                // below handles.
                if (workFlowMasterObj == null)
                {
                    StatusCode = (short)609;
                    throw new FaultException("Provided workflow id not exist.");
                }
                // fetch organization id
                organisationId = (int)workFlowMasterObj.OrganizationId;
                // The update is scoped to the workflow's organization instead of a caller-supplied
                // one.
                reqFlag = new Dashboard().UpdateRequiredFlagOfTestPointsMapping(organisationId, samplePlanId, testPointId, isTestPointRequired);
            }
            catch (FaultException fEx)
            {
                //format the exception in normal case
                errorMessage = fEx.Message;
                // The logger's return value replaces fEx.Message, so the text reported is whatever
                // LogException gives back.
                errorMessage = ExceptionManager.LogException(fEx, workFlowMasterObj?.OrganizationName,
                    "ReportService.GetFavoriteReportsListForUser");
            }
            catch (Exception ex)
            {
                //If Exception is coming then log it
                errorMessage = ExceptionManager.LogException(ex, workFlowMasterObj?.OrganizationName,
                    "ReportService.GetFavoriteReportsListForUser");
                // The fallback message keeps errorMessage non-empty for any other exception, so
                // those always reach the throw below.
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = Messages.ApplicationData_GetApplicationData;
                }
            }

            // An empty errorMessage is the only success signal; in that case the Dashboard result
            // is returned.
            if (string.IsNullOrEmpty(errorMessage)) return reqFlag;
            // Source and destination are swapped so the fault reads as a reply from SPARK_WEBAPP
            // to the caller.
            messageDetails.Destination = messageDetails.Source;
            messageDetails.Source = "SPARK_WEBAPP";
            messageDetails.StatusCode = StatusCode == 0 ? (short)608 : StatusCode;
            messageDetails.ErrorMessage = errorMessage;
            // The MessageDetail travels as the body of an HTTP 400 response.
            throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
        }
        #endregion
    }
}
