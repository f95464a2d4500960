/*
 * Builds the JSON payload for the report dashboard. It merges the posted dashboard and additional
 * filters with the filter saved on the session user, fills in defaults for dates, sample plans,
 * plants and test types, and then asks the dashboard service first for report data and then for
 * dashboard detail. After those calls it rewrites the selection echoes on the model (sample plans,
 * plants, users, test types, date option) so the client can restore its filter controls, localizes
 * a few fixed labels, and builds the test type and time span lists. The session is both input and
 * output: the logged-in user and the saved filters are read at the start, and the final filters,
 * requested data, calendar grid and PDF sections are written back for later requests. Any
 * exception is logged and returned as a JSON object with a results property in place of the model.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Web.Mvc;
using ImageResizer;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using Torrador.Healthcare.Spark.Web.Log;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.Reporting.WebForms;
using Torrador.Healthcare.Spark.Common.Enums;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    /// <summary>
    /// Report controller class
    /// </summary>
    public partial class ReportController : BaseController
    {
        /// <summary>
        /// This function is to get the Dashboard Detail Data
        /// </summary>
        /// <param name="dashboardFilter">Contains the DashboardFilter data</param>
        /// <param name="additionalFilter">Contains the additionalFilter data</param>
        /// <returns>DashboardModel Object</returns>
        [HttpPost]
        public JsonResult GetDashboardDetail(
            [Bind(Include =
              "EndDate,OrganizationId,SamplePlanArray,StartDate,FinalStartDate,FinalEndDate,TestTypeArray,TimePeriod,UserId,TimeZoneName,ResultFilter,SelectAllSamplePlans,SelectdAllTestTypes,SelectedAllPlants,LocationPlantArray,ClientTimeOffset,UsersArray,SelectAllUser,DateOptionSelected,isSamplePlanSelectNone")]
            DashboardFilter dashboardFilter,
            [Bind(Include =
              "TesterId,LocationId,ParameterDetail,ResultFilter,IncludeRetest,ResultMin,ResultMax,IncludeOnlyRTestFilter,IncludeFirstTest,IncludeOnlyFinalTest")] AdditionalDashboardFilter additionalFilter,
            short[] requestedData,
            bool preferSessionData = false,
            bool isSelectnoneReport = false,
            bool isGlobalFilterChanged = false,
            bool applyGlobalFilter = false)
        {
            // Timing starts before any work. The elapsed time is logged again once sample plans
            // are resolved, so the two log entries bracket that phase.
            Stopwatch stopwatch = Stopwatch.StartNew();
            LogHelper.Log("ReportController::GetDashboardDetail Started " + (stopwatch.ElapsedMilliseconds).ToString());

            // Start marker for the file-based performance log. Its "End" partner is written only
            // just before the successful return, so a run that throws leaves only this entry.
            PerfLogger.LogToFile(
                new StackTrace(true).GetFrame(0),
                DateTime.UtcNow,
                "GetDashboardData - Start");
            try
            {
                // The logged-in user comes from session, and its saved DashboardFilter serves as
                // the fallback for every filter value the request leaves empty throughout the
                // method.
                UserModel user = (UserModel)this.Session["LoggedInUser"];
                // When the client posts no additional filter, the one on the user's saved
                // dashboard filter is used first, then the one a previous call stored under
                // "AdditionalFilter" near the end of this method.
                if (additionalFilter == null)
                {
                    if (user.DashboardFilter.AdditionalFilter != null)
                    {
                        additionalFilter = user.DashboardFilter.AdditionalFilter;
                    }
                    else
                    {
                        additionalFilter = (AdditionalDashboardFilter)this.Session["AdditionalFilter"];
                    }
                }

                var dynamicFilter = additionalFilter;
                // The three test-inclusion flags go to ViewBag as they arrive, before anything
                // below changes the filter.
                ViewBag.includeFinalTest = dynamicFilter.IncludeOnlyFinalTest;
                ViewBag.includeFirstTest = dynamicFilter.IncludeFirstTest;
                ViewBag.includeonlyRetest = dynamicFilter.IncludeOnlyRTestFilter;

                additionalFilter = dynamicFilter;
                // messageDetail and the current culture name are handed to the service calls below
                // that take them.
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo cultureInfo = CultureInfo.CurrentCulture;
                var customParameterService =
                    ServiceHelper
                        .GetServiceChannel<ICustomParameterService>();
                // locationlist is filled only in the all-plants branch further down.
                // CPlocationlist starts as a copy of the saved plants and later drives the test
                // type lookup for the filter list.
                List<int> locationlist = new List<int>();
                List<int> CPlocationlist = new List<int>();
                if (user != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null
                    && user.DashboardFilter.LocationPlantArray.Length > 0)

                {
                    CPlocationlist = user.DashboardFilter.LocationPlantArray.ToList();
                }
                if (user.DashboardFilter != null)
                {
                    // With preferSessionData the posted filter is replaced by the saved one, and
                    // only the client's time offset is taken from the request.
                    if (preferSessionData)
                    {
                        user.DashboardFilter.ClientTimeOffset = dashboardFilter.ClientTimeOffset;
                        dashboardFilter = user.DashboardFilter;

                        // If the sample plan array contains 1 or is absent, a 0 is put in front of
                        // the saved plants and that list becomes the filter's plants, e.g. saved
                        // [5,9] gives [0,5,9]. The 0 is dropped again before the location
                        // hierarchy lookup and before the filter-list test type lookup.
                        if (((dashboardFilter.SamplePlanArray != null && dashboardFilter.SamplePlanArray.Contains(1)) || dashboardFilter.SamplePlanArray == null) &&
                            (CPlocationlist != null && !CPlocationlist.Contains(0)))
                        {
                            CPlocationlist.Insert(0, 0);
                            dashboardFilter.LocationPlantArray = CPlocationlist.ToArray();
                        }
                    }
                    else if (((dashboardFilter.SamplePlanArray != null && dashboardFilter.SamplePlanArray.Contains(1)) || dashboardFilter.SamplePlanArray == null))
                        if (CPlocationlist != null && !CPlocationlist.Contains(0))
                        {
                            CPlocationlist.Insert(0, 0);
                            dashboardFilter.LocationPlantArray = CPlocationlist.ToArray();
                        }


                }
                //for change in start date and end date on date change
                if (dashboardFilter.DateOptionSelected != null && dashboardFilter.DateOptionSelected != "" && dashboardFilter.DateOptionSelected != "11")
                {
                    var finaldatelist = this.GetSelectedDateRangeForDateChange((Int16)Convert.ToInt32(dashboardFilter.DateOptionSelected));
                    dashboardFilter.StartDate = finaldatelist["startDate"];
                    dashboardFilter.EndDate = finaldatelist["endDate"];
                    dashboardFilter.FinalStartDate = dashboardFilter.StartDate.ToString();
                    dashboardFilter.FinalEndDate = dashboardFilter.EndDate.ToString();
                }
                // With no option on either the request or the saved filter, option "1" is applied
                // and its range computed.
                if (dashboardFilter.DateOptionSelected == null && user.DashboardFilter.DateOptionSelected == null)
                {
                    dashboardFilter.DateOptionSelected = "1";
                    var finaldatelist = this.GetSelectedDateRangeForDateChange((Int16)Convert.ToInt32(dashboardFilter.DateOptionSelected));
                    dashboardFilter.StartDate = finaldatelist["startDate"];
                    dashboardFilter.EndDate = finaldatelist["endDate"];
                    dashboardFilter.FinalStartDate = dashboardFilter.StartDate.ToString();
                    dashboardFilter.FinalEndDate = dashboardFilter.EndDate.ToString();
                }
                // With no option on the request but one saved, the saved option's range fills the
                // dates only when a date is missing. The option itself is copied onto the filter a
                // little further down.
                if (dashboardFilter.DateOptionSelected == null && user.DashboardFilter.DateOptionSelected != null && (dashboardFilter.StartDate == null || dashboardFilter.EndDate == null))
                {
                    var finaldatelist = this.GetSelectedDateRangeForDateChange((Int16)Convert.ToInt32(user.DashboardFilter.DateOptionSelected));
                    dashboardFilter.StartDate = finaldatelist["startDate"];
                    dashboardFilter.EndDate = finaldatelist["endDate"];
                    dashboardFilter.FinalStartDate = dashboardFilter.StartDate.ToString();
                    dashboardFilter.FinalEndDate = dashboardFilter.EndDate.ToString();
                }
                // Option "11" keeps the client's own range: a missing date is parsed from the
                // FinalStartDate or FinalEndDate string with the invariant culture.
                if (dashboardFilter.StartDate == null && dashboardFilter.DateOptionSelected == "11")
                {
                    dashboardFilter.StartDate = Convert.ToDateTime(dashboardFilter.FinalStartDate, CultureInfo.InvariantCulture);
                }
                if (dashboardFilter.EndDate == null && dashboardFilter.DateOptionSelected == "11")
                {
                    dashboardFilter.EndDate = Convert.ToDateTime(dashboardFilter.FinalEndDate, CultureInfo.InvariantCulture);
                }

                var serviceDashboard = ServiceHelper.GetServiceChannel<IDashboardService>();
                // Select-all on sample plans replaces the posted array with the keys of every
                // active sample plan for the current plants, so any 0 added above is part of that
                // lookup.
                if (dashboardFilter.SelectAllSamplePlans == true)
                {
                    var samplePlans = serviceDashboard
                            .GetActiveSamplePlantNameList(
                        messageDetail,
                        cultureInfo.Name, dashboardFilter.LocationPlantArray);
                    dashboardFilter.SamplePlanArray = samplePlans.Select(x => x.Key).ToArray();
                }
                else
                {
                    if (user.DashboardFilter.isSelectedNone == true && dashboardFilter.SelectAllSamplePlans == true)
                    {
                        var samplePlans = serviceDashboard
                                .GetActiveSamplePlantNameList(
                            messageDetail,
                            cultureInfo.Name, null);
                        dashboardFilter.SamplePlanArray = samplePlans.Select(x => x.Key).ToArray();
                    }
                }
                LogHelper.Log("ReportController::GetDashboardDetail PostSample plans " + (stopwatch.ElapsedMilliseconds).ToString());
                var serviceLocation = ServiceHelper.GetServiceChannel<ILocationService>();
                // ServicePointManager is static, so this callback affects every later outbound
                // HTTPS connection in the application domain. It accepts a server certificate only
                // when validation reports no SSL policy errors. The same lambda is assigned again
                // below.
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
                // User, organization and time zone are always taken from the session user and the
                // client offset. This overrides whatever the model binder set, even though these
                // fields are in the Bind list.
                dashboardFilter.UserId = user.UserId;
                dashboardFilter.OrganizationId = user.DefaultOrganization;
                dashboardFilter.TimeZoneName = CommonFunctions.GetTimeZoneIdByOffset(dashboardFilter.ClientTimeOffset);
                var serviceLocations = ServiceHelper.GetServiceChannel<ILocationService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
                // With no plants or all plants requested, the saved plants are reused unless all
                // plants were asked for; in that case the level-one locations assigned to the user
                // are fetched. Either way a 0 goes in front, e.g. [5,9] becomes [0,5,9].
                if ((dashboardFilter.LocationPlantArray == null
                    || dashboardFilter.LocationPlantArray.Length == 0)
                    || (dashboardFilter.SelectedAllPlants == true))
                {
                    if (user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null
                        && user.DashboardFilter.LocationPlantArray.Length > 0 &&
                        dashboardFilter.SelectedAllPlants == false)
                    {
                        dashboardFilter.LocationPlantArray = user.DashboardFilter.LocationPlantArray;
                    }
                    else
                    {
                        var locationPlantArray = serviceLocations
                             .GetLevelOneLocationsAssignedToUser(
                        messageDetail,
                        cultureInfo.Name).Select(x => x.Key).ToArray();
                        dashboardFilter.LocationPlantArray = locationPlantArray;
                    }
                    locationlist = dashboardFilter.LocationPlantArray.ToList();
                    locationlist.Insert(0, 0);
                    dashboardFilter.LocationPlantArray = locationlist.ToArray();
                }
                // The saved date option is carried onto the filter now that the dates have been
                // settled.
                if (dashboardFilter.DateOptionSelected == null && user.DashboardFilter != null && user.DashboardFilter.DateOptionSelected != null)
                {
                    dashboardFilter.DateOptionSelected = user.DashboardFilter.DateOptionSelected;
                }
                // When no test types or all of them are requested, the list is rebuilt for the
                // saved plants. It joins configured test methods that are selected and not deleted
                // with the test types that have results in the date range, using today when a date
                // is missing.
                if (dashboardFilter.TestTypeArray == null
                    || dashboardFilter.TestTypeArray.Length == 0 || dashboardFilter.SelectdAllTestTypes)
                {
                    var testTypeService =
                        ServiceHelper
                            .GetServiceChannel<ICustomParameterService>();
                    List<int> testType = new List<int>();
                    List<int> locationafterFinal = new List<int>();
                    if (user != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null
                        && user.DashboardFilter.LocationPlantArray.Length > 0)
                    {
                        locationafterFinal = user.DashboardFilter.LocationPlantArray.ToList();
                    }
                    var testTypeList = new List<OrganizationTestMethodMasterModel>();
                    testTypeList = testTypeService.GetAllTestTypes(
                        messageDetail,
                        cultureInfo.Name,
                        locationafterFinal);
                    // The end bound is EndDate plus one day minus one second, so an end date at
                    // midnight covers that whole day up to 23:59:59.
                    var testTypeListForReport = testTypeService.GetResultTestTypes(
                        messageDetail, cultureInfo.Name, locationafterFinal, user.UserId, dashboardFilter.StartDate ?? DateTime.Today, (dashboardFilter.EndDate != null) ? ((DateTime)dashboardFilter.EndDate).AddDays(1).AddSeconds(-1) : DateTime.Today.AddDays(1).AddSeconds(-1));

                    // Names are de-duplicated case-insensitively twice, keeping the first entry of
                    // each name: once among configured methods, then again after the union with
                    // result test types. A configured method's id therefore wins over a result
                    // type of the same name. The seven named test types then move to the front in
                    // the listed order; the sort is stable, so the rest keep their earlier order.
                    foreach (KeyValuePair<int, string> item in testTypeList
                        .Where(x => x.TestMethodSelected == true && x.TestMethodDeleted != true).ToList()
                        .Where(p => p.TestMethodName != null)
                        .GroupBy(p => p.TestMethodName, StringComparer.InvariantCultureIgnoreCase)
                        .Select(grp => grp.FirstOrDefault()).ToList()
                        .Select(x => new KeyValuePair<int, string>((int)x.TestMethodId, x.TestMethodName)).ToList()
                        .Union(testTypeListForReport.Select(x => new KeyValuePair<int, string>(x.Key, x.Value)).ToList())
                        .Where(p => p.Value != null)
                        .GroupBy(p => p.Value, StringComparer.InvariantCultureIgnoreCase)
                        .Select(grp => grp.FirstOrDefault()).ToList()
                        .OrderByDescending(x => x.Value.ToUpper() == ("Visual inspection".ToUpper()))
                        .ThenByDescending(x => x.Value.ToUpper() == ("UXL 100 (Surface ATP)".ToUpper()))
                        .ThenByDescending(x => x.Value.ToUpper() == ("AQF 100 (Water free ATP)".ToUpper()))
                        .ThenByDescending(x => x.Value.ToUpper() == ("AQT 200 (Water total ATP)".ToUpper()))
                        .ThenByDescending(x => x.Value.ToUpper() == ("pH".ToUpper()))
                        .ThenByDescending(x => x.Value.ToUpper() == ("Temperature".ToUpper()))
                        .ThenByDescending(x => x.Value.ToUpper() == ("Allergens".ToUpper())))
                    {
                        testType.Add(item.Key);
                    }

                    // The rebuilt list is kept only when all test types were requested. When the
                    // posted array was merely empty it is set back to null, and the service calls
                    // below receive null.
                    dashboardFilter.TestTypeArray = testType.ToArray();
                    if (dashboardFilter.SelectdAllTestTypes == false)
                    {
                        dashboardFilter.TestTypeArray = null;
                    }
                }
                // A missing additional filter becomes an empty one before LocationId is filled.
                additionalFilter = additionalFilter == null ? new AdditionalDashboardFilter() : additionalFilter;
                // With no location ticked in the report's tree, the additional filter takes the
                // plants and every location under them, as the dashboard's run counts them (a saved
                // report keeps the plants).
                additionalFilter.LocationId = additionalFilter.LocationId ?? serviceLocation.GetLocationHierarchy(string.Join(",", dashboardFilter.LocationPlantArray.Where(x => x != 0)), messageDetail).ToArray();
                PerfLogger.LogToFile(
                   new StackTrace(true).GetFrame(0),
                   DateTime.UtcNow,
                   "GetReportDashboardData - Start");
                // Report data is fetched with the requested sections as a list, or null when none
                // were posted, and with the organization's date format. A null result is replaced
                // by an empty model so the dashboard detail can be attached to it.
                ReportDashboardModel reportModel = serviceDashboard.GetReportDashboardData(messageDetail,
                    cultureInfo.Name,
                    dashboardFilter,
                    additionalFilter,
                    requestedData != null ? requestedData.ToList() : null,
                    user.OrganizationConfiguration.DateFormat,
                    applyGlobalFilter);
                PerfLogger.LogToFile(
                   new StackTrace(true).GetFrame(0),
                   DateTime.UtcNow,
                   "GetReportDashboardData - End");
                // Saved session data is offered to the dashboard service only when the caller
                // asked for it and a saved filter exists.
                var getDataFromSession = preferSessionData && user.DashboardFilter != null;
                if (reportModel == null)
                {
                    reportModel = new ReportDashboardModel();
                }

                // The dashboard detail is fetched with the same filters. Everything after this
                // reads or fills reportModel.DashboardModel.
                reportModel.DashboardModel = serviceDashboard.GetDashboardDetail(
                    dashboardFilter,
                    messageDetail,
                    cultureInfo.Name,
                    isGlobalFilterChanged,
                    getDataFromSession,
                    isSelectnoneReport,
                    true,
                    additionalFilter,
                    false,
                    applyGlobalFilter);
                // A tester category equal to "Default user" (ignoring case and outer spaces) is
                // replaced by the localized text. Then any name longer than 12 characters is cut
                // to its first 12, so a 20-character name keeps 12. The cut also applies to the
                // localized text.
                if (reportModel.DashboardModel.Testers != null)
                {
                    reportModel.DashboardModel.Testers.ForEach(x =>
                    {
                        if (x.CategoryDisplayName.ToUpper().Trim() == "Default user".ToUpper().Trim())
                        {
                            x.CategoryDisplayName = Resources.Defaultuser_text;
                        }

                        if (x.CategoryDisplayName.Length > 12)
                        {
                            x.CategoryDisplayName = x.CategoryDisplayName.Substring(0, 12);
                        }
                    });
                }
                // The fixed "Unplanned Tests" plan name is swapped for its localized text, matched
                // the same way.
                if (reportModel.DashboardModel.TestPlanData != null)
                {
                    reportModel.DashboardModel.TestPlanData.ForEach(x =>
                    {
                        if (x.TestPlanName.ToUpper().Trim() == "Unplanned Tests".ToUpper().Trim())
                        {
                            x.TestPlanName = Resources.unplanned_test;
                        }
                    });
                }

                // The test plan data and the result's swab-data flag are cached in session for
                // later requests, replacing anything an earlier call stored.
                if (isGlobalFilterChanged == true || Session["Dashboard_TestPlanData"] != null)
                {
                    Session["Dashboard_TestPlanData"] = null;
                    Session["Dashboard_Result_ContainsNon3MSwabData"] = false;
                }
                Session["Dashboard_TestPlanData"] = reportModel.DashboardModel.TestPlanData;
                Session["Dashboard_Result_ContainsNon3MSwabData"] = reportModel.DashboardModel.ContainsNon3MSwabData;
                // SelectedSamplePlans tells the client which plans to show as ticked. With none or
                // all requested: if a saved list exists and select-all is off, the result is an
                // empty list whichever way isSelectedNone is set. Otherwise select-all gives every
                // plan in SamplePlanList and anything else gives an empty list.
                if (dashboardFilter.SamplePlanArray == null
                    || dashboardFilter.SamplePlanArray.Length == 0 || dashboardFilter.SelectAllSamplePlans)
                {
                    if (user.DashboardFilter != null && user.DashboardFilter != null && user.DashboardFilter.SamplePlanArray != null
                        && user.DashboardFilter.SamplePlanArray.Length > 0 && !dashboardFilter.SelectAllSamplePlans)
                    {
                        if (!user.DashboardFilter.isSelectedNone)
                        {
                            if (!dashboardFilter.SelectAllSamplePlans)
                            {
                                reportModel.DashboardModel.SelectedSamplePlans = new List<int>();
                            }
                            else
                            {
                                reportModel.DashboardModel.SelectedSamplePlans =
                                user.DashboardFilter.SamplePlanArray.ToList();
                            }
                        }
                        else
                        {
                            reportModel.DashboardModel.SelectedSamplePlans = new List<int>();
                        }
                    }
                    else
                    {
                        //all sample plan selected
                        if (!dashboardFilter.SelectAllSamplePlans)
                        {
                            reportModel.DashboardModel.SelectedSamplePlans = new List<int>();
                        }
                        else
                        {
                            // Sorting on Key == 0 puts the 0 key last, because false sorts before
                            // true; the rest follow in name order. For example {0:"A", 3:"C",
                            // 2:"B"} gives [2, 3, 0].
                            reportModel.DashboardModel.SelectedSamplePlans =
                            reportModel.DashboardModel.SamplePlanList.OrderBy(x => x.Key == 0).ThenBy(x => x.Value).Select(x =>
                                x.Key).ToList();
                        }
                    }

                }
                else
                {
                    //samplePlan selected none
                    if (dashboardFilter.isSamplePlanSelectNone)
                    {
                        // The client's selected-none mark wins over posted plan ids and gives an
                        // empty selection. Otherwise the posted ids are echoed back as they are.
                        reportModel.DashboardModel.SelectedSamplePlans = new List<int>();
                    }
                    else
                    {
                        reportModel.DashboardModel.SelectedSamplePlans = dashboardFilter.SamplePlanArray.ToList();
                    }
                }

                // SelectedLocationPlants takes one of three sources. It is the saved plants when a
                // list is saved and all plants were not requested, every key of LocationPlantList
                // when all were requested or nothing is saved, and otherwise the filter's plants,
                // which may begin with the 0 added above. In every branch isSelectedNone on the
                // filter and model copies the saved value; the filter's copy is replaced again
                // before it is stored.
                if ((dashboardFilter.LocationPlantArray == null
                     || dashboardFilter.LocationPlantArray.Length == 0)
                    || (dashboardFilter.SelectedAllPlants == true))
                {
                    if (user.DashboardFilter != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null
                        && user.DashboardFilter.LocationPlantArray.Length > 0 && !dashboardFilter.SelectedAllPlants)
                    {
                        reportModel.DashboardModel.SelectedLocationPlants = user.DashboardFilter.LocationPlantArray.ToList();
                        dashboardFilter.isSelectedNone = user.DashboardFilter.isSelectedNone;
                        reportModel.DashboardModel.isSelectedNone = user.DashboardFilter.isSelectedNone;
                    }
                    else
                    {
                        reportModel.DashboardModel.SelectedLocationPlants =
                                        reportModel.DashboardModel.LocationPlantList.Select(x =>
                                            x.Key).ToList();
                        dashboardFilter.isSelectedNone = user.DashboardFilter.isSelectedNone;
                        reportModel.DashboardModel.isSelectedNone = user.DashboardFilter.isSelectedNone;
                    }
                }
                else
                {
                    reportModel.DashboardModel.SelectedLocationPlants = dashboardFilter.LocationPlantArray.ToList();
                    dashboardFilter.isSelectedNone = user.DashboardFilter.isSelectedNone;
                    reportModel.DashboardModel.isSelectedNone = user.DashboardFilter.isSelectedNone;
                }

                // Posted users are echoed when present and select-all is off. If users are saved
                // and select-all is off, a null posted array gives an empty selection while an
                // empty, non-null one falls back to the saved users. Otherwise select-all gives
                // every key of UsersList and anything else gives an empty list.
                if (dashboardFilter.UsersArray == null
                    || dashboardFilter.UsersArray.Length == 0 || dashboardFilter.SelectAllUser)
                {
                    if (user.DashboardFilter != null && user.DashboardFilter != null && user.DashboardFilter.UsersArray != null
                        && user.DashboardFilter.UsersArray.Length > 0 && dashboardFilter.SelectAllUser == false)
                    {
                        if (dashboardFilter.UsersArray == null && !dashboardFilter.SelectAllUser)
                        {
                            reportModel.DashboardModel.SelectedUsers = new List<int>();
                        }
                        else
                        {
                            reportModel.DashboardModel.SelectedUsers =
                                user.DashboardFilter.UsersArray.ToList();
                        }
                    }
                    else
                    {
                        //all users selected
                        if (!dashboardFilter.SelectAllUser)
                        {
                            reportModel.DashboardModel.SelectedUsers = new List<int>();
                        }
                        else
                        {
                            reportModel.DashboardModel.SelectedUsers =
                            reportModel.DashboardModel.UsersList.Select(x =>
                                x.Key).ToList();
                        }
                    }

                }
                else
                {
                    reportModel.DashboardModel.SelectedUsers = dashboardFilter.UsersArray.ToList();
                }
                // The date option sent back is the request's, else the saved one, else whatever
                // the service returned, and "11" when it is still null.
                if (dashboardFilter.DateOptionSelected == null)
                {
                    if (user.DashboardFilter != null && user.DashboardFilter != null && user.DashboardFilter.DateOptionSelected != null)
                    {
                        reportModel.DashboardModel.DateOptionSelected = user.DashboardFilter.DateOptionSelected;
                    }
                    else
                    {
                        reportModel.DashboardModel.DateOptionSelected = reportModel.DashboardModel.DateOptionSelected;
                    }
                }
                else
                {
                    reportModel.DashboardModel.DateOptionSelected = dashboardFilter.DateOptionSelected;
                }
                if (reportModel.DashboardModel.DateOptionSelected == null)
                {
                    reportModel.DashboardModel.DateOptionSelected = "11";
                }
                // filteredResults is the test type list for the filter control. It is built the
                // same way as above but from CPlocationlist, and it is built on every call, not
                // only when test types are empty or all selected.
                List<KeyValuePair<int, string>> filteredResults = new List<KeyValuePair<int, string>>();
                // Every 0 is removed, including one inserted at the top of the method, so the
                // lookup gets only non-zero plant ids.
                CPlocationlist.RemoveAll(x => x == 0);
                var testTypeListModified = new List<OrganizationTestMethodMasterModel>();
                testTypeListModified = customParameterService.GetAllTestTypes(
                    messageDetail,
                    cultureInfo.Name,
                    CPlocationlist);
                // Same end-of-day bound as above: the end date plus one day minus one second.
                var testTypeListForReportModified = customParameterService.GetResultTestTypes(
                        messageDetail, cultureInfo.Name, CPlocationlist, user.UserId, dashboardFilter.StartDate ?? DateTime.Today, (dashboardFilter.EndDate != null) ? ((DateTime)dashboardFilter.EndDate).AddDays(1).AddSeconds(-1) : DateTime.Today.AddDays(1).AddSeconds(-1));
                foreach (KeyValuePair<int, string> item in testTypeListModified
                    .Where(x => x.TestMethodSelected == true && x.TestMethodDeleted != true).ToList()
                    .Where(p => p.TestMethodName != null)
                    .GroupBy(p => p.TestMethodName, StringComparer.InvariantCultureIgnoreCase)
                    .Select(grp => grp.FirstOrDefault()).ToList()
                    .Select(x => new KeyValuePair<int, string>((int)x.TestMethodId, x.TestMethodName)).ToList()
                    .Union(testTypeListForReportModified.Select(x => new KeyValuePair<int, string>(x.Key, x.Value)).ToList())
                    .Where(p => p.Value != null)
                    .GroupBy(p => p.Value, StringComparer.InvariantCultureIgnoreCase)
                    .Select(grp => grp.FirstOrDefault()).ToList()
                    .OrderByDescending(x => x.Value.ToUpper() == ("Visual inspection".ToUpper()))
                    .ThenByDescending(x => x.Value.ToUpper() == ("UXL 100 (Surface ATP)".ToUpper()))
                    .ThenByDescending(x => x.Value.ToUpper() == ("AQF 100 (Water free ATP)".ToUpper()))
                    .ThenByDescending(x => x.Value.ToUpper() == ("AQT 200 (Water total ATP)".ToUpper()))
                    .ThenByDescending(x => x.Value.ToUpper() == ("pH".ToUpper()))
                    .ThenByDescending(x => x.Value.ToUpper() == ("Temperature".ToUpper()))
                    .ThenByDescending(x => x.Value.ToUpper() == ("Allergens".ToUpper())))
                {
                    filteredResults.Add(new KeyValuePair<int, string>(item.Key, item.Value));
                }
                reportModel.DashboardModel.TestTypesList = filteredResults;
                // SelectedTestTypes follows the same rules as users, with Distinct removing
                // repeated ids. The filter's array may already have been reset to null when it
                // arrived empty, which here yields an empty selection. Select-all takes every key
                // of the freshly built TestTypesList.
                if (dashboardFilter.TestTypeArray == null
                    || dashboardFilter.TestTypeArray.Length == 0 || dashboardFilter.SelectdAllTestTypes)
                {
                    if (user.DashboardFilter != null && user.DashboardFilter != null && user.DashboardFilter.TestTypeArray != null
                        && user.DashboardFilter.TestTypeArray.Length > 0 && dashboardFilter.SelectdAllTestTypes == false)
                    {
                        if (dashboardFilter.TestTypeArray == null && !dashboardFilter.SelectdAllTestTypes)
                        {
                            reportModel.DashboardModel.SelectedTestTypes = new List<int>();
                        }
                        else
                        {
                            reportModel.DashboardModel.SelectedTestTypes =
                                user.DashboardFilter.TestTypeArray.Distinct().ToList();
                        }
                    }
                    else
                    {
                        if (!dashboardFilter.SelectdAllTestTypes)
                        {
                            reportModel.DashboardModel.SelectedTestTypes = new List<int>();
                        }
                        else
                        {
                            reportModel.DashboardModel.SelectedTestTypes =
                            reportModel.DashboardModel.TestTypesList.Select(x =>
                                x.Key).Distinct().ToList();
                        }
                    }

                }
                else
                {
                    reportModel.DashboardModel.SelectedTestTypes = dashboardFilter.TestTypeArray.Distinct().ToList();
                }
                // The time span options are keyed 1 to 4 with localized labels.
                List<KeyValuePair<int, string>> timeSpanList = new List<KeyValuePair<int, string>>();

                timeSpanList.Add(new KeyValuePair<int, string>(1, Resources.Dashboard_TimeFilterDay));
                timeSpanList.Add(new KeyValuePair<int, string>(2, Resources.Dashboard_TimeFilterWeek));
                timeSpanList.Add(new KeyValuePair<int, string>(3, Resources.Dashboard_TimeFilterMonth));
                timeSpanList.Add(new KeyValuePair<int, string>(4, Resources.Dashboard_TimeFilterTwoMonth));
                reportModel.DashboardModel.TimeSpanList = timeSpanList;
                reportModel.DashboardModel.TimePeriod = dashboardFilter.TimePeriod;
                // TimePeriod overrides the date option as follows: 1 gives "1", 2 gives "3", 3
                // gives "5" and 4 gives "7". Any other value leaves the option as set above.
                if (reportModel.DashboardModel.TimePeriod == 1)
                {
                    reportModel.DashboardModel.DateOptionSelected = "1";
                }
                if (reportModel.DashboardModel.TimePeriod == 2)
                {
                    reportModel.DashboardModel.DateOptionSelected = "3";
                }
                if (reportModel.DashboardModel.TimePeriod == 3)
                {
                    reportModel.DashboardModel.DateOptionSelected = "5";
                }
                if (reportModel.DashboardModel.TimePeriod == 4)
                {
                    reportModel.DashboardModel.DateOptionSelected = "7";
                }
                // If the request named a date option and the service returned no dates, the dates
                // are filled in for the client. Options other than "11" recompute the range, while
                // "11" copies the filter's own dates. The Final strings use "MM-dd-yyyy" in the
                // invariant culture, so the fifth of March becomes "03-05-" followed by the year.
                if (dashboardFilter.DateOptionSelected != null && dashboardFilter.DateOptionSelected != "")
                {
                    if (reportModel.DashboardModel.StartDate == null && reportModel.DashboardModel.EndDate == null)
                    {
                        if (dashboardFilter.DateOptionSelected != "11")
                        {
                            var finaldatelist = this.GetSelectedDateRangeForDateChange((Int16)Convert.ToInt32(dashboardFilter.DateOptionSelected));
                            dashboardFilter.StartDate = finaldatelist["startDate"];
                            dashboardFilter.EndDate = finaldatelist["endDate"];
                            reportModel.DashboardModel.StartDate = dashboardFilter.StartDate;
                            reportModel.DashboardModel.EndDate = dashboardFilter.EndDate;
                            reportModel.DashboardModel.FinalStartDate = reportModel.DashboardModel.StartDate.Value.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);
                            reportModel.DashboardModel.FinalEndDate = reportModel.DashboardModel.EndDate.Value.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            reportModel.DashboardModel.DateOptionSelected = dashboardFilter.DateOptionSelected;
                            reportModel.DashboardModel.StartDate = dashboardFilter.StartDate;
                            reportModel.DashboardModel.EndDate = dashboardFilter.EndDate;
                            reportModel.DashboardModel.FinalStartDate = reportModel.DashboardModel.StartDate.Value.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);
                            reportModel.DashboardModel.FinalEndDate = reportModel.DashboardModel.EndDate.Value.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);
                        }
                    }
                }
                user.IsDashboardLoaded = true;
                // The calendar grid is cached when present and cleared otherwise, so a previous
                // run's grid is not left in session.
                if (reportModel != null && reportModel.MSSGrid != null)
                {
                    Session["ResultCalendarViewData"] = reportModel.MSSGrid;
                }
                else
                {
                    Session["ResultCalendarViewData"] = null;
                }
                // The stored filter's isSelectedNone takes the request's isSelectnoneReport flag,
                // replacing the saved value copied onto it above.
                dashboardFilter.isSelectedNone = isSelectnoneReport;
                var service = ServiceHelper.GetServiceChannel<ILocationService>();
                var emailService = ServiceHelper
                                .GetServiceChannel<IEmailService>();
                var reportService = ServiceHelper
                                .GetServiceChannel<IReportService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
                // The user's locations are loaded. Level-one locations are those whose
                // ParentLocationId is 0.
                var locations = service.GetUserwiseLocationDetail(messageDetail,
                        cultureInfo.Name).ToList();
                var levelOneLocation = locations.FindAll(current =>
                                current.ParentLocationId == 0);
                // For Filterlist
                ViewBag.LocationList = new List<LocationModel>();
                // The filter list shows only level-one locations that are in the saved plant
                // array; with none saved, all of them, as on the report page.
                var locationList = levelOneLocation.Where(x => user.DashboardFilter.LocationPlantArray == null || user.DashboardFilter.LocationPlantArray.Contains(x.LocationId)).ToList();
                // The level-one list with child information becomes both FirstLevelLocations on
                // the model and ViewBag.LocationListFilter.
                var addHasChild = GetHasChildrenValueOfLocationModel(locationList, locations);
                var Locationresult = reportService.GetAllResultLocations(user.OrganizationConfiguration.OrganizationId);
                var notDisplayedAtResult = locations.Select(x => x.LocationId.ToString()).ToList().Except(Locationresult).ToList();
                reportModel.FirstLevelLocations = addHasChild;
                ViewBag.LocationListFilter = addHasChild;
                // LocationId is narrowed to ids that appear as level-one entries in the filter
                // list, in that list's order. For example [12, 4, 7], with only 4 and 7 listed as
                // level-one, gives [4, 7]. The session therefore keeps plants only, even when the
                // service calls above used the wider hierarchy list.
                additionalFilter.LocationId = addHasChild.Where(x => additionalFilter.LocationId.Contains(x.LocationId) && (x.ParentLocationId == 0)).ToList().Select(y => y.LocationId).ToArray();
                // The final filters and requested sections are stored for later requests. When no
                // additional filter is posted, this method reads "AdditionalFilter" back at its
                // start.
                Session["AdditionalFilter"] = additionalFilter;
                Session["DashboardFilter"] = dashboardFilter;
                Session["RequestedData"] = requestedData != null ? requestedData.ToList() : null;
                // The selected tab goes to ViewBag once and is then cleared, so it applies to a
                // single request.
                if (Session["selectedDashboardTab"] != null)
                {
                    ViewBag.selectedDashboardTab = Session["selectedDashboardTab"];
                    Session["selectedDashboardTab"] = null;
                }
                // The same dashboard filter is also kept under the top-failure key, and any stored
                // report type is cleared.
                Session["TopFailureDashboardFilter"] = dashboardFilter;
                Session["ReportType"] = null;
                // MaxJsonLength is raised close to Int32.MaxValue so large dashboard payloads are
                // not rejected by the serializer's default length limit.
                var data = Json(reportModel, JsonRequestBehavior.AllowGet);
                data.MaxJsonLength = 2147483644;
                // The top failures, failure overview and test summary are cached in session as the
                // data for the PDF sections.
                Session["PDF_TopFailureMiniView"] = reportModel.DashboardModel.AllTopFailures;
                Session["PDF_FailuresOverview"] = reportModel.ResultOverview;
                Session["PDF_TestSummary"] = reportModel.TestSummary;

                PerfLogger.LogToFile(
                    new StackTrace(true).GetFrame(0),
                    DateTime.UtcNow,
                    "GetDashboardData - End");
                return data;
            }
            catch (Exception exception)
            {
                // The exception is logged and the value LogException returns is sent back under
                // results. Json leaves the HTTP status as it is, so the client has to check for
                // that property to detect a failure.
                var error = CommonFunctions.LogException(
                    exception,
                    "DashboardController.GetSamplePlanList");
                return
                    Json(
                        new
                        {
                            results = error
                        },
                        JsonRequestBehavior.AllowGet);
            }
        }
    }
}
