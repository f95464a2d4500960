/*
 * Builds the report dashboard's JSON data from the posted filter values, or, when asked, from the
 * filter last stored on the logged-in user's session model. In that session case, the location
 * list may gain a leading 0, and the test type list is rebuilt. It merges the organization's
 * selected test methods with the test types that have results in the date range, and puts a fixed
 * set of names first. Empty or "all" plant selections are filled from the stored filter or from
 * the user's level-one locations. The dashboard service then returns the model, whose default
 * tester and unplanned sample plan names are swapped for localized text, and the final filters are
 * saved in the session for later calls.
 */
namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    #region references

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Web.Mvc;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using Torrador.Healthcare.Spark.Web.App_Code;
    using Torrador.Healthcare.Spark.Web.App_LocalResources;
    #endregion

    /// <summary>
    /// The Report Controller
    /// </summary>
    [SessionFilter]
    public partial class ReportController : BaseController
    {
        /// <summary>
        /// The Bind Include lists limit which posted fields model binding fills on each filter
        /// object, so other properties keep their defaults. When requestedData is absent, null is
        /// passed on to the service instead of a list.
        /// </summary>
        [HttpPost]
        public JsonResult GetDashboardData([Bind(Include = "EndDate,OrganizationId,SamplePlanArray,StartDate,FinalStartDate,FinalEndDate,TestTypeArray,TimePeriod,UserId,TimeZoneName,ResultFilter,SelectAllSamplePlans,SelectdAllTestTypes,SelectedAllPlants,LocationPlantArray,ClientTimeOffset,UsersArray,SelectAllUser,DateOptionSelected")] DashboardFilter dashboardFilter, [Bind(Include = "TesterId,LocationId,ParameterDetail,ResultFilter,IncludeRetest,ResultMin,ResultMax,IncludeOnlyRTestFilter,IncludeFirstTest,IncludeOnlyFinalTest")] AdditionalDashboardFilter additionalFilter, short[] requestedData, bool preferSessionData = false)
        {
            PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetDashboardData - Start");
            try
            {
                UserModel userModel = (UserModel)Session["LoggedInUser"];
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo customCulture = CultureInfo.CurrentCulture;
                ICustomParameterService _customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();

                // These ids are copied from the stored session filter only when it has plant
                // entries. They set the location scope for both test-type lookups below.
                List<int> locationIds = new List<int>();
                List<int> newAllTestTypes = new List<int>();
                IDashboardService dashBoardService;
                ILocationService locationService;
                if (userModel != null)
                {
                    if (userModel.DashboardFilter != null && userModel.DashboardFilter.LocationPlantArray != null && userModel.DashboardFilter.LocationPlantArray.Length > 0)
                    {
                        locationIds = userModel.DashboardFilter.LocationPlantArray.ToList();
                    }

                    if (preferSessionData && userModel.DashboardFilter != null)
                    {
                        // The offset is taken from the current request before the stored filter
                        // replaces the posted one, so the time zone worked out below follows the
                        // caller's present offset.
                        userModel.DashboardFilter.ClientTimeOffset = dashboardFilter.ClientTimeOffset;

                        dashboardFilter = userModel.DashboardFilter;

                        // When sample plan 1 is selected and 0 is not already a location, 0 is put
                        // at the front. For example, [5, 7] becomes [0, 5, 7], and that list also
                        // becomes the filter's plant array.
                        if (dashboardFilter.SamplePlanArray != null && dashboardFilter.SamplePlanArray.Contains(1) && locationIds != null && locationIds.Contains(0) == false)
                        {
                            locationIds.Insert(0, 0);
                            dashboardFilter.LocationPlantArray = locationIds.ToArray();
                        }

                        List<OrganizationTestMethodMasterModel> allTestTypes = new List<OrganizationTestMethodMasterModel>();
                        allTestTypes = _customParameterService.GetAllTestTypes(messageDetail, customCulture.Name, locationIds);

                        // A null start date becomes today at midnight. The end date is pushed to
                        // the last second of its day, so an end of midnight on a given date
                        // becomes 23:59:59 on that date, and a null end gives 23:59:59 today.
                        var testTypeList = _customParameterService.GetResultTestTypes(messageDetail, customCulture.Name, locationIds, userModel.UserId, dashboardFilter.StartDate == null ? DateTime.Today : dashboardFilter.StartDate, dashboardFilter.EndDate == null ? DateTime.Today.AddDays(1).AddSeconds(-1) : dashboardFilter.EndDate.Value.AddDays(1).AddSeconds(-1));

                        // This keeps test methods that are selected, not flagged deleted and have
                        // a name. It keeps one per name, compared case-insensitively with the
                        // first occurrence winning, as id/name pairs.
                        var organizationTestTypes = allTestTypes.Where(x => x.TestMethodSelected && x.TestMethodDeleted != true).ToList()
                                                                .Where(p => p.TestMethodName != null)
                                                                .GroupBy(p => p.TestMethodName, StringComparer.InvariantCultureIgnoreCase)
                                                                .Select(grp => grp.FirstOrDefault()).ToList()
                                                                .Select(x => new KeyValuePair<int, string>((int)x.TestMethodId, x.TestMethodName)).ToList();

                        // Union drops only exact duplicate pairs. Grouping by name then keeps the
                        // first pair per case-insensitive name, so an organization entry beats a
                        // result entry with the same name but another id. The ordering moves the
                        // seven named types to the front in the listed order, and OrderBy is
                        // stable, so the rest keep their merged order. The query runs when the
                        // loop below enumerates it.
                        var testTypesFinalList = organizationTestTypes.Union(testTypeList.Select(x => new KeyValuePair<int, string>(x.Key, x.Value)).ToList())
                                                                      .Where(p => p.Value != null)
                                                                      .GroupBy(p => p.Value, StringComparer.InvariantCultureIgnoreCase)
                                                                      .Select(grp => grp.FirstOrDefault()).ToList()
                                                                      .OrderByDescending(x => x.Value.ToUpper() == "Visual inspection".ToUpper())
                                                                      .ThenByDescending(x => x.Value.ToUpper() == "UXL 100 (Surface ATP)".ToUpper())
                                                                      .ThenByDescending(x => x.Value.ToUpper() == "AQF 100 (Water free ATP)".ToUpper())
                                                                      .ThenByDescending(x => x.Value.ToUpper() == "AQT 200 (Water total ATP)".ToUpper())
                                                                      .ThenByDescending(x => x.Value.ToUpper() == "pH".ToUpper())
                                                                      .ThenByDescending(x => x.Value.ToUpper() == "Temperature".ToUpper())
                                                                      .ThenByDescending(x => x.Value.ToUpper() == "Allergens".ToUpper());

                        foreach (KeyValuePair<int, string> testType in testTypesFinalList)
                        {
                            newAllTestTypes.Add(testType.Key);
                        }

                        // This replaces whatever test types the stored filter held with the
                        // rebuilt list.
                        dashboardFilter.TestTypeArray = newAllTestTypes.ToArray();
                    }
                }
                dashBoardService = ServiceHelper.GetServiceChannel<IDashboardService>();

                // The user and organization always come from the session model, whatever was
                // posted.
                dashboardFilter.UserId = userModel.UserId;
                dashboardFilter.OrganizationId = userModel.DefaultOrganization;
                dashboardFilter.TimeZoneName = CommonFunctions.GetTimeZoneIdByOffset(dashboardFilter.ClientTimeOffset);

                locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                // Plants are filled in when none are given or when all plants are selected. With
                // all selected, the stored list is skipped and the level-one locations assigned to
                // the user are fetched again. In both branches, 0 is then put at the front of the
                // list.
                if (dashboardFilter.LocationPlantArray == null || dashboardFilter.LocationPlantArray.Length == 0 || dashboardFilter.SelectedAllPlants)
                {
                    if (userModel.DashboardFilter != null && userModel.DashboardFilter.LocationPlantArray != null && userModel.DashboardFilter.LocationPlantArray.Length != 0 && !dashboardFilter.SelectedAllPlants)
                    {
                        dashboardFilter.LocationPlantArray = userModel.DashboardFilter.LocationPlantArray;
                    }
                    else
                    {
                        dashboardFilter.LocationPlantArray = locationService.GetLevelOneLocationsAssignedToUser(messageDetail, customCulture.Name).Select(x => x.Key).ToArray();
                    }

                    var locationPlantid = dashboardFilter.LocationPlantArray.ToList();
                    locationPlantid.Insert(0, 0);
                    dashboardFilter.LocationPlantArray = locationPlantid.ToArray();
                }
                // A missing additional filter becomes an empty instance, so the service call and
                // the session entry below always receive an object.
                additionalFilter = additionalFilter == null ? new AdditionalDashboardFilter() : additionalFilter;
                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetReportDashboardData - Start");
                // The organization's configured date format is passed in for the service to use.
                var model = dashBoardService.GetReportDashboardData(messageDetail, customCulture.Name, dashboardFilter, additionalFilter, requestedData == null ? null : requestedData.ToList(), userModel.OrganizationConfiguration.DateFormat, false);
                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetReportDashboardData - End");
                if (model != null && model.ReportInformation != null)
                {
                    if (model.ReportInformation.Testers != null)
                    {
                        // Tester names equal to "Default user", ignoring case and surrounding
                        // spaces, are replaced with the localized resource text. Null entries are
                        // left unchanged.
                        for (int i = 0; i < model.ReportInformation.Testers.Count; i++)
                        {
                            if (model.ReportInformation.Testers[i] != null && model.ReportInformation.Testers[i].ToUpper().Trim() == "Default user".ToUpper().Trim())
                            {
                                model.ReportInformation.Testers[i] = Resources.Defaultuser_text;
                            }
                        }
                    }
                    if (model.ReportInformation.SamplePlans != null)
                    {
                        // Sample plans named "Unplanned Tests", ignoring case and surrounding
                        // spaces, get the localized name instead.
                        model.ReportInformation.SamplePlans.ForEach(x =>
                        {
                            if (x.SamplePlanName.ToUpper().Trim() == "Unplanned Tests".ToUpper().Trim())
                            {
                                x.SamplePlanName = Resources.unplanned_test;
                            }
                        });
                    }
                }

                // Storing the final filter lets the next call with preferSessionData reuse it,
                // including its plant array, which seeds the location ids at the top.
                userModel.DashboardFilter = dashboardFilter;
                Session["AdditionalFilter"] = additionalFilter;

                // The selected tab is handed to ViewBag once and then cleared, so it affects only
                // this request.
                if (Session["selectedDashboardTab"] != null)
                {
                    ViewBag.selectedDashboardTab = Session["selectedDashboardTab"];
                    Session["selectedDashboardTab"] = null;
                }

                // ReportType is cleared on every successful call.
                Session["ReportType"] = null;

                JsonResult jsonResult = Json(model, JsonRequestBehavior.AllowGet);
                // The limit is raised close to int.MaxValue so that large dashboard models can
                // still be serialized.
                jsonResult.MaxJsonLength = 2147483644;

                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetDashboardData - End");
                return jsonResult;
            }
            catch (Exception exception)
            {
                // Any failure is logged, and the returned exception id is sent back in a
                // JsonMessage in place of the dashboard model.
                string exceptionId = CommonFunctions.LogException(exception, "DashboardController.GetSamplePlanList");
                return Json(new JsonMessage<string>(exceptionId), JsonRequestBehavior.AllowGet);
            }
        }
    }
}
