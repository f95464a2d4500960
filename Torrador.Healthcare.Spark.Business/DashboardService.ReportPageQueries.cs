/*
 * Builds the data behind the dashboard's report pages: the top-failures grid, a five-name
 * type-ahead search over test points, the pass rate for the tooltip, the details of a saved
 * report, and test results for trend charts. The grid and the search follow the same path. Each
 * gets the date range from the filter, resolves test type ids into the filter, loads the custom
 * dashboard view and reduces it with GetReportTopFailures, then filters by the rate list. Both
 * write the resolved ids back into the caller's DashboardFilter. GetReportDetails checks the
 * calling workflow first and turns any failure into a WebFaultException carrying the message
 * details.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Torrador.Healthcare.Spark.Business
{
    public partial class DashboardService : IDashboardService
    {
        #region Common

        // This is Result Meaning
        private static short cautionValue = 2;
        /// <summary>
        /// These codes are static and not readonly, so all DashboardService instances share them,
        /// and an assignment anywhere changes them for every caller.
        /// </summary>
        private static short failValue = 3;
        private static short passValue = 1;

        #endregion Common

        #region Report Top Failures

        /// <summary>
        /// This method returns the data for the report top failures grid.
        /// </summary>
        /// <param name="dashboardFilter">dashboard filter</param>
        /// <param name="pageModel">search and sorting options</param>
        /// <param name="rateFilterArray">array of fail rate filters</param>
        /// <param name="additionalFilter">additional filter</param>
        /// <returns></returns>
        public List<TopFailuresModel> GetAllReportTopFailures(DashboardFilter dashboardFilter, PageModel pageModel, List<int> rateFilterArray, AdditionalDashboardFilter additionalFilter)
        {
            Dashboard dashboard = new Dashboard();
            // The returned dictionary must hold the keys "startDate" and "endDate"; a missing key
            // throws KeyNotFoundException at the lookups below.
            Dictionary<String, DateTime> dates = GetDateRange(dashboardFilter);
            // Replaces the filter's TestTypeArray in place with the ids resolved for the sample
            // plan grid, so the caller's filter object keeps the new ids after this method
            // returns.
            dashboardFilter.TestTypeArray = new Dashboard().GetTestTypeIdsForSamplePlanGrid(dashboardFilter.TestTypeArray, dashboardFilter.OrganizationId).ToArray();

            // The view query uses every filter array, and GetReportTopFailures then turns those
            // rows into one TopFailuresModel per grid row, using the additional filter as well.
            List<TopFailuresModel> topFailureModel = GetReportTopFailures(dashboard.GetCustomDashboardView(dashboardFilter.OrganizationId, dates["startDate"], dates["endDate"], dashboardFilter.TestTypeArray, dashboardFilter.SamplePlanArray, dashboardFilter.LocationPlantArray, dashboardFilter.UsersArray), additionalFilter, dashboardFilter);
            foreach (TopFailuresModel topfailures in topFailureModel)
            {
                // The label is the first sample plan name, plus a count of the others, so SpNames
                // must hold at least one entry or this indexer throws; for example ["A","B","C"]
                // becomes "A (+2)".
                topfailures.TestPlanName = topfailures.SpNames[0];
                if (topfailures.SpNames.Count > 1)
                    topfailures.TestPlanName = topfailures.TestPlanName + " (+" + (topfailures.SpNames.Count - 1).ToString() + ")";
            }

            foreach (TopFailuresModel topfailures in topFailureModel)
            {
                // The trend is fetched with a separate call for each row, so its cost grows with
                // the number of grid rows.
                topfailures.TrendValue = GetTrendValue(topfailures.TestPointName, topfailures.TestTypeName, dashboardFilter, true, additionalFilter);
            }

            //Rate filter
            if (rateFilterArray != null && rateFilterArray.Count > 0)
            {
                // Only the smallest threshold matters: [50, 20] keeps rows at 20 or more. The int
                // cast truncates, so a rate of 19.9 becomes 19 and fails a threshold of 20.
                var minrate = rateFilterArray.Min();
                topFailureModel = topFailureModel.Where(x => (int)x.FailedPercentage >= minrate).ToList();
            }
            //search functionality
            if (pageModel != null && !string.IsNullOrEmpty(pageModel.SearchText))
            {
                // Search is an exact, case-insensitive match on the test point name or on any
                // sample plan name, not a substring match as in the type-ahead method below.
                topFailureModel = topFailureModel.Where(exp => exp.TestPointName.ToLower().Equals(pageModel.SearchText.ToLower()) || exp.SpNames.Any(y => y.ToLower().Equals(pageModel.SearchText.ToLower()))).ToList();
            }

            if (pageModel != null && !string.IsNullOrEmpty(pageModel.SortingColumn))
            {
                // In every case only the exact value "Asc" gives ascending order; any other value,
                // null included, gives descending.
                switch (pageModel.SortingColumn)
                {
                    //sorting based on failrate
                    case "FailRate":
                        if (pageModel.Sorting == "Asc")
                            topFailureModel = topFailureModel.OrderBy(x => x.FailedPercentage).ToList();
                        else
                            topFailureModel = topFailureModel.OrderByDescending(x => x.FailedPercentage).ToList();
                        break;
                    //sorting based on test point name
                    case "TestPoint":
                        if (pageModel.Sorting == "Asc")
                            topFailureModel = topFailureModel.OrderBy(x => x.TestPointName).ToList();
                        else
                            topFailureModel = topFailureModel.OrderByDescending(x => x.TestPointName).ToList();
                        break;
                    //sorting based on test type name
                    case "TestType":
                        if (pageModel.Sorting == "Asc")
                            topFailureModel = topFailureModel.OrderBy(x => x.TestTypeName).ToList();
                        else
                            topFailureModel = topFailureModel.OrderByDescending(x => x.TestTypeName).ToList();
                        break;
                    //sorting based on sample plan
                    case "SamplePlan":
                        if (pageModel.Sorting == "Asc")
                            topFailureModel = topFailureModel.OrderBy(x => x.TestPlanName).ToList();
                        else
                            topFailureModel = topFailureModel.OrderByDescending(x => x.TestPlanName).ToList();
                        break;
                    //sorting based on failavg
                    case "Failavg":
                        if (pageModel.Sorting == "Asc")
                            topFailureModel = topFailureModel.OrderBy(x => x.FailAverage).ToList();
                        else
                            topFailureModel = topFailureModel.OrderByDescending(x => x.FailAverage).ToList();
                        break;
                    //sorting based failedcount
                    case "FailTest":
                        if (pageModel.Sorting == "Asc")
                            topFailureModel = topFailureModel.OrderBy(x => x.FailedCount).ToList();
                        else
                            topFailureModel = topFailureModel.OrderByDescending(x => x.FailedCount).ToList();
                        break;
                    //default sorting based on sample plan, failrate, testpoint and test order
                    default:
                         // For an unrecognised column, plan name follows the requested direction,
                         // but fail rate always stays descending and test point and type order
                         // ascending.
                         if (pageModel.Sorting == "Asc")
                            topFailureModel = topFailureModel.OrderBy(x => x.TestPlanName).ThenByDescending(x => x.FailedPercentage).ThenBy(x => x.TestPointName).ThenBy(x => x.TestTypeOrder).ToList();
                        else
                            topFailureModel = topFailureModel.OrderByDescending(x => x.TestPlanName).ThenByDescending(x => x.FailedPercentage).ThenBy(x => x.TestPointName).ThenBy(x => x.TestTypeOrder).ToList();
                        break;
                }
            }
            //default sorting based on failrate,testpoint,sample plan and and test order
            else if (pageModel != null && string.IsNullOrEmpty(pageModel.SortingColumn))
            { 
                // This default applies only when a page model is given without a sort column; with
                // a null page model the list keeps the order GetReportTopFailures produced.
                topFailureModel = topFailureModel.OrderByDescending(x => x.FailedPercentage).ThenBy(x => x.TestPointName).ThenBy(x => x.TestPlanName).ThenBy(x => x.TestTypeOrder).ToList();
            }
            return topFailureModel;
        }
        #endregion

        #region Search top 5 result from Test Point Details Grid

        /// <summary>
        /// This method fetches data for top 5 search result on test point details grid
        /// </summary>
        /// <param name="dashboardFilter">DashboardFilter</param>
        /// <param name="searchText">string</param>
        /// <param name="rateFilterArray">array of fail rate filters</param>
        /// <param name="additionalFilter">additional filter</param>
        /// <returns>Result List</returns>
        public List<string> GetSearchTopResultForFailureData(DashboardFilter dashboardFilter, String searchText, List<int> rateFilterArray, AdditionalDashboardFilter additionalFilter)
        {
            List<string> TopResult = new List<string>();
            Dashboard dashboard = new Dashboard();
            Dictionary<String, DateTime> dates = GetDateRange(dashboardFilter);
            // Resolves test type ids with GetTestTypeIds, which also takes the user and the date
            // range, unlike the grid method; this also overwrites the caller's filter array.
            dashboardFilter.TestTypeArray = new Dashboard().GetTestTypeIds(dashboardFilter.OrganizationId, dashboardFilter.TestTypeArray, dashboardFilter.UserId, dates["startDate"], dates["endDate"]);

            List<TopFailuresModel> topFailureModel = GetReportTopFailures(dashboard.GetCustomDashboardView(dashboardFilter.OrganizationId, dates["startDate"], dates["endDate"], dashboardFilter.TestTypeArray, dashboardFilter.SamplePlanArray, dashboardFilter.LocationPlantArray, dashboardFilter.UsersArray), additionalFilter, dashboardFilter);
            //Rate filter
            if (rateFilterArray != null && rateFilterArray.Count > 0)
            {
                var minrate = rateFilterArray.Min();
                topFailureModel = topFailureModel.Where(x => (int)x.FailedPercentage >= minrate).ToList();
            }

            // If no rows remain after the rate filter, the empty list is returned and searchText
            // is never read.
            if (topFailureModel.Count > 0)
            {
                // A null searchText throws NullReferenceException here, but only when there are
                // rows.
                string searchkey = searchText.ToLower();
                // Names are not made distinct, so a test point found on several rows can appear
                // more than once in the suggestions.
                TopResult = topFailureModel.Where(exp => exp.TestPointName.ToLower().Contains(searchkey)).Select(x => x.TestPointName).ToList();
                
                // Sorting alphabetically first matters because the bubble sort below swaps only on
                // a strictly greater index, which keeps equal matches in alphabetical order.
                // Example with "pa": ["Spa","Pad","Apa"] sorts to ["Apa","Pad","Spa"] with indexes
                // [1,0,1], then ends as ["Pad","Apa","Spa"].
                TopResult.Sort();
                List<int> index = new List<int>();
                
                foreach (string TopData in TopResult)
                {
                    // The index is never -1, because every name here passed the Contains check on
                    // the same lowercased key.
                    int startsIndex = TopData.ToLower().IndexOf(searchkey.ToLower());
                    index.Add(startsIndex);
                }

                // Ranks names by where the match starts, earlier first. Each swap moves the index
                // and the name together so the two lists stay aligned.
                for (int i = 0; i < TopResult.Count - 1; i++)
                {
                    for (int j = 0; j < TopResult.Count - i - 1; j++)
                    {
                        if (index[j] > index[j + 1])
                        {
                            int tempIndex = index[j];
                            string tempTestPoint = TopResult[j];
                            index[j] = index[j + 1];
                            TopResult[j] = TopResult[j + 1];
                            index[j + 1] = tempIndex;
                            TopResult[j + 1] = tempTestPoint;
                        }
                    }
                }

                // Take returns fewer than five names when fewer matched.
                TopResult = TopResult.Take(5).ToList();
            }
            
            return TopResult;

        }
        #endregion

        #region Dashboard tooltip data

        /// <summary>
        /// This method calculates passrate for the the custom dashboard's tooltip.
        /// </summary>
        /// <param name="startDate">start date</param>
        /// <param name="endDate">end date</param>
        /// <param name="testPointName">list of test point names</param>
        /// <param name="orgId">organization id</param>
        /// <param name="userId">user id</param>
        /// <param name="resultIds">list of result ids</param>
        /// <returns></returns>
        public Tuple<double, double> GetPassRateForReport(DateTime startDate, DateTime endDate, List<String> testPointName, int orgId
            , int userId, List<long> resultIds)
        {
            Results results = new Results();
            // The end date is pushed to the last millisecond of its day, so a midnight end date
            // becomes 23:59:59.999 and results from that whole day are included.
            return results.GetPassRateForTestPointDetailForReport(startDate, endDate.AddDays(1.0).AddMilliseconds(-1), testPointName, orgId, resultIds);
        }
        #endregion

        #region Helpers

        /// <summary>
        /// This method parses the database entity to model.
        /// </summary>
        /// <param name="report">reportdetail entity</param>
        /// <returns>ReportDetailsModel</returns>
        public ReportDetailsModel ConvertEntityToReportDetailsModel(ReportDetailsEntity report)
        {
            // CreatedDate goes through ToString and every other field is assigned directly; a null
            // report throws NullReferenceException here.
            ReportDetailsModel reportondetailmodel = new ReportDetailsModel()
            {
                ReportName = report.ReportName,
                CreatedBy = report.CreatedBy,
                CreatedDate = report.CreatedDate.ToString(),
                SamplePlans = report.SamplePlans,
                Locations = report.Locations,
                Users = report.Users,
                Testtypes = report.Testtypes,
                ResultRange=report.ResultRange,
                DateRange=report.DateRange,
                CleaningChemicals=report.CleaningChemicals,
                Results=report.Results,
                Tests=report.Tests,
                TestTitle=report.TestTitle,
                ResultsTitle=report.ResultsTitle

            };
            return reportondetailmodel;
        }

        #endregion

        #region Report Details

        /// <summary>
        /// Method to get report name and time created
        /// </summary>
        /// <param name="messageDetails"></param>
        /// <param name="reportId"></param>
        /// <returns></returns>
        public ReportDetailsModel GetReportDetails(MessageDetail messageDetails, Int32 reportId)
        {
            // Zero means no specific status code has been set yet. The authentication check can
            // set one through its ref parameter before any exception is thrown.
            var statusCode = Convert.ToInt16(0);
            string exceptionMessage = string.Empty;
            // These holders are only carriers: only their ReportDetails properties are read.
            PDFReportsData response = new PDFReportsData();
            WorkFlowMaster workFlow = null;
            PdfReportCustomEntity testData = new PdfReportCustomEntity();
            try
            {
                // The workflow is checked before it is looked up, and the lookup result gives the
                // organization name used when logging failures.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                workFlow = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                if (workFlow == null)
                {
                    statusCode = Convert.ToInt16(Enumerators.StatusCode.WorkflowIdNotExist);
                    // This fault is caught by the handler below in this same method, so it leaves
                    // as a WebFaultException, keeping the WorkflowIdNotExist status set just
                    // above.
                    throw new FaultException("Provided workflow id not exist.");
                }

                Report report = new Report();
                testData.ReportDetails = report.GetReportDetails(reportId);
                response.ReportDetails = ConvertEntityToReportDetailsModel(testData.ReportDetails);
            }
            catch (FaultException faultEx)
            {
                // The null-conditional is needed because workFlow is still null if the failure
                // happened before or during the lookup. If LogException returns nothing, the
                // fault's own text is used.
                exceptionMessage = ExceptionManager.LogException(faultEx, workFlow?.OrganizationName, "ReportService.GetReportDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = faultEx.Message;
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, workFlow?.OrganizationName, "ReportService.GetReportDetails");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    // Faults that are not FaultExceptions fall back to a fixed resource message,
                    // so their own text is not sent back when logging returns none.
                    exceptionMessage = Resources.Messages.ApplicationData_GetApplicationData;
                }
            }

            // A non-empty message means an exception was caught. The reply is addressed back to
            // the sender, a status of zero becomes InternalServerError, and the details are thrown
            // with HTTP 400.
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Convert.ToString(Enumerators.Source.SPARK_WEBAPP);
                messageDetails.StatusCode = (statusCode == 0) ? Convert.ToInt16(Enumerators.StatusCode.InternalServerError) : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
            return response.ReportDetails;
        }
        #endregion

        #region Get Test Result For Trends
        /// <summary>
        /// Gives trend charts their test results for one test point and test type over a date
        /// range, widening the end date the same way as the tooltip pass rate.
        /// </summary>
        public List<TestResultData> GetTestResultDataForTrends(DateTime startDate, DateTime endDate, string testPointId, string testPointName, string testTypeName, int orgId, int userId, short? numberFormat, int locId, AdditionalDashboardFilter additionalFilter)
        {
            Results resuts = new Results();
            // As in the tooltip method, the end date is widened to 23:59:59.999 of its day so that
            // day's results are included.
            return resuts.GetTestResultData(startDate, endDate.AddDays(1.0).AddMilliseconds(-1), testPointId, testPointName, testTypeName, orgId, userId, numberFormat, true, locId, additionalFilter);
        }
        #endregion
    }
}
