/*
 * Renders the dashboard page and turns preset date-range codes into start and end dates. Index
 * reads the logged-in user from session, restores and completes that user's dashboard filter,
 * resolves the plant name to show, and stores the user's locations in session and ViewBag. It then
 * clears a set of upload-related session keys and renders the view with the filter as its model.
 * GetSelectedDateRange and GetSelectedDateRangeForDateChange map the same codes 1 to 10 with the
 * same arithmetic. The first returns JSON fields d1 and d2; the second returns a dictionary keyed
 * "startDate" and "endDate".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;

namespace Torrador.Healthcare.Spark.Web.Controllers
{
    [SessionFilter]
    public partial class DashboardController : BaseController
    {
        /// <summary>
        /// Index : To Load the Dashboard page
        /// </summary>
        /// <returns>Index view</returns>
        public ActionResult Index()
        {
            // Start and end markers written to the perf log bracket the successful path. The end
            // marker is never written when the catch block runs.
            PerfLogger.LogToFile(
                new System.Diagnostics.StackTrace(true).GetFrame(0),
                DateTime.UtcNow,
                "Index - Start");
            // Any failure below, including a missing session user or a null plant name from the
            // service, falls into the catch. That path renders the view with no model.
            try
            {
                string firstLevelName = Constants.PlantDefaultName;
                // The session user is shared state: the filter changes made below are written back
                // to this object, so later requests see them.
                UserModel userModelSession = ((UserModel)Session["LoggedInUser"]);

                // Users whose configuration is incomplete are sent to the unauthorized page.
                if (!userModelSession.IsConfigurationComplete)
                {
                    Response.Redirect("~/home/unauthorized");
                }
                // ViewBag.IsFirstTimeLoginUser is the inverse of IsDashboardLoaded on the session
                // user.
                if (userModelSession.IsDashboardLoaded)
                {
                    ViewBag.IsFirstTimeLoginUser = false;
                }
                else
                {
                    ViewBag.IsFirstTimeLoginUser = true;
                }

                // creating instance of service for Dashboard
                IDashboardService dashboardService = ServiceHelper
                                                     .GetServiceChannel<IDashboardService>();
                // The callback is assigned to ServicePointManager, so it applies process-wide to
                // later outgoing TLS connections. It accepts a server certificate only when
                // SslPolicyErrors is None.
                ServicePointManager.ServerCertificateValidationCallback =
                    new RemoteCertificateValidationCallback(
                        (object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error) =>
                        {
                            return error == SslPolicyErrors.None;
                        });
                // creating messageDetail object to call service
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                // The name returned here is compared at the plant-name check below against the
                // configured default. It decides whether the generic level label or the real name
                // is shown.
                string organizationName = dashboardService.GetFirstLevelPlantName(userModelSession
                                                            .DefaultOrganization, messageDetail);

                // When both a current and an old filter exist, the current one is rebuilt from the
                // old. This must run before the date strings below are read, so the view shows the
                // restored dates.
                if (userModelSession.DashboardFilter != null && userModelSession.OldDashboardFilter != null)
                {
                    this.CopyOldDashboardFilter();
                }

                if (userModelSession.DashboardFilter != null)
                {
                    // The date strings and final dates reach the ViewBag only when both StartDate
                    // and EndDate are set. They are formatted MM-dd-yyyy with the invariant
                    // culture, so the separators and digit order do not depend on the server
                    // locale.
                    if (userModelSession.DashboardFilter.StartDate != null)
                    {
                        if (userModelSession.DashboardFilter.EndDate != null)
                        {
                            ViewBag.StartDateString = userModelSession.DashboardFilter.StartDate
                                            .Value.ToString("MM-dd-yyyy",
                                            CultureInfo.InvariantCulture);
                            ViewBag.EndDateString = userModelSession.DashboardFilter.EndDate
                                            .Value.ToString("MM-dd-yyyy",
                                            CultureInfo.InvariantCulture);
                            ViewBag.FinalStartDate = userModelSession.DashboardFilter
                                                                                .FinalStartDate;
                            ViewBag.FinalEndDate = userModelSession.DashboardFilter.FinalEndDate;
                        }
                    }
                }

                // A fresh filter is created here so later steps can assign LocationPlantArray
                // without a null check.
                if (userModelSession.DashboardFilter == null)
                {
                    userModelSession.DashboardFilter = new DashboardFilter();
                }

                // Both names are upper-cased and trimmed, so " plant " and "PLANT" count as the
                // default name.
                if (organizationName.ToUpper().Trim() == firstLevelName.ToUpper().Trim())
                {
                    ViewBag.PlantName = App_LocalResources.Resources.Level1;
                }
                else
                {
                    ViewBag.PlantName = organizationName;
                }

                bool isReconciledFaciltyDone = false;
                // The reconciled-facility flag is read once and then cleared, so the facility hint
                // shows on one dashboard load only.
                if (Session["ReconciledFaciltyDone"] != null)
                {
                    isReconciledFaciltyDone = (bool)Session["ReconciledFaciltyDone"];
                    Session["ReconciledFaciltyDone"] = null;
                }

                if (isReconciledFaciltyDone)
                {
                    ViewBag.IsDisplayFacilityHint = true;
                }
                else
                {
                    ViewBag.IsDisplayFacilityHint = false;
                }

                IReportService reportService = ServiceHelper.GetServiceChannel<IReportService>();
                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();

                CultureInfo ci = CultureInfo.CurrentCulture;
                // Locations are fetched with the current UI culture's name and cached in session
                // under "ListOfAllLocations" for later requests.
                List<LocationModel> lstLocationModel = locationService.GetUserwiseLocationDetail(messageDetail, ci.Name).ToList();
                Session["ListOfAllLocations"] = lstLocationModel;
                // Root locations are those whose ParentLocationId is 0; they seed the hierarchy
                // and the default location selection.
                List<LocationModel> rootLocations = lstLocationModel.FindAll(current => current.ParentLocationId == 0);
                // Until the dashboard's filter has run, the session's filter takes the user's
                // top-level locations, as that run does with no location ticked.
                if (userModelSession.DashboardFilter.LocationPlantArray == null)
                {
                    userModelSession.DashboardFilter.LocationPlantArray = rootLocations.Select(x => x.LocationId).ToArray();
                }

                ViewBag.LocationList = new List<LocationModel>();

                // HasChildren field is not available in Complete LocationModel struture retrieved by stored procedure.
                // So this is dervived from new method
                var lstHierarchicalLocationModel = GetHasChildrenValueOfLocationModel(rootLocations, lstLocationModel);
                List<string> locationInResults = reportService.GetAllResultLocations(userModelSession.OrganizationConfiguration.OrganizationId);
                // Matching is done on string form: each LocationId is turned into a string and
                // compared with the strings from the report service. IDs must be formatted
                // identically on both sides for a location to count as having results.
                var noResultInLocations = lstLocationModel.Select(x => x.LocationId.ToString()).Except(locationInResults).ToList(); //// locations are selected that don't have any results       
                Session["LocationHierarchy"] = lstHierarchicalLocationModel;
                Session["LocationInResult"] = locationInResults;
                ViewBag.NoResultLocation = noResultInLocations;
                ViewBag.LocationList = lstHierarchicalLocationModel;
           
                //// Bug -Delete the all Session if user click the Arrow key to go back.
                Session["AfterUploaderror"] = null;
                // These keys are cleared on both the success path and, after the catch, the
                // failure path.
                Session["NG3Level"] = null;
                Session["NG3RadioButton"] = null;
                Session["IsNG3Checked"] = null;
                Session["MDBConvertedFileName"] = null;
                Session["NoSampleID"] = null;
                Session["IsALreadyConverted"] = null;
                PerfLogger.LogToFile(
                 new System.Diagnostics.StackTrace(true).GetFrame(0),
                 DateTime.UtcNow,
                  "Index - END");
                // Returning from inside the try means the statements after the catch run only when
                // an exception occurred.
                return View(userModelSession.DashboardFilter); // pass dasboard filter to the view 
            }
            catch (Exception ex)
            {
                // Only the message is kept for the view; the exception itself is not rethrown.
                ViewBag.exceptionMessage = ex.Message;
            }

            Session["AfterUploaderror"] = null;
            Session["NG3Level"] = null;
            Session["NG3RadioButton"] = null;
            Session["IsNG3Checked"] = null;
            Session["MDBConvertedFileName"] = null;
            Session["NoSampleID"] = null;
            Session["IsALreadyConverted"] = null;
            // The view gets no model on this path, unlike the filter-bound success path.
            return View();
        }

        /// <summary>
        /// Replaces the session user's DashboardFilter with a new object built mostly from
        /// OldDashboardFilter. Both filters must be non-null, which Index checks before calling.
        /// The location list and SelectedAllPlants are the exception: they are taken from the
        /// current filter when its LocationPlantArray is non-null, so a newer location choice
        /// survives the restore.
        /// </summary>
        private void CopyOldDashboardFilter()
        {
            var loggedInUser = (UserModel)Session["LoggedInUser"];
            DashboardFilter objDashboardFilter = new DashboardFilter();
            objDashboardFilter.StartDate = loggedInUser.OldDashboardFilter.StartDate;
            objDashboardFilter.EndDate = loggedInUser.OldDashboardFilter.EndDate;
            objDashboardFilter.FinalStartDate = loggedInUser.OldDashboardFilter.FinalStartDate;
            objDashboardFilter.FinalEndDate = loggedInUser.OldDashboardFilter.FinalEndDate;
            objDashboardFilter.OrganizationId = loggedInUser.OldDashboardFilter.OrganizationId;
            objDashboardFilter.ResultFilter = loggedInUser.OldDashboardFilter.ResultFilter;
            objDashboardFilter.UserId = loggedInUser.OldDashboardFilter.UserId;
            objDashboardFilter.SamplePlanArray = loggedInUser.OldDashboardFilter.SamplePlanArray;
            objDashboardFilter.TestTypeArray = loggedInUser.OldDashboardFilter.TestTypeArray;
            // When the current filter has a location array it wins over the old one. Otherwise the
            // old selection is reused.
            objDashboardFilter.LocationPlantArray = loggedInUser.DashboardFilter.LocationPlantArray != null ? loggedInUser.DashboardFilter.LocationPlantArray : loggedInUser.OldDashboardFilter.LocationPlantArray;
            objDashboardFilter.TimePeriod = loggedInUser.OldDashboardFilter.TimePeriod;
            objDashboardFilter.TimeZoneName = loggedInUser.OldDashboardFilter.TimeZoneName;
            objDashboardFilter.SelectedAllPlants = loggedInUser.DashboardFilter.LocationPlantArray != null ? loggedInUser.DashboardFilter.SelectedAllPlants : loggedInUser.OldDashboardFilter.SelectedAllPlants; //// When New location list is selected, there is no concept of Select all plant, so we are using the state of dashboardFilter
            objDashboardFilter.SelectAllSamplePlans = loggedInUser.OldDashboardFilter.SelectAllSamplePlans;
            objDashboardFilter.SelectdAllTestTypes = loggedInUser.OldDashboardFilter.SelectdAllTestTypes;
            objDashboardFilter.DateOptionSelected = loggedInUser.OldDashboardFilter.DateOptionSelected;
            objDashboardFilter.isSelectedNone = loggedInUser.OldDashboardFilter.isSelectedNone;
            objDashboardFilter.AdditionalFilter = loggedInUser.OldDashboardFilter.AdditionalFilter;
            // Assigning a new object means the old filter instance is not shared with
            // DashboardFilter afterwards.
            loggedInUser.DashboardFilter = objDashboardFilter;
        }

        /// <summary>
        /// GetSelectedDateRange : To get the selected date range by the user
        /// </summary>
        /// <param name="userSelection">userSelection</param>
        /// <returns>Date Range</returns>
        public JsonResult GetSelectedDateRange(short userSelection)
        {
            //// Id 	Description
            //// 1	Today
            //// 2	Yesterday
            //// 3	This Week
            //// 4	Last Week
            //// 5	This Month
            //// 6	Last Month
            //// 7	This Quarter
            //// 8	Last Quarter
            //// 9	This Year
            //// 10	Last Year

            PerfLogger.LogToFile(
                new System.Diagnostics.StackTrace(true).GetFrame(0),
                DateTime.UtcNow,
                "GetSelectedDateRange - Start");
            // Both dates default to today, so any code outside 1 to 10 yields a range of today to
            // today.
            DateTime startDate = DateTime.Today;
            DateTime endDate = DateTime.Today;

            switch (userSelection)
            {
                case 1: startDate = DateTime.Today;
                        endDate = DateTime.Today;
                        break;
                case 2: startDate = DateTime.Today.AddDays(-1);
                        endDate = DateTime.Today.AddDays(-1);
                        break;
                // DayOfWeek counts Sunday as 0, so (day + 6) % 7 gives days since Monday.
                // Wednesday (3) gives 9 % 7 = 2 days back, and Sunday (0) gives 6 days back to the
                // Monday before.
                case 3: startDate = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
                        endDate = DateTime.Today;
                        break;
                // The Monday of the previous week is this week's Monday minus 7 days. The end date
                // adds 6 days, landing on the Sunday of that week.
                case 4: DateTime now = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7) - 7);
                        startDate = now;
                        endDate = now.AddDays(6);
                        break;
                case 5: startDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                        endDate = DateTime.Today;
                        break;
                // The start is the first day of the previous month and the end is the day before
                // the first of this month. In March, that gives the first and last days of
                // February.
                case 6: now = DateTime.Today;
                        var firstDayOfMonth = new DateTime(now.Year, now.Month, 1);
                        var lastDayOfLastMonth = firstDayOfMonth.AddMonths(-1);
                        var lastDayOfMonthBefore = firstDayOfMonth.AddDays(-1);
                        startDate = lastDayOfLastMonth;
                        endDate = lastDayOfMonthBefore;
                        break;
                case 7: DateTime thisQuarter = DateTime.Now;
                        // Months 1 to 3 give quarter 1, 4 to 6 give quarter 2, and so on. 3 *
                        // quarter - 2 is its first month: in May, (5 - 1) / 3 + 1 = 2, so the
                        // start is the first of April.
                        int currentQuarter = (thisQuarter.Month - 1) / 3 + 1;
                        startDate = new DateTime(thisQuarter.Year, 3 * currentQuarter - 2, 1);
                        endDate = DateTime.Today;
                        break;
                case 8: DateTime lastQuarter = DateTime.Now;
                        // This gives the number of the previous quarter, which is 0 in January to
                        // March. In May, (5 - 1) / 3 = 1, so the range runs from the first of
                        // January to the day before the first of April.
                        int currentQuarterLastYear = (lastQuarter.Month - 1) / 3;
                        if (currentQuarterLastYear == 0)
                        {
                            // In the first quarter the previous quarter is quarter 4 of last year.
                            // 3 * 4 - 2 = 10, so the range is the first of October to the day
                            // before this year's first of January, that is December 31.
                            currentQuarterLastYear = 4;
                            var fromDateLastQtr = new DateTime(lastQuarter.Year - 1, 3 * currentQuarterLastYear - 2, 1);
                            var toDtaeLastQtr = new DateTime(lastQuarter.Year, 1, 1).AddDays(-1);
                            startDate = fromDateLastQtr;
                            endDate = toDtaeLastQtr;
                            break;
                        }

                        var fromDateLastYear = new DateTime(lastQuarter.Year, 3 * currentQuarterLastYear - 2, 1);
                        // The first day of the month after the quarter's last month, minus one
                        // day, gives the quarter's last day whatever the month length.
                        var toDateLastYear = new DateTime(lastQuarter.Year, 3 * currentQuarterLastYear + 1, 1).AddDays(-1);
                        startDate = fromDateLastYear;
                        endDate = toDateLastYear;

                        break;
                case 9: DateTime thisYear = DateTime.Now;
                        startDate = new DateTime(thisYear.Year, 1, 1);
                        endDate = DateTime.Today;
                        break;
                // Only the year of the shifted date is used, so the range is always January 1 to
                // December 31 of the previous calendar year.
                case 10: DateTime lastYear = DateTime.Now.AddYears(-1);
                         DateTime fromDate = new DateTime(lastYear.Year, 1, 1);
                         DateTime toDate = new DateTime(lastYear.Year, 12, 31);
                         startDate = fromDate;
                         endDate = toDate;
                         break;
            }

            PerfLogger.LogToFile(
                 new System.Diagnostics.StackTrace(true).GetFrame(0),
                 DateTime.UtcNow,
                  "GetSelectedDateRange - END");
            // The JSON carries the two dates as d1 and d2. AllowGet lets the client fetch them
            // with a GET request.
            return Json(new { d1 = startDate, d2 = endDate }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// GetSelectedDateRangeForDateChange : To get the selected date range by the user
        /// </summary>
        /// <param name="userSelection">userSelection</param>
        /// <returns>Date Range</returns>
        public Dictionary<string, DateTime> GetSelectedDateRangeForDateChange(int userSelection)
        {
            //// Id 	Description
            //// 1	Today
            //// 2	Yesterday
            //// 3	This Week
            //// 4	Last Week
            //// 5	This Month
            //// 6	Last Month
            //// 7	This Quarter
            //// 8	Last Quarter
            //// 9	This Year
            //// 10	Last Year
            DateTime startDate = DateTime.Today;
            // Same codes and arithmetic as GetSelectedDateRange but takes an int. The range is
            // returned to the caller as a dictionary instead of JSON, and unknown codes give today
            // to today.
            DateTime endDate = DateTime.Today;
            var dates = new Dictionary<string, DateTime>();
            switch (userSelection)
            {
                case 1: startDate = DateTime.Today;
                    endDate = DateTime.Today;
                    break;
                case 2: startDate = DateTime.Today.AddDays(-1);
                    endDate = DateTime.Today.AddDays(-1);
                    break;
                case 3: startDate = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
                    endDate = DateTime.Today;
                    break;
                // Previous week: its Monday is this week's Monday minus 7, and its end is that
                // Monday plus 6 days, a Sunday.
                case 4: DateTime now = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7) - 7);
                    startDate = now;
                    endDate = now.AddDays(6);
                    break;
                case 5: startDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    endDate = DateTime.Today;
                    break;
                // The start is the first of last month and the end is the last day of last month;
                // the variable names do not match these values.
                case 6: now = DateTime.Today;
                    var firstDayOfMonth = new DateTime(now.Year, now.Month, 1);
                    var lastDayOfLastMonth = firstDayOfMonth.AddMonths(-1);
                    var lastDayOfMonthBefore = firstDayOfMonth.AddDays(-1);
                    startDate = lastDayOfLastMonth;
                    endDate = lastDayOfMonthBefore;
                    break;
                case 7: DateTime thisQuarter = DateTime.Now;
                    int currentQuarter = (thisQuarter.Month - 1) / 3 + 1;
                    startDate = new DateTime(thisQuarter.Year, 3 * currentQuarter - 2, 1);
                    endDate = DateTime.Today;
                    break;
                case 8: DateTime lastQuarter = DateTime.Now;
                    // Previous quarter number, 0 during January to March. That case is handled as
                    // quarter 4 of the prior year.
                    int currentQuarterLastYear = (lastQuarter.Month - 1) / 3;
                    if (currentQuarterLastYear == 0)
                    {
                        currentQuarterLastYear = 4;
                        var fromDateLastQtr = new DateTime(lastQuarter.Year - 1, 3 * currentQuarterLastYear - 2, 1);
                        var toDtaeLastQtr = new DateTime(lastQuarter.Year, 1, 1).AddDays(-1);
                        startDate = fromDateLastQtr;
                        endDate = toDtaeLastQtr;
                        break;
                    }

                    var fromDateLastYear = new DateTime(lastQuarter.Year, 3 * currentQuarterLastYear - 2, 1);
                    // First day of the month after the previous quarter, minus one day, is that
                    // quarter's last day.
                    var toDateLastYear = new DateTime(lastQuarter.Year, 3 * currentQuarterLastYear + 1, 1).AddDays(-1);
                    startDate = fromDateLastYear;
                    endDate = toDateLastYear;

                    break;
                case 9: DateTime thisYear = DateTime.Now;
                    startDate = new DateTime(thisYear.Year, 1, 1);
                    endDate = DateTime.Today;
                    break;
                case 10: DateTime lastYear = DateTime.Now.AddYears(-1);
                    DateTime fromDate = new DateTime(lastYear.Year, 1, 1);
                    DateTime toDate = new DateTime(lastYear.Year, 12, 31);
                    startDate = fromDate;
                    endDate = toDate;
                    break;
            }

            // The keys "startDate" and "endDate" are the lookup names callers use. Adding a
            // duplicate key would throw, but each key is added once per call.
            dates.Add("startDate", startDate);
            dates.Add("endDate", endDate);
            return dates;
        }
    }
}
