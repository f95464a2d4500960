/*
 * Two JSON endpoints for the dashboard. The failure search takes the logged-in user's saved
 * dashboard filter from session, or an empty one, and passes it with the search text and rate
 * filters to the dashboard service, returning the strings it gives back. The test plan endpoint
 * reads a test plan list and a flag that were cached in session before it is called. It keeps the
 * sort direction in session across calls, sorts the whole list by the requested column, and
 * returns one page with paging metadata. Both methods write timing entries through PerfLogger.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.Controllers
{
    public partial class DashboardController : BaseController
    {
        /// <summary>
        /// Get Search Result For Failure Data
        /// </summary>
        /// <param name="pageModel">PageModel</param>
        /// <param name="rateFilterArray">rateFilterArray</param>
        /// <returns>Result</returns>
        [HttpPost]
        public JsonResult GetSearchResultForFailureData(PageModel pageModel, List<int> rateFilterArray)
        {
            // Frame 0 of a new StackTrace is this method's own frame, so the logger receives its
            // file and line details.
            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetSearchResultForFailureData - Start");

            try
            {
                var logInUser = (UserModel)Session["LoggedInUser"];
                var service = ServiceHelper.GetServiceChannel<IDashboardService>();
                // ServicePointManager's callback is static, so this setting covers every later
                // outgoing connection in the process. It accepts a certificate only when there are
                // no SSL policy errors.
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                            (sender, certificate, chain, errors) => errors == SslPolicyErrors.None
                           );
                var filterModel = new DashboardFilter();
                // If no user is in session or the user has no saved filter, the fallback is a new
                // DashboardFilter, so the service always receives a non-null filter.
                if (logInUser != null && logInUser.DashboardFilter != null)
                {
                    filterModel = logInUser.DashboardFilter;
                }
                

                // A null pageModel throws here and is handled by the catch below. rateFilterArray
                // is passed on as bound, including null.
                List<string> searchResult = service.GetSearchResultForFailureData(filterModel, pageModel.SearchText, rateFilterArray);
                var testResult = Json(new { Data = searchResult }, JsonRequestBehavior.AllowGet);
                // Raises the serializer's length limit so a large result list is not rejected at
                // serialization.
                testResult.MaxJsonLength = 2147483644;
                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetSearchResultForFailureData - Start");
                return testResult;
            }
            catch (Exception ex)
            {

                // The logger returns an identifier for the logged exception.
                var guid = CommonFunctions.LogException(ex, "DashboardController.GetSearchResultForFailureData");

                // Failure does not surface as an HTTP error; the client gets a JSON body with the
                // identifier and an empty message.
                return Json(new { Guid = guid, ErrorMsg = string.Empty }, JsonRequestBehavior.AllowGet);
            }
           
        }

        /// <summary>
        /// Get Test Plan Data for Dashboard
        /// </summary>
        /// <param name="pageModel">PageModel</param>
        /// <param name="isPageLoadingFirstime"> Is Page Loading First Time </param>
        /// <returns>Test plan data</returns>
        public JsonResult GetTestPlanDataForDashboard(PageModel pageModel, bool isPageLoadingFirstime)
        {
            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetTestPlanDataForDashboard - Start");
            // On first load, the client's requested direction is stored as-is and becomes the
            // session's baseline.
            if (isPageLoadingFirstime)
            {
                Session["SortingOrder"] = pageModel.Sorting;
            }
            else
            {
                // A header click flips the client's current direction. "Asc" becomes "Desc", and
                // any other value, including null, becomes "Asc".
                if (pageModel.IsHeaderClick)
                {
                    if (pageModel.Sorting == "Asc")
                    {
                        Session["SortingOrder"] = "Desc";
                    }
                    else
                    {
                        Session["SortingOrder"] = "Asc";
                    }

                    pageModel.Sorting = (string)Session["SortingOrder"];
                }
                else
                {
                    // When paging without a header click, the stored direction overrides whatever
                    // the client sent, so it persists across page changes.
                    pageModel.Sorting = (string)Session["SortingOrder"];
                }
            }
            List<TestPlanGridItem> searchResult = new List<TestPlanGridItem>();
            bool containsNon3MSwab = false;


            // With nothing cached, the list stays empty and the response is an empty page. The
            // flag must be stored alongside the list, because unboxing a missing entry would
            // throw.
            if (Session["Dashboard_TestPlanData"] != null)
            {
                searchResult = (List<TestPlanGridItem>)Session["Dashboard_TestPlanData"];
                containsNon3MSwab = (bool)Session["Dashboard_Result_ContainsNon3MSwabData"];
            }


            int totalRecordsCount = searchResult.Count();
            // A PageSize of 0 means a single page holding every record.
            int pageSize = pageModel.PageSize == 0 ? totalRecordsCount : pageModel.PageSize;
            int pageNo = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;
            // Example: 25 records with PageSize 10 give Ceiling(2.5) = 3 pages. With 0 records and
            // PageSize 0, totalPages is 0.
            var totalPages = pageSize == 0 ? 0 : Math.Ceiling((double)totalRecordsCount / pageSize);
            // A page beyond the last is clamped to the last page. For example, page 5 of 3 becomes
            // page 3, which skips 20 records and returns 5. With 0 pages, pageNo becomes 0 and the
            // skip is 0, since (0 - 1) * 0 = 0.
            if (totalPages < pageNo)
            {
                pageNo = (int)totalPages;
            }
            var recSkip = (pageNo - 1) * pageSize;
            // The whole list is sorted first and the page is cut afterwards, so each page follows
            // the global order. An unmatched SortingColumn leaves the list in name order.
            searchResult = searchResult.OrderBy(x => x.TestPlanName).ToList();

            // OrderBy is stable, so rows that tie on the chosen column keep the name order applied
            // just above. Any direction other than "Asc", including null, sorts descending.
            if (!string.IsNullOrEmpty(pageModel.SortingColumn))
            {
                switch (pageModel.SortingColumn)
                {
                    case "TestPlan":
                        if (pageModel.Sorting == "Asc")
                        {
                            searchResult = searchResult.OrderBy(x => x.TestPlanName).ToList();
                        }
                        else
                        {
                            searchResult = searchResult.OrderByDescending(x => x.TestPlanName).ToList();
                        }
                        break;

                    case "PlanSize":
                        if (pageModel.Sorting == "Asc")
                        {
                            searchResult = searchResult.OrderBy(x => x.TotalTests).ToList();
                        }
                        else
                        {
                            searchResult = searchResult.OrderByDescending(x => x.TotalTests).ToList();
                        }
                        break;

                    case "Runs":
                        if (pageModel.Sorting == "Asc")
                        {
                            searchResult = searchResult.OrderBy(x => x.TotalTests).ToList();
                        }
                        else
                        {
                            searchResult = searchResult.OrderByDescending(x => x.TotalTests).ToList();
                        }
                        break;

                    case "SpPass":
                        if (pageModel.Sorting == "Asc")
                        {
                            searchResult = searchResult.OrderBy(x => x.PassCount).ToList();
                        }
                        else
                        {
                            searchResult = searchResult.OrderByDescending(x => x.PassCount).ToList();
                        }
                        break;
                    case "SpCaution":
                        if (pageModel.Sorting == "Asc")
                        {
                            searchResult = searchResult.OrderBy(x => x.CautionCount).ToList();
                        }
                        else
                        {
                            searchResult = searchResult.OrderByDescending(x => x.CautionCount).ToList();
                        }
                        break;
                    case "SpFail":
                        if (pageModel.Sorting == "Asc")
                        {
                            searchResult = searchResult.OrderBy(x => x.FailCount).ToList();
                        }
                        else
                        {
                            searchResult = searchResult.OrderByDescending(x => x.FailCount).ToList();
                        }
                        break;

                    case "SpDate":
                        if (pageModel.Sorting == "Asc")
                        {
                            searchResult = searchResult.OrderBy(x => x.ScheduleDate).ToList();
                        }
                        else
                        {
                            searchResult = searchResult.OrderByDescending(x => x.ScheduleDate).ToList();
                        }
                        break;
                }
            }
            else
            {
                // With no column given, the order is ascending by TestPlanName whatever the
                // direction says.
                searchResult = searchResult.OrderBy(x => x.TestPlanName).ToList();
            }

            // Negative Skip counts behave as zero in LINQ, and Take(0) yields an empty page.
            searchResult = searchResult.Skip(recSkip).Take(pageSize).ToList();

            // RecordsCount and TotalRecords both hold the full list count, not the page size. The
            // cached flag is sent as Is3MSwabAvailable.
            var testResult = Json(new { TestData = searchResult, TotalPages = totalPages, Page = pageNo, RecordsCount = totalRecordsCount, TotalRecords = totalRecordsCount, PageSize = pageSize, Sorting = pageModel.Sorting, SortingColumn = pageModel.SortingColumn, Is3MSwabAvailable = containsNon3MSwab }, JsonRequestBehavior.AllowGet);
            testResult.MaxJsonLength = 2147483644;
            // Unlike the start entry, this one marks the end of the request.
            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetTestPlanDataForDashboard - END");
            return testResult;
        }
    }
}
