/*
 * Serves the dashboard's data request: it merges the posted filter with the filter kept on the
 * session's logged-in user, fills in missing dates, sample plans, locations and test types from
 * the services, and asks IDashboardService.GetDashboardDetail for the figures. The result is then
 * shaped for the page. Names are localized, the plan data is cached in Session, and the lists the
 * UI should show as selected are built. Date labels are set, the working filter is stored back on
 * the user, and everything is returned as JSON. The method reads and writes several Session keys
 * ("LoggedInUser", "ReportType", "PreviousSelectlocations", "isTesttypeUpdated",
 * "Dashboard_TestPlanData", "AdditionalFilter"). It expects "ListOfAllLocations" and
 * "LocationInResult" to be filled before it runs. Any exception is logged and returned as an
 * ErrorInfo JSON payload instead of the dashboard data.
 */
namespace Torrador.Healthcare.Spark.Web.Controllers {
    using App_Code;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using Torrador.Healthcare.Spark.Web.App_LocalResources;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net.Security;
    using System.Security.Cryptography.X509Certificates;
    using System.Web.Mvc;

    [SessionFilter]
    public partial class DashboardController : BaseController {

        /// <summary>
        ///  Handles GetDashboardDetail in HTTP POST mode
        /// </summary>
        /// <param name="dashboardFilter">dashboard filters</param>
        /// <param name="isGlobalFilterChanged">is global filter changed</param>
        /// <param name="PreferSessionData">should use session data</param>
        /// <param name="applyGlobalFilter">is apply global filter for other pages</param>
        /// <param name="additionalFilter">additional filter values</param>
        /// <param name="isSelectnoneReport">is select none</param>
        /// <param name="fromReport">is report download</param>
        /// <param name="isSelectNone">is select none</param>
        /// <param name="isSamplePlanSelectNone">are the selected sample plans present</param>
        /// <param name="moreFlitersClicked">checks if the additional filters are clciked or not</param>
        /// <returns>action result</returns>
        [HttpPost]
        public JsonResult GetDashboardDetail([Bind(Include = "EndDate,OrganizationId,SamplePlanArray,StartDate,FinalStartDate,FinalEndDate" +
            ",TestTypeArray,TimePeriod,UserId,TimeZoneName,ResultFilter,SelectAllSamplePlans,SelectedAllPlants,LocationPlantArray,SelectdAllTestTypes,isFromDashboard," +
            "isGlobalFilterChanged,ClientTimeOffset,UsersArray,SelectAllUser,DateOptionSelected,isSamplePlanSelectNone")]DashboardFilter dashboardFilter,
            bool isGlobalFilterChanged, bool applyGlobalFilter, [Bind(Include = "TesterId,LocationId,ParameterDetail,ResultFilter,IncludeRetest,ResultMin,ResultMax,IncludeOnlyRTestFilter,IncludeFirstTest,IncludeOnlyFinalTest")] AdditionalDashboardFilter additionalFilter, bool PreferSessionData = false, bool isSelectnoneReport = false, bool fromReport = false, bool isSelectNone = false, bool isSamplePlanSelectNone = false, bool moreFlitersClicked = false) {
            // Start and end log entries bracket the request; only the success path writes the end
            // entry, since the catch block returns without it.
            PerfLogger.LogToFile(new System.Diagnostics.StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetDashboardDetail - Start");
            try {
                // The method changes fields on this session object (OldDashboardFilter,
                // DashboardFilter, IsDashboardLoaded), and at the end stores the working filter on
                // it, so later calls see the result of this one.
                var user = (UserModel)Session["LoggedInUser"];
                // This message-detail instance is passed to every service call below.
                var messageDtl = CommonFunctions.GetMessageDetailInstance(false);
                var cultureInfo = CultureInfo.CurrentCulture;

                var dashboardServices = Web.App_Code.ServiceHelper.GetServiceChannel<IDashboardService>();
                // Replaces the process-wide ServicePointManager callback with one that accepts a
                // server certificate only when there are no SSL policy errors; the same assignment
                // is repeated before each later service channel is used.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
        delegate (
                object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error) {
                    return error == SslPolicyErrors.None;
                }
        );

                // A changed global filter drops the previous filter snapshot, which makes the
                // restore step with CopyOldDashboardFilter further down impossible for this
                // request.
                if (isGlobalFilterChanged) {
                    user.OldDashboardFilter = null;
                }

                // Records that the filter came from the session; it is passed to the service and
                // decides whether a posted location list is written to "PreviousSelectlocations".
                var fromSessionData = false;

                // With PreferSessionData the posted filter is replaced by the one stored on the
                // user; only ClientTimeOffset is taken from the request. The posted
                // additionalFilter is also replaced when the session holds one.
                if (PreferSessionData && user.DashboardFilter != null) {
                    fromSessionData = true;

                    // When both final date strings are empty they are rebuilt from StartDate and
                    // EndDate with ToString, which uses the current culture; a null date yields an
                    // empty string.
                    if (string.IsNullOrEmpty(user.DashboardFilter.FinalStartDate) && string.IsNullOrEmpty(user.DashboardFilter.FinalEndDate)) {
                        user.DashboardFilter.FinalStartDate = user.DashboardFilter.StartDate.ToString();
                        user.DashboardFilter.FinalEndDate = user.DashboardFilter.EndDate.ToString();
                    }

                    user.DashboardFilter.ClientTimeOffset = dashboardFilter.ClientTimeOffset;

                    // On the first dashboard load of the session the sample plan selection is
                    // flagged as select-none.
                    if (!user.IsDashboardLoaded) {
                        user.DashboardFilter.isSamplePlanSelectNone = true;
                    }

                    // From here dashboardFilter and user.DashboardFilter are the same object, so
                    // every later change to dashboardFilter also changes the filter kept in
                    // session.
                    dashboardFilter = user.DashboardFilter;

                    if (user.DashboardFilter.AdditionalFilter != null) {
                        additionalFilter = user.DashboardFilter.AdditionalFilter;
                    }

                    // Any non-empty option other than "11" recomputes the range through
                    // GetSelectedDateRangeForDateChange, so a stored relative range is rebuilt for
                    // the current day; "11" keeps the stored dates. A non-numeric option makes
                    // Convert.ToInt32 throw, which ends in the catch block.
                    if (dashboardFilter.DateOptionSelected != null && dashboardFilter.DateOptionSelected != "" && dashboardFilter.DateOptionSelected != "11") {
                        var dateSelectionDictionary = GetSelectedDateRangeForDateChange((short)Convert.ToInt32(dashboardFilter.DateOptionSelected));
                        dashboardFilter.StartDate = dateSelectionDictionary["startDate"];
                        dashboardFilter.EndDate = dateSelectionDictionary["endDate"];
                        dashboardFilter.FinalStartDate = dashboardFilter.StartDate.ToString();
                        dashboardFilter.FinalEndDate = dashboardFilter.EndDate.ToString();
                    }

                    // Both sides are the same object here, so this simply tests for a missing
                    // option and defaults it to "1" with its computed range.
                    if (dashboardFilter.DateOptionSelected == null && user.DashboardFilter.DateOptionSelected == null) {
                        dashboardFilter.DateOptionSelected = "1";
                        var dateSelectionDictionary = GetSelectedDateRangeForDateChange((short)Convert.ToInt32(dashboardFilter.DateOptionSelected));
                        dashboardFilter.StartDate = dateSelectionDictionary["startDate"];
                        dashboardFilter.EndDate = dateSelectionDictionary["endDate"];
                        dashboardFilter.FinalStartDate = dashboardFilter.StartDate.ToString();
                        dashboardFilter.FinalEndDate = dashboardFilter.EndDate.ToString();
                    }

                    // When the select-none flag is set and the stored list is shorter than the
                    // active list, the stored list is replaced by all active plan ids; for example
                    // 3 stored ids against 5 active ones becomes all 5.
                    if (user.DashboardFilter.isSamplePlanSelectNone && user.DashboardFilter.SamplePlanArray != null) {
                        var activeSamplePlanIds = dashboardServices.GetActiveSamplePlantNameList(
                            messageDtl, cultureInfo.Name, null).Select(x => x.Key).ToArray();
                        if (user.DashboardFilter.SamplePlanArray.Count() < activeSamplePlanIds.Count())
                            dashboardFilter.SamplePlanArray = activeSamplePlanIds;
                    }
                    // A missing list or the select-all flag always expands to every active sample
                    // plan id.
                    if (dashboardFilter.SamplePlanArray == null || dashboardFilter.SelectAllSamplePlans) {
                        dashboardFilter.SamplePlanArray = dashboardServices.GetActiveSamplePlantNameList(messageDtl, cultureInfo.Name, null).Select(x => x.Key).ToArray();
                    }
                }

                // Report type 0 is used when Session has no "ReportType"; the stored value is
                // unboxed as short, so any other boxed numeric type there would throw.
                var reportType = -1;

                if (Session["ReportType"] != null) {
                    reportType = (short)Session["ReportType"];
                } else {
                    reportType = 0;
                }

                // Report downloads copy their select-none choice onto the session filter before it
                // is used below.
                if (fromReport) {
                    user.DashboardFilter.isSelectedNone = isSelectnoneReport;
                }

                // Only for report type 0, with a saved snapshot and applyGlobalFilter set,
                // CopyOldDashboardFilter runs and the session filter, given this request's time
                // offset, becomes the working filter.
                if (reportType == 0 && user.OldDashboardFilter != null && applyGlobalFilter) {
                    CopyOldDashboardFilter();
                    user.DashboardFilter.ClientTimeOffset = dashboardFilter.ClientTimeOffset;
                    dashboardFilter = user.DashboardFilter;
                }

                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();

                System.Net.ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
        delegate (
                object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error) {
                    return error == SslPolicyErrors.None;
                }
        );

                // User and organization always come from the session user, overriding whatever was
                // posted.
                dashboardFilter.UserId = user.UserId;
                dashboardFilter.OrganizationId = user.DefaultOrganization;

                // "PreviousSelectlocations" tracks the last location selection; a posted list that
                // differs from it replaces it, compared element by element and in order with
                // SequenceEqual.
                if (Session["PreviousSelectlocations"] != null) {
                    var previouslySelectedLocations = (int[])Session["PreviousSelectlocations"];
                    if (dashboardFilter.LocationPlantArray != null) {
                        if (!dashboardFilter.LocationPlantArray.SequenceEqual(previouslySelectedLocations)) {
                            Session["PreviousSelectlocations"] = dashboardFilter.LocationPlantArray;
                        }
                        if (dashboardFilter.SamplePlanArray == null || dashboardFilter.SelectAllSamplePlans) {
                            dashboardFilter.SamplePlanArray = dashboardServices.GetActiveSamplePlantNameList(messageDtl, cultureInfo.Name, null).Select(x => x.Key).ToArray();
                        }
                    }
                    // When the session filter is in select-none state and all sample plans are
                    // requested, the plan list is reset to every active plan id.
                    if (user.DashboardFilter.isSelectedNone && dashboardFilter.SelectAllSamplePlans) {
                        dashboardFilter.SamplePlanArray = dashboardServices.GetActiveSamplePlantNameList(messageDtl, cultureInfo.Name, null).Select(x => x.Key).ToArray();
                    }
                    if (fromReport && (user.DashboardFilter.isSelectedNone) && dashboardFilter.SelectAllSamplePlans) {
                        dashboardFilter.SamplePlanArray = dashboardServices.GetActiveSamplePlantNameList(messageDtl, cultureInfo.Name, null).Select(x => x.Key).ToArray();
                    }
                }

                // A missing, empty or select-all location list is filled. The session filter's
                // non-empty list is reused unless select-all is set; otherwise the level-one
                // locations assigned to the user are fetched.
                if (dashboardFilter.LocationPlantArray == null || dashboardFilter.LocationPlantArray.Length == 0 || dashboardFilter.SelectedAllPlants) {
                    if (user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null && user.DashboardFilter.LocationPlantArray.Length != 0 && !dashboardFilter.SelectedAllPlants) {
                        dashboardFilter.LocationPlantArray = user.DashboardFilter.LocationPlantArray;
                    } else {
                        dashboardFilter.LocationPlantArray = locationService.GetLevelOneLocationsAssignedToUser(messageDtl, cultureInfo.Name).Select(x => x.Key).ToArray();
                    }

                    // The list is saved to Session before the leading 0 is added, so the session
                    // copy never holds it.
                    Session["PreviousSelectlocations"] = dashboardFilter.LocationPlantArray;
                    var locations = dashboardFilter.LocationPlantArray.ToList();
                    // A 0 is prepended, so [12, 40] becomes [0, 12, 40]; because the working
                    // filter may be the session filter, the stored list is then non-empty and this
                    // block is skipped next time unless select-all is set.
                    locations.Insert(0, 0);
                    dashboardFilter.LocationPlantArray = locations.ToArray();
                } else {
                    // A posted, non-empty location list is only remembered in Session when the
                    // filter came from session data.
                    if (fromSessionData) {
                        Session["PreviousSelectlocations"] = dashboardFilter.LocationPlantArray;
                    }
                }
                // Unless the additional filters were opened, their location list simply mirrors
                // the main location list, including any leading 0.
                if (!moreFlitersClicked) {
                    additionalFilter.LocationId = dashboardFilter.LocationPlantArray;
                }

                // A missing date option falls back to the one stored on the session filter.
                if (dashboardFilter.DateOptionSelected == null && user.DashboardFilter != null && user.DashboardFilter.DateOptionSelected != null) {
                    dashboardFilter.DateOptionSelected = user.DashboardFilter.DateOptionSelected;
                }

                // When no test types are chosen, or all are, the full ordered id list is built; it
                // is kept only for select-all, so an empty selection ends as null.
                if (dashboardFilter.TestTypeArray == null || dashboardFilter.TestTypeArray.Length == 0 || dashboardFilter.SelectdAllTestTypes) {
                    ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                    List<int> selectedoption = new List<int>();
                    List<int> loc = new List<int>();
                    // Test types are looked up for the session filter's locations, or with an
                    // empty location list when none are stored.
                    if (user != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null && user.DashboardFilter.LocationPlantArray.Length != 0) {
                        loc = user.DashboardFilter.LocationPlantArray.ToList();
                    }
                    List<OrganizationTestMethodMasterModel> testType = new List<OrganizationTestMethodMasterModel>();
                    testType = customParameterService.GetAllTestTypes(messageDtl, cultureInfo.Name, loc);

                    // The result lookup spans StartDate (today if missing) through the last second
                    // of the EndDate day, for example an end at midnight becomes 23:59:59 that
                    // day.
                    List<KeyValuePair<int, string>> resultTestTypes = customParameterService.GetResultTestTypes(messageDtl, cultureInfo.Name, loc, user.UserId, dashboardFilter.StartDate ?? DateTime.Today, dashboardFilter.EndDate.HasValue ? dashboardFilter.EndDate.Value.AddDays(1).AddSeconds(-1) : DateTime.Today.AddDays(1).AddSeconds(-1));
                    // Selected, non-deleted, named test methods are de-duplicated by name ignoring
                    // case, then unioned with result test types; Union compares key and name
                    // together. A second case-insensitive pass by name keeps the first entry, so
                    // configured methods win over result types. The fixed names are sorted to the
                    // front in the listed order, and the rest keep their order because the sort is
                    // stable.
                    foreach (var item in testType.Where(x => x.TestMethodSelected && x.TestMethodDeleted != true && x.TestMethodName != null)
                    .GroupBy(c => c.TestMethodName, StringComparer.InvariantCultureIgnoreCase).Select(grp => grp.FirstOrDefault())
                        .Select(x => new KeyValuePair<int, string>((int)x.TestMethodId, x.TestMethodName))
                    .Union(resultTestTypes)
                        .Where(p => p.Value != null).GroupBy(c => c.Value, StringComparer.InvariantCultureIgnoreCase).Select(grp => grp.FirstOrDefault())
                        .OrderByDescending(x => x.Value.ToUpper() == "Visual inspection".ToUpper())
                        .ThenByDescending(x => x.Value.ToUpper() == "UXL 100 (Surface ATP)".ToUpper())
                        .ThenByDescending(x => x.Value.ToUpper() == "AQF 100 (Water free ATP)".ToUpper())
                        .ThenByDescending(x => x.Value.ToUpper() == "AQT 200 (Water total ATP)".ToUpper())
                        .ThenByDescending(x => x.Value.ToUpper() == "pH".ToUpper())
                        .ThenByDescending(x => x.Value.ToUpper() == "Temperature".ToUpper())
                        .ThenByDescending(x => x.Value.ToUpper() == "Allergens".ToUpper())
                        ) {
                        // Only ids are kept here; names are used just for de-duplication and
                        // ordering.
                        selectedoption.Add(item.Key);
                    }

                    dashboardFilter.TestTypeArray = selectedoption.ToArray();
                    if (!dashboardFilter.SelectdAllTestTypes) {
                        dashboardFilter.TestTypeArray = null;
                    }
                }

                // Translates stored test type codes 1, 2 and 3 into concrete test type ids. This
                // runs only while "isTesttypeUpdated" is absent from Session and the filter's flag
                // is false. Both branches below store a bool under that key, so it runs at most
                // once per session unless the key is cleared.
                if (Session["isTesttypeUpdated"] == null && !dashboardFilter.isTestTypeUpdated && user.DashboardFilter.TestTypeArray != null) {
                    List<KeyValuePair<int, string>> orderedTestTypes = new List<KeyValuePair<int, string>>();
                    ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                    delegate (
                       object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error) {
                           return error == SslPolicyErrors.None;
                       }
                    );
                    // Same lookup scope as above: the session filter's locations or an empty list.
                    List<int> loc = new List<int>();
                    if (user != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null && user.DashboardFilter.LocationPlantArray.Length != 0) {
                        loc = user.DashboardFilter.LocationPlantArray.ToList();
                    }
                    List<OrganizationTestMethodMasterModel> testType = new List<OrganizationTestMethodMasterModel>();
                    testType = customParameterService.GetAllTestTypes(messageDtl, cultureInfo.Name, loc);

                    List<KeyValuePair<int, string>> resultTestTypes = customParameterService.GetResultTestTypes(messageDtl, cultureInfo.Name, loc, user.UserId, dashboardFilter.StartDate ?? DateTime.Today, dashboardFilter.EndDate.HasValue ? dashboardFilter.EndDate.Value.AddDays(1).AddSeconds(-1) : DateTime.Today.AddDays(1).AddSeconds(-1));
                    // Same filtering, de-duplication and ordering pipeline as above, but id and
                    // name pairs are kept because the code translation below matches on names.
                    foreach (var item in testType.Where(x => x.TestMethodSelected && x.TestMethodDeleted != true && x.TestMethodName != null)
                   .GroupBy(c => c.TestMethodName, StringComparer.InvariantCultureIgnoreCase).Select(grp => grp.FirstOrDefault())
                  .Select(x => new KeyValuePair<int, string>((int)x.TestMethodId, x.TestMethodName))
                        .Union(resultTestTypes)
                   .Where(p => p.Value != null).GroupBy(c => c.Value, StringComparer.InvariantCultureIgnoreCase).Select(grp => grp.FirstOrDefault())
                   .OrderByDescending(x => x.Value.ToUpper() == "Visual inspection".ToUpper())
                   .ThenByDescending(x => x.Value.ToUpper() == "UXL 100 (Surface ATP)".ToUpper())
                   .ThenByDescending(x => x.Value.ToUpper() == "AQF 100 (Water free ATP)".ToUpper())
                   .ThenByDescending(x => x.Value.ToUpper() == "AQT 200 (Water total ATP)".ToUpper())
                   .ThenByDescending(x => x.Value.ToUpper() == "pH".ToUpper())
                   .ThenByDescending(x => x.Value.ToUpper() == "Temperature".ToUpper())
                   .ThenByDescending(x => x.Value.ToUpper() == "Allergens".ToUpper())
                        ) {
                        orderedTestTypes.Add(new KeyValuePair<int, string>(item.Key, item.Value));
                    }


                    // taking in a gruop if they are not in the test type order
                    var resultOther = orderedTestTypes.Where(x => x.Key > 14).OrderBy(y => y.Value).ToList();
                    // Keys below 15 keep their pinned order and keys above 14 follow sorted by
                    // name; Union also drops any pair appearing twice.
                    var resultOne = orderedTestTypes.Where(x => x.Key < 15).Union(resultOther).ToList();
                    var reportsTypeArrayList = new List<int>();

                    // Code 1 selects the ids of the three ATP test names, matched
                    // case-insensitively through ToUpper.
                    if (user.DashboardFilter.TestTypeArray.Contains(1)) {
                        var testTypeIds = resultOne.Where(x => x.Value.ToUpper() == "UXL 100 (Surface ATP)".ToUpper() || x.Value.ToUpper() == "AQF 100 (Water free ATP)".ToUpper() || x.Value.ToUpper() == "AQT 200 (Water total ATP)".ToUpper()).Select(x => x.Key).ToList();
                        reportsTypeArrayList.AddRange(testTypeIds);
                    }

                    // Code 2 selects the visual inspection id.
                    if (user.DashboardFilter.TestTypeArray.Contains(2)) {

                        var testTypeIds = resultOne.Where(x => x.Value.ToUpper() == "Visual inspection".ToUpper()).Select(x => x.Key).ToList();
                        reportsTypeArrayList.AddRange(testTypeIds);
                    }

                    // Code 3 selects every type that is neither visual inspection nor one of the
                    // three ATP tests, so pH, temperature, allergens and any custom types are
                    // included.
                    if (user.DashboardFilter.TestTypeArray.Contains(3)) {
                        var testTypeIds = resultOne.Where(x => x.Value.ToUpper() != "Visual inspection".ToUpper() && x.Value.ToUpper() != "UXL 100 (Surface ATP)".ToUpper() && x.Value.ToUpper() != "AQF 100 (Water free ATP)".ToUpper() && x.Value.ToUpper() != "AQT 200 (Water total ATP)".ToUpper()).Select(x => x.Key).ToList();
                        reportsTypeArrayList.AddRange(testTypeIds);
                    }

                    // Binding selected data to Session
                    dashboardFilter.TestTypeArray = reportsTypeArrayList.Distinct().ToArray();
                    // The branch requires the filter flag to be false, so this stores true.
                    Session["isTesttypeUpdated"] = !dashboardFilter.isTestTypeUpdated;
                } else {
                    // Even a false value here makes the Session key non-null, which also stops the
                    // translation above from running later.
                    Session["isTesttypeUpdated"] = dashboardFilter.isTestTypeUpdated;
                }

                // The parameter is overwritten with the session filter's select-none state before
                // it is passed to the service.
                isSelectNone = user.DashboardFilter.isSelectedNone;

                // The time zone id derived from the client offset is used later to look up a
                // TimeZoneInfo for custom ranges.
                dashboardFilter.TimeZoneName = CommonFunctions.GetTimeZoneIdByOffset(dashboardFilter.ClientTimeOffset);
                // The range is recomputed after all merging, because the date option may only now
                // have been copied from the session filter.
                if (dashboardFilter.DateOptionSelected != null && dashboardFilter.DateOptionSelected != "" && dashboardFilter.DateOptionSelected != "11") {
                    var dateSelectionDictionary = GetSelectedDateRangeForDateChange((short)Convert.ToInt32(dashboardFilter.DateOptionSelected));
                    dashboardFilter.StartDate = dateSelectionDictionary["startDate"];
                    dashboardFilter.EndDate = dateSelectionDictionary["endDate"];
                    dashboardFilter.FinalStartDate = dashboardFilter.StartDate.ToString();
                    dashboardFilter.FinalEndDate = dashboardFilter.EndDate.ToString();
                }
                // Both options still missing falls back to option "1" and its computed range.
                if (dashboardFilter.DateOptionSelected == null && user.DashboardFilter.DateOptionSelected == null) {
                    dashboardFilter.DateOptionSelected = "1";
                    var dateSelectionDictionary = GetSelectedDateRangeForDateChange((short)Convert.ToInt32(dashboardFilter.DateOptionSelected));
                    dashboardFilter.StartDate = dateSelectionDictionary["startDate"];
                    dashboardFilter.EndDate = dateSelectionDictionary["endDate"];
                    dashboardFilter.FinalStartDate = dashboardFilter.StartDate.ToString();
                    dashboardFilter.FinalEndDate = dashboardFilter.EndDate.ToString();
                }
                // The trend flag is cleared before the service call on every request.
                dashboardFilter.isTrendCalculated = false;
                // The service receives the fully merged filter together with the request flags and
                // the additional filter.
                var resultAchieved = dashboardServices.GetDashboardDetail(dashboardFilter, messageDtl, cultureInfo.Name, isGlobalFilterChanged, fromSessionData, isSelectNone, fromReport, additionalFilter, moreFlitersClicked, applyGlobalFilter);
                #region Test Name
                // A tester category named "Default user" is replaced by the localized text, and
                // every name, localized or not, is cut to 12 characters; "Quality Assurance Lead"
                // becomes "Quality Assu".
                if (resultAchieved.Testers != null) {
                    resultAchieved.Testers.ForEach(x => {
                        if (x.CategoryDisplayName.ToUpper().Trim() == "Default user".ToUpper().Trim()) {
                            x.CategoryDisplayName = Resources.Defaultuser_text;
                        }
                        if (x.CategoryDisplayName.Length > 12) {
                            x.CategoryDisplayName = x.CategoryDisplayName.Substring(0, 12);
                        }
                    });
                }
                #endregion

                #region Sample Plan Name
                // The built-in "Unplanned Tests" plan name is shown in the user's language.
                if (resultAchieved.TestPlanData != null) {
                    resultAchieved.TestPlanData.ForEach(x => {
                        if (x.TestPlanName.ToUpper().Trim() == "Unplanned Tests".ToUpper().Trim()) {
                            x.TestPlanName = Resources.unplanned_test;
                        }
                    });
                }
                #endregion

                // The cached plan data and the swab-data flag are cleared first, then always
                // overwritten with this result, so Session ends holding the latest response.
                if (isGlobalFilterChanged || Session["Dashboard_TestPlanData"] != null) {
                    Session["Dashboard_TestPlanData"] = null;
                    Session["Dashboard_Result_ContainsNon3MSwabData"] = false;
                }
                Session["Dashboard_TestPlanData"] = resultAchieved.TestPlanData;
                Session["Dashboard_Result_ContainsNon3MSwabData"] = resultAchieved.ContainsNon3MSwabData;

                // Chooses which sample plans the UI shows as selected. A select-none flag on the
                // filter always yields an empty list, an explicit list is echoed back, and an
                // empty or select-all request falls back to the session list or to the full plan
                // list.
                if (dashboardFilter.SamplePlanArray == null || dashboardFilter.SamplePlanArray.Length == 0 || dashboardFilter.SelectAllSamplePlans) {
                    if (user.DashboardFilter != null && user.DashboardFilter.SamplePlanArray != null && user.DashboardFilter.SamplePlanArray.Length != 0 && !dashboardFilter.SelectAllSamplePlans) {

                        // The session filter's own select-none state also forces an empty
                        // selection when its stored plan list is reused.
                        if (!user.DashboardFilter.isSelectedNone) {

                            if (dashboardFilter.isSamplePlanSelectNone) {
                                resultAchieved.SelectedSamplePlans = new List<int>();
                            } else {
                                resultAchieved.SelectedSamplePlans = user.DashboardFilter.SamplePlanArray.ToList();
                            }
                        } else {
                            resultAchieved.SelectedSamplePlans = new List<int>();
                        }
                    } else {
                        if (dashboardFilter.isSamplePlanSelectNone) {
                            resultAchieved.SelectedSamplePlans = new List<int>();
                        } else {
                            // All plans are listed with key 0 last, because false sorts before
                            // true, and then by name; {0:"Unplanned", 5:"Zone B", 2:"Zone A"}
                            // gives [2, 5, 0].
                            resultAchieved.SelectedSamplePlans = resultAchieved.SamplePlanList.OrderBy(x => x.Key == 0).ThenBy(x => x.Value).Select(x => x.Key).ToList();
                        }
                    }
                } else {
                    if (dashboardFilter.isSamplePlanSelectNone) {
                        resultAchieved.SelectedSamplePlans = new List<int>();
                    } else {
                        resultAchieved.SelectedSamplePlans = dashboardFilter.SamplePlanArray.ToList();
                    }
                }


                // Chooses the locations shown as selected: the posted list, the session list, or
                // every location the service returned for select-all. Every branch copies the
                // session's select-none state onto both the filter and the result.
                if (dashboardFilter.LocationPlantArray == null || dashboardFilter.LocationPlantArray.Length == 0 || dashboardFilter.SelectedAllPlants) {
                    if (user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null && user.DashboardFilter.LocationPlantArray.Length != 0 && !dashboardFilter.SelectedAllPlants) {
                        resultAchieved.SelectedLocationPlants = user.DashboardFilter.LocationPlantArray.ToList();
                        dashboardFilter.isSelectedNone = user.DashboardFilter.isSelectedNone;
                        resultAchieved.isSelectedNone = user.DashboardFilter.isSelectedNone;
                    } else {
                        resultAchieved.SelectedLocationPlants = resultAchieved.LocationPlantList.Select(x => x.Key).ToList();
                        dashboardFilter.isSelectedNone = user.DashboardFilter.isSelectedNone;
                        resultAchieved.isSelectedNone = user.DashboardFilter.isSelectedNone;
                    }
                } else {
                    resultAchieved.SelectedLocationPlants = dashboardFilter.LocationPlantArray.ToList();
                    dashboardFilter.isSelectedNone = user.DashboardFilter.isSelectedNone;
                    resultAchieved.isSelectedNone = user.DashboardFilter.isSelectedNone;
                }

                // Chooses the users shown as selected: an explicit list is echoed back, select-all
                // takes every key in UsersList, and a missing list without select-all gives an
                // empty selection.
                if (dashboardFilter.UsersArray == null || dashboardFilter.UsersArray.Length == 0 || dashboardFilter.SelectAllUser) {
                    if (user.DashboardFilter != null && user.DashboardFilter.UsersArray != null && user.DashboardFilter.UsersArray.Length != 0 && !dashboardFilter.SelectAllUser) {
                        if (dashboardFilter.UsersArray == null && !dashboardFilter.SelectAllUser) {
                            resultAchieved.SelectedUsers = new List<int>();
                        } else {
                            resultAchieved.SelectedUsers = user.DashboardFilter.UsersArray.ToList();
                        }
                    } else {
                        if (!dashboardFilter.SelectAllUser) {
                            resultAchieved.SelectedUsers = new List<int>();
                        } else {
                            resultAchieved.SelectedUsers = resultAchieved.UsersList.Select(x => x.Key).ToList();
                        }
                    }
                } else {
                    resultAchieved.SelectedUsers = dashboardFilter.UsersArray.ToList();
                }
                // The result's date option comes from the filter, then from the session filter,
                // and finally defaults to "11" when none is known.
                if (dashboardFilter.DateOptionSelected == null) {
                    if (user.DashboardFilter != null && user.DashboardFilter.DateOptionSelected != null) {
                        resultAchieved.DateOptionSelected = user.DashboardFilter.DateOptionSelected;
                    } else {
                        resultAchieved.DateOptionSelected = resultAchieved.DateOptionSelected;
                    }
                } else {
                    resultAchieved.DateOptionSelected = dashboardFilter.DateOptionSelected;
                }

                if (resultAchieved.DateOptionSelected == null) {
                    resultAchieved.DateOptionSelected = "11";
                }


                // The test type list sent to the page is rebuilt with the same pipeline and
                // ordering as above, using the session filter's locations and the final date
                // range.
                var testTypeList = new List<KeyValuePair<int, string>>();
                ICustomParameterService customParameterServiceForResponse = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
               delegate (
                  object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error) {
                      return error == SslPolicyErrors.None;
                  }
               );
                List<int> locationIdsForResponse = new List<int>();
                if (user != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null && user.DashboardFilter.LocationPlantArray.Length != 0) {
                    locationIdsForResponse = user.DashboardFilter.LocationPlantArray.ToList();
                }
                List<OrganizationTestMethodMasterModel> testTypesForResponse = new List<OrganizationTestMethodMasterModel>();
                testTypesForResponse = customParameterServiceForResponse.GetAllTestTypes(messageDtl, cultureInfo.Name, locationIdsForResponse);

                List<KeyValuePair<int, string>> resultTestTypesForResponse = customParameterServiceForResponse.GetResultTestTypes(messageDtl, cultureInfo.Name, locationIdsForResponse, user.UserId, dashboardFilter.StartDate ?? DateTime.Today, dashboardFilter.EndDate.HasValue ? dashboardFilter.EndDate.Value.AddDays(1).AddSeconds(-1) : DateTime.Today.AddDays(1).AddSeconds(-1));
                foreach (var item in testTypesForResponse.Where(x => x.TestMethodSelected && x.TestMethodDeleted != true && x.TestMethodName != null)
                    .GroupBy(c => c.TestMethodName, StringComparer.InvariantCultureIgnoreCase).Select(grp => grp.FirstOrDefault())
                    .Select(x => new KeyValuePair<int, string>((int)x.TestMethodId, x.TestMethodName))
                            .Union(resultTestTypesForResponse)
                    .Where(p => p.Value != null).GroupBy(c => c.Value, StringComparer.InvariantCultureIgnoreCase).Select(grp => grp.FirstOrDefault())
                    .OrderByDescending(x => x.Value.ToUpper() == "Visual inspection".ToUpper())
                    .ThenByDescending(x => x.Value.ToUpper() == "UXL 100 (Surface ATP)".ToUpper())
                    .ThenByDescending(x => x.Value.ToUpper() == "AQF 100 (Water free ATP)".ToUpper())
                    .ThenByDescending(x => x.Value.ToUpper() == "AQT 200 (Water total ATP)".ToUpper())
                    .ThenByDescending(x => x.Value.ToUpper() == "pH".ToUpper())
                    .ThenByDescending(x => x.Value.ToUpper() == "Temperature".ToUpper())
                    .ThenByDescending(x => x.Value.ToUpper() == "Allergens".ToUpper())
                            ) {
                    testTypeList.Add(new KeyValuePair<int, string>(item.Key, item.Value));
                }


                resultAchieved.TestTypesList = testTypeList;
                // Selected test types are the de-duplicated posted ids. An empty request without
                // select-all gives an empty list, and select-all takes every id in the list just
                // built.
                if (dashboardFilter.TestTypeArray == null || dashboardFilter.TestTypeArray.Length == 0 || dashboardFilter.SelectdAllTestTypes) {
                    if (user.DashboardFilter != null && user.DashboardFilter.TestTypeArray != null && user.DashboardFilter.TestTypeArray.Length != 0 && !dashboardFilter.SelectdAllTestTypes) {
                        if (dashboardFilter.TestTypeArray == null && !dashboardFilter.SelectdAllTestTypes) {
                            resultAchieved.SelectedTestTypes = new List<int>();
                        } else {
                            resultAchieved.SelectedTestTypes = user.DashboardFilter.TestTypeArray.Distinct().ToList();
                        }
                    } else {
                        if (!dashboardFilter.SelectdAllTestTypes) {
                            resultAchieved.SelectedTestTypes = new List<int>();
                        } else {
                            resultAchieved.SelectedTestTypes = resultAchieved.TestTypesList.Select(x => x.Key).Distinct().ToList();
                        }
                    }
                } else {
                    resultAchieved.SelectedTestTypes = dashboardFilter.TestTypeArray.Distinct().ToList();
                }
                // The time span choices map keys 1 to 4 to localized day, week, month and
                // two-month labels.
                var timeSpanList = new List<KeyValuePair<int, string>>();


                timeSpanList.Add(new KeyValuePair<int, string>(1, Resources.Dashboard_TimeFilterDay));
                timeSpanList.Add(new KeyValuePair<int, string>(2, Resources.Dashboard_TimeFilterWeek));
                timeSpanList.Add(new KeyValuePair<int, string>(3, Resources.Dashboard_TimeFilterMonth));
                timeSpanList.Add(new KeyValuePair<int, string>(4, Resources.Dashboard_TimeFilterTwoMonth));
                resultAchieved.TimeSpanList = timeSpanList;

                // Normal loads save the working filter and additional filter on the session user;
                // report downloads leave the stored filter untouched.
                if (!fromReport) {
                    user.DashboardFilter = dashboardFilter;
                    user.DashboardFilter.AdditionalFilter = additionalFilter;
                }

                // TimePeriod comes from the session filter unless it is 0 or this is a report, in
                // which case the posted value is used. Periods 1, 2, 3 and 4 set date options "1",
                // "3", "5" and "7"; any other period leaves the option as it was.
                if (user.DashboardFilter != null && user.DashboardFilter.TimePeriod != 0 && !fromReport) {
                    resultAchieved.TimePeriod = user.DashboardFilter.TimePeriod;
                    if (resultAchieved.TimePeriod == 1) {
                        resultAchieved.DateOptionSelected = "1";
                    }
                    if (resultAchieved.TimePeriod == 2) {
                        resultAchieved.DateOptionSelected = "3";
                    }
                    if (resultAchieved.TimePeriod == 3) {
                        resultAchieved.DateOptionSelected = "5";
                    }
                    if (resultAchieved.TimePeriod == 4) {
                        resultAchieved.DateOptionSelected = "7";
                    }
                } else {
                    resultAchieved.TimePeriod = dashboardFilter.TimePeriod;
                    if (resultAchieved.TimePeriod == 1) {
                        resultAchieved.DateOptionSelected = "1";
                    }
                    if (resultAchieved.TimePeriod == 2) {
                        resultAchieved.DateOptionSelected = "3";
                    }
                    if (resultAchieved.TimePeriod == 3) {
                        resultAchieved.DateOptionSelected = "5";
                    }
                    if (resultAchieved.TimePeriod == 4) {
                        resultAchieved.DateOptionSelected = "7";
                    }
                }

                // Period 5 uses an explicit range taken from the session filter, parsing the final
                // date strings when the dates are missing. The dates are set to Unspecified kind
                // and formatted as MM-dd-yyyy with the invariant culture, so day and month always
                // have two digits.
                if (resultAchieved.TimePeriod == 5 && !fromReport) {
                    var dateFormats = CommonFunctions.GetDateFormats().Select(i => i.Text).ToArray();

                    resultAchieved.StartDate = user.DashboardFilter.StartDate == null ? DateTime.Parse(user.DashboardFilter.FinalStartDate) : user.DashboardFilter.StartDate.Value;
                    resultAchieved.EndDate = user.DashboardFilter.EndDate == null ? DateTime.Parse(user.DashboardFilter.FinalEndDate) : user.DashboardFilter.EndDate.Value;

                    resultAchieved.FinalStartDate = user.DashboardFilter.FinalStartDate;
                    resultAchieved.FinalEndDate = user.DashboardFilter.FinalEndDate;
                    resultAchieved.StartDate = System.DateTimeOffset.Parse(resultAchieved.StartDate.ToString()).DateTime;
                    resultAchieved.StartDate = resultAchieved.StartDate == null ? resultAchieved.StartDate : DateTime.SpecifyKind(resultAchieved.StartDate.Value, DateTimeKind.Unspecified);
                    // FindSystemTimeZoneById throws for an unknown or null id, which ends in the
                    // catch block.
                    var timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(dashboardFilter.TimeZoneName);
                    resultAchieved.FinalStartDate = resultAchieved.StartDate.Value.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);
                    resultAchieved.EndDate = System.DateTimeOffset.Parse(resultAchieved.EndDate.ToString()).DateTime;
                    resultAchieved.EndDate = resultAchieved.EndDate == null ? resultAchieved.EndDate : DateTime.SpecifyKind(resultAchieved.EndDate.Value, DateTimeKind.Unspecified);
                    resultAchieved.FinalEndDate = resultAchieved.EndDate.Value.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);
                }

                // When the result still has no dates, they are taken from the date option. A
                // non-"11" option is recomputed from the current day; "11" copies the filter's own
                // dates, and .Value throws if those are null.
                if (dashboardFilter.DateOptionSelected != null && dashboardFilter.DateOptionSelected != "") {
                    if (resultAchieved.StartDate == null && resultAchieved.EndDate == null) {
                        if (dashboardFilter.DateOptionSelected != "11") {
                            var dateSelectionDictionary = GetSelectedDateRangeForDateChange((short)Convert.ToInt32(dashboardFilter.DateOptionSelected));
                            dashboardFilter.StartDate = dateSelectionDictionary["startDate"];
                            dashboardFilter.EndDate = dateSelectionDictionary["endDate"];
                            resultAchieved.StartDate = dashboardFilter.StartDate;
                            resultAchieved.EndDate = dashboardFilter.EndDate;
                            resultAchieved.FinalStartDate = resultAchieved.StartDate.Value.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);
                            resultAchieved.FinalEndDate = resultAchieved.EndDate.Value.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);
                        } else {
                            resultAchieved.DateOptionSelected = dashboardFilter.DateOptionSelected;
                            resultAchieved.StartDate = dashboardFilter.StartDate;
                            resultAchieved.EndDate = dashboardFilter.EndDate;
                            resultAchieved.FinalStartDate = resultAchieved.StartDate.Value.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);
                            resultAchieved.FinalEndDate = resultAchieved.EndDate.Value.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);
                        }
                    }
                }

                // The more-filters location selection is copied from the filter's additional
                // filter; a changed global filter then replaces it with the main location
                // selection.
                if (dashboardFilter.AdditionalFilter != null)
                    resultAchieved.SelectedMoreLocationPlants = new List<int>(dashboardFilter.AdditionalFilter.LocationId);

                if (isGlobalFilterChanged) {
                    resultAchieved.SelectedMoreLocationPlants = resultAchieved.SelectedLocationPlants;
                }

                // Marking the dashboard loaded stops the next session-data request from forcing
                // the sample plan select-none flag.
                user.IsDashboardLoaded = true;

                // Report locations are the top-level entries (ParentLocationId 0) of the cached
                // location list whose ids are in the session filter's locations, passed through
                // GetHasChildrenValueOfLocationModel with the full list.
                var locationMasterList = (List<LocationModel>)Session["ListOfAllLocations"];
                var list = locationMasterList.FindAll(current => current.ParentLocationId == 0);
                ViewBag.LocationList = new List<LocationModel>();
                var locationListFilter = list.Where(x => user.DashboardFilter.LocationPlantArray.Contains(x.LocationId)).ToList();
                var locationListFilterNoChild = GetHasChildrenValueOfLocationModel(locationListFilter, locationMasterList);
                var finalObjListLoc = (List<string>)Session["LocationInResult"];
                var locationIdsNotInResult = locationMasterList.Select(x => x.LocationId.ToString()).ToList().Except(finalObjListLoc).ToList();
                resultAchieved.ReportLocationList = locationListFilterNoChild;
                ViewBag.LocationListFilter = locationListFilterNoChild;

                // The response echoes whether the global filter was applied, and the final
                // additional filter is kept in Session.
                resultAchieved.isGlobalFilterApply = applyGlobalFilter;
                Session["AdditionalFilter"] = additionalFilter;
                var result = Json(resultAchieved, JsonRequestBehavior.AllowGet);
                // MaxJsonLength is raised near int.MaxValue so large dashboard payloads serialize
                // instead of failing at the serializer's default limit.
                result.MaxJsonLength = int.MaxValue - 3;
                PerfLogger.LogToFile(new System.Diagnostics.StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetDashboardDetail - End");
                return result;
            } catch (Exception ex) {
                // The exception is logged under this action's name, and the returned message is
                // wrapped in ErrorInfo so the client gets JSON in both cases.
                var errorMessage = CommonFunctions.LogException(ex, "DashboardController.GetDashboardDetail");
                return Json(new ErrorInfo<string>(errorMessage), JsonRequestBehavior.AllowGet);
            }

        }
    }
}
