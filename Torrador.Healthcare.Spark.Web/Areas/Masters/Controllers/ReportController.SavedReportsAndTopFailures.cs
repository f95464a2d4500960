/*
 * Serves the JSON endpoints behind the report screens. They record when a saved report filter was
 * last viewed, check and delete saved reports, and store CSV export filters in session. They also
 * return paged, sorted grids for the calendar view and the top-failures list. The service-backed
 * actions get a channel through ServiceHelper, pass request and session data to it, and wrap the
 * answer in an anonymous JSON object. Session carries state between requests: the logged-in
 * UserModel supplies missing filter values, ResultCalendarViewData must already hold a grid before
 * the calendar endpoint is called, and SortingOrder is shared by both grid endpoints to remember
 * the sort direction across header clicks.
 */
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Web;
using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    ///summary
    ///All the application specific activities are defined here.
    ///summary
    [SessionFilter]
    public partial class ReportController : BaseController
    {
        /// <summary>
        /// This method is used to update the filter report data
        /// </summary>
        /// <param name="reportFilterId"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult UpdateLastviewedDateOfReportFilter(int reportFilterId)
        {
            // Only one of these two is filled by the paths below, so the client can tell the
            // outcome by which one is non-empty.
            string successMessage = string.Empty, errorMessage = string.Empty;
            // Refreshes the controller's reportDefinitionSessionObj from session before the
            // service call; it is null if the key was never stored.
            this.reportDefinitionSessionObj = (ReportDefinitionModel)Session["ReportDefinitionDetails"];
            try
            {
                IReportService reportService = ServiceHelper.GetServiceChannel<IReportService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;
                // The current culture's name, such as en-US, goes to the service along with the
                // filter id.
                bool serviceStatu = reportService.UpdateLastviewedDateOfReportFilter(messageDetail, culture.Name, reportFilterId);
                if (!serviceStatu)
                {
                    // A false status is turned into a FaultException so it falls into the
                    // FaultException handler below and shares the service-fault error path.
                    throw new FaultException();
                }

                successMessage = Messages.Report_Success;
            }
            catch (FaultException fex)
            {
                // Fault messages go back to the client as they are, without logging; any other
                // exception passes through LogException, and the text it returns becomes the
                // error.
                errorMessage = fex.Message;
            }

            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "ReportController.UpdateLastviewedDateOfReportFilter");
            }

            // JsonRequestBehavior.AllowGet lets the result be serialized even for a GET request,
            // although the attribute limits the action to POST.
            return this.Json(new
            {
                ErrorMessage = errorMessage,
                SuccessMessage = successMessage
            }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// This method is used to get message details for report deletion.(Used by delete report files)
        /// </summary>
        /// <param name="reportFilterId">indicates report filter ids</param>
        /// <returns>Json object with error message.</returns>
        [HttpPost]
        public ActionResult GetReportDeletionConfirmationMessage(int[] reportFilterId)
        {
            bool isReportAvailable = false;
            List<String> lstReportFilterNames = new List<String>();
            // With this default, a failed call reports no available report and an empty name list
            // instead of throwing.
            Tuple<bool, List<String>> reportFilterDetails = new Tuple<bool, List<String>>(false, new List<String>());

            try
            {
                UserModel userModel = (UserModel)Session["LoggedInUser"];
                IReportService reportService = ServiceHelper.GetServiceChannel<IReportService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                // The whole id array and the session user's id go to the service, which answers
                // with a flag and the names of the matching report filters.
                reportFilterDetails = reportService.GetReportDeletionMessage(messageDetail, CommonFunctions.GetLanguageInformation(userModel), reportFilterId, userModel.UserId);
                isReportAvailable = reportFilterDetails.Item1;
                // A null name list from the service is replaced by the empty list, so the client
                // always gets an array.
                if (reportFilterDetails.Item2 != null)
                {
                    lstReportFilterNames = reportFilterDetails.Item2;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged but not returned; the client just sees IsReportAvailable false
                // with no names.
                CommonFunctions.LogException(ex, "ReportController.GetReportDeletionConfirmationMessage");
            }

            return this.Json(new { IsReportAvailable = isReportAvailable, lstReportNames = lstReportFilterNames }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// This method is used to delete report.
        /// </summary>
        /// <param name="reportFilterId">indicates array of report filter ids to be deleted.</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult DeleteReports(int[] reportFilterId)
        {
            string successMessage = string.Empty, errorMessage = string.Empty;
            try
            {
                UserModel userModel = (UserModel)Session["LoggedInUser"];
                IReportService reportService = ServiceHelper.GetServiceChannel<IReportService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                // All ids are deleted in one service call; nothing is read from the call, so
                // success is reported unless it throws.
                reportService.DeleteReport(messageDetail, reportFilterId, CommonFunctions.GetLanguageInformation(userModel));
                successMessage = Resources.TestPointDeletion_SuccessMessage;
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "ReportController.DeleteTestPoints");
            }

            // The error text travels under IsErrorMessageAvailabie as a string, not a flag, so the
            // client has to test it for emptiness.
            return this.Json(new
            {
                IsErrorMessageAvailabie = errorMessage,
                SuccessMessage = successMessage,
            }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// This method is used to set details for the CSV export to Session.
        /// </summary>       
        /// <returns>Json result indicating success.</returns>
        /// <param name="dashboardFilter">dashboard filters</param>
        /// <param name="additionalFilter">additional dashboard filters</param>
        [HttpPost]
        public JsonResult LoadCSVFilterToSession([Bind(Include = "EndDate,OrganizationId,SamplePlanArray,StartDate,TestTypeArray,"
        + "TimePeriod,UserId,TimeZoneName,ResultFilter,LocationPlantArray,ClientTimeOffset,UsersArray,SelectAllUser,DateOptionSelected")] DashboardFilter dashboardFilter, [Bind(Include = "TesterId,LocationId,ParameterDetail,ResultFilter"
            + ",IncludeRetest,ResultMin,ResultMax,IncludeOnlyRTestFilter,IncludeFirstTest,IncludeOnlyFinalTest")] AdditionalDashboardFilter additionalFilter, string reportName)
        {
            // Bind(Include) limits which posted fields populate the two filter objects; every
            // other property keeps its default. The three session entries are overwritten on each
            // call for a later request to read.
            try
            {
                Session["CSVDashboardFilter"] = dashboardFilter;
                Session["CSVAdditionalFilter"] = additionalFilter;
                Session["CSVReportName"] = reportName;
                return this.Json(JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // On failure only the logged error text is returned, under
                // IsErrorMessageAvailabie.
                string errorMessage = CommonFunctions.LogException(ex, "DashboardController.SaveDashboardFilter");
                return this.Json(new
                {
                    IsErrorMessageAvailabie = errorMessage
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// This action method gets the Calendar View Data from the the export process
        /// </summary>
        /// <returns></returns>
        public JsonResult GetResultsCalendarViewData(PageModel pageModel)
        {
            // This instance is replaced below by the session grid, so the action only works on
            // data an earlier request stored under ResultCalendarViewData.
            MSSGridModel resultCalendarView = new MSSGridModel();
            // A header click moves the sort one step through a three-state cycle, Asc to Desc to
            // Default to Asc, starting from the direction the client currently shows. The new
            // state is kept in session and read back. Any other value leaves the session entry
            // unchanged, so the last stored direction is used.
            if (pageModel.IsHeaderClick)
            {
                if (pageModel.Sorting == "Asc")
                {
                    this.Session["SortingOrder"] = "Desc";
                }
                else if (pageModel.Sorting == "Desc")
                {
                    this.Session["SortingOrder"] = "Default";
                }
                else if (pageModel.Sorting == "Default")
                {
                    this.Session["SortingOrder"] = "Asc";
                }

                pageModel.Sorting = (string)this.Session["SortingOrder"];
            }
            else
            {
                pageModel.Sorting = pageModel.Sorting;
            }

            // Null means no grid was stored; the action then returns null instead of a JSON
            // result.
            resultCalendarView = (MSSGridModel)this.Session["ResultCalendarViewData"];
            if (resultCalendarView != null)
            {
                List<MSSRowModel> data = resultCalendarView.Rows;
                if (!string.IsNullOrEmpty(pageModel.SearchText))
                {
                    // The search is an exact, case-insensitive match on TestPointName, not a
                    // substring match.
                    data = data.Where(exp => exp.TestPointName.ToLower().Equals(pageModel.SearchText.ToLower())).ToList();
                }

                if (!string.IsNullOrEmpty(pageModel.SortingColumn))
                {
                    // Only the TestPoint and TestType columns sort; for Default or any other
                    // column the rows keep their order from the session grid.
                    switch (pageModel.SortingColumn)
                    {
                        case "TestPoint":
                            if (pageModel.Sorting == "Asc")
                            {
                                data = data.OrderBy(x => x.TestPointName).ToList();
                            }
                            else if (pageModel.Sorting == "Desc")
                            {
                                data = data.OrderByDescending(x => x.TestPointName).ToList();
                            }

                            break;
                        case "TestType":
                            if (pageModel.Sorting == "Asc")
                            {
                                data = data.OrderBy(x => x.TestTypeName).ToList();
                            }
                            else if (pageModel.Sorting == "Desc")
                            {
                                data = data.OrderByDescending(x => x.TestTypeName).ToList();
                            }

                            break;
                    }
                }

                // PageSize 0 means one page holding every row, PageNumber 0 means page 1, and a
                // page past the end is clamped to the last page. For 23 rows, PageSize 10 and
                // PageNumber 5: pageCount = ceil(23/10) = 3, so index becomes 3, skip is 20 and
                // take 10, which gives 3 rows.
                int totalCount = data != null ? data.Count() : 0;
                int size = pageModel.PageSize == 0 ? totalCount : pageModel.PageSize;
                int index = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;
                double pageCount = size == 0 ? 0 : Math.Ceiling(totalCount / (double)size);
                // With no rows, pageCount is 0 and index drops to 0. Skip treats the resulting
                // negative count as zero, and an empty page comes back with PageNumber 0.
                if (pageCount < index)
                {
                    index = (int)pageCount;
                }

                //This Condition TO Confirm that the Page size is Greater than Actual Data Count
                int skippedCount = (index - 1) * size;
                data = data != null ? data.Skip(skippedCount).Take(size).ToList() : null;
                // The whole session grid goes out as Model next to the current page in Rows, so
                // the response grows with the full grid, not just the page.
                var jsonResult = this.Json(new
                {
                    Model = resultCalendarView,
                    Rows = data,
                    TotalPages = pageCount,
                    PageNumber = index,
                    TotalRecords = totalCount,
                    Count = totalCount,
                    PageSize = size,
                    SortingOrder = pageModel.Sorting,
                    SortingColumn = pageModel.SortingColumn
                }, JsonRequestBehavior.AllowGet);

                // Raises the serializer's length limit; under the default limit, serializing a
                // large grid throws instead of returning.
                jsonResult.MaxJsonLength = 2147483644;
                return jsonResult;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns one page of top-failure records plus first-test graph points for each record.
        /// Before calling the dashboard service it fills in the filter: the date option becomes a
        /// date range, missing dates are parsed from the Final strings, missing plants come from
        /// the user's saved filter, and sample plans are expanded when all are selected. Exceptions
        /// are not caught in this action.
        /// </summary>
        [HttpPost]
        public JsonResult GetAllReportTopFailures(PageModel pageModel, List<int> rateFilterArray, bool isPageLoadingFirstime, DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter)
        {
            // Start and end markers in the perf log bracket the whole action; frame 0 of the stack
            // trace identifies this method.
            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetAllTopFailures - Start");

            UserModel userModel = (UserModel)Session["LoggedInUser"];
            MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
            CultureInfo culture = CultureInfo.CurrentCulture;

            // Any date option other than empty or 11 is turned into a start and end by
            // GetSelectedDateRangeForDateChange, and the Final strings are rebuilt so both forms
            // agree. The option must be numeric text, or Convert.ToInt32 throws.
            if (!(dashboardFilter.DateOptionSelected == null) && !(dashboardFilter.DateOptionSelected == "") && !(dashboardFilter.DateOptionSelected == "11"))
            {
                Dictionary<string, DateTime> originalDateRange = this.GetSelectedDateRangeForDateChange((short)Convert.ToInt32(dashboardFilter.DateOptionSelected));
                dashboardFilter.StartDate = originalDateRange["startDate"];
                dashboardFilter.EndDate = originalDateRange["endDate"];
                dashboardFilter.FinalStartDate = dashboardFilter.StartDate.ToString();
                dashboardFilter.FinalEndDate = dashboardFilter.EndDate.ToString();
            }

            // When neither the request nor the user's saved dashboard filter has a date option,
            // option 1 is applied and resolved the same way.
            if (dashboardFilter.DateOptionSelected == null && (userModel.DashboardFilter == null || userModel.DashboardFilter.DateOptionSelected == null))
            {
                dashboardFilter.DateOptionSelected = "1";
                Dictionary<string, DateTime> originalDateRange = this.GetSelectedDateRangeForDateChange((short)Convert.ToInt32(dashboardFilter.DateOptionSelected));
                dashboardFilter.StartDate = originalDateRange["startDate"];
                dashboardFilter.EndDate = originalDateRange["endDate"];
                dashboardFilter.FinalStartDate = dashboardFilter.StartDate.ToString();
                dashboardFilter.FinalEndDate = dashboardFilter.EndDate.ToString();
            }

            // Dates still missing are parsed from the Final strings with the invariant culture, so
            // those strings must be readable in that culture.
            if (dashboardFilter.StartDate == null)
            {
                dashboardFilter.StartDate = Convert.ToDateTime(dashboardFilter.FinalStartDate, CultureInfo.InvariantCulture);
            }

            if (dashboardFilter.EndDate == null)
            {
                dashboardFilter.EndDate = Convert.ToDateTime(dashboardFilter.FinalEndDate, CultureInfo.InvariantCulture);
            }

            IDashboardService dashboardService = ServiceHelper.GetServiceChannel<IDashboardService>();
            // A missing plant selection falls back to the session user's saved dashboard filter,
            // so userModel.DashboardFilter must be non-null on this path.
            if (dashboardFilter.LocationPlantArray == null)
            {
                dashboardFilter.LocationPlantArray = userModel.DashboardFilter.LocationPlantArray;
            }

            if (dashboardFilter.SelectAllSamplePlans)
            {
                // Selecting all sample plans replaces the posted list with the keys of every
                // active plan for the chosen plants.
                dashboardFilter.SamplePlanArray = dashboardService.GetActiveSamplePlantNameList(messageDetail, culture.Name, dashboardFilter.LocationPlantArray).Select(x => x.Key).ToArray();
            }
            else
            {
                if (userModel.DashboardFilter.isSelectedNone && dashboardFilter.SelectAllSamplePlans)
                {
                    dashboardFilter.SamplePlanArray = dashboardService.GetActiveSamplePlantNameList(messageDetail, culture.Name, null).Select(x => x.Key).ToArray();
                }
            }

            // On first page load the client's direction is stored. A header click turns Asc into
            // Desc and anything else into Asc. Otherwise the stored session value is used. The
            // session key is the same one the calendar view uses.
            if (isPageLoadingFirstime)
            {
                this.Session["SortingOrder"] = pageModel.Sorting;
            }
            else if (pageModel.IsHeaderClick)
            {
                if (pageModel.Sorting == "Asc")
                {
                    this.Session["SortingOrder"] = "Desc";
                }
                else
                {
                    this.Session["SortingOrder"] = "Asc";
                }

                pageModel.Sorting = (string)this.Session["SortingOrder"];
            }
            else
            {
                pageModel.Sorting = (string)this.Session["SortingOrder"];
            }

            // The service receives the full filter and page model; paging below is done in memory
            // on the list it returns.
            List<TopFailuresModel> topFailures = dashboardService.GetAllReportTopFailures(dashboardFilter, pageModel, rateFilterArray, additionalFilter);
            List<List<TestResultData>> firsttestGraph = new List<List<TestResultData>>();
            // One graph series is built per failure, in the same order, so the i-th series belongs
            // to the i-th failure.
            for (int i = 0; i < topFailures.Count; i++)
            {
                List<TestResultData> firstTestGraphResults = new List<TestResultData>();
                for (int j = 0; j < topFailures[i].firstTestGraphResultValue.Count; j++)
                {
                    TestResultData obj = new TestResultData();
                    obj.ResultValue = topFailures[i].firstTestGraphResultValue[j];
                    // firstTestGraphResult is read with the same j, so it needs at least as many
                    // entries as firstTestGraphResultValue.
                    obj.Result = topFailures[i].firstTestGraphResult[j];
                    // CategoryCount is the 1-based position of the point in its series.
                    obj.CategoryCount = j + 1;
                    // The threshold is the integer part of FailThreshold, taken by cutting its
                    // text at the first '.'; for example 250.75 becomes 250. A missing or zero
                    // threshold uses 500.
                    obj.ATPFailThreshold = long.Parse(topFailures[i].FailThreshold.HasValue && topFailures[i].FailThreshold.Value != 0 ? topFailures[i].FailThreshold.ToString().Split('.')[0] : "500");
                    firstTestGraphResults.Add(obj);
                }

                firsttestGraph.Add(firstTestGraphResults);
            }

            // Same paging rules as the calendar view: for 7 failures, PageSize 5 and PageNumber 2,
            // pageCount is 2, skip is 5 and take 5, which gives 2 records.
            int totalCount = topFailures.Count();
            int size = pageModel.PageSize == 0 ? topFailures.Count() : pageModel.PageSize;
            int index = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;
            double pageCount = size == 0 ? 0 : Math.Ceiling((double)topFailures.Count() / (double)size);
            if (pageCount < index)
            {
                index = (int)pageCount;
            }

            //This Condition TO Confirm that the Page size is Greater than Actual Data Count
            int skippedCount = (index - 1) * size;
            topFailures = topFailures.Skip(skippedCount).Take(size).ToList();
            // The graph list is paged with the same skip and take so it stays aligned with Model.
            firsttestGraph = firsttestGraph.Skip(skippedCount).Take(size).ToList();

            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetAllTopFailures - END");

            var jsonResult = this.Json(new
            {
                Model = topFailures,
                firsttestGraph = firsttestGraph,
                TotalPages = pageCount,
                PageNumber = index,
                TotalRecords = totalCount,
                Count = totalCount,
                PageSize = size,
                SortingOrder = pageModel.Sorting,
                SortingColumn = pageModel.SortingColumn
            }, JsonRequestBehavior.AllowGet);

            // Same raised length limit as the calendar view, since each record carries its graph
            // data.
            jsonResult.MaxJsonLength = 2147483644;
            return jsonResult;
        }

        /// <summary>
        /// This method is used to get top searchResult failure data..
        /// </summary>
        /// <param name="pageModel">page model</param>
        /// <param name="dashboardFilter">dashboard filters</param>
        /// <param name="additionalFilter">additional filters</param>
        /// <param name="rateFilterArray">array of filter rate</param>
        /// <returns>top search result list</returns>
        [HttpPost]
        public JsonResult GetSearchTopResultForFailureData(PageModel pageModel, List<int> rateFilterArray, DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter)
        {
            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetSearchResultForFailureData - Start");

            // Unlike the top-failures action, the date option is not resolved again here; only
            // null dates are filled from the Final strings, and missing plants are taken from the
            // user's saved filter.
            try
            {
                UserModel userModel = (UserModel)Session["LoggedInUser"];
                IDashboardService dashboardService = ServiceHelper.GetServiceChannel<IDashboardService>();

                if (dashboardFilter.StartDate == null)
                {
                    dashboardFilter.StartDate = Convert.ToDateTime(dashboardFilter.FinalStartDate, CultureInfo.InvariantCulture);
                }

                if (dashboardFilter.EndDate == null)
                {
                    dashboardFilter.EndDate = Convert.ToDateTime(dashboardFilter.FinalEndDate, CultureInfo.InvariantCulture);
                }

                if (dashboardFilter.LocationPlantArray == null)
                {
                    dashboardFilter.LocationPlantArray = userModel.DashboardFilter.LocationPlantArray;
                }

                // Only the search text from pageModel is passed on, and the service answers with a
                // plain list of strings.
                List<string> topResults = dashboardService.GetSearchTopResultForFailureData(dashboardFilter, pageModel.SearchText, rateFilterArray, additionalFilter);

                var jsonResult = this.Json(new
                {
                    Model = topResults
                }, JsonRequestBehavior.AllowGet);

                jsonResult.MaxJsonLength = 2147483644;

                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetSearchResultForFailureData - Start");

                return jsonResult;
            }
            catch (Exception ex)
            {
                // On failure the client gets the logged error text and an empty success message
                // instead of Model.
                string errorMessage = CommonFunctions.LogException(ex, "DashboardController.GetSearchResultForFailureData");
                return this.Json(new
                {
                    IsErrorMessageAvailabie = errorMessage,
                    SuccessMessage = string.Empty
                }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
