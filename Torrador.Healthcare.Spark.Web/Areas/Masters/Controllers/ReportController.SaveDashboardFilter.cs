/*
 * Saves a dashboard report filter posted from the browser and returns the saved filter as JSON.
 * Gaps in the posted filter are filled from the session and from the logged-in user's stored
 * filter. The date range is then resolved, and empty sample-plan and test-type lists default to
 * everything available. The result is persisted through the report service. The report name and
 * saved filter id go into the session only after a successful save, and any exception is logged
 * and answered with the log id instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Resource = Torrador.Healthcare.Spark.Web.App_LocalResources.Resources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using System.Globalization;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    [SessionFilter]
    public partial class ReportController : BaseController
    {
        /// <summary>
        /// The Bind lists limit which posted properties model binding sets on each model; anything
        /// else in the request stays at its default.
        /// </summary>
        [HttpPost]
        public JsonResult SaveDashboardFilter([Bind(Include = "EndDate,OrganizationId,SamplePlanArray,LocationPlantArray,StartDate,FinalStartDate,FinalEndDate,TestTypeArray,TimePeriod,UserId,TimeZoneName,ResultFilter,ClientTimeOffset,UsersArray,SelectAllUser,DateOptionSelected")] DashboardFilter dashboardFilter, [Bind(Include = "TesterId,LocationId,ParameterDetail,ResultFilter,IncludeRetest,ResultMin,ResultMax,IncludeOnlyRTestFilter,IncludeFirstTest,IncludeOnlyFinalTest")]  AdditionalDashboardFilter additionalFilter, [Bind(Include = "DayOfMonth,DaysOfWeek,OrganizationId,PeriodType,ReportFilterId,ScheduleId,TimeOfDay")]ReportScheduleModel schedule, short reportType, bool markAsFavorite, string reportName, int reportId, bool dispatchEmail = false, bool isUpdate = false)
        {
            try
            {
                // If no user is in the session, the later UserId access throws, and the catch
                // returns a logged error instead of saving.
                UserModel lstLoggedUser = (UserModel)Session["LoggedInUser"];
                Session["DashboardFilter"] = dashboardFilter;

                // With no plants posted, the locations of the additional filter kept in the
                // session are used; if that session entry is missing, the cast gives null and the
                // access throws into the catch.
                if (dashboardFilter.LocationPlantArray == null)
                {
                    AdditionalDashboardFilter filter = (AdditionalDashboardFilter)Session["AdditionalFilter"];
                    dashboardFilter.LocationPlantArray = filter.LocationId;
                }
                else
                {
                    Session["DashboardFilter"] = dashboardFilter;
                }

                // With no location ticked, the saved report's locations are its plants, as the
                // run's are (a scheduled report reads them).
                additionalFilter.LocationId = additionalFilter.LocationId ?? dashboardFilter.LocationPlantArray;

                IReportService reportService = ServiceHelper.GetServiceChannel<IReportService>();
                dashboardFilter.UserId = lstLoggedUser.UserId;
                dashboardFilter.OrganizationId = lstLoggedUser.DefaultOrganization;
                // The time zone is worked out from the client's offset, so the stored filter does
                // not depend on the server's zone.
                dashboardFilter.TimeZoneName = CommonFunctions.GetTimeZoneIdByOffset(dashboardFilter.ClientTimeOffset);
                // Only an empty name is replaced, and only report types 1 to 4 have a default; any
                // other type is saved with an empty name.
                if (reportName == "")
                {
                    switch (reportType)
                    {
                        case 2:
                            reportName = Resource.ReportDashboard_Trend;
                            break;
                        case 1:
                            reportName = Resource.ReportDashboard_MSS;
                            break;
                        case 3:
                            reportName = Resource.ReportDashboard_Ranking;
                            break;
                        case 4:
                            reportName = Resource.ReportDashboard_Results;
                            break;
                        default:
                            break;
                    }
                }
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo cultureInfo = CultureInfo.CurrentCulture;
                var reportAttributes = new ReportFilterAttributes()
                {
                    IsFavorite = markAsFavorite,
                    ReportFilterId = reportId,
                    ReportType = reportType,
                    FilterName = reportName,
                    Schedule = schedule,
                    IsUpdate = isUpdate
                };
                // Both keys are cleared before saving, so a save that throws leaves no stale name
                // or id from an earlier report.
                Session["ReportName"] = null;
                Session["ReportFilterId"] = null;

                // Any non-empty option other than "11" recomputes both dates, and the Final
                // strings, from the option; "11" keeps the posted dates.
                if (dashboardFilter.DateOptionSelected != null && dashboardFilter.DateOptionSelected != "" && dashboardFilter.DateOptionSelected != "11")
                {
                    var dates = GetSelectedDateRangeForDateChange((short)Convert.ToInt32(dashboardFilter.DateOptionSelected));
                    //update start date and end date value in both list.
                    dashboardFilter.StartDate = dates["startDate"];
                    dashboardFilter.EndDate = dates["endDate"];
                    dashboardFilter.FinalStartDate = dashboardFilter.StartDate.ToString();
                    dashboardFilter.FinalEndDate = dashboardFilter.EndDate.ToString();
                }
                else if (dashboardFilter.DateOptionSelected == null && (lstLoggedUser.DashboardFilter == null || lstLoggedUser.DashboardFilter.DateOptionSelected == null))
                {
                    dashboardFilter.DateOptionSelected = "1";
                    var dates = GetSelectedDateRangeForDateChange((short)Convert.ToInt32(dashboardFilter.DateOptionSelected));
                    //update start date and end date value in both list.
                    dashboardFilter.StartDate = dates["startDate"];
                    dashboardFilter.EndDate = dates["endDate"];
                    dashboardFilter.FinalStartDate = dashboardFilter.StartDate.ToString();
                    dashboardFilter.FinalEndDate = dashboardFilter.EndDate.ToString();
                }

                // Dates still missing are parsed from the Final strings with the invariant
                // culture; a null string gives DateTime.MinValue, while an empty or malformed one
                // throws.
                if (!dashboardFilter.StartDate.HasValue)
                {
                    dashboardFilter.StartDate = Convert.ToDateTime(dashboardFilter.FinalStartDate, CultureInfo.InvariantCulture);
                }
                if (!dashboardFilter.EndDate.HasValue)
                {
                    dashboardFilter.EndDate = Convert.ToDateTime(dashboardFilter.FinalEndDate, CultureInfo.InvariantCulture);
                }
                IDashboardService dashboardService = ServiceHelper.GetServiceChannel<IDashboardService>();
                // An empty sample-plan list means all active sample plans for the chosen plants,
                // taking their keys.
                if (dashboardFilter.SamplePlanArray == null)
                {
                    var allSamplePlans = dashboardService.GetActiveSamplePlantNameList(messageDetail, cultureInfo.Name, dashboardFilter.LocationPlantArray);
                    dashboardFilter.SamplePlanArray = allSamplePlans.Select(x => x.Key).ToArray();
                }

                #region tetsType

                // An empty test-type list, or the select-all flag, is expanded to every test type
                // the user can see, in a fixed display order.
                if (dashboardFilter.TestTypeArray == null || dashboardFilter.TestTypeArray.Length == 0 || dashboardFilter.SelectdAllTestTypes)
                {
                    ICustomParameterService customparameterService =
                   ServiceHelper.GetServiceChannel<ICustomParameterService>();
                    List<int> newTestTypeArray = new List<int>();
                    List<int> lstLocations = new List<int>();
                    // Locations come from the user's stored dashboard filter, not the posted one;
                    // without them an empty list is passed.
                    if (lstLoggedUser != null && lstLoggedUser.DashboardFilter != null && lstLoggedUser.DashboardFilter.LocationPlantArray != null && lstLoggedUser.DashboardFilter.LocationPlantArray.Length != 0)
                    {
                        lstLocations = lstLoggedUser.DashboardFilter.LocationPlantArray.ToList();
                    }
                    var allTestForTM = new List<OrganizationTestMethodMasterModel>();

                    allTestForTM = customparameterService.GetAllTestTypes(
                            messageDetail, cultureInfo.Name, lstLocations);
                    // The end bound is pushed to the last second of its day, so midnight becomes
                    // 23:59:59 and results logged later that day still count; a missing start or
                    // end falls back to today.
                    var fromSelect = customparameterService
                        .GetResultTestTypes(messageDetail, cultureInfo.Name, lstLocations, lstLoggedUser.UserId,
                            dashboardFilter.StartDate != null ? dashboardFilter.StartDate : DateTime.Today,
                            (dashboardFilter.EndDate != null) ? dashboardFilter.EndDate.Value.AddDays(1).AddSeconds(-1) : DateTime.Today.AddDays(1).AddSeconds(-1));
                    // Keeps configured test methods that are selected, not deleted and named;
                    // duplicate names that differ only in case keep their first entry.
                    var selectedTestMethods = allTestForTM.Where(x => x.TestMethodSelected && x.TestMethodDeleted != true && x.TestMethodName != null)
                        .GroupBy(p => p.TestMethodName, StringComparer.InvariantCultureIgnoreCase)
                        .Select(grp => grp.FirstOrDefault()).ToList();

                    // Configured methods come before the result-based ones, and duplicate names
                    // are resolved case-insensitively, so the configured id wins. The listed names
                    // then sort first in the order given, because true sorts before false. For
                    // example, "ph" and "Visual Inspection" end up as Visual Inspection then ph.
                    // All other names keep their earlier order, since LINQ ordering is stable.
                    var orderedTestTypes = selectedTestMethods.Select(x => new KeyValuePair<int, string>((int)x.TestMethodId, x.TestMethodName)).ToList()
                        .Union(fromSelect.Select(x => new KeyValuePair<int, string>(x.Key, x.Value)).ToList())
                        .Where(p => p.Value != null)
                        .GroupBy(p => p.Value, StringComparer.InvariantCultureIgnoreCase)
                        .Select(grp => grp.FirstOrDefault()).ToList()
                        .OrderByDescending(x => x.Value.ToUpper() == "Visual inspection".ToUpper())
                        .ThenByDescending(x => (x.Value.ToUpper() == "UXL 100 (Surface ATP)".ToUpper()))
                        .ThenByDescending(x => (x.Value.ToUpper() == "AQF 100 (Water free ATP)".ToUpper()))
                        .ThenByDescending(x => (x.Value.ToUpper() == "AQT 200 (Water total ATP)".ToUpper()))
                        .ThenByDescending(x => (x.Value.ToUpper() == "pH".ToUpper()))
                        .ThenByDescending(x => (x.Value.ToUpper() == "Temperature".ToUpper()))
                        .ThenByDescending(x => (x.Value.ToUpper() == "Allergens".ToUpper()));
                    // Only the ids are kept, in the sorted order.
                    foreach (var item in orderedTestTypes)
                    {
                        newTestTypeArray.Add(item.Key);
                    }
                    dashboardFilter.TestTypeArray = newTestTypeArray.ToArray();
                }

                #endregion
                // The saver also gets the user's email and the organization's date format, plus
                // the flag saying whether to send email.
                var savedFilterModel = reportService.SaveReportFilter(messageDetail, cultureInfo.Name, dashboardFilter, additionalFilter, reportAttributes, lstLoggedUser.Email, lstLoggedUser.OrganizationConfiguration.DateFormat, dispatchEmail);

                // These keys are set only after the save succeeds, matching the cleared state
                // above on failure.
                Session["ReportName"] = reportName;
                Session["ReportFilterId"] = savedFilterModel.ReportFilterId;
                return Json(savedFilterModel, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // The client gets only the log id, wrapped in ServiceJsonResult, instead of the
                // exception details.
                var logGuid = CommonFunctions.LogException(ex, "DashboardController.SaveDashboardFilter");
                return Json(new ServiceJsonResult<string>(logGuid), JsonRequestBehavior.AllowGet);
            }
        }
    }
}
