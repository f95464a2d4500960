/*
 * Supplies the dashboard's filter lists (report parameters, testers, result kinds, sample plant
 * names), a type-ahead search over failing test points, per-test-point pass rate, count and result
 * queries, stored user test point filters and result comments, plus two private helpers that shape
 * dashboard rows. Most public methods build a new Dashboard or Results object per call and pass
 * their inputs through to it. The methods taking a MessageDetail first check the workflow id held
 * in its Source and look up that workflow to get the organization and user. On any failure they
 * log, rewrite the MessageDetail as a reply and throw a WebFaultException with HTTP 400.
 */
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;

namespace Torrador.Healthcare.Spark.Business
{
    public partial class DashboardService : IDashboardService
    {
        #region Public Methods
        #region "  GetAdditionalFilterDataUserwise  "

        /// <summary>
        /// Builds the extra report filter lists: parameters for the given location plants, the
        /// testers visible to this user, and a list of result kinds with display labels.
        /// </summary>
        public ReportIndexPageModel GetAdditionalFilterDataUserwise(int organizationId, int userId, string language, int[] LocationPlantArrays)
        {
            ResourceManager resourceMgr;
            Dashboard dashboard = new Dashboard();
            // Runs first, so the locale is set before the resource lookups further down.
            KeyValueExtractor.SetLocaleInformation(language);
            ReportIndexPageModel returnData = new ReportIndexPageModel()
            {

                ParametersData = dashboard.GetParametersforReports(organizationId, LocationPlantArrays).Select(x => new ParameterDetail { Key = x.Key, Value = x.Value }).ToList()
            };
            resourceMgr = new ResourceManager();
            returnData.TestersData = dashboard.GetTesters(organizationId, userId);
            // Takes every TestResult value except NotDone and pairs its short value with a label:
            // Pass reads key Tooltip_Pass, Fail reads FiterSave_Fail, and any other value reads
            // Tooltip_Warning.
            returnData.ResultData = Enum.GetValues(typeof(TestResult)).Cast<TestResult>().Where(x => x != TestResult.NotDone).Select(x => new KeyValuePair<short, string>((short)x, resourceMgr.GetResourceKeyValue((x == TestResult.Pass ? "Tooltip_Pass" : x == TestResult.Fail ? "FiterSave_Fail" : "Tooltip_Warning")))).ToList();

            return returnData;
        }
        #endregion

        #region "  GetSamplePlantNameList  "

        /// <summary>
        /// It fetches all sample plant List in the System
        /// </summary>        
        public List<KeyValuePair<int, string>> GetSamplePlantNameList(MessageDetail messageDetails, string language)
        {
            int? organizationId;
            int? userId;
            // Starts at the success code and is passed by ref into the workflow check, so that
            // check can set a failure code that the error reply reports.
            short appStatusCode = (short)ApplicationStatusCode.DefaultSuccessCode;
            string validatingMessage = string.Empty;
            string organizationName = string.Empty;
            try
            {
                // The workflow id check comes before the workflow lookup.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref appStatusCode);//calling Token Validation
                #region Get Organization & user Id from Workflow
                WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowDetail == null)
                {
                    appStatusCode = (short)ApplicationStatusCode.InValidOrganization;
                    // Caught by the FaultException handler below, whose fallback reply text is
                    // this message.
                    throw new FaultException("Provided workflow id not exist.");
                }
                organizationName = workFlowDetail.OrganizationName;
                organizationId = workFlowDetail.OrganizationId;
                userId = workFlowDetail.UserId;
                #endregion
                Dashboard dashboard = new Dashboard();
                // Reading .Value on a null organization or user id throws
                // InvalidOperationException, which the general catch handles.
                return dashboard.GetSamplePlantNameList(organizationId.Value, userId.Value);
            }
            catch (FaultException ex)
            {
                #region Insert in LogTable
                // The logger's returned text is preferred; the exception message is used only if
                // it returns null or empty.
                validatingMessage = ExceptionManager.LogException(ex, organizationName, "DashboardService.GetSamplePlantNameList");
                if (string.IsNullOrEmpty(validatingMessage))
                {
                    validatingMessage = ex.Message;
                }
                #endregion
            }
            catch (Exception ex)
            {
                #region Insert in LogTable
                validatingMessage = ExceptionManager.LogException(ex, organizationName, "DashboardService.GetSamplePlantNameList");
                if (string.IsNullOrEmpty(validatingMessage))
                {
                    // Unexpected errors fall back to a general message rather than exposing the
                    // exception text.
                    validatingMessage = Messages.ApplicationData_GetApplicationData;
                }
                #endregion
            }
            // A non-empty message means a catch ran; the same MessageDetail is turned around as
            // the reply, with Destination set to the caller's workflow id and Source set to the
            // fixed web app name.
            if (!string.IsNullOrEmpty(validatingMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                // If the code is still zero (default(short)), InternalServerError is reported
                // instead.
                messageDetails.StatusCode = appStatusCode == default(short) ? (short)ApplicationStatusCode.InternalServerError : appStatusCode;
                messageDetails.ErrorMessage = validatingMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
            // Reached only when a catch ran but left validatingMessage empty.
            return null;
        }
        #endregion

        #region "  GetActiveSamplePlantNameList  "

        /// <summary>
        /// It fetches all Active sample plant List in the System
        /// </summary>        
        public List<KeyValuePair<int, string>> GetActiveSamplePlantNameList(MessageDetail messageDetails, string language, int[] LocationPlantArray)
        {
            // Follows the same validation, logging and error-reply flow as GetSamplePlantNameList,
            // but asks only for active sample plants within the given location plants.
            int? organizationId;
            int? userId;
            short appStatusCode = (short)ApplicationStatusCode.DefaultSuccessCode;
            string validatingMessage = string.Empty;
            string organizationName = string.Empty;
            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref appStatusCode);//calling Token Validation
                #region Get Organization & user Id from Workflow
                WorkFlowMaster workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                if (workFlowDetail == null)
                {
                    appStatusCode = (short)ApplicationStatusCode.InValidOrganization;
                    throw new FaultException("Provided workflow id not exist.");
                }
                organizationName = workFlowDetail.OrganizationName;
                organizationId = workFlowDetail.OrganizationId;
                userId = workFlowDetail.UserId;
                #endregion
                Dashboard dashboard = new Dashboard();
                // LocationPlantArray is passed through unchanged to the data layer.
                return dashboard.GetActiveSamplePlantNameList(organizationId.Value, userId.Value, LocationPlantArray);
            }
            catch (FaultException ex)
            {
                #region Insert in LogTable
                validatingMessage = ExceptionManager.LogException(ex, organizationName, "DashboardService.GetSamplePlantNameList");
                if (string.IsNullOrEmpty(validatingMessage))
                {
                    validatingMessage = ex.Message;
                }
                #endregion
            }
            catch (Exception ex)
            {
                #region Insert in LogTable
                validatingMessage = ExceptionManager.LogException(ex, organizationName, "DashboardService.GetSamplePlantNameList");
                if (string.IsNullOrEmpty(validatingMessage))
                {
                    validatingMessage = Messages.ApplicationData_GetApplicationData;
                }
                #endregion
            }
            if (!string.IsNullOrEmpty(validatingMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = appStatusCode == default(short) ? (short)ApplicationStatusCode.InternalServerError : appStatusCode;
                messageDetails.ErrorMessage = validatingMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
            return null;
        }
        #endregion

        #region "  GetSearchResultForTopFailuresDashboard  "

        /// <summary>
        /// Returns up to five names of top-failure test points matching searchText, ordered by
        /// where the match starts in the name and then alphabetically.
        /// </summary>
        public List<string> GetSearchResultForFailureData(DashboardFilter dashboardFilter, string searchText, List<int> rateFilterArray)
        {
            Dashboard dashboard = new Dashboard();
            Dictionary<string, DateTime> dateRange = GetDateRange(dashboardFilter);
            // Replaces TestTypeArray on the caller's filter object itself, so the caller sees the
            // resolved ids after this call.
            dashboardFilter.TestTypeArray = new Dashboard().GetTestTypeIds(dashboardFilter.OrganizationId, dashboardFilter.TestTypeArray, dashboardFilter.UserId, dateRange["startDate"], dateRange["endDate"]);

            var topFailuresData = GetTopFailures(dashboard.GetCustomDashboardView(
                                  dashboardFilter.OrganizationId,
                                  dateRange["startDate"],
                                  dateRange["endDate"],
                                  dashboardFilter.TestTypeArray,
                                  dashboardFilter.SamplePlanArray,
                                  dashboardFilter.LocationPlantArray,
                                  dashboardFilter.UsersArray), true);
            // Only the smallest rate is used: for [30, 50] points with FailedPercentage at least
            // 30 are kept, and because the cast truncates, 29.9 becomes 29 and is dropped.
            if (rateFilterArray != null && rateFilterArray.Count > 0)
            {
                var minrate = rateFilterArray.Min();
                topFailuresData = topFailuresData.Where(x => (int)x.FailedPercentage >= minrate).ToList();
            }
            List<string> searchResult = new List<string>();
            if (topFailuresData.Count > 0)
            {
                // Matching is case-insensitive because both the search text and the names are
                // lowercased; duplicate names are kept.
                var searchkey = searchText.ToLower();
                searchResult = topFailuresData.Where(exp => (exp.TestPointName.ToLower().Contains(searchkey))).Select(x => x.TestPointName).ToList();
                // Sorting alphabetically first sets the order that the bubble sort below keeps
                // among names whose matches start at the same position.
                searchResult.Sort();
                List<int> indexList = new List<int>();

                foreach (string item in searchResult)
                {
                    // Records each name's match position, which stays aligned with searchResult
                    // because both lists are swapped together.
                    int index = item.ToLower().IndexOf(searchkey.ToLower());
                    indexList.Add(index);
                }

                for (int x = 0; x < searchResult.Count - 1; x++)
                {
                    for (int y = 0; y < searchResult.Count - x - 1; y++)
                    {
                        // Swapping only on strictly greater keeps equal positions in alphabetical
                        // order: for "tank", "Main Tank" (5), "Tank B" (0) and "Tank A" (0) end up
                        // as Tank A, Tank B, Main Tank.
                        if (indexList[y] > indexList[y + 1])
                        {
                            int itemToSwapInner = indexList[y];
                            string sitem = searchResult[y];
                            indexList[y] = indexList[y + 1];
                            searchResult[y] = searchResult[y + 1];

                            indexList[y + 1] = itemToSwapInner;
                            searchResult[y + 1] = sitem;
                        }
                    }
                }
                // Only the five best matches are returned.
                searchResult = searchResult.Take(5).ToList();
            }
            return searchResult;
        }
        #endregion
        #region "  GetPassRate  "

        /// <summary>
        /// Pass rate for one test point and test type in the organization over the date range.
        /// </summary>
        public double GetPassRate(DateTime startDate, DateTime endDate, string testPointId, string testTypeName, int orgId, int userId)
        {
            Results retrieveData = new Results();
            // The end date is moved to the last millisecond of its day, so a midnight end date
            // still covers that whole day; the same shift is used by the count and result queries
            // below.
            double passRate = retrieveData.GetPassRateForTestPointDetail(startDate, endDate.AddDays(1).AddMilliseconds(-1), testPointId, testTypeName, orgId);
            return passRate;
        }
        #endregion

        #region "  GetTotalCount  "

        /// <summary>
        /// Number of results for the test point and test type in the range, with the end day
        /// included in full.
        /// </summary>
        public int GetTotalCount(DateTime startDate, DateTime endDate, string testPointId, string testTypeName, int orgId, int userId)
        {
            Results retrieveData = new Results();
            int count = retrieveData.GetTotalCount(startDate, endDate.AddDays(1).AddMilliseconds(-1), testPointId, testTypeName, orgId);
            return count;
        }
        #endregion

        #region "  GetTotalPassCount  "

        /// <summary>
        /// Number of passing results for the test point and test type in the range, with the end
        /// day included in full.
        /// </summary>
        public int GetTotalPassCount(DateTime startDate, DateTime endDate, string testPointId, string testTypeName, int orgId, int userId)
        {
            Results retrieveData = new Results();
            int count = retrieveData.GetTotalPassCount(startDate, endDate.AddDays(1).AddMilliseconds(-1), testPointId, testTypeName, orgId);
            return count;
        }
        #endregion

        #region "  GetTestResultData  "

        /// <summary>
        /// Fetches result rows for one test point, then changes the hover texts of rows with
        /// ThresholdType 1 to localized Pass/Fail labels.
        /// </summary>
        public List<TestResultData> GetTestResultData(DateTime startDate, DateTime endDate, string testPointId, string tpName, string testTypeName, int orgId, int userId, short? numberFormat)
        {
            Results retrieveData = new Results();
            List<TestResultData> testResultData = new List<TestResultData>();

            // The trailing false, 0 and null are fixed values for every call made through this
            // method.
            testResultData = retrieveData.GetTestResultData(startDate, endDate.AddDays(1).AddMilliseconds(-1), testPointId, tpName, testTypeName, orgId, userId, numberFormat, false, 0, null);
            foreach (var item in testResultData)
            {
                // On these rows a hover of exactly "Pass" becomes the localized pass label and any
                // other value becomes the fail label; both threshold hovers get fixed labels. Rows
                // are changed in place.
                if (item.ThresholdType is 1)
                {
                    item.ResultValueHover = item.ResultValueHover == "Pass" ? Messages.FiterSave_Pass : Messages.FiterSave_Fail;
                    item.ATPFailThresholdHover = Messages.FiterSave_Fail;
                    item.ATPPassThresholdHover = Messages.FiterSave_Pass;
                }
            }

            return testResultData;
        }
        #endregion

        #region "  SaveUserTestpointFilters "
        /// <summary>
        /// Stores the selected date filter text for the user through the data layer.
        /// </summary>
        public void SaveUserTestpointFilters(string dateSelected, int userId)
        {
            Dashboard dashboard = new Dashboard();
            dashboard.SaveUserTestpointFilters(dateSelected, userId);
        }
        #endregion

        #region "  GetUserTestPointFilter "

        /// <summary>
        /// Returns the stored test point filter text for the user.
        /// </summary>
        public string GetUserTestPointFilter(int userId)
        {
            Dashboard dashboard = new Dashboard();
            return dashboard.GetUserTestPointFilter(userId);
        }
        #endregion

        #region "  AddComment  "

        /// <summary>
        /// Adds a comment to a result for the user tied to the caller's workflow and returns the
        /// data layer's success flag; failures are sent back as a WebFaultException.
        /// </summary>
        public bool AddResultComment(MessageDetail messageDetails, string language, int resultId, int samplePlanId, int measurementId, string commentText)
        {
            int? userId;
            short appStatusCode = (short)ApplicationStatusCode.DefaultSuccessCode;
            string validatingMessage = string.Empty;
            // Starts as an empty object so the general catch can read OrganizationName even when
            // the failure happens before the lookup.
            WorkFlowMaster workFlowDetail = new WorkFlowMaster();
            bool returnValue = false;
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref appStatusCode);//calling Token Validation
                #region Get Organization & user Id from Workflow
                workFlowDetail = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);
                // When the lookup returns null, the FaultException thrown here goes to the
                // FaultException handler, which does not read workFlowDetail.
                if (workFlowDetail == null)
                {
                    // This method reports InvalidSampleLogId for an unknown workflow, unlike the
                    // plant list methods above.
                    appStatusCode = (short)ApplicationStatusCode.InvalidSampleLogId;
                    throw new FaultException("Provided workflow id not exist.");
                }
                #endregion
                Dashboard dashboard = new Dashboard();
                userId = workFlowDetail.UserId;
                returnValue = dashboard.AddResultComment(resultId, samplePlanId, measurementId, userId.Value, commentText);
            }
            catch (FaultException ex)
            {
                // Fault messages are returned as they are, without being logged.
                validatingMessage = ex.Message;
            }
            catch (Exception ex)
            {
                #region Insert in LogTable
                validatingMessage = ExceptionManager.LogException(ex, workFlowDetail.OrganizationName, "DashboardService.AddResultComment");
                if (string.IsNullOrEmpty(validatingMessage))
                {
                    ResourceManager resourceMgr = new ResourceManager();//Multilanguage
                    // The fallback text is looked up through the resource manager using the
                    // Messages value as the key.
                    validatingMessage = resourceMgr.GetResourceKeyValue(Messages.ApplicationData_GetApplicationData);
                }
                #endregion
            }
            if (!string.IsNullOrEmpty(validatingMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = appStatusCode == default(short) ? (short)ApplicationStatusCode.InternalServerError : appStatusCode;
                messageDetails.ErrorMessage = validatingMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
            // False is returned if the data layer reports failure; errors never reach this line
            // because they throw above.
            return returnValue;
        }
        #endregion
        #endregion

        #region Private Methods

        //Slicing data for regression analysis
        private List<KeyValuePair<long, DashBoardView>> SliceDataForRegressionAnalysis(List<DashBoardView> dashboardView)
        {
            // Returns null for no rows, and also when all rows fall on one day, since a single day
            // gives no span for regression.
            if (!dashboardView.Any())
            {
                return null;
            }
            else
            {
                DateTime reportstartDate = dashboardView.Min(x => x.ResultDate).Value;
                // TimeSpan.Days counts whole days only: a minimum of 10:00 on one day and a
                // maximum of 09:00 the next day is 23 hours, giving 0 + 1 = 1 and so null.
                var NumberOfDaysinRange = (dashboardView.Max(x => x.ResultDate).Value - reportstartDate).Days + 1;
                if (NumberOfDaysinRange < 2)
                {
                    return null;
                }
                else
                {
                    // The counter is captured by the Select and incremented while ToList runs, so
                    // rows ordered by ResultId are numbered 1, 2, 3 and so on.
                    long indexCount = 1;
                    return dashboardView.OrderBy(x => x.ResultId).Select(x => new KeyValuePair<long, DashBoardView>(indexCount++, x)).ToList();
                }
            }

        }

        /// <summary>
        /// Builds grid rows for the last 30 calendar days of the filter range, with one row per
        /// result on each day and a blank row for a day with no results.
        /// </summary>
        private List<MSSReportModel> SetUpDataForMSSGrid(
            IEnumerable<SparkReportModel> reportModel,
            DashboardFilter dashboardFilter)
        {
            var startDate = GetDateRange(dashboardFilter)["startDate"];
            // The day count includes both ends: a range from the 1st to the 3rd gives 3.
            var rangeOfDays = (GetDateRange(dashboardFilter)["endDate"] - startDate).Days + 1;
            // Moved back one day because the range below starts at 1, so the first generated date
            // is the real start date.
            startDate = startDate.AddDays(-1);
            // For a 45-day range only the last 30 dates are kept, then put back in ascending
            // order; the left join gives one row per matching result, and days with none get one
            // row with null or empty fields.
            return
                (from d in
                    (from x in Enumerable.Range(1, rangeOfDays)
                        select startDate.AddDays(x).Date
                        ).OrderByDescending(x => x).Take(30).OrderBy(x => x).ToList()
                    join m in reportModel on d.Date equals m.ResultDate.Value.Date into details
                    from r in details.DefaultIfEmpty()
                    select new MSSReportModel()
                    {
                        // Each row keeps its calendar date; DayOfWeek is the first three letters
                        // of the English day name, such as "Mon".
                        ReportDate = d,
                        Day = d.Day,
                        DayOfWeek = d.DayOfWeek.ToString().Substring(0, 3),
                        TestPointId = r?.TestPointId,
                        TestPointName = (r == null) ? string.Empty : (r.TestPointName + (r.LocationName == null ? string.Empty : " : " + r.LocationName)),
                        ResultValue = r?.ResultValue,
                        PassThreshold = r?.PassThreshold,
                        FailThreshold = r?.FailThreshold,
                        Result = r?.Result,
                        TestPlanId = r?.TestPlanid,
                        TestPlanName = r?.TestPlanName,
                        TestPointUniqueId = r?.TestPointUniqueId,
                        ResultDate = r?.ResultDate,
                        TestMethodId = r?.TestTypeId,
                        TestMethodName = (r == null) ? string.Empty : r?.TestType,
                        UnitName = (r == null) ? string.Empty : r?.UnitName
                    }).OrderBy(x => x.ReportDate).ThenBy(x => x.ResultDate)
                    .ToList();
        }

        #endregion
    }
}
