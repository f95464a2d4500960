/*
 * Builds the JSON data behind the report pages: type-ahead suggestions for test point names, a
 * sorted and paged list of saved report definitions, the IDs of all saved reports, and a per-user
 * count of selected columns kept in session. Each action reads the logged-in user and filters from
 * session, sets the certificate validation callback, opens a service channel through
 * ServiceHelper, and shapes the service result before serializing it. The two test point
 * suggestion actions share one ranking scheme and differ only in which service call supplies the
 * rows. GetReportInformation also keeps the report sort order in session, so each call depends on
 * the order stored by the one before it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Web;
using System.Web.Mvc;
using Kendo.Mvc.UI;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using Torrador.Healthcare.Spark.Web.Log;
using KendoModel = Kendo.Mvc.UI;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    [SessionFilter]
    public partial class ReportController : BaseController
    {
        /// <summary>
        /// To get total number of columns
        /// </summary>
        public void TotalColumnsCount()
        {
            string adHocSelectedColumns = string.Empty;
            string standardSelectedColumns = string.Empty;
            UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
            MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
            CultureInfo defaultCulture = CultureInfo.CurrentCulture;
            IReportService standardReportClient = ServiceHelper.GetServiceChannel<IReportService>();
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
            // The service returns a pair of comma-separated column lists; only the first is
            // counted.
            Tuple<string, string> selectedColumns = standardReportClient.GetSelectedColumnsForUser(messageDetail, loggedInUser.UserId);
            adHocSelectedColumns = selectedColumns.Item1;
            standardSelectedColumns = selectedColumns.Item2;
            // Counts entries by splitting on commas, so "A,B,C" gives 3 and "A,,B" also gives 3
            // because empty entries are kept; a null or empty list gives 0.
            int totalCount = !string.IsNullOrEmpty(adHocSelectedColumns) ? adHocSelectedColumns.Split(',').Count() : 0;
            // Stored in session, where later requests from the same user can read it.
            Session["PDF_SelectedColumnsCount"] = totalCount;
        }
        private string getResultStatusString(Int16 result)
        {
            // A status value that matches none of the cases returns this empty string instead of
            // throwing.
            string strToReturn = "";
            switch (result)
            {
                case (Int16)ResultStatus.Caution:
                    strToReturn = Resources.TestResult_Caution;
                    break;
                case (Int16)ResultStatus.Pass:
                    strToReturn = Resources.TestResult_Passed;
                    break;
                case (Int16)ResultStatus.Fail:
                    strToReturn = Resources.TestResult_Failed;
                    break;
                case (Int16)ResultStatus.Undefined:
                    strToReturn = Resources.Undefined_Text;
                    break;

            }
            return strToReturn;

        }
        /// <summary>
        /// To get search data
        /// </summary>
        /// <param name="pageModel">query(partially typed in name)</param>
        /// <returns>Genaric List<key value pair of columns name< displaytext><columnvalue>></returns>
        [HttpPost]
        public JsonResult GetSearchDataForResultDetails(PageModel pageModel)
        {
            try
            {
                List<ResultDetailsGridModel> result = new List<ResultDetailsGridModel>();
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo defaultCulture = CultureInfo.CurrentCulture;
                IDashboardService dashboardService = ServiceHelper.GetServiceChannel<IDashboardService>();
                // ServerCertificateValidationCallback is a static ServicePointManager setting, so
                // it applies to every later HTTPS request in the app domain, not only this call.
                // This callback accepts a server certificate only when SslPolicyErrors is None.
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
                // The filters and requested-data list are not built here. They are read as they
                // were last stored in session and passed to the service unchanged.
                DashboardFilter objfilter = (DashboardFilter)Session["DashboardFilter"];
                AdditionalDashboardFilter objAdditionalFilter = (AdditionalDashboardFilter)Session["AdditionalFilter"];
                List<Int16> RequestedDataList = (List<Int16>)Session["RequestedData"];
                         
                // The rows come from the same query that fills the result details grid, so
                // suggestions only cover test points the current filters already return.
                result = dashboardService.GetReportDetailsData(messageDetail, defaultCulture.Name, objfilter, objAdditionalFilter,RequestedDataList, loggedInUser.OrganizationConfiguration.DateFormat);
                
                List<string> suggestionList = new List<string>();
                if (result != null && result.Count > 0)
                {
                    // Both the key and each name are lower-cased, so matching ignores case: "PRE"
                    // matches "Pressure".
                    string searchkey = pageModel.SearchText.ToLower();
                    // Distinct drops repeated names before ranking, and Sort gives an alphabetical
                    // order that later acts as the tie-breaker.
                    suggestionList = result.Where(exp => exp.TestPointName.ToLower().Contains(searchkey)).Select(x =>  x.TestPointName).Distinct().ToList();
                    suggestionList.Sort();
                    List<int> suggestionsMatchIndex=new List<int>();
                    // Each entry in suggestionsMatchIndex is the position of the key inside the
                    // matching name, kept at the same index as its name in suggestionList.
                    foreach (string item in suggestionList)
		            {
                        int idx = item.ToLower().IndexOf(searchkey.ToLower());
                        suggestionsMatchIndex.Add(idx);
		            }

                    //BubbleSort suggestionList
                    for (int i = 0; i < suggestionList.Count-1; i++)
                    {
                        // Bubble sort by match position, swapping names and positions together. It
                        // swaps only on a strictly greater position, so it is stable and names
                        // with the same position stay alphabetical. Example with key "pre": the
                        // sorted list Apre(1), Prep(0), Pressure(0) becomes Prep, Pressure, Apre.
                        for (int j = 0; j < suggestionList.Count -i-1; j++)
                        {
                            if (suggestionsMatchIndex[j] > suggestionsMatchIndex[j + 1]) //swap here
                            {
                                var temp = suggestionsMatchIndex[j];
                                var temp1=suggestionList[j];
                                suggestionsMatchIndex[j] = suggestionsMatchIndex[j + 1];
                                suggestionList[j]=suggestionList[j+1];
                                suggestionsMatchIndex[j + 1] = temp;
                                suggestionList[j + 1] = temp1;
                            }
                        }
                    }
                    // Only the five best-ranked names are returned. With no rows, the empty list
                    // from above is sent.
                    suggestionList=suggestionList.Take(5).ToList();
                                      
                }
                var jsonResult = Json(new { data = suggestionList }, JsonRequestBehavior.AllowGet);
                // Raises the serializer's length limit so that a large payload is not rejected at
                // serialization.
                jsonResult.MaxJsonLength = 2147483644;
                return jsonResult;
            }
            catch (Exception ex)
            {
                // Failures are logged, and the client receives the log entry ID with an empty
                // message instead of the data field.
                string errorID = CommonFunctions.LogException(ex, "ReportController.GetSearchResultForFailureData");
                return Json(new { ErrorID = errorID, ErrorMessage = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// To get search data
        /// </summary>
        /// <param name="pageModel">query(partially typed in name)</param>
        /// <returns>Genaric List<key value pair of columns name< displaytext><columnvalue>></returns>
        [HttpPost]
        public JsonResult GetSearchDataForCalResultDetails(PageModel pageModel)
        {
            try
            {
                List<MSSRowModel> resultMSS = new List<MSSRowModel>();
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo defaultCulture = CultureInfo.CurrentCulture;
                IDashboardService dashboardService = ServiceHelper.GetServiceChannel<IDashboardService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
                DashboardFilter objfilter = (DashboardFilter)Session["DashboardFilter"];
                AdditionalDashboardFilter objAdditionalFilter = (AdditionalDashboardFilter)Session["AdditionalFilter"];
                
                List<Int16> RequestedDataList = (List<Int16>)Session["RequestedData"];

                List<string> suggestionList = new List<string>();
                // Uses the same session filters as the result details search, but takes its rows
                // from the dashboard model's MSS grid.
                ReportDashboardModel reportDashboardModel=dashboardService.GetReportDashboardData(messageDetail, defaultCulture.Name, objfilter, objAdditionalFilter,RequestedDataList, loggedInUser.OrganizationConfiguration.DateFormat,false);    
                if (reportDashboardModel!= null)
	            {
                    // A dashboard model with no MSS rows leaves suggestionList empty, so the
                    // response is {data: []}.
                    resultMSS = reportDashboardModel.MSSGrid.Rows;  
                    if (resultMSS != null && resultMSS.Count > 0)
                    {
                        string searchkey = pageModel.SearchText.ToLower();
                        // Same ranking as GetSearchDataForResultDetails: a case-insensitive
                        // contains filter, distinct names, an alphabetical sort, a stable sort by
                        // match position, then the top five.
                        suggestionList = resultMSS.Where(exp => exp.TestPointName.ToLower().Contains(searchkey)).Select(x => x.TestPointName).Distinct().ToList();
                        suggestionList.Sort();
                        List<int> suggestionsMatchIndex = new List<int>();
                        foreach (string item in suggestionList)
                        {
                            int idx = item.ToLower().IndexOf(searchkey.ToLower());
                            suggestionsMatchIndex.Add(idx);
                        }

                        //BubbleSort suggestionList

                        for (int i = 0; i < suggestionList.Count - 1; i++)
                        {
                            for (int j = 0; j < suggestionList.Count - i - 1; j++)
                            {
                                if (suggestionsMatchIndex[j] > suggestionsMatchIndex[j + 1]) //swap here
                                {
                                    var temp = suggestionsMatchIndex[j];
                                    var temp1 = suggestionList[j];
                                    suggestionsMatchIndex[j] = suggestionsMatchIndex[j + 1];
                                    suggestionList[j] = suggestionList[j + 1];
                                    suggestionsMatchIndex[j + 1] = temp;
                                    suggestionList[j + 1] = temp1;
                                }
                            }
                        }
                        suggestionList = suggestionList.Take(5).ToList();
                    }
	            }

                var jsonResult = Json(new { data = suggestionList }, JsonRequestBehavior.AllowGet);
                jsonResult.MaxJsonLength = 2147483644;
                return jsonResult;
            }
            catch (Exception ex)
            {
                string errorID = CommonFunctions.LogException(ex, "ReportController.GetSearchResultForFailureData");
                return Json(new { ErrorID = errorID, ErrorMessage = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        #region ReadSavedReports
        /// <summary>
        /// Method to Get Report Information
        /// </summary>
        /// <param name="isPageLoadingFirstime">true if page loading first time</param>
        /// <param name="pageModel">Page model object</param>
        /// <returns>Report Search result</returns>
        [HttpPost]
        public JsonResult GetReportInformation(PageModel pageModel, bool isPageLoadingFirstime)
        {
            Stopwatch stopWatch = Stopwatch.StartNew();
            // Opening the saved report list clears the three schedule flags and FilterInfo in
            // session, so no earlier schedule or filter state carries into this page.
            Session["ScheduleFlag"] = false;                               
            Session["ScheduleUpdateFlag"] = false;
            Session["ScheduleDeleteFlag"] = false;
            
            // The stopwatch readings in these log lines give the elapsed milliseconds at each
            // stage of the request.
            LogHelper.Log("ReportController::GetReportInformation Started GetReportInformation " + stopWatch.ElapsedMilliseconds);
            Session["FilterInfo"] = null;         
           string reportDefinitionDetails = string.Empty;
           string reportDateRange = string.Empty;
            UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
            List<ReportDefinitionModel> report = new List<ReportDefinitionModel>();
            List<int> reportDefinitionIds = new List<int>();
            try
            {
                if (isPageLoadingFirstime)
                {
                    // On first load the client's sort order is taken as is and stored; later calls
                    // read it from session.
                    Session["ReportSortingOrder"] = pageModel.Sorting;
                }
                else if (pageModel.IsHeaderClick)
                {
                    // A header click advances the stored order from the client's current value:
                    // Asc to Desc, Desc to Default, Default to Asc. Any other value leaves the
                    // session value unchanged.
                    if (pageModel.Sorting == "Asc")
                    {
                        Session["ReportSortingOrder"] = "Desc";
                    }
                    else if (pageModel.Sorting == "Desc")
                    {
                        Session["ReportSortingOrder"] = "Default";
                    }
                    else if (pageModel.Sorting == "Default")
                    {
                        Session["ReportSortingOrder"] = "Asc";
                    }
                    pageModel.Sorting = (string)Session["ReportSortingOrder"];
                }
                else
                {
                    // Paging and searching calls ignore the client's sort value and reuse the
                    // order stored in session.
                    pageModel.Sorting = (string)Session["ReportSortingOrder"];
                }
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();

                CultureInfo defaultCulture = CultureInfo.CurrentCulture;
                IReportService standardReportClient = ServiceHelper.GetServiceChannel<IReportService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;

                #region Mitigation Plan Custom Reports 

                LogHelper.Log("ReportController::GetReportInformation Post Proxy calls " + stopWatch.ElapsedMilliseconds);
                List<int> locationIds = new List<int>();
                // Reports are scoped to the user's selected location plants. When no plants are
                // selected, an empty list is sent.
                if (loggedInUser != null && loggedInUser.DashboardFilter != null && loggedInUser.DashboardFilter.LocationPlantArray != null && loggedInUser.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    locationIds = loggedInUser.DashboardFilter.LocationPlantArray.ToList();
                }
                // Sorting, searching and paging below all happen in memory on the full list the
                // service returns.
                report = standardReportClient.GetReportInformation(messageDetail, defaultCulture.Name,locationIds);

                LogHelper.Log("ReportController::GetReportInformation Post Getting ReportInformation from service  " + stopWatch.ElapsedMilliseconds);
                if (!string.IsNullOrEmpty(pageModel.SearchText))
                {
                    // The search is an exact match that ignores case, not a contains test.
                    // "Weekly" keeps only reports named "weekly" in any case, not "Weekly
                    // Summary".
                    report = report.Where(exp => exp.ReportName.ToLower().Equals(pageModel.SearchText.ToLower())).ToList();
                }

                // An unknown column, or the "Default" order, matches no branch, so the service's
                // own order is kept.
                if (!string.IsNullOrEmpty(pageModel.SortingColumn))
                {
                    switch (pageModel.SortingColumn)
                    {
                        case "ReportName":
                            if (pageModel.Sorting == "Asc")
                            {
                                report = report.OrderBy(x => x.ReportName).ToList();
                            }
                            else if (pageModel.Sorting == "Desc")
                            {
                                report = report.OrderByDescending(x => x.ReportName).ToList();
                            }
                            break;
                        case "DateRange":
                            if (pageModel.Sorting == "Asc")
                            {
                                // Reports are grouped by the selected date option first, and
                                // FromDate orders reports within each group.
                                report = report.OrderBy(x => x.DateOptionSelected).ThenBy(x => x.FromDate).ToList();
                            }
                            else if (pageModel.Sorting == "Desc")
                            {
                                report = report.OrderByDescending(x => x.DateOptionSelected).ThenByDescending(x => x.FromDate).ToList();
                            }
                            break;

                        case "CreatedBy":
                            if (pageModel.Sorting == "Asc")
                            {
                                report = report.OrderBy(x => x.UserName).ToList();
                            }
                            else if (pageModel.Sorting == "Desc")
                            {
                                report = report.OrderByDescending(x => x.UserName).ToList();
                            }
                            break;

                        case "LastViewed":
                            List<ReportDefinitionModel> lastViewedNotNull = new List<ReportDefinitionModel>();
                            if (pageModel.Sorting == "Asc")
                            {
                                // Ascending puts reports with a last viewed date first, oldest to
                                // newest, followed by reports never viewed.
                                List<ReportDefinitionModel> lastViewedIsNull = report.Where(x => x.LastViewedDate == null).ToList();
                                lastViewedNotNull = report.Where(x => x.LastViewedDate != null).OrderBy(x => x.LastViewedDate).ToList();
                                lastViewedNotNull.AddRange(lastViewedIsNull.ToList());
                                report = lastViewedNotNull;
                            }
                            else if (pageModel.Sorting == "Desc")
                            {
                                // Descending puts reports never viewed first, followed by viewed
                                // reports from newest to oldest.
                                List<ReportDefinitionModel> lastViewedIsNull = report.Where(x => x.LastViewedDate == null).ToList();
                                lastViewedIsNull.AddRange(report.Where(x => x.LastViewedDate != null).OrderByDescending(x => x.LastViewedDate).ToList());
                                report = lastViewedIsNull;
                            }
                            break;
                        default:
                            break;
                    }
                }

                int recordCount = report.Count();
                // A page size of 0 means a single page holding every record.
                int pageSize = (pageModel.PageSize == 0 ? recordCount : pageModel.PageSize);
                int pageNumber = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;
                // Example: 23 records with a page size of 10 give Math.Ceiling(2.3) = 3 pages.
                double noOfPages = pageSize == 0 ? 0 : Math.Ceiling((double)recordCount / pageSize);
                if (noOfPages < pageNumber)
                {
                    // A request past the last page is clamped to it: page 5 of 3 becomes page 3,
                    // which skips 20 and returns the remaining 3 records.
                    pageNumber = (int)noOfPages;
                }
                // With no records, noOfPages is 0, so pageNumber becomes 0 and skip becomes
                // negative. Skip treats a negative count as zero, so the empty list is returned.
                int skip = (pageNumber - 1) * pageSize;
                report = report.Skip(skip).Take(pageSize).ToList();
                // The effective sort direction and column are echoed back so the client can show
                // the order that was actually applied.
                var jsonResult = Json(new { result = report, noOfPages = noOfPages, currentPage = pageNumber, recordCount = recordCount, pageSize = pageSize, sortingDirection = pageModel.Sorting, sortingColumn = pageModel.SortingColumn }, JsonRequestBehavior.AllowGet);
                jsonResult.MaxJsonLength = 2147483644;
                LogHelper.Log("ReportController::GetReportInformation Post Completing GetReportInformation   " + stopWatch.ElapsedMilliseconds);                               
                return jsonResult;
                #endregion
            }
            catch (Exception ex)
            {
                // Errors return only the logged error ID under Error, with no paging fields.
                return Json(new { Error = CommonFunctions.LogException(ex, "ReportController.GetReportInformation") });
            }
        }

        /// <summary>
        /// To get all the saved report Ids to disable the save on result page
        /// </summary>
        /// <returns>List of Ids</returns>
        public JsonResult GetAllSavedReportIds()
        {
            List<int> allSavedReports = new List<int>();
            UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
            try
            {
                IReportService standardReportClient = ServiceHelper.GetServiceChannel<IReportService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo defaultCulture = CultureInfo.CurrentCulture;

                // Only the message detail is sent, so the returned IDs are not narrowed by the
                // user's locations.
                allSavedReports = standardReportClient.GetAllSavedReportsIds(messageDetail);
            }
            catch (Exception ex)
            {
                // On failure the response carries Errors instead of Items, so the client must
                // check which field is present.
                return Json(new { Errors = CommonFunctions.LogException(ex, "ReportController.GetAllSavedReportIds") }, JsonRequestBehavior.AllowGet);
            }

            var jsonresult = Json(new { Items = allSavedReports }, JsonRequestBehavior.AllowGet);
            // int.MaxValue lifts the serializer's length limit for a long ID list.
            jsonresult.MaxJsonLength = int.MaxValue;
            return jsonresult;
        }

        /// <summary>
        /// To get saved Report results
        /// </summary>
        /// <param name="pageModel">pageModel</param>
        /// <returns>List</returns>
        public JsonResult GetSavedReportResults(PageModel pageModel)
        {
            List<string> suggestionlist = new List<string>();
            
            try
            {
                IReportService standardReportClient = ServiceHelper.GetServiceChannel<IReportService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;

                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                #region Mitigation Plan Custom Reports 

                List<int> locationIds = new List<int>();
                // Same location scoping as GetReportInformation, so suggestions and the saved
                // report list come from the same reports.
                if (loggedInUser != null && loggedInUser.DashboardFilter != null && loggedInUser.DashboardFilter.LocationPlantArray != null && loggedInUser.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    locationIds = loggedInUser.DashboardFilter.LocationPlantArray.ToList();
                }
                #endregion

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo defaultCulture = CultureInfo.CurrentCulture;

                // Unlike the test point suggestions, matching and ranking here are done by the
                // service, and its list is returned as is.
                suggestionlist = standardReportClient.GetSavedReportSearchResults(messageDetail, defaultCulture.Name, pageModel.SearchText, locationIds);

                var jsonresult = Json(new { data = suggestionlist }, JsonRequestBehavior.AllowGet);
                jsonresult.MaxJsonLength = 2147483644;
                return jsonresult;
            }
            catch (Exception ex)
            {
                CommonFunctions.LogException(ex, "ReportController.GetSavedReportResults");
                // The logged error ID is not returned here. ErrorID carries the exception's
                // message, and ErrorMessage is empty.
                return Json(new { ErrorID = ex.Message, ErrorMessage = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }
#endregion
    }
}
