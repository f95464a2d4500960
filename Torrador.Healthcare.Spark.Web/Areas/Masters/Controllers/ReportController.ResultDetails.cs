/*
 * Builds one page of the result-details grid as JSON for the logged-in user. It first works out
 * the sort direction from the request and the session, then loads the user's chosen columns and
 * the report rows for the dashboard filters kept in session. It then fills in status text, applies
 * the test-point search and the column sort, and pages the list. Session carries the sort state
 * between calls, and the dashboard filter objects must be put in session before this runs. Several
 * session keys are also written here: the unpaged list, the selected-column count for PDF output,
 * and the current sort state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Common.Enums;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    /// <summary>
    /// Report Controller
    /// </summary>
    public partial class ReportController : BaseController
    {
        /// <summary>
        /// Gets the result details data.
        /// </summary>
        /// <returns>List of result details data</returns>
        public JsonResult GetResultDetailsData(PageModel pageModel, bool isPageLoadingFirstime, bool commentAdded, bool moreFilerFlag)
        {
            // On first load the client's sort value is stored as the starting state. On later
            // calls the session value is used instead of whatever the client sends.
            if (isPageLoadingFirstime)
            {
                // The value is stored as sent, so it must be "Asc", "Desc" or "Default" for the
                // sort code below to take a branch.
                Session["SortingOrder"] = pageModel.Sorting;
            }
            else
            {
                // A header click moves the sort through a three-step cycle: Asc to Desc, Desc to
                // Default, Default to Asc. The incoming Sorting is read as the state before the
                // click.
                if (pageModel.IsHeaderClick)
                {
                    if (pageModel.Sorting == "Asc")
                    {
                        Session["SortingOrder"] = "Desc";
                    }
                    else if (pageModel.Sorting == "Desc")
                    {
                        Session["SortingOrder"] = "Default";
                    }
                    else if (pageModel.Sorting == "Default")
                    {
                        Session["SortingOrder"] = "Asc";
                    }

                    // If Sorting held any other value, no branch above ran and the previous
                    // session value is read back unchanged.
                    pageModel.Sorting = (string) Session["SortingOrder"];
                }
                else
                {
                    // A call that is neither a first load nor a header click, such as paging or
                    // searching, keeps the stored direction and ignores the client's value.
                    pageModel.Sorting = (string) Session["SortingOrder"];
                }
            }

            string selectedColumns = string.Empty;
            string selectedDCColumns = string.Empty;
            // The user read from session supplies the UserId for column selection and the
            // organization date format passed to the report query.
            UserModel user = (UserModel) Session["LoggedInUser"];
            var messageDetail = CommonFunctions.GetMessageDetailInstance(false);
            var culture = System.Globalization.CultureInfo.CurrentCulture;

            // The service returns a pair of comma-separated column lists. Item1 is the selected
            // columns and Item2 is the DC columns, and both are sent back to the client unchanged.
            var channelReport = ServiceHelper.GetServiceChannel<IReportService>();
            var selectedColumnsFromService =
                channelReport.GetSelectedColumnsForUser(messageDetail, user.UserId);
            selectedColumns = selectedColumnsFromService.Item1;
            selectedDCColumns = selectedColumnsFromService.Item2;

            // For example "TestPoint,Result,Tester" splits into 3. An empty or null list counts as
            // 0.
            int colCount = !string.IsNullOrEmpty(selectedColumns)
                ? selectedColumns.Split(',').Count()
                : 0;
            // Only the count of the first list is stored, for later PDF output; the DC columns are
            // not counted.
            Session["PDF_SelectedColumnsCount"] = colCount;

            IDashboardService channel = ServiceHelper.GetServiceChannel<IDashboardService>();
            // When no dashboard filter is in session, this empty list is what gets stored, sorted
            // and paged, so the response carries zero records.
            List<ResultDetailsGridModel> details = new List<ResultDetailsGridModel>();

            if (Session["DashboardFilter"] != null)
            {
                var dashBoardFilter =
                    (DashboardFilter) Session["DashboardFilter"];
                var addDashFilter =
                    (AdditionalDashboardFilter) Session["AdditionalFilter"];
                // The additional filter and the requested-data list are cast straight from session
                // and passed to the query as they are.
                var requestedData = (List<short>) Session["RequestedData"];

                if (moreFilerFlag)
                {
                    // This copy of the additional filter's locations into the dashboard filter's
                    // LocationPlantArray is the only difference between the two branches. The
                    // service call itself is the same.
                    dashBoardFilter.LocationPlantArray = addDashFilter.LocationId;
                    details = channel.GetReportDetailsData(messageDetail, culture.Name,
                        dashBoardFilter, addDashFilter, requestedData,
                        user.OrganizationConfiguration.DateFormat);
                }
                else
                {
                    details = channel.GetReportDetailsData(messageDetail, culture.Name,
                        dashBoardFilter,
                        addDashFilter, requestedData,
                        user.OrganizationConfiguration.DateFormat);
                }
            }

            // The unfiltered, unsorted list is stored before search, sort and paging, so this
            // session key always holds the full result set of the last query.
            Session["ResultListData"] = details;

            if (details != null && details.Count > 0)
            {
                // This second key is set only when rows were returned, so an empty query leaves
                // its previous contents in place.
                Session["ResultDetailsData"] = Session["ResultListData"];

                foreach (var item in details)
                {
                    // The status string is computed once per row from its Result, and the "Result"
                    // sort below orders by this text.
                    item.ResultTextVal = getResultStatusString(item.Result);
                    // For text-threshold rows the displayed and sortable ResultValue becomes the
                    // status text, so the "Resultval" sort compares that text for these rows.
                    if (item.ThresholdType == (int) ThresholdTypeText.Text)
                    {
                        item.ResultValue = item.ResultTextVal;
                    }
                }
            }

            if (!string.IsNullOrEmpty(pageModel.SearchText))
            {
                // The match is a whole-string, case-insensitive comparison on TestPointName, not a
                // substring search. "pump a" keeps only rows named exactly "Pump A" in any case.
                // RecordCount below is taken after this filter.
                details = details.Where(exp =>
                    exp.TestPointName.ToLower().Equals(pageModel.SearchText.ToLower()))
                    .ToList();
            }

            // Each case orders only when Sorting is "Asc" or "Desc". "Default" or an unknown
            // column leaves the service order, after search, in place. OrderBy is stable, so tied
            // rows keep that order.
            if (!string.IsNullOrEmpty(pageModel.SortingColumn))
            {
                switch (pageModel.SortingColumn)
                {
                    case "TestPoint":
                        {
                            if (pageModel.Sorting == "Asc")
                            {
                                details =
                                    details.OrderBy(x => x.TestPointName)
                                        .ToList();
                            }
                            else if (pageModel.Sorting == "Desc")
                            {
                                details =
                                    details.OrderByDescending(x => x.TestPointName)
                                        .ToList();
                            }
                        }

                        break;
                    case "TestType":
                        if (pageModel.Sorting == "Asc")
                        {
                            details =
                                details.OrderBy(
                                    x => x.TestType).ToList();
                        }
                        else if (pageModel.Sorting == "Desc")
                        {
                            details = details.OrderByDescending(x => x.TestType)
                                .ToList();
                        }

                        break;
                    case "TestPlan":
                        if (pageModel.Sorting == "Asc")
                        {
                            details =
                                details.OrderBy(
                                        x =>
                                            x.SamplePlanName)
                                    .ToList();
                        }
                        else if (pageModel.Sorting == "Desc")
                        {
                            details =
                                details.OrderByDescending(
                                        x =>
                                            x.SamplePlanName)
                                    .ToList();
                        }

                        break;
                    case "Result":
                        if (pageModel.Sorting == "Asc")
                        {
                            details =
                                details.OrderBy(
                                        x =>
                                            x.ResultTextVal)
                                    .ToList();
                        }
                        else if (pageModel.Sorting == "Desc")
                        {
                            details =
                                details.OrderByDescending(
                                        x =>
                                            x.ResultTextVal)
                                    .ToList();
                        }

                        break;
                    // Both the "Date" and "Time" columns order by the same Time field.
                    case "Date":
                        if (pageModel.Sorting == "Asc")
                        {
                            details =
                                details.OrderBy(
                                        x => x.Time)
                                    .ToList();
                        }
                        else if (pageModel.Sorting == "Desc")
                        {
                            details =
                                details.OrderByDescending(
                                        x => x.Time)
                                    .ToList();
                        }

                        break;
                    case "Time":
                        if (pageModel.Sorting == "Asc")
                        {
                            details = details.OrderBy(
                                    x => x.Time)
                                .ToList();
                        }
                        else if (pageModel.Sorting == "Desc")
                        {
                            details =
                                details.OrderByDescending(
                                        x => x.Time)
                                    .ToList();
                        }

                        break;
                    case "Passval":
                        if (pageModel.Sorting == "Asc")
                        {
                            details =
                                details.OrderBy(
                                        x => x.PValue)
                                    .ToList();
                        }
                        else if (pageModel.Sorting == "Desc")
                        {
                            details =
                                details.OrderByDescending(
                                        x => x.PValue)
                                    .ToList();
                        }

                        break;
                    case "Failval":
                        if (pageModel.Sorting == "Asc")
                        {
                            details =
                                details.OrderBy(
                                        x => x.FValue)
                                    .ToList();
                        }
                        else if (pageModel.Sorting == "Desc")
                        {
                            details =
                                details.OrderByDescending(
                                        x => x.FValue)
                                    .ToList();
                        }

                        break;
                    case "Resultval":
                        if (pageModel.Sorting == "Asc")
                        {
                            details =
                                details.OrderBy(
                                        x =>
                                            x.ResultValue)
                                    .ToList();
                        }
                        else if (pageModel.Sorting == "Desc")
                        {
                            details =
                                details.OrderByDescending(
                                        x =>
                                            x.ResultValue)
                                    .ToList();
                        }

                        break;
                    case "Retest":
                        if (pageModel.Sorting == "Asc")
                        {
                            // Rows with a positive RetestOrder are sorted and rows with zero are
                            // put after them. For orders [0, 2, 1] Asc gives 1, 2, 0.
                            var descendingList = details.Where(x => x.RetestOrder > 0)
                                .OrderBy(
                                    x => x.RetestOrder).ToList();
                            descendingList.AddRange(
                                details.Where(x => x.RetestOrder == 0).ToList());

                            details = descendingList;
                        }
                        else if (pageModel.Sorting == "Desc")
                        {
                            // Desc puts the zero rows first and then the positive ones
                            // highest-first. For orders [0, 2, 1] this gives 0, 2, 1, the exact
                            // reverse of Asc.
                            var descendingList = details.Where(x => x.RetestOrder == 0)
                                .ToList();
                            descendingList.AddRange(
                                details.Where(x => x.RetestOrder > 0).OrderByDescending(
                                    x => x.RetestOrder).ToList());
                            details = descendingList;
                        }
                        break;

                    case "Tester":
                        if (pageModel.Sorting == "Asc")
                        {
                            details =
                                details.OrderBy(
                                        x =>
                                            x.TesterName)
                                    .ToList();
                        }
                        else if (pageModel.Sorting == "Desc")
                        {
                            details =
                                details.OrderByDescending(
                                        x =>
                                            x.TesterName)
                                    .ToList();
                        }

                        break;
                    case "comments":
                        if (pageModel.Sorting == "Asc")
                        {
                            // Rows with a comment are sorted and rows with a null or empty comment
                            // go last. Desc below puts the empty ones first, mirroring Asc.
                            var descendingList = details.Where(x => !string.IsNullOrEmpty(x.Comment))
                                .OrderBy(
                                    x => x.Comment).ToList();
                            descendingList.AddRange(
                                details.Where(x => string.IsNullOrEmpty(x.Comment)).ToList());
                            details = descendingList;
                        }
                        else if (pageModel.Sorting == "Desc")
                        {
                            var descendingList = details.Where(x => string.IsNullOrEmpty(x.Comment))
                                .ToList();
                            descendingList.AddRange(
                                details.Where(x => !string.IsNullOrEmpty(x.Comment)).OrderByDescending(
                                    x => x.Comment).ToList());
                            details = descendingList;
                        }

                        break;
                    case "CustomTestPoint":
                        if (pageModel.Sorting == "Asc")
                        {
                            // The same split is made on whether TestPointCustomId is null. Null
                            // rows go last for Asc and first for Desc.
                            var descendingList = details.Where(x => x.TestPointCustomId != null)
                                .OrderBy(
                                    x => x.TestPointCustomId).ToList();
                            descendingList.AddRange(
                                details.Where(x => x.TestPointCustomId == null).ToList());
                            details = descendingList;
                        }
                        else if (pageModel.Sorting == "Desc")
                        {
                            var descendingList = details.Where(x => x.TestPointCustomId == null)
                                .ToList();
                            descendingList.AddRange(
                                details.Where(x => x.TestPointCustomId != null).OrderByDescending(
                                    x => x.TestPointCustomId).ToList());
                            details = descendingList;
                        }
                        break;

                    case "TpDesc":
                        if (pageModel.Sorting == "Asc")
                        {
                            // Empty descriptions are kept together the same way, last for Asc and
                            // first for Desc, and only the non-empty ones are ordered.
                            var descendingList =
                                details.Where(x => !string.IsNullOrEmpty(x.TestPointDescription))
                                    .OrderBy(
                                        x => x.TestPointDescription).ToList();
                            descendingList.AddRange(
                                details.Where(x => string.IsNullOrEmpty(x.TestPointDescription))
                                    .ToList());
                            details = descendingList;
                        }
                        else if (pageModel.Sorting == "Desc")
                        {
                            var descendingList = details.Where(x => string.IsNullOrEmpty(x.TestPointDescription))
                                .ToList();
                            descendingList.AddRange(
                                details.Where(x => !string.IsNullOrEmpty(x.TestPointDescription))
                                    .OrderByDescending(
                                        x => x.TestPointDescription).ToList());
                            details = descendingList;
                        }
                        break;

                    case "TpLoc":
                        {
                            if (pageModel.Sorting == "Asc")
                            {
                                details =
                                    details.OrderBy(x => x.HierarchicalLocationName)
                                        .ToList();
                            }
                            else if (pageModel.Sorting == "Desc")
                            {
                                details =
                                    details.OrderByDescending(x => x.HierarchicalLocationName)
                                        .ToList();
                            }
                        }

                        break;
                }
            }

            // This is the count after search and before paging, and it is returned as RecordCount.
            var recordCount = details != null ? details.Count() : 0;

            // A PageSize of 0 means one page holding every row. With 45 records the page size
            // becomes 45 and the page count 1.
            var pageSize = pageModel.PageSize == 0 ? recordCount : pageModel.PageSize;
            // A PageNumber of 0 is read as the first page.
            var pageNumber = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;

            // With 45 records and page size 20 the page count is Ceiling(2.25) = 3. When both are
            // 0 the division is skipped and the page count is 0.
            double pageCount = pageSize == 0 ? 0 : Math.Ceiling(recordCount / (double) pageSize);

            // A requested page past the end is pulled back to the last page. Asking for page 5 of
            // 3 returns page 3, which skips 40 rows and takes the last 5.
            if (pageCount < pageNumber)
            {
                pageNumber = (int) pageCount;
            }

            // With no records the page count is 0, so pageNumber becomes 0 and the skip is
            // negative. LINQ Skip treats a negative count as zero, and the response then reports
            // page 0.
            var itemsToSkip = (pageNumber - 1) * pageSize;

            //Page records
            details =
                details?.Skip(itemsToSkip).Take(pageSize).ToList();

            // SearchCount is the number of rows on this page after paging, while RecordCount is
            // the total after search. Sorting echoes the session-derived direction so the client
            // can show the next cycle state.
            var jsonResult = Json(new
            {
                ResultDetails = details,
                PageCount = pageCount,
                PageNumber = pageNumber,
                SearchCount = details != null ? details.Count() : 0,
                RecordCount = recordCount,
                PageSize = pageSize,
                Sorting = pageModel.Sorting,
                SortingColumn = pageModel.SortingColumn,
                SelectedColumns = selectedColumns,
                SelectedDcColumns = selectedDCColumns
            }, JsonRequestBehavior.AllowGet);

            jsonResult.MaxJsonLength = int.MaxValue - 3; // To Solve Josn ret with above 3 Mb, we are using this technique.
            return jsonResult;
        }
    }
}
