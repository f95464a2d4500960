/*
 * Builds the dashboard's top-failures list, the fail-rate trend shown for each entry, and the rows
 * for a favourite report's data download. GetAllTopFailures loads view records through
 * Data.Dashboard and GetTopFailures, then passes them to GetTopFailuresCommon, which labels test
 * plans, optionally asks GetTrendValue for each record, and then filters and sorts the list.
 * GetTrendValue uses DateOptionSelected, or the span length for option "11", to pick a week, month
 * or year helper. Each helper splits the range into a current and a previous period and passes
 * them to Results. GetDownloadData checks the workflow, loads a favourite report's filters,
 * filters dashboard view rows and maps them, turning any caught exception into a
 * WebFaultException. Both top-failure methods overwrite dashboardFilter.TestTypeArray in place, so
 * callers see the converted IDs afterwards.
 */
using FileHelpers;
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using WebFaultException = System.ServiceModel.Web.WebFaultException;
using Torrador.Healthcare.Spark.Business.Log;

namespace Torrador.Healthcare.Spark.Business
{
    public partial class DashboardService : IDashboardService
    {
        /// <summary>
        /// Chooses which Results trend query runs for the report page. The final-test query needs
        /// IncludeOnlyFinalTest, and IncludeFirstTest and IncludeOnlyRTestFilter must not both be
        /// set. When neither of those two is set, fromReport must also be true. Any other
        /// combination uses the plain fail-rate trend, which takes no additional filter.
        /// additionalFilter is read without a null check, so the callers below check it first.
        /// Callers pass timeframe 1, 2 or 3 from the week, month and year helpers, and it is
        /// forwarded unchanged.
        /// </summary>
        private string GetTrendValueForReportPage(DateTime currentStartDate, DateTime currentEndDate, DateTime prevStartDate, DateTime prevEndDate, string testPointName, string testTypeName, bool fromReport, AdditionalDashboardFilter additionalFilter, short timeframe)
        {

           
            Results result = new Results();
            string trendValue = string.Empty;

            // Example: final test on, first test on, R test on matches none of the three clauses,
            // so the plain trend is used. Final test on, first test off, R test on matches the
            // second clause whatever fromReport is.
            if ((fromReport && additionalFilter.IncludeOnlyFinalTest && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter) ||
              (additionalFilter.IncludeOnlyFinalTest && additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest) ||
              (additionalFilter.IncludeOnlyFinalTest && additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter)
              )
            {
                trendValue = result.GetFailRateTrendForFinalTest(currentStartDate, currentEndDate, prevStartDate, prevEndDate, testPointName, testTypeName, additionalFilter, timeframe);
            }
            else
            {
                trendValue = result.GetFailRateTrend(currentStartDate, currentEndDate, prevStartDate, prevEndDate, testPointName, testTypeName, timeframe);
            }
            return trendValue;
        }

        /// <summary>
        /// Treats the last day of the range as the current period and everything before it as the
        /// previous one. Returns an empty string when the span is too short or there are too few
        /// failures.
        /// </summary>
        private string GetTrendValueForFilterWeek(DateTime startDate, DateTime endDate, string testPointName, string testTypeName, bool fromReport, AdditionalDashboardFilter additionalFilter)
        {
            Results result = new Results();
            string trendValue = "";
            // Example with midnight dates: start on the 1st and end on the 2nd gives 1 day minus
            // 23:59:59, which is 1 second. Its ceiling is 1, so no trend is computed. Ending on
            // the 3rd gives 1 day and 1 second, which rounds up to 2, so the trend is computed.
            if (Math.Ceiling(endDate.Subtract(startDate.AddHours(24).AddSeconds(-1)).TotalDays) > 1)
            {
                // The current period runs from endDate to endDate plus 23:59:59. The previous
                // period runs from startDate to currentEndDate minus a day, which is one second
                // before endDate, so the two never overlap.
                DateTime currentStartDate = endDate;
                DateTime currentEndDate = currentStartDate.AddHours(24).AddSeconds(-1);
                DateTime prevStartDate = startDate;
                DateTime prevEndDate = currentEndDate.AddDays(-1);
                // The failure count covers the whole span, from prevStartDate to currentEndDate.
                // With one failure or none, the result stays an empty string.
                if (result.GetTotalFailCount(prevStartDate, currentEndDate, testPointName, testTypeName, fromReport, additionalFilter) > 1)
                {
                    // The report-page variant is used only when fromReport is set and the filter
                    // is present, because that method dereferences the filter.
                    if (fromReport && additionalFilter != null)
                    {
                        trendValue = GetTrendValueForReportPage(currentStartDate, currentEndDate, prevStartDate, prevEndDate, testPointName, testTypeName, fromReport, additionalFilter, 1);
                    }
                    else
                    {
                        trendValue = result.GetFailRateTrend(currentStartDate, currentEndDate, prevStartDate, prevEndDate, testPointName, testTypeName, 1);
                    }
                }
            }

            return trendValue;
        }

        /// <summary>
        /// Splits the range at the Monday of endDate's week: that week up to endDate is the current
        /// period and everything earlier is the previous one.
        /// </summary>
        private string GetTrendValueForFilterMonth(DateTime startDate, DateTime endDate, string testPointName, string testTypeName, bool fromReport, AdditionalDashboardFilter additionalFilter)
        {
            Results result = new Results();
            string trendValue = "";
            double diffinDays;
            diffinDays = Math.Ceiling(endDate.Subtract(startDate.AddHours(24).AddSeconds(-1)).TotalDays);
            // Spans of 2 to 7 days are handed to the week helper. Every other span, including one
            // day or less, uses the week-start split below.
            if (diffinDays > 1 && diffinDays <= 7)
            {
                trendValue = GetTrendValueForFilterWeek(startDate, endDate, testPointName, testTypeName, fromReport, additionalFilter);
            }
            else
            {
                // Adding 6 to DayOfWeek and taking the result mod 7 counts days since Monday:
                // Monday gives 0, Wednesday 2, Sunday 6. Example: an endDate of Sunday the 14th
                // gives a currentStartDate of Monday the 8th.
                DateTime currentStartDate = endDate.AddDays(-(((int)(endDate.DayOfWeek) + 6) % 7));
                DateTime currentEndDate = endDate.AddHours(24).AddSeconds(-1);

                DateTime prevStartDate = startDate;
                // This is one second before currentStartDate, for example Sunday the 7th at
                // 23:59:59, so the previous period ends just before the current one begins.
                DateTime prevEndDate = currentStartDate.AddDays(-1).AddHours(24).AddSeconds(-1);

                if (fromReport && additionalFilter != null)
                {
                    trendValue = GetTrendValueForReportPage(currentStartDate, currentEndDate, prevStartDate, prevEndDate, testPointName, testTypeName, fromReport, additionalFilter, 2);

                }
                else
                {
                    trendValue = result.GetFailRateTrend(currentStartDate, currentEndDate, prevStartDate, prevEndDate, testPointName, testTypeName, 2);
                }
            }
            return trendValue;
        }

        /// <summary>
        /// Splits the range at the first day of endDate's month: that month up to endDate is the
        /// current period and everything earlier is the previous one.
        /// </summary>
        private string GetTrendValueForFilterYear(DateTime startDate, DateTime endDate, string testPointName, string testTypeName, bool fromReport, AdditionalDashboardFilter additionalFilter)
        {
            Results result = new Results();
            string trendValue = "";
            double diffinDays;

            diffinDays = Math.Ceiling(endDate.Subtract(startDate.AddHours(24).AddSeconds(-1)).TotalDays);
            // Any value up to 28 is also up to 31, so this test sends spans of 8 to 31 days to the
            // month helper. Spans of 7 days or less take the month-start split below, not the week
            // helper.
            if (diffinDays > 7 && (diffinDays <= 28 || diffinDays <= 31))
            {
                trendValue = GetTrendValueForFilterMonth(startDate, endDate, testPointName, testTypeName, fromReport, additionalFilter);
            }
            else
            {
                // Example: an endDate of 20 March gives a current period from 1 March 00:00 to 20
                // March 23:59:59. The previous period runs from startDate to the last day of
                // February at 23:59:59.
                DateTime currentStartDate = new DateTime(endDate.Year, endDate.Month, 1);
                DateTime currentEndDate = endDate.AddHours(24).AddSeconds(-1);

                DateTime prevStartDate = startDate;
                DateTime prevEndDate = currentStartDate.AddDays(-1).AddHours(24).AddSeconds(-1);

                if (fromReport && additionalFilter != null)
                {
                    trendValue = GetTrendValueForReportPage(currentStartDate, currentEndDate, prevStartDate, prevEndDate, testPointName, testTypeName, fromReport, additionalFilter, 3);
                }
                else
                {
                    trendValue = result.GetFailRateTrend(currentStartDate, currentEndDate, prevStartDate, prevEndDate, testPointName, testTypeName, 3);
                }
            }
            return trendValue;
        }


        /// <summary>
        /// StartDate and EndDate are nullable, and .Value throws InvalidOperationException when
        /// either is unset. An option string not listed in the switch returns an empty trend.
        /// </summary>
        public string GetTrendValue(string tpName, string testTypeName, DashboardFilter dashboardFilter, bool fromReport, AdditionalDashboardFilter additionalFilters)
        {
            //start and end dates input
            string trendValue = string.Empty;

            string dateOptionSelected = dashboardFilter.DateOptionSelected;
            DateTime startDate = dashboardFilter.StartDate.Value;
            DateTime endDate = dashboardFilter.EndDate.Value;

            switch (dateOptionSelected)
            {
                // Options "3" and "4" use the last-day split.
                case "3":
                case "4":
                    trendValue = GetTrendValueForFilterWeek(startDate, endDate, tpName, testTypeName, fromReport, additionalFilters);
                    break;
                // Options "5" and "6" use the week-start split, unless the span is 2 to 7 days.
                case "5":
                case "6":
                    trendValue = GetTrendValueForFilterMonth(startDate, endDate, tpName, testTypeName, fromReport, additionalFilters);
                    break;
                // Options "7" to "10" use the month-start split, unless the span is 8 to 31 days.
                case "7":
                case "8":
                case "9":
                case "10":
                    trendValue = GetTrendValueForFilterYear(startDate, endDate, tpName, testTypeName, fromReport, additionalFilters);
                    break;
                // For a custom range the span decides: 2 to 7 days goes to the week helper and 8
                // to 31 days to the month helper. Anything else goes to the year helper, and for
                // spans of one day or less that helper still applies its month-start split.
                case "11":
                    double diffinDays;
                    diffinDays = Math.Ceiling(endDate.Subtract(startDate.AddHours(24).AddSeconds(-1)).TotalDays);

                    if (diffinDays > 1 && diffinDays <= 7)
                    {
                        trendValue = GetTrendValueForFilterWeek(startDate, endDate, tpName, testTypeName, fromReport, additionalFilters);
                    }
                    else if (diffinDays > 7 && (diffinDays <= 28 || diffinDays <= 31))
                    {
                        trendValue = GetTrendValueForFilterMonth(startDate, endDate, tpName, testTypeName, fromReport, additionalFilters);
                    }
                    else
                    {
                        trendValue = GetTrendValueForFilterYear(startDate, endDate, tpName, testTypeName, fromReport, additionalFilters);
                    }
                    break;
            }

            return trendValue;

        }

        /// <summary>
        /// additionalFilter must not be null here, because LocationId is read in both branches. The
        /// branches differ only in the last argument given to GetCustomDashboardView.
        /// </summary>
        public List<TopFailuresModel> GetAllTopFailures(DashboardFilter dashboardFilter, PageModel pageModel, List<int> rateFilterArray, AdditionalDashboardFilter additionalFilter, bool fromReport = false)
        {
            List<TopFailuresModel> allfailureRecords = null;

            Torrador.Healthcare.Spark.Data.Dashboard dashboard = new Data.Dashboard();

            // GetDateRange's result is read by the keys "startDate" and "endDate"; both must be
            // present.
            Dictionary<string, DateTime> dateRange = GetDateRange(dashboardFilter);

            //This is assigning multidimensional TestType IDs to conventional one.
            dashboardFilter.TestTypeArray = new Torrador.Healthcare.Spark.Data.Dashboard().GetTestTypeIdsForSamplePlanGrid(dashboardFilter.TestTypeArray, dashboardFilter.OrganizationId).ToArray();

            // With neither paging nor a rate filter, the view is narrowed by UsersArray; otherwise
            // it is narrowed by additionalFilter.TesterId.
            if (pageModel == null && rateFilterArray == null)
            {
                allfailureRecords = GetTopFailures(dashboard.GetCustomDashboardView(dashboardFilter.OrganizationId, dateRange["startDate"], dateRange["endDate"], dashboardFilter.TestTypeArray, dashboardFilter.SamplePlanArray, additionalFilter.LocationId, dashboardFilter.UsersArray),
                    true, additionalFilter, fromReport, dashboardFilter);

                return GetTopFailuresCommon(dashboardFilter, pageModel, rateFilterArray, additionalFilter, fromReport, allfailureRecords);
            }
            else
            {
                allfailureRecords = GetTopFailures(dashboard.GetCustomDashboardView(dashboardFilter.OrganizationId, dateRange["startDate"], dateRange["endDate"], dashboardFilter.TestTypeArray, dashboardFilter.SamplePlanArray, additionalFilter.LocationId, additionalFilter.TesterId),
                    true, additionalFilter, fromReport, dashboardFilter);

                return GetTopFailuresCommon(dashboardFilter, pageModel, rateFilterArray, additionalFilter, fromReport, allfailureRecords);

            }
        }

        /// <summary>
        /// allfailureRecords defaults to null, but the loop below needs a list, and each record
        /// needs at least one SpNames entry. Steps run in a fixed order: label, trend, rate filter,
        /// search, sort. Trends are therefore queried for every record, including those the filters
        /// later remove.
        /// </summary>
        public List<TopFailuresModel> GetTopFailuresCommon(DashboardFilter dashboardFilter, PageModel pageModel, List<int> rateFilterArray, AdditionalDashboardFilter additionalFilter, bool fromReport = false, List<TopFailuresModel> allfailureRecords = null)
        {
            // The stopwatch is never reset, so each log line shows the total milliseconds elapsed
            // since the method started.
            var sWatch = System.Diagnostics.Stopwatch.StartNew();
            LogHelper.Log("DashboardService::GetTopFailuresCommon " + sWatch.ElapsedMilliseconds);
            Torrador.Healthcare.Spark.Data.Dashboard dashboard = new Data.Dashboard();
            Dictionary<string, DateTime> dateRange = GetDateRange(dashboardFilter);
            //This is assigning multidimensional TestType IDs to conventional one.
            dashboardFilter.TestTypeArray = new Torrador.Healthcare.Spark.Data.Dashboard().GetTestTypeIdsForSamplePlanGrid(dashboardFilter.TestTypeArray, dashboardFilter.OrganizationId).ToArray();

            foreach (var allfailureRecord in allfailureRecords)
            {
                // The first sample plan name becomes the label, with a count of the others
                // appended. Example: SpNames ["A", "B", "C"] gives "A (+2)".
                allfailureRecord.TestPlanName = allfailureRecord.SpNames[0];
                if (allfailureRecord.SpNames.Count > 1)
                    allfailureRecord.TestPlanName = allfailureRecord.TestPlanName + " (+" + (allfailureRecord.SpNames.Count - 1) + ")";
            }

            LogHelper.Log("DashboardService::GetTopFailuresCommon post processing allfailureRecords" + sWatch.ElapsedMilliseconds);
            //Calculate trend value
            if (dashboardFilter.isTrendCalculated)
            {
                // Each record costs one GetTrendValue call and its Results queries, so this step
                // grows with the list length.
                foreach (var allfailureRecord in allfailureRecords)
                {
                    allfailureRecord.TrendValue = GetTrendValue(allfailureRecord.TestPointName, allfailureRecord.TestTypeName, dashboardFilter, fromReport, additionalFilter);
                }
            }
            LogHelper.Log("DashboardService::GetTopFailuresCommon post calulating TrendValue" + sWatch.ElapsedMilliseconds);
            //Rate Filter
            if (rateFilterArray != null && rateFilterArray.Count > 0)
            {
                // Only the smallest selected rate matters. FailedPercentage is truncated to an int
                // before comparing. Example: the list [20, 50] keeps 20.0 and 73.5 but drops 19.9,
                // which becomes 19.
                int minrate = rateFilterArray.Min();
                allfailureRecords = allfailureRecords.Where(x => (int)x.FailedPercentage >= minrate).ToList();
            }

            LogHelper.Log("DashboardService::GetTopFailuresCommon post calulating allfailureRecords" + sWatch.ElapsedMilliseconds);
            //filter with search text  

            if (pageModel != null && !string.IsNullOrEmpty(pageModel.SearchText))
            {
                // Matching is whole-string and case-insensitive, not a substring search. Example:
                // "tp1" matches "TP1" but not "TP10", and a match on any one sample plan name
                // keeps the record.
                allfailureRecords = allfailureRecords.Where(exp => exp.TestPointName.ToLower().Equals(pageModel.SearchText.ToLower()) || exp.SpNames.Any(y => y.ToLower().Equals(pageModel.SearchText.ToLower()))).ToList();
            }
            LogHelper.Log("DashboardService::GetTopFailuresCommon post calulating pageModel" + sWatch.ElapsedMilliseconds);
            //sorting
            if (pageModel != null && !string.IsNullOrEmpty(pageModel.SortingColumn))
            {
                // Sorting is compared to "Asc" exactly; any other value, including null or "asc",
                // sorts descending.
                switch (pageModel.SortingColumn)
                {
                    case "Rate":
                        if (pageModel.Sorting == "Asc")
                        {
                            allfailureRecords = allfailureRecords.OrderBy(x => x.FailedPercentage).ToList();
                        }
                        else
                        {
                            allfailureRecords = allfailureRecords.OrderByDescending(x => x.FailedPercentage).ToList();
                        }
                        break;

                    case "TestPoint":
                        if (pageModel.Sorting == "Asc")
                        {
                            allfailureRecords = allfailureRecords.OrderBy(x => x.TestPointName).ToList();
                        }
                        else
                        {
                            allfailureRecords = allfailureRecords.OrderByDescending(x => x.TestPointName).ToList();
                        }
                        break;

                    case "TestType":

                        if (pageModel.Sorting == "Asc")
                        {
                            allfailureRecords = allfailureRecords.OrderBy(x => x.TestTypeName).ToList();
                        }
                        else
                        {
                            allfailureRecords = allfailureRecords.OrderByDescending(x => x.TestTypeName).ToList();
                        }
                        break;

                    default:
                        // An unrecognised column name also lands here. TestPlanName already
                        // carries its " (+N)" suffix, so "A (+2)" sorts after "A".
                        if (pageModel.Sorting == "Asc")
                        {
                            allfailureRecords = allfailureRecords.OrderBy(x => x.TestPlanName).ThenByDescending(x => x.FailedPercentage)
                                                    .ThenBy(x => x.TestPointName).ThenBy(x => x.TestTypeOrder)
                                                    .ToList();
                        }
                        else
                        {
                            allfailureRecords = allfailureRecords.OrderByDescending(x => x.TestPlanName).ThenByDescending(x => x.FailedPercentage)
                                                    .ThenBy(x => x.TestPointName).ThenBy(x => x.TestTypeOrder)
                                                    .ToList();
                        }
                        break;
                }
            }
            else if (pageModel != null && string.IsNullOrEmpty(pageModel.SortingColumn))
            {
                // With paging but no sort column, the highest rate comes first, and ties are
                // broken by test point, plan and TestTypeOrder. With no pageModel, the order
                // GetTopFailures produced is kept.
                allfailureRecords = allfailureRecords.OrderByDescending(x => x.FailedPercentage)
                                .ThenBy(x => x.TestPointName).ThenBy(x => x.TestPlanName)
                                .ThenBy(x => x.TestTypeOrder)
                                .ToList();
                LogHelper.Log("DashboardService::GetTopFailuresCommon SortingColumn checks" + sWatch.ElapsedMilliseconds);
            }

            LogHelper.Log("DashboardService::GetTopFailuresCommon Before returning from GetTopFailuresCommon " + sWatch.ElapsedMilliseconds);
            return allfailureRecords;
        }

        /// <summary>
        /// XmlSerializer is built for the object's runtime type, so a derived filter is written
        /// with its own members. The text is collected in the StringWriter and returned as a
        /// string.
        /// </summary>
        private string SerializeDashboardFilter(DashboardFilter dashboardFilter)
        {
            StringWriter stringWriter = new StringWriter();
            XmlTextWriter writer = null;
            XmlSerializer serializer = new XmlSerializer(dashboardFilter.GetType());
            writer = new XmlTextWriter(stringWriter);
            serializer.Serialize(writer, dashboardFilter);
            string xml = stringWriter.ToString(); // Your xml
            return xml;
        }

        public List<DownloadDataModel> GetDownloadData(MessageDetail messageDetails, string language, string timezoneName, int reportId)
        {

            // statusCode is passed by ref to CheckWorkflowIdAuthenticated and may be changed
            // there. Whatever value it holds when an exception is caught becomes the reported
            // code.
            short statusCode = (short)StatusCodes.Success;
            string msg = string.Empty;
            WorkFlowMaster workflow = null;
            List<DownloadDataModel> dataToDownload = new List<DownloadDataModel>();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                workflow = (new WorkflowManager()).GetWorkflowDetail(messageDetails.Source);

                if (workflow == null)
                {
                    statusCode = (short)StatusCodes.Error_InvalidWorkFlowId;
                    // This is thrown inside the try, so the catch below logs it. The caller gets
                    // the logged message, else this text, with Error_InvalidWorkFlowId.
                    throw new FaultException("Provided workflow id not exist.");
                }

                //Get Filter Object
                // Make an object of type ReportDefinitionModel and assign filter to it
                var reportService = new ReportService();

                // These favourite-report filters supply the organization, dates, test method,
                // sample plan, testers, ResultCategory and MappedLocations used in the query
                // below.
                var filters = reportService.GetFavoriteReportData(messageDetails, language, timezoneName, reportId);

                // Rows with Result 0 are always dropped. ResultCategory 2 keeps only non-retest
                // rows, 3 keeps non-retest rows whose Result is 1, and any other value keeps the
                // rest. A null MappedLocations applies no location limit, but an empty list drops
                // every row because Any finds no match.
                var result = new Torrador.Healthcare.Spark.Data.Dashboard().GetDashboardView(filters.OrganizationId, filters.FromDate, filters.ToDate, filters.TestMethodId, filters.SamplePlanId,
                        null, null, filters.TestersId).DashBoardView.Where(x => x.Result != 0).ToList().Where(x => ((filters.ResultCategory != 2 && filters.ResultCategory != 3)
                                                            || (filters.ResultCategory == 2 && !x.Retest)
                                                            || (filters.ResultCategory == 3 && !x.Retest && x.Result == 1))
                                                            && (filters.MappedLocations == null || filters.MappedLocations.Any(y => y.LocationId == x.LocationId))).ToList();

                DownloadDataModel downloadData = null;
                foreach (var obj in result)
                {
                    // Most fields copy across by name, but some are renamed: TestPlanId becomes
                    // SamplePlanId, Adhoc becomes Unplanned, Edited and Mapped become IsEdited and
                    // IsMapped, and OrganizationId goes into OrganiaztionId.
                    downloadData = new DownloadDataModel()
                    {
                        CapaComments = obj.CapaComments,
                        CreatedDate = obj.CreatedDate,
                        FailThreshold = obj.FailThreshold,
                        IsEdited = obj.Edited,
                        IsMapped = obj.Mapped,
                        IsRetest = obj.Retest,
                        LastEditDate = obj.LastEditDate,
                        LastEditedBy = obj.LastEditedBy,
                        LocationId = obj.LocationId,
                        LocationName = obj.LocationName,
                        MeasurementId = obj.MeasurementId,
                        OpenedDate = obj.OpenedDate,
                        OrganiaztionId = obj.OrganizationId,
                        OriginalMeasurementId = obj.OriginalMeasurementId,
                        PassThreshold = obj.PassThreshold,
                        Result = obj.Result,
                        ResultDate = obj.ResultDate,
                        ResultId = (int)obj.ResultId,
                        ResultValue = obj.ResultValue,
                        SamplePlanId = obj.TestPlanId,
                        SamplePlanName = obj.TestPlanName,
                        TesterId = obj.TesterId,
                        TesterName = obj.TesterName,
                        TestMethodId = obj.TestMethodId,
                        TestMethodName = obj.TestMethodName,
                        TestMethodVersion = obj.TestMethodVersion,
                        TestPointId = obj.TestPointId,
                        TestPointName = obj.TestPointName,
                        Unplanned = obj.Adhoc
                    };

                    dataToDownload.Add(downloadData);
                }
            }
            catch (FaultException faultException)
            {
                // An empty logged message falls back to the fault's own text.
                msg = ExceptionManager.LogException(faultException, workflow?.OrganizationName, "ReportService.GetFavoriteReportData");
                if (string.IsNullOrEmpty(msg))
                {
                    msg = faultException.Message;
                }
            }
            catch (Exception exp)
            {
                // Any other exception is logged under the same label. If no message comes back,
                // the generic Messages resource text is used instead.
                msg = ExceptionManager.LogException(exp, workflow?.OrganizationName, "ReportService.GetFavoriteReportData");

                if (string.IsNullOrEmpty(msg))
                {
                    msg = Messages.ApplicationData_GetApplicationData;
                }
            }

            // A non-empty msg means an exception was caught. Rows collected so far are discarded,
            // and the caller gets a 400 fault carrying messageDetails.
            if (!string.IsNullOrEmpty(msg))
            {
                // Source and Destination are swapped so the reply is addressed back to the
                // original sender.
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // A code still at Success means the failure set no specific code, so Failed is
                // reported; otherwise the set code, such as Error_InvalidWorkFlowId, is kept.
                messageDetails.StatusCode = (statusCode == (short)StatusCodes.Success) ? (short)StatusCodes.Failed : statusCode;
                messageDetails.ErrorMessage = msg;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return dataToDownload;


        }

        /// <summary>
        /// Get local start and end dates.
        /// </summary>
        /// <param name="dashboardFilter"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetLocalDateRange(DashboardFilter dashboardFilter)
        {
            // Uses the same dates as GetDateRange under the same keys. Only the first item of the
            // format tuple, the pattern string, is applied. Formatting with the invariant culture
            // keeps the output the same whatever the server's culture.
            Dictionary<string, DateTime> dateRange = GetDateRange(dashboardFilter);
            Dictionary<string, string> dates = new Dictionary<string, string>();
            Tuple<string, bool> DateAndTimeFormat = CommonFunctions.getDateAndTimeFormat(dashboardFilter.OrganizationId, dashboardFilter.UserId);
            dates["startDate"] = dateRange["startDate"].ToString(DateAndTimeFormat.Item1, CultureInfo.InvariantCulture);
            dates["endDate"] = dateRange["endDate"].ToString(DateAndTimeFormat.Item1, CultureInfo.InvariantCulture);
            return dates;
        }

    }
}
