/*
 * Serves JSON to the dashboard's client script: a paged, sorted top-failures grid, the current
 * date range, sample-plan result details and test-point chart data. Each endpoint reads the
 * logged-in user from session, fills in or overrides parts of the filter from that user, opens an
 * IDashboardService (and where needed ILocationService) channel through ServiceHelper, and returns
 * the service result as JSON. The top-failures endpoint also keeps the sort order in session
 * between requests and pages the returned list on the web side. The other three endpoints log
 * exceptions and return them as an Error property instead of throwing. A recursive helper links a
 * flat location list into a parent–child tree.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Web;
using System.Web.Mvc;


namespace Torrador.Healthcare.Spark.Web.Controllers
{
    public partial class DashboardController : BaseController
    {

        /// <summary>
        /// Function to Call the Service to get TopFailures Based On the Input.
        /// </summary>
        /// <param name="pageModel">Object to hold Page Time Zone</param>
        /// <param name="rateFilterArray">Filter Array</param>
        /// <param name="isPageLoadingFirstime">Variable to Hold isPageLoadingFirstime</param>
        /// <param name="additionalFilter">Additional dashboard filter</param>
        /// <param name="fromReport">Whether the call comes from a report</param>
        /// <returns>JSON Object TopfailuresGrid</returns>
        [HttpPost]
        public JsonResult GetAllTopFailures(PageModel pageModel, List<int> rateFilterArray, bool isPageLoadingFirstime, [Bind(Include = "TesterId,LocationId,ParameterDetail,ResultFilter,IncludeRetest,ResultMin,ResultMax,IncludeOnlyRTestFilter,IncludeFirstTest,IncludeOnlyFinalTest")] AdditionalDashboardFilter additionalFilter, bool fromReport = false)
        {
            // Logging Start Time
            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetAllTopFailures - Start");
            // With no user in session the method still runs, using the empty filter created below.
            var currentUser = (UserModel)Session["LoggedInUser"];
            var dashboardService = ServiceHelper.GetServiceChannel<IDashboardService>();

            var dashboardFilter = new DashboardFilter();

            if (currentUser != null && currentUser.DashboardFilter != null)
            {

                // The session user's own filter is used here, so the flag and the date defaults
                // set below are applied to that filter rather than to a copy made in this method.
                dashboardFilter = currentUser.DashboardFilter;
                dashboardFilter.isTrendCalculated = true;
            }
            // On first load the client's sort order is stored. Later calls read it from session,
            // so the order survives paging requests that do not send it.
            if (isPageLoadingFirstime)
                Session["SortingOrder"] = pageModel.Sorting;
            else
            {
                // A header click flips whatever order the client sent ("Asc" becomes "Desc",
                // anything else becomes "Asc") and stores the result for later calls.
                if (pageModel.IsHeaderClick)
                {
                    if (pageModel.Sorting == "Asc")
                        Session["SortingOrder"] = "Desc";
                    else
                        Session["SortingOrder"] = "Asc";
                    pageModel.Sorting = (string)Session["SortingOrder"];
                }
                else
                {
                    pageModel.Sorting = (string)Session["SortingOrder"];
                }
            }

            // Defaults are applied only when no date option is chosen and neither date is set. If
            // either date is present, the filter is left as it is.
            if (dashboardFilter.DateOptionSelected == null)
            {
                if (!dashboardFilter.StartDate.HasValue)
                {
                    if (!dashboardFilter.EndDate.HasValue)
                    {
                        dashboardFilter.DateOptionSelected = "1";
                        // Option "1" is turned into concrete start and end dates by the helper,
                        // which must return both "startDate" and "endDate" keys or the lookups
                        // below throw.
                        Dictionary<String, DateTime> dicDates = GetSelectedDateRangeForDateChange(Convert.ToInt16(dashboardFilter.DateOptionSelected));
                        dashboardFilter.StartDate = dicDates["startDate"];
                        dashboardFilter.EndDate = dicDates["endDate"];
                        dashboardFilter.FinalEndDate = Convert.ToString(dashboardFilter.StartDate);
                        dashboardFilter.FinalEndDate = Convert.ToString(dashboardFilter.EndDate);
                    }
                }
            }

            // The service returns the full result set, and paging is applied below in memory.
            var serviceResult = dashboardService.GetAllTopFailures(dashboardFilter, pageModel, rateFilterArray, additionalFilter, false);

            int totalRecord = serviceResult.Count();
            // A page size of 0 means one page holding every record.
            int pageSize = pageModel.PageSize == 0 ? serviceResult.Count() : pageModel.PageSize;
            int pageNumber = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;

            // Example: 25 records with a page size of 10 give ceil(2.5) = 3 pages.
            double pageCount = pageSize == 0 ? 0 : Math.Ceiling((serviceResult.Count() / (double)pageSize));
            // A requested page past the end is clamped to the last page. For example, page 5 of 3
            // becomes page 3, so skip is 20 and the last 5 records are returned. With no records,
            // pageCount is 0 and the page number becomes 0.
            if (pageCount < pageNumber)
                pageNumber = (int)pageCount;
            // When pageNumber is clamped to 0, skip is negative or zero. LINQ Skip treats a
            // negative count as 0, and Take on an empty list yields an empty page.
            int skipRecord = (pageNumber - 1) * pageSize;
            serviceResult = serviceResult.Skip(skipRecord).Take(pageSize).ToList();

            // Logging End Time
            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetAllTopFailures - END");

            // Recordscount and Totalrecords both carry the unpaged total. The sort order echoed
            // back is the one actually applied, so the client can show it.
            var serviceResults = new
            {

                TopFailures = serviceResult,
                Pagecount = pageCount,
                Pagenumber = pageNumber,
                Recordscount = totalRecord,
                Totalrecords = totalRecord,
                Pagesize = pageSize,
                SortedList = pageModel.Sorting,
                SortingColumn = pageModel.SortingColumn
            };

            var jsonResult = Json(serviceResults, JsonRequestBehavior.AllowGet);
            jsonResult.MaxJsonLength = 2147483644; // That's the maximum value of int(32 bits) which is 2^31-1, remove 3 bites for the ".js" extension
            return jsonResult;
        }

        /// <summary>
        /// Builds a location tree in place by finding each location's direct children in
        /// allLocations and recursing into them. The same list objects are mutated and returned.
        /// Parent links must not form a cycle, or the recursion never ends.
        /// </summary>
        public List<LocationModel> GetHasChildrenValueOfLocationModel(List<LocationModel> locations, List<LocationModel> allLocations)
        {
            List<LocationModel> locs = new List<LocationModel>();

            foreach (var location in locations)
            {
                // Children is reset on each visit. HasChildren is only ever set to true here and
                // is never cleared, so a leaf keeps whatever value it arrived with.
                location.Children = new List<LocationModel>();
                // Each call scans the whole allLocations list, matching on ParentLocationId.
                locs = allLocations.Where(loc => loc.ParentLocationId == location.LocationId).ToList();

                if (locs.Count > 0)
                {
                    location.Children = locs;
                    location.HasChildren = true;
                }
                if (locs.Count > 0)
                {
                    // Recursion fills in the grandchildren, which are the same objects already
                    // attached to location.Children.
                    GetHasChildrenValueOfLocationModel(locs, allLocations);
                }
            }
            return locations;
        }

        /// <summary>
        /// Function to Call Service to GetDateRange
        /// </summary>
        /// <returns>Json Object StartDate and the EndDate</returns>
        public JsonResult GetDateRange()
        {
            try
            {
                var currentUser = (UserModel)Session["LoggedInUser"];
                var dashboardService = ServiceHelper.GetServiceChannel<IDashboardService>();

                // The date range comes from the session user's saved dashboard filter. A missing
                // session user raises an exception here, which the catch below turns into an Error
                // response.
                var result = dashboardService.GetLocalDateRange(currentUser.DashboardFilter);

                return Json(new
                {

                    StartDate = result["startDate"],
                    EndDate = result["endDate"]

                }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // The logged message is sent back to the client in the Error property rather than
                // as an HTTP error.
                var errorMessage = CommonFunctions.LogException(ex, "DashboardController.GetSamplePlanList");
                return Json(new
                {

                    Error = errorMessage

                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Function to get the Sample plan result details 
        /// </summary>
        /// <param name="dashboardFilter">Filter used to get the Records</param>
        /// <param name="samplePlanId">Id of the selected Sample plan</param>
        /// <param name="locationId">location id if selected</param>
        /// <returns>Sample plans list with its test types fail percentage and result chart info</returns>
        [HttpPost]
        public JsonResult GetSamplePlanResultDetails([Bind(Include = "EndDate,OrganizationId,SamplePlanArray,StartDate,TestTypeArray,TimePeriod,UserId,TimeZoneName,ResultFilter,SelectedAllPlants,LocationPlantArray,ClientTimeOffset,UsersArray")] DashboardFilter dashboardFilter, int samplePlanId, int locationId = 0)
        {
            // Logging Start Time
            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetSamplePlanResultDetails - Start");
            try
            {
                // Bind limits which posted filter fields are accepted. The user and organization
                // are then taken from the session, not from the request.
                var currentUser = (UserModel)Session["LoggedInUser"];
                var locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                var dashboardService = ServiceHelper.GetServiceChannel<IDashboardService>();
                var messageDetailForUnAuthorized = CommonFunctions.GetMessageDetailInstance();
                var culture = System.Globalization.CultureInfo.CurrentCulture;

                dashboardFilter.UserId = currentUser.UserId;
                dashboardFilter.OrganizationId = currentUser.DefaultOrganization;
                // The time zone is derived from the client's offset, replacing any posted name.
                dashboardFilter.TimeZoneName = CommonFunctions.GetTimeZoneIdByOffset(dashboardFilter.ClientTimeOffset);
                // When no plant is chosen, or all plants are, the filter is narrowed only if the
                // user is assigned exactly one level-one location. With several such locations,
                // the array is left as it was posted.
                if (dashboardFilter.LocationPlantArray == null || dashboardFilter.LocationPlantArray.Length == 0 || dashboardFilter.SelectedAllPlants == true)
                {
                    int[] locations = locationService.GetLevelOneLocationsAssignedToUser(messageDetailForUnAuthorized, culture.Name).Select(x => x.Key).ToArray();
                    if (locations.Length == 1)
                        dashboardFilter.LocationPlantArray = locations;
                }

                // Dates always come from the session filter and override any posted dates, so
                // these details match the range shown in the top-failures grid.
                dashboardFilter.EndDate = currentUser.DashboardFilter.EndDate;
                dashboardFilter.StartDate = currentUser.DashboardFilter.StartDate;

                // Only GridData from the service result is returned, tagged with the plan id so
                // the client can match the response to the plan it expanded.
                var samplePlanRecord = dashboardService.GetSamplePlanResultDetails(dashboardFilter, samplePlanId, locationId);
                // Logging End Time
                var jsonResult = Json(new
                {
                    SamplePlanId = samplePlanId,
                    SamplePlanInfo = samplePlanRecord.GridData
                }, JsonRequestBehavior.AllowGet);

                jsonResult.MaxJsonLength = 2147483644; // That's the maximum value of int(32 bits) which is 2^31-1, remove 3 bites for the ".js" extension
                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetSamplePlanResultDetails - Start");
                return jsonResult;
            }
            catch (Exception ex)
            {
                var errorMessage = CommonFunctions.LogException(ex, "DashboardController.GetSamplePlanList");
                return Json(new
                {

                    Error = errorMessage

                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Function to get the Sample plan result details 
        /// </summary>
        /// <param name="dashboardFilter">Filter used to get the Records</param>
        /// <param name="samplePlanId">Id of the selected Sample plan</param>
        /// <param name="testPointUniqueId">ID of the Selected Test point</param>
        /// <param name="testTypeName">Name of the Selected Test type</param>
        /// <returns>Test point result chart info</returns>
        [HttpPost]
        public JsonResult GetTestPointChartData([Bind(Include = "EndDate,OrganizationId,SamplePlanArray,StartDate,TestTypeArray,TimePeriod,UserId,TimeZoneName,ResultFilter,SelectedAllPlants,LocationPlantArray,ClientTimeOffset")] DashboardFilter dashboardFilter, int samplePlanId
            , string testPointUniqueId, string testTypeName)
        {
            // Logging Start Time
            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetTestPointChartData - Start");
            try
            {
                var currentUser = (UserModel)Session["LoggedInUser"];
                var locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                var dashboardService = ServiceHelper.GetServiceChannel<IDashboardService>();
                var messageDetailForUnAuthorized = CommonFunctions.GetMessageDetailInstance();
                var culture = System.Globalization.CultureInfo.CurrentCulture;

                // The preparation matches GetSamplePlanResultDetails, except the posted start and
                // end dates are kept rather than replaced from session.
                dashboardFilter.UserId = currentUser.UserId;
                dashboardFilter.OrganizationId = currentUser.DefaultOrganization;
                dashboardFilter.TimeZoneName = CommonFunctions.GetTimeZoneIdByOffset(dashboardFilter.ClientTimeOffset);
                if (dashboardFilter.LocationPlantArray == null || dashboardFilter.LocationPlantArray.Length == 0 || dashboardFilter.SelectedAllPlants == true)
                {
                    // Only the keys of the level-one location pairs are used, and they are applied
                    // only when exactly one location exists.
                    int[] locations = locationService.GetLevelOneLocationsAssignedToUser(messageDetailForUnAuthorized, culture.Name).Select(x => x.Key).ToArray();
                    if (locations.Length == 1)
                        dashboardFilter.LocationPlantArray = locations;
                }

                // The test point is identified by its unique id string together with the test type
                // name within the chosen sample plan.
                var finalRecord = dashboardService.GetTestPointChartData(dashboardFilter, samplePlanId, testPointUniqueId, testTypeName);
                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetTestPointChartData - END");

                // The service result is returned as is, with the default JSON length limit and no
                // wrapper.
                return Json(finalRecord, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Failures are logged and returned in the same Error shape as the other endpoints.
                var errorMessage = CommonFunctions.LogException(ex, "DashboardController.GetSamplePlanList");
                return Json(new
                {

                    Error = errorMessage

                }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
