/*
 * Builds first-test pass-rate trend data for the report area, both as JSON for an on-page chart
 * and as session entries for a PDF export. Both actions read the result grid, dashboard filter and
 * additional filter from session and keep non-retest results. They then settle a date option and
 * range, ask GetmonthlyPassRate for one value per day, week, month or year bucket, and build axis
 * labels using the same bucket rules. GetSelectedDateRange turns a numeric preset into concrete
 * dates, and YearLabels labels ranges longer than a year. The PDF action also stores report
 * details and the top-failures list, so those PDF session keys hold data only after it has run.
 */
using Kendo.Mvc.UI;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers

{
    public partial class ReportController : BaseController
    {

        /// <summary>
        /// Answers the page's chart with pass-rate values and matching axis labels. Unlike the PDF
        /// action, it keeps only ATP results, strips a leading asterisk from point names and
        /// removes duplicate names. A missing filter or a filter without dates throws, and the
        /// catch turns that into an Exception reply.
        /// </summary>
        [HttpPost]
        public ActionResult GetFirstPassPercentageData()
        {
            string returnMsg = string.Empty;
            var model = new TestPointModel();
            var startDate = DateTime.Now;
            var endDate = DateTime.Now;
            string dateSelected = "";

            try
            {
                var loggedInUser = (UserModel)Session["LoggedInUser"];
                CommonFunctions.GetLocaleInformation(loggedInUser);

                IDashboardService dashboardFilterService = ServiceHelper.GetServiceChannel<IDashboardService>();

                // When the grid data is absent from session, both lists below stay empty and the
                // pass-rate service is still called with them.
                List<ResultDetailsGridModel> listResultDetailsGridModel = (List<ResultDetailsGridModel>)Session["ResultListData"];

                DashboardFilter dashboardFilter = (DashboardFilter)Session["DashboardFilter"];

                AdditionalDashboardFilter additionalFilterSearch = (AdditionalDashboardFilter)Session["AdditionalFilter"];
                List<string> testPointNames = new List<string>();
                List<string> retestPointNames = new List<string>();
                List<long> resultIds = new List<long>();
                if (listResultDetailsGridModel != null)
                {
                    // Only first tests whose type contains the localized ATP label count. A name
                    // stored as "*Name" becomes "Name" before Distinct, so the starred and plain
                    // forms of one point merge into one entry.
                    testPointNames = listResultDetailsGridModel.Where(x => x.Retest == false && x.TestType.Contains(App_LocalResources.Resources.TestTypeATP)).Select(t => t.TestPointName.StartsWith("*") ? t.TestPointName.Remove(0, 1) : t.TestPointName).Distinct().ToList();
                    // The ids use the same filter but are not de-duplicated, and a result without
                    // an id makes Value throw.
                    resultIds = (listResultDetailsGridModel.Where(x => x.Retest == false && x.TestType.Contains(App_LocalResources.Resources.TestTypeATP)).Select(t => t.ResultId.Value)).ToList();
                }

                // Value throws when the filter lacks a start or end date, which ends in the catch
                // below.
                startDate = dashboardFilter.StartDate.Value;
                endDate = dashboardFilter.EndDate.Value;
                dateSelected = dashboardFilter.DateOptionSelected;

                #region Date Range

                // With no option in the filter, the user's saved filter string decides. A value
                // starting with "11" is a custom range, and any other saved value becomes the
                // option as it stands. With nothing saved, option "9" is used.
                if (dateSelected == null || dateSelected == "")
                {
                    String filterValues = dashboardFilterService.GetUserTestPointFilter(loggedInUser.UserId);
                    if (filterValues != null && filterValues != "" && filterValues != string.Empty)
                    {
                        if (filterValues.StartsWith("11"))
                        {
                            // The custom string is split at '_', and parts 1 and 2 are parsed as
                            // start and end dates. A value with fewer parts throws here.
                            string[] filterValueSplit = filterValues.Split('_');
                            startDate = Convert.ToDateTime(filterValueSplit[1]);
                            endDate = Convert.ToDateTime(filterValueSplit[2]);
                        }
                        dateSelected = filterValues;
                    }
                    else
                    {
                        dateSelected = "9";
                    }
                }

                // A reversed range only switches the option to "9". The dates are replaced below
                // only when they are equal, so a reversed pair produces no pass-rate buckets.
                if (endDate < startDate)
                {
                    dateSelected = "9";
                }

                // Equal dates mean the filter carried no real range. A numeric option other than
                // "11" is expanded by GetSelectedDateRange, a bare "11" keeps the single day, and
                // a non-numeric "11_..." string falls back to year-to-date.
                if (startDate == endDate)
                {
                    int selectedDateValue = 0;
                    bool result = int.TryParse(dateSelected, out selectedDateValue);

                    if (result)
                    {
                        if (dateSelected != "11")
                        {
                            Dictionary<string, DateTime> newCurrentDate = GetSelectedDateRange(Convert.ToInt32(dateSelected));
                            startDate = newCurrentDate["startDate"];
                            endDate = newCurrentDate["endDate"];
                        }
                    }
                    else if (dateSelected.StartsWith("11"))
                    {
                        // The option is reset along with the dates, so the bucket and label
                        // choices below follow the year-to-date rules rather than the custom-range
                        // rules.
                        dateSelected = "9";
                        Dictionary<string, DateTime> newCurrentDate = GetSelectedDateRange(Convert.ToInt32(dateSelected));
                        startDate = newCurrentDate["startDate"];
                        endDate = newCurrentDate["endDate"];
                    }
                }
                #endregion

                List<string> passRate = new List<string>();
                // GetmonthlyPassRate picks its bucket mode from the same option and day count as
                // the label branches below. Values line up with labels by index only while both
                // sets of conditions stay identical.
                passRate = GetmonthlyPassRate(startDate, endDate, testPointNames, dateSelected, resultIds);

                System.DateTime start = startDate;
                System.DateTime end = endDate;
                var X_axisValue = new List<string>();
                // Counts whole days between the resolved dates. For example, a custom range from a
                // Monday to the following Friday gives 4, which takes the per-day branch.
                int daysCount = (endDate - startDate).Days;
                // Options "3" and "4" always get seven weekday labels with Monday first, matching
                // the Monday-based weeks in GetSelectedDateRange, even when option "3" yields
                // fewer daily values.
                if(dateSelected == "3" || dateSelected == "4")//Week
                {
                    end = new DateTime(end.Year, end.Month, System.DateTime.DaysInMonth(end.Year, end.Month));

                    X_axisValue.Add(App_LocalResources.Resources.Monday_Abbreviation_MSS_Report);
                    X_axisValue.Add(App_LocalResources.Resources.Tuesday_Abbreviation_MSS_Report);
                    X_axisValue.Add(App_LocalResources.Resources.Wednesday_Abbreviation_MSS_Report);
                    X_axisValue.Add(App_LocalResources.Resources.Thursday_Abbreviation_MSS_Report);
                    X_axisValue.Add(App_LocalResources.Resources.Friday_Abbreviation_MSS_Report);
                    X_axisValue.Add(App_LocalResources.Resources.Saturday_Abbreviation_MSS_Report);
                    X_axisValue.Add(App_LocalResources.Resources.Sunday_Abbreviation_MSS_Report);
                }
                else if (dateSelected == "5" || dateSelected == "6" || (dateSelected.StartsWith("11") && daysCount >= 7 && daysCount < 31))//Month
                {
                    // Each label covers start through the coming Sunday, clipped to end, and the
                    // next week starts on the Monday after. The loop runs only while start is
                    // strictly before end, so a week beginning on the end day itself gets no
                    // label.
                    List<string> WeekNo = new List<string>();
                    int i = 0;
                    while (start < end)
                    {
                        i++;
                        var stDate = start;
                        var endW = end;
                        // d is the number of days to the next Sunday, and equals 7 on a Sunday
                        // itself. For example, a Wednesday start gives d = 4, a label ending on
                        // that Sunday, and a next start five days later on Monday.
                        int d = 7 - (int)stDate.DayOfWeek;
                        if (stDate.AddDays(d) > end)
                        {
                            WeekNo.Add("WK " + i.ToString() + " (" + stDate.Day.ToString() + "-" + endW.Day.ToString() + ")");
                        }
                        else if (d == 7)
                        {
                            // A Sunday start forms a one-day week. This matches Week mode in
                            // GetmonthlyPassRate, where the modulo turns d into 0 on Sundays.
                            WeekNo.Add("WK " + i.ToString() + " (" + stDate.Day.ToString() + "-" + stDate.Day.ToString() + ")");
                        }
                        else
                        {
                            WeekNo.Add("WK " + i.ToString() + " (" + stDate.Day.ToString() + "-" + stDate.AddDays(d).Day.ToString() + ")");
                        }

                        if (d == 7)
                        {
                            start = start.AddDays(1);
                        }
                        else
                        {
                            start = start.AddDays(d + 1);
                        }

                    }
                    X_axisValue = WeekNo;
                }
                else if(dateSelected.StartsWith("11") && daysCount < 7)//count less than 7 days
                {
                    // Short custom ranges get one abbreviated day name per day, end included.
                    // ToString("ddd") follows the thread's current culture.
                    while (start <= end)
                    {
                        X_axisValue.Add(start.ToString("ddd"));
                        start = start.AddDays(1);
                    }
                }
                else if (dateSelected.StartsWith("11") && daysCount > 366)//Years
                {
                    // Custom ranges longer than 366 days get one label per year step, matching the
                    // moreYear buckets.
                    X_axisValue = YearLabels(start, end);
                }
                else//Default Month
                {
                    // Months are stepped from start itself, and end is stretched to its month's
                    // last day so that end's own month still gets a label. For example, a start on
                    // the 20th yields labels for its month and each later month up to end's month.
                    end = new DateTime(end.Year, end.Month, System.DateTime.DaysInMonth(end.Year, end.Month));
                    X_axisValue = Enumerable.Range(0, Int32.MaxValue) // 0,1,2,...
                        .Select(e => start.AddMonths(e)) // Months
                        .TakeWhile(e => e <= end) // Stop condition
                        .Select(e => e.ToString("MMM")) // Selector
                        .ToList();
                }

                // chartData and axisData are parallel lists that the chart pairs by index.
                return Json(new { chartData = passRate, axisData = X_axisValue }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // The exception is logged, and only the message returned by the logger goes back,
                // under the Exception key instead of chart data.
                returnMsg = CommonFunctions.LogException(ex, "TestPointController.ViewSelectedTestPointDetails");
                return Json(new { Exception = returnMsg });
            }
        }

        /// <summary>
        /// The trend axis's year labels, from start's year on, for both the page's chart and the PDF's.
        /// </summary>
        private static List<string> YearLabels(DateTime start, DateTime end)
        {
            // Stretching end to its month's last day lets a year step that lands in end's month,
            // but after end's day, still count. For example, a start on the 15th of month 6 and an
            // end in month 3 two years later give two labels, the same count as the moreYear
            // buckets.
            end = new DateTime(end.Year, end.Month, System.DateTime.DaysInMonth(end.Year, end.Month));
            return Enumerable.Range(0, Int32.MaxValue) // 0,1,2,...
                .Select(e => start.AddYears(e)) // Years
                .TakeWhile(e => e <= end) // Stop condition
                .Select(e => e.ToString("yyyy")).ToList(); // Selector
        }

        /// <summary>
        /// Gathers what the PDF export needs and leaves it in session: the trend axis and values,
        /// the report details for reportId, and the top-failures list. Unlike the chart action, it
        /// keeps every non-retest result of any test type, with names as stored and duplicates
        /// kept.
        /// </summary>
        [HttpPost]
        public JsonResult GetAllFirstTestsData(int reportId)
        {
            //                                    PDF report related section
            ReadOrganizationConfiguration();
            string returnMsg = string.Empty;
            var model = new TestPointModel();
            var startDate = DateTime.Now;
            var endDate = DateTime.Now;
            string dateSelected = "";

            try
            {
                var loggedInUser = (UserModel)Session["LoggedInUser"];
                CommonFunctions.GetLocaleInformation(loggedInUser);

                var messageDetailInstance = CommonFunctions.GetMessageDetailInstance();

                // The two ServicePointManager settings after this line are process-wide. Once this
                // action has run, they apply to all outgoing HTTP connections in the application:
                // up to 100 connections per endpoint, and idle connections closed after 5000 ms.
                IDashboardService dashboardSearchService = ServiceHelper.GetServiceChannel<IDashboardService>();

                // Set the connection limit for the service point manager
                System.Net.ServicePointManager.DefaultConnectionLimit = 100;

                // Set the max service point idle time
                System.Net.ServicePointManager.MaxServicePointIdleTime = 5000;

                List<ResultDetailsGridModel> listResultDetailsGridModel = new List<ResultDetailsGridModel>();

                TestPointController obj = new TestPointController();

                listResultDetailsGridModel = (List<ResultDetailsGridModel>)Session["ResultListData"];

                DashboardFilter dashboardFilter = (DashboardFilter)Session["DashboardFilter"];

                AdditionalDashboardFilter additionalFilterSearch = (AdditionalDashboardFilter)Session["AdditionalFilter"];
                List<string> testPointNames = new List<string>();
                List<long> resultIds = new List<long>();
                if (listResultDetailsGridModel != null)
                {
                    // Without the ATP filter and the asterisk handling, the PDF trend can differ
                    // from the page chart for the same filter.
                    testPointNames = listResultDetailsGridModel.Where(x => x.Retest == false).Select(t => t.TestPointName).ToList();
                    resultIds = (listResultDetailsGridModel.Where(x => x.Retest == false).Select(t => t.ResultId.Value)).ToList();
                }

                startDate = dashboardFilter.StartDate.Value;
                endDate = dashboardFilter.EndDate.Value;
                dateSelected = dashboardFilter.DateOptionSelected;

                #region Date Range

                // Date resolution matches the chart action: a saved filter or "9" stands in for a
                // missing option, a reversed range switches to "9", and equal dates are expanded
                // from the preset.
                if (dateSelected == null || dateSelected == "")
                {
                    String filterValues = dashboardSearchService.GetUserTestPointFilter(loggedInUser.UserId);
                    if (filterValues != null && filterValues != "" && filterValues != string.Empty)
                    {
                        if (filterValues.StartsWith("11"))
                        {
                            string[] filterValueSplit = filterValues.Split('_');
                            startDate = Convert.ToDateTime(filterValueSplit[1]);
                            endDate = Convert.ToDateTime(filterValueSplit[2]);
                        }
                        dateSelected = filterValues;
                    }
                    else
                        dateSelected = "9";
                }

                if (endDate < startDate)
                {
                    dateSelected = "9";
                }

                if (startDate == endDate)
                {
                    int selectedDateValue = 0;
                    bool result = int.TryParse(dateSelected, out selectedDateValue);

                    if (result)
                    {
                        if (dateSelected != "11")
                        {
                            Dictionary<string, DateTime> newCurrentDate = GetSelectedDateRange(Convert.ToInt32(dateSelected));
                            startDate = newCurrentDate["startDate"];
                            endDate = newCurrentDate["endDate"];
                        }
                    }
                    else if (dateSelected.StartsWith("11"))
                    {
                        dateSelected = "9";
                        Dictionary<string, DateTime> newCurrentDate = GetSelectedDateRange(Convert.ToInt32(dateSelected));
                        startDate = newCurrentDate["startDate"];
                        endDate = newCurrentDate["endDate"];
                    }
                }
                #endregion

                List<string> passRate = new List<string>();
                passRate = GetmonthlyPassRate(startDate, endDate, testPointNames, dateSelected, resultIds);

                System.DateTime start = startDate;
                System.DateTime end = endDate;
                var X_axisValue = new List<string>();
                int daysCount = (endDate - startDate).Days;
                // Axis labels come from the same branches as the chart action, so the stored PDF
                // months line up with the stored values bucket for bucket.
                if (dateSelected == "3" || dateSelected == "4")//Week
                {
                    end = new DateTime(end.Year, end.Month, System.DateTime.DaysInMonth(end.Year, end.Month));

                    X_axisValue.Add(App_LocalResources.Resources.Monday_Abbreviation_MSS_Report);
                    X_axisValue.Add(App_LocalResources.Resources.Tuesday_Abbreviation_MSS_Report);
                    X_axisValue.Add(App_LocalResources.Resources.Wednesday_Abbreviation_MSS_Report);
                    X_axisValue.Add(App_LocalResources.Resources.Thursday_Abbreviation_MSS_Report);
                    X_axisValue.Add(App_LocalResources.Resources.Friday_Abbreviation_MSS_Report);
                    X_axisValue.Add(App_LocalResources.Resources.Saturday_Abbreviation_MSS_Report);
                    X_axisValue.Add(App_LocalResources.Resources.Sunday_Abbreviation_MSS_Report);
                }
                else if (dateSelected == "5" || dateSelected == "6" || (dateSelected.StartsWith("11") && daysCount >= 7 && daysCount < 31))//Month
                {
                    List<string> WeekNo = new List<string>();
                    int i = 0;
                    while (start < end)
                    {
                        i++;
                        var stDate = start;
                        var endW = end;
                        int d = 7 - (int)stDate.DayOfWeek;
                        if (stDate.AddDays(d) > end)
                        {
                            WeekNo.Add("WK " + i.ToString() + " (" + stDate.Day.ToString() + "-" + endW.Day.ToString() + ")");
                        }
                        else if (d == 7)
                        {
                            WeekNo.Add("WK " + i.ToString() + " (" + stDate.Day.ToString() + "-" + stDate.Day.ToString() + ")");
                        }
                        else
                        {
                            WeekNo.Add("WK " + i.ToString() + " (" + stDate.Day.ToString() + "-" + stDate.AddDays(d).Day.ToString() + ")");
                        }
                    

                        if (d == 7)
                        {
                            start = start.AddDays(1);
                        }
                        else
                        {
                            start = start.AddDays(d + 1);
                        }

                    }
                    X_axisValue = WeekNo;
                }
                else if (dateSelected.StartsWith("11") && daysCount < 7)//count less than 7 days
                {
                    while (start <= end)
                    {
                        X_axisValue.Add(start.ToString("ddd"));
                        start = start.AddDays(1);
                    }
                }
                else if (dateSelected.StartsWith("11") && daysCount > 366)//Years
                {
                    X_axisValue = YearLabels(start, end);
                }
                else//Default Month
                {
                    end = new DateTime(end.Year, end.Month, System.DateTime.DaysInMonth(end.Year, end.Month));
                    X_axisValue = Enumerable.Range(0, Int32.MaxValue) // 0,1,2,...
                        .Select(e => start.AddMonths(e)) // Months
                        .TakeWhile(e => e <= end) // Stop condition
                        .Select(e => e.ToString("MMM")) // Selector
                        .ToList();
                }

                // This compares the filter's own dates, not the resolved range, so a single-day
                // filter clears the stored trend even when a preset widened the range above. It
                // must run before the check below, which then skips storing trend data.
                if (dashboardFilter.StartDate.Value.Date == dashboardFilter.EndDate.Value.Date)
                {
                 Session["TrendChartDetails"]= null;
                 Session["PDF_Trendmonths"]= null;
                 Session["PDF_TrendsPassrate"] = null;
                }

                // The PDF trend is refreshed only while the TrendChartDetails entry is set, and
                // this action never sets it.
                if (Session["TrendChartDetails"] != null)
                {
                    Session["PDF_Trendmonths"] = X_axisValue;
                    Session["PDF_TrendsPassrate"] = passRate;
                }

                // The report details for the requested reportId are stored unchanged for the PDF.
                var dataItem = dashboardSearchService.GetReportDetails(messageDetailInstance, reportId);
                Session["PDF_ReportDetails"] = dataItem;
               

                PageModel pageDetails = new PageModel();

                // PageSize and PageNumber are both 0 for this request, and whatever
                // GetAllReportTopFailures returns is stored as it is.
                pageDetails.PageSize = 0;
                pageDetails.PageNumber = 0;

                var objListData = dashboardSearchService.GetAllReportTopFailures(dashboardFilter, pageDetails, null, additionalFilterSearch);
                // The response carries no report data; callers get the results only through these
                // PDF session keys.
                Session["PDF_AllFailuresGrid"] = objListData;
                //                                End of PDF report related section

                return Json(JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Failures are logged under this action's name, and the message is returned under
                // Exception with GET allowed.
                returnMsg = CommonFunctions.LogException(ex, "ReportController.GetAllFirstTestsData");
                return Json(new { Exception = returnMsg }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Splits the range into day, week, month or year buckets and calls GetPassRateForReport
        /// once per bucket with the user's organization and id. It returns one string per bucket,
        /// in order. A reversed range returns an empty list. A missing user throws once the loop
        /// reads its organization.
        /// </summary>
        private List<string> GetmonthlyPassRate(DateTime startDate, DateTime endDate, List<string> testPointNames, string dateSelected, List<long> resultIds)
        {
            List<string> passRate = new List<string>();
            var loggedInUser = (UserModel)Session["LoggedInUser"];
            CommonFunctions.GetLocaleInformation(loggedInUser);

            IDashboardService dashboardSearchService = ServiceHelper.GetServiceChannel<IDashboardService>();

            int daysCount = (endDate - startDate).Days;
            string filterDateMode = String.Empty;
            // Custom-range thresholds: under 7 days is Day, 7 to 30 is Week, over 366 is moreYear,
            // and 31 to 366 falls through to month. Presets "1", "2" and "7" to "10" also use
            // month buckets.
            if (dateSelected == "3" || dateSelected == "4" || (dateSelected.StartsWith("11") && daysCount < 7))
            {
                filterDateMode = "Day";
            }
            else if (dateSelected == "5" || dateSelected == "6" || (dateSelected.StartsWith("11") && daysCount >= 7 && daysCount < 31))
            {
                filterDateMode = "Week";
            }
            else if (dateSelected.StartsWith("11") && daysCount > 366)
            {
                filterDateMode = "moreYear";
            }
            else//Default Month
            {
                filterDateMode = "month";
            }

            // Both counters start at 0. Each bucket overwrites them from the service tuple, with
            // Item1 going into the pass counter and Item2 into the total.
            double totalCountForDay = 0;
            double totalPassCountForDay = 0;
            var dashboardPassRate = new Tuple<double, double>(totalPassCountForDay, totalCountForDay);

            while (startDate <= endDate)
            {
                switch (filterDateMode)
                {
                    case "Day":
                        {
                            // Day mode makes one call per day, with the same date as both start
                            // and end.
                            dashboardPassRate = dashboardSearchService.GetPassRateForReport(startDate, startDate, testPointNames, loggedInUser.OrganizationConfiguration.OrganizationId, loggedInUser.UserId, resultIds);
                            totalPassCountForDay = dashboardPassRate.Item1;
                            totalCountForDay = dashboardPassRate.Item2;
                            startDate = startDate.AddDays(1);
                            break;
                        }
                    case "Week":
                        {

                            // The % 7 makes d zero on a Sunday, which gives a one-day Sunday
                            // bucket. Otherwise the bucket runs to the coming Sunday, clipped to
                            // endDate. For example, a Wednesday start covers Wednesday to Sunday,
                            // and the next bucket starts on Monday.
                            int d = (7 - (int)startDate.DayOfWeek) % 7;
                            totalCountForDay = 0;
                            if (startDate.AddDays(d) > endDate)
                                dashboardPassRate = dashboardSearchService.GetPassRateForReport(startDate, endDate, testPointNames, loggedInUser.OrganizationConfiguration.OrganizationId, loggedInUser.UserId, resultIds);
                            else
                                dashboardPassRate = dashboardSearchService.GetPassRateForReport(startDate, startDate.AddDays(d), testPointNames, loggedInUser.OrganizationConfiguration.OrganizationId, loggedInUser.UserId, resultIds);

                            totalPassCountForDay = dashboardPassRate.Item1;
                            totalCountForDay = dashboardPassRate.Item2;
                            startDate = startDate.AddDays(d + 1);
                            break;
                        }
                    case "moreYear":
                        {
                            // Year buckets run from each start to the day before the same day one year later, cut at endDate.
                            dashboardPassRate = dashboardSearchService.GetPassRateForReport(startDate, startDate.AddYears(1).AddDays(-1) > endDate ? endDate : startDate.AddYears(1).AddDays(-1), testPointNames, loggedInUser.OrganizationConfiguration.OrganizationId, loggedInUser.UserId, resultIds);
                            totalPassCountForDay = dashboardPassRate.Item1;
                            totalCountForDay = dashboardPassRate.Item2;
                            startDate = startDate.AddYears(1);
                            break;
                        }
                    case "month":
                        {
                            // Month buckets run from startDate to the day before the same day next
                            // month, clipped to endDate. A start on the 10th covers the 10th
                            // through the 9th of the next month. AddMonths clamps a 31st to the
                            // last day of a shorter month.
                            dashboardPassRate = dashboardSearchService.GetPassRateForReport(startDate, startDate.AddMonths(1).AddDays(-1) > endDate ? endDate : startDate.AddMonths(1).AddDays(-1), testPointNames, loggedInUser.OrganizationConfiguration.OrganizationId, loggedInUser.UserId, resultIds);
                            totalPassCountForDay = dashboardPassRate.Item1;
                            totalCountForDay = dashboardPassRate.Item2;
                            startDate = startDate.AddMonths(1);
                            break;
                        }
                }
                // A bucket whose second count is zero, with a non-negative first count, becomes an
                // empty string. Every other bucket adds the second tuple item as text, formatted
                // with the current culture.
                if (totalPassCountForDay >= 0 && totalCountForDay == 0)
                {
                    passRate.Add("");
                }
                else
                {
                    passRate.Add(totalCountForDay.ToString());
                }
            }

            // Each loop pass adds exactly one entry, so the list length equals the number of
            // buckets.
            return passRate as List<string>;
        }

        /// <summary>
        /// Maps a preset option to dates returned under "startDate" and "endDate", the keys callers
        /// index directly. Options 1 to 10 are handled, and any other number leaves both dates at
        /// today. Every returned date has no time part.
        /// </summary>
        public Dictionary<string, DateTime> GetSelectedDateRange(int userSelection)
        {
            DateTime startDate = DateTime.Today;
            DateTime endDate = DateTime.Today;
            Dictionary<string, DateTime> dateRange = new Dictionary<string, DateTime>();
            switch (userSelection)
            {
                case 1:
                    {
                        startDate = DateTime.Today;
                        endDate = DateTime.Today;
                        break;
                    }
                case 2:
                    {
                        startDate = DateTime.Today.AddDays(-1);
                        endDate = DateTime.Today.AddDays(-1);
                        break;
                    }
                case 3:
                    {
                        // (DayOfWeek + 6) % 7 counts days since Monday, with Sunday giving 6.
                        // Option 3 therefore runs from this week's Monday to today; on a Thursday
                        // it steps back 3 days.
                        startDate = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
                        endDate = DateTime.Today;
                        break;
                    }
                case 4:
                    {
                        // Stepping back another 7 days gives last week's Monday, and the range
                        // ends six days later on that Sunday.
                        System.DateTime lastWeekStart = DateTime.Today.AddDays(-(((int)DateTime.Now.DayOfWeek + 6) % 7) - 7);
                        startDate = lastWeekStart;
                        endDate = lastWeekStart.AddDays(6);
                        break;
                    }
                case 5:
                    {
                        DateTime curMonth = DateTime.Today;
                        startDate = new DateTime(curMonth.Year, curMonth.Month, 1);
                        endDate = DateTime.Today;
                        break;
                    }
                case 6:
                    {
                        DateTime currentMonth = DateTime.Today;
                        DateTime currentMonthStartDate = new DateTime(currentMonth.Year, currentMonth.Month, 1);
                        DateTime lastMonthStartDate = currentMonthStartDate.AddMonths(-1);
                        // The day before this month's first day is last month's final day,
                        // whatever that month's length.
                        DateTime lastMonthEndDate = currentMonthStartDate.AddDays(-1);
                        startDate = lastMonthStartDate;
                        endDate = lastMonthEndDate;
                        break;
                    }
                case 7:
                    {
                        DateTime startOfCurrentQuarter = DateTime.Now;
                        // Months 1 to 3 give quarter 1, months 4 to 6 give quarter 2, and so on. 3
                        // * q - 2 is the quarter's first month, so month 8 gives quarter 3
                        // starting in month 7.
                        int currentQuarter = (startOfCurrentQuarter.Month - 1) / 3 + 1;
                        startDate = new DateTime(startOfCurrentQuarter.Year, 3 * currentQuarter - 2, 1);
                        endDate = DateTime.Today;
                        break;
                    }
                case 8:
                    {
                        DateTime startOfPreviousQuarter = DateTime.Now;
                        // This is the current quarter minus one. A result of 0 means the current
                        // quarter is the first, so the previous quarter is months 10 to 12 of last
                        // year.
                        int PreviousQuarter = (startOfPreviousQuarter.Month - 1) / 3;
                        if (PreviousQuarter == 0)
                        {
                            PreviousQuarter = 4;
                            int lastYear = startOfPreviousQuarter.Year - 1;
                            DateTime startOfFourthQuarter = new DateTime(lastYear, 3 * PreviousQuarter - 2, 1);
                            DateTime endOfFourthQuarter = new DateTime(startOfPreviousQuarter.Year, 1, 1).AddDays(-1);
                            startDate = startOfFourthQuarter;
                            endDate = endOfFourthQuarter;
                        }
                        else
                        {
                            DateTime startOfPreviousQuarterStart = new DateTime(startOfPreviousQuarter.Year, 3 * PreviousQuarter - 2, 1);
                            // The end is the day before the first day of the month after that
                            // quarter. In month 8, for example, this gives months 4 through 6,
                            // ending on the last day of month 6.
                            DateTime endOfPreviousQuarterEnd = new DateTime(startOfPreviousQuarter.Year, 3 * PreviousQuarter + 1, 1).AddDays(-1);
                            startDate = startOfPreviousQuarterStart;
                            endDate = endOfPreviousQuarterEnd;
                        }
                        break;
                    }
                case 9:
                    {
                        DateTime startingofCurrentYear = DateTime.Now;
                        startDate = new DateTime(startingofCurrentYear.Year, 1, 1);
                        endDate = DateTime.Today;
                        break;
                    }
                case 10:
                    {
                        // Option 10 covers the whole previous calendar year, from its first day to
                        // its last.
                        DateTime lastyear = DateTime.Now.AddYears(-1);
                        DateTime startLastyear = new DateTime(lastyear.Year, 1, 1);
                        DateTime lastYear = new DateTime(lastyear.Year, 12, 31);
                        startDate = startLastyear;
                        endDate = lastYear;
                        break;
                    }


            }
            dateRange.Add("startDate", startDate);
            dateRange.Add("endDate", endDate);
            return dateRange;
        }

        /// <summary>
        /// This action is used to redirect when a report is not implemented.
        /// </summary>
        public ActionResult ReportNotImplemented()
        {
            // The view is named explicitly, so the same view is found even when another action
            // returns this method's result.
            return View("ReportNotImplemented");
        }
    }
}
