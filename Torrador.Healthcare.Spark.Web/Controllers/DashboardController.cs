/*
 * Serves a POST endpoint that builds the dashboard's JSON data for the signed-in user. It first
 * settles which filter to use: the posted one, the one stored on the session user, or the session
 * user's filter after a call to CopyOldDashboardFilter. It then fills unset locations and sample
 * plans from the location and dashboard services, fetches a DashboardModel, localizes labels, and
 * works out which sample plans, locations and test types show as selected, adding fixed test-type
 * and time-span option lists. State carries across calls through the session user's
 * DashboardFilter and the session keys ReportType and PreviousSelectlocations. Any exception is
 * logged and answered with a JSON object holding only an error id.
 */
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using System.Diagnostics;

namespace Torrador.Healthcare.Spark.Web.Controllers
{
    /// <summary>
    /// Class Dashboard Controller.
    /// </summary>
    /// <seealso cref="Torrador.Healthcare.Spark.Web.App_Code.BaseController" />
    [SessionFilter]
    public partial class DashboardController : BaseController
    {
        /// <summary>
        /// Gets the dashboard data.
        /// </summary>
        /// <param name="dashboardFilter">The dashboard filter.</param>
        /// <returns>Return the dashboard data as JSON.</returns>
        [HttpPost]
        public JsonResult GetDashboardData([Bind(Include = "EndDate,OrganizationId,SamplePlanArray,StartDate,FinalStartDate,FinalEndDate,TestTypeArray,TimePeriod,UserId,TimeZoneName,ResultFilter,SelectAllSamplePlans,SelectedAllPlants,LocationPlantArray,SelectdAllTestTypes,isFromDashboard,isGlobalFilterChanged,ClientTimeOffset")] DashboardFilter dashboardFilter, bool isGlobalFilterChanged, bool applyGlobalFilter, bool PreferSessionData = false, bool isSelectNone = false)
        {
            // Start and end timings are written only on the success path; the catch block returns
            // without logging an end entry.
            Torrador.Healthcare.Spark.Common.PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetDashboardData - Start");
            try
            {
                // The session user object is changed in place below, so its filter and flags
                // persist into later requests.
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                //Service Call
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo cultureInfo = CultureInfo.CurrentCulture;

                IDashboardService serviceInterface = ServiceHelper.GetServiceChannel<IDashboardService>();

                // Clearing OldDashboardFilter here also disables the restore block further down,
                // since that block needs a non-null OldDashboardFilter.
                if (isGlobalFilterChanged)
                {
                    loggedInUser.OldDashboardFilter = null;
                }

                bool HasDashboardFilter = false;
                // With PreferSessionData, the stored filter replaces the posted one entirely; only
                // ClientTimeOffset is taken from the request.
                if (PreferSessionData && loggedInUser.DashboardFilter != null)
                {
                    HasDashboardFilter = true;
                    // Final dates are filled from StartDate and EndDate in the current culture's
                    // default string form, and only when both are empty.
                    if (string.IsNullOrEmpty(loggedInUser.DashboardFilter.FinalStartDate) && string.IsNullOrEmpty(loggedInUser.DashboardFilter.FinalEndDate))
                    {
                        loggedInUser.DashboardFilter.FinalStartDate = loggedInUser.DashboardFilter.StartDate.ToString();
                        loggedInUser.DashboardFilter.FinalEndDate = loggedInUser.DashboardFilter.EndDate.ToString();
                    }
                    //Copy the current time offset sent from view to the server object everytime because of changes
                    loggedInUser.DashboardFilter.ClientTimeOffset = dashboardFilter.ClientTimeOffset;
                    dashboardFilter = loggedInUser.DashboardFilter;

                    // A missing sample plan list or a select-all flag is expanded to every sample
                    // plan key the service returns for the current culture.
                    if (dashboardFilter.SamplePlanArray == null || dashboardFilter.SelectAllSamplePlans)
                    {
                        dashboardFilter.SamplePlanArray = serviceInterface.GetSamplePlantNameList(messageDetail, cultureInfo.Name).Select(x => x.Key).ToArray();
                    }
                }

                // The session value is unboxed as Int16, so it must have been stored as a short;
                // unboxing a boxed int this way throws and ends in the catch block.
                int reportType = -1;
                if (Session["ReportType"] != null)
                {
                    reportType = (Int16)Session["ReportType"];
                }
                else
                {
                    reportType = (int)Torrador.Healthcare.Spark.Common.ReportType.DashBoard;
                }

                // Runs only for the dashboard report type, when an old filter survived and the
                // caller asks for the global filter. Afterwards the session user's DashboardFilter
                // becomes the working filter.
                if (reportType == (int)Torrador.Healthcare.Spark.Common.ReportType.DashBoard && loggedInUser.OldDashboardFilter != null && applyGlobalFilter)
                {
                    CopyOldDashboardFilter();
                    //Copy the current time offset sent from view to the server object everytime because of changes
                    loggedInUser.DashboardFilter.ClientTimeOffset = dashboardFilter.ClientTimeOffset;
                    dashboardFilter = loggedInUser.DashboardFilter;
                }
                #region Location Changes
                ILocationService Locationinterface = ServiceHelper.GetServiceChannel<ILocationService>();

                // User and organization always come from the session user, whatever the request
                // posted.
                dashboardFilter.UserId = loggedInUser.UserId;
                dashboardFilter.OrganizationId = loggedInUser.DefaultOrganization;
                // Runs only when a previous selection was remembered and the filter has locations.
                // A changed selection is saved, and sample plans are expanded as in the session
                // branch above.
                if (Session["PreviousSelectlocations"] != null)
                {
                    int[] previous = (int[])Session["PreviousSelectlocations"];
                    if (dashboardFilter.LocationPlantArray != null)
                    {
                        bool result = previous.SequenceEqual(dashboardFilter.LocationPlantArray);
                        if (!result)
                        {
                            Session["PreviousSelectlocations"] = dashboardFilter.LocationPlantArray;
                        }

                        if (dashboardFilter.SamplePlanArray == null || dashboardFilter.SelectAllSamplePlans)
                        {
                            dashboardFilter.SamplePlanArray = serviceInterface.GetSamplePlantNameList(messageDetail, cultureInfo.Name).Select(x => x.Key).ToArray();
                        }
                    }
                }
                // With no locations, or all plants selected, it reuses the session filter's
                // non-empty locations unless all plants were selected. Otherwise it asks the
                // location service for every level-one location assigned to the user.
                if (dashboardFilter.LocationPlantArray == null || dashboardFilter.LocationPlantArray.Length == 0 || dashboardFilter.SelectedAllPlants)
                {
                    if (loggedInUser.DashboardFilter != null && loggedInUser.DashboardFilter.LocationPlantArray != null && loggedInUser.DashboardFilter.LocationPlantArray.Length != 0 && !dashboardFilter.SelectedAllPlants)
                    {
                        dashboardFilter.LocationPlantArray = loggedInUser.DashboardFilter.LocationPlantArray;
                    }
                    else
                    {
                        dashboardFilter.LocationPlantArray = Locationinterface.GetLevelOneLocationsAssignedToUser(messageDetail, cultureInfo.Name).Select(x => x.Key).ToArray();
                    }
                    // The session keeps the array before the extra 0 is added, because ToList
                    // makes a copy. For example [5, 9] is remembered as is, while the filter sent
                    // on becomes [0, 5, 9].
                    Session["PreviousSelectlocations"] = dashboardFilter.LocationPlantArray;
                    List<int> itemList = dashboardFilter.LocationPlantArray.ToList();
                    itemList.Insert(0, 0); //Temporary adding value to the lists, for unassigned , to get the correct data count.            
                    dashboardFilter.LocationPlantArray = itemList.ToArray();
                }
                else
                {
                    // Locations chosen explicitly are remembered only when the session filter was
                    // used; a posted selection was already handled by the block above.
                    if (HasDashboardFilter)
                    {
                        //Updating the previously selected locations in session
                        Session["PreviousSelectlocations"] = dashboardFilter.LocationPlantArray;
                    }
                }
                // The time zone id comes from the client's offset, so a stale stored offset would
                // pick the wrong zone; this is why the offset is refreshed from each request.
                dashboardFilter.TimeZoneName = CommonFunctions.GetTimeZoneIdByOffset(dashboardFilter.ClientTimeOffset);
                // The report type, the global-filter flag and isSelectNone pass straight to the
                // service, which builds the model from the settled filter.
                DashboardModel dashboardModel = serviceInterface.GetDashboardData(dashboardFilter, messageDetail, cultureInfo.Name, reportType, isGlobalFilterChanged, isSelectNone);
                #endregion
                // checking for static values are present or not if present replace it with the related resources and updating the string with less length
                if (dashboardModel.Testers != null)
                {
                    // The comparison ignores case and surrounding spaces. Truncation runs after
                    // localization, so a 22-character name or a long translated default label
                    // keeps only its first 12 characters.
                    dashboardModel.Testers.ForEach(delegate (StackedBarChartModel x)
                    {
                        if (x.CategoryDisplayName.ToUpper().Trim() == "Default user".ToUpper().Trim())
                        {
                            x.CategoryDisplayName = App_LocalResources.Resources.Defaultuser_text;
                        }
                        if (x.CategoryDisplayName.Length > 12)
                        {
                            x.CategoryDisplayName = x.CategoryDisplayName.Substring(0, 12);
                        }
                    });
                }
                if (dashboardModel.TestPlanData != null)
                {
                    // Only an exact case-insensitive match of the fixed English text is swapped
                    // for the localized label; other plan names pass through unchanged.
                    dashboardModel.TestPlanData.ForEach(delegate (TestPlanGridItem x)
                    {
                        if (x.TestPlanName.ToUpper().Trim() == "Unplanned Tests".ToUpper().Trim())
                        {
                            x.TestPlanName = Torrador.Healthcare.Spark.Web.App_LocalResources.Resources.unplanned_test;
                        }
                    });
                }

                // Same fallback order for the selection shown to the client: explicit choice, then
                // the session filter's non-empty list unless select-all, then every key in the
                // model's SamplePlanList.
                if (dashboardFilter.SamplePlanArray == null || dashboardFilter.SamplePlanArray.Length == 0 || dashboardFilter.SelectAllSamplePlans)
                {
                    if (loggedInUser.DashboardFilter != null && loggedInUser.DashboardFilter.SamplePlanArray != null && loggedInUser.DashboardFilter.SamplePlanArray.Length != 0 && !dashboardFilter.SelectAllSamplePlans)
                    {
                        dashboardModel.SelectedSamplePlans = loggedInUser.DashboardFilter.SamplePlanArray.ToList();
                    }
                    else
                    {
                        dashboardModel.SelectedSamplePlans = dashboardModel.SamplePlanList.Select(x => x.Key).ToList();
                    }
                }
                else
                {
                    dashboardModel.SelectedSamplePlans = dashboardFilter.SamplePlanArray.ToList();
                }

                // If the location block above ran, the array holds at least the leading 0. That
                // block can only be reached here through SelectedAllPlants, which lists every key
                // in LocationPlantList. Any other case returns the array with the inserted 0.
                if (dashboardFilter.LocationPlantArray == null || dashboardFilter.LocationPlantArray.Length == 0 || dashboardFilter.SelectedAllPlants)
                {
                    if (loggedInUser.DashboardFilter != null && loggedInUser.DashboardFilter.LocationPlantArray != null && loggedInUser.DashboardFilter.LocationPlantArray.Length != 0 && !dashboardFilter.SelectedAllPlants)
                    {
                        dashboardModel.SelectedLocationPlants = loggedInUser.DashboardFilter.LocationPlantArray.ToList();
                    }
                    else
                    {
                        dashboardModel.SelectedLocationPlants = dashboardModel.LocationPlantList.Select(x => x.Key).ToList();
                    }
                }
                else
                {
                    dashboardModel.SelectedLocationPlants = dashboardFilter.LocationPlantArray.ToList();
                }
                // The test type options are fixed and always sent in this order: ATP, VI, then
                // others.
                List<KeyValuePair<int, string>> testTypelist = new List<KeyValuePair<int, string>>();
                testTypelist.Add(new KeyValuePair<int, string>((int)TestType.ATP, App_LocalResources.Resources.TestTypeATP));
                testTypelist.Add(new KeyValuePair<int, string>((int)TestType.VI, App_LocalResources.Resources.TestTypeVI));
                testTypelist.Add(new KeyValuePair<int, string>((int)TestType.OTHERS, App_LocalResources.Resources.TestTypeOthers));
                dashboardModel.TestTypesList = testTypelist;
                // Same three-step fallback as for sample plans, using the select-all test types
                // flag.
                if (dashboardFilter.TestTypeArray == null || dashboardFilter.TestTypeArray.Length == 0 || dashboardFilter.SelectdAllTestTypes)
                {
                    if (loggedInUser.DashboardFilter != null && loggedInUser.DashboardFilter.TestTypeArray != null && loggedInUser.DashboardFilter.TestTypeArray.Length != 0 && !dashboardFilter.SelectdAllTestTypes)
                    {
                        dashboardModel.SelectedTestTypes = loggedInUser.DashboardFilter.TestTypeArray.ToList();
                    }
                    else
                    {
                        dashboardModel.SelectedTestTypes = dashboardModel.TestTypesList.Select(x => x.Key).ToList();
                    }
                }
                else
                {
                    dashboardModel.SelectedTestTypes = dashboardFilter.TestTypeArray.ToList();
                }

                // Range is not offered here; it is handled separately below when TimePeriod equals
                // it.
                List<KeyValuePair<int, string>> timeSpanList = new List<KeyValuePair<int, string>>();
                timeSpanList.Add(new KeyValuePair<int, string>((int)TimeFilterType.Day, Torrador.Healthcare.Spark.Web.App_LocalResources.Resources.Dashboard_TimeFilterDay));
                timeSpanList.Add(new KeyValuePair<int, string>((int)TimeFilterType.Week, App_LocalResources.Resources.Dashboard_TimeFilterWeek));
                timeSpanList.Add(new KeyValuePair<int, string>((int)TimeFilterType.Month, App_LocalResources.Resources.Dashboard_TimeFilterMonth));
                timeSpanList.Add(new KeyValuePair<int, string>((int)TimeFilterType.TwoMonth, Torrador.Healthcare.Spark.Web.App_LocalResources.Resources.Dashboard_TimeFilterTwoMonth));
                dashboardModel.TimeSpanList = timeSpanList;
                // After this, the session filter and dashboardFilter are the same object, so both
                // branches below yield dashboardFilter.TimePeriod.
                loggedInUser.DashboardFilter = dashboardFilter;
                if (loggedInUser.DashboardFilter != null && loggedInUser.DashboardFilter.TimePeriod != 0)
                {
                    dashboardModel.TimePeriod = loggedInUser.DashboardFilter.TimePeriod;
                }
                else
                {
                    dashboardModel.TimePeriod = dashboardFilter.TimePeriod;
                }

                // For a range, dates are converted to text in the current culture and parsed back
                // with the current culture, keeping the clock time and dropping the offset. This
                // requires StartDate and EndDate to have values.
                if (dashboardModel.TimePeriod == (int)TimeFilterType.Range)
                {
                    var formats = CommonFunctions.GetDateFormats();
                    dashboardModel.StartDate = loggedInUser.DashboardFilter.StartDate.Value;
                    dashboardModel.EndDate = loggedInUser.DashboardFilter.EndDate.Value;

                    dashboardModel.FinalStartDate = loggedInUser.DashboardFilter.FinalStartDate;
                    dashboardModel.FinalEndDate = loggedInUser.DashboardFilter.FinalEndDate;

                    DateTimeOffset startDateOffset = DateTimeOffset.Parse(dashboardModel.StartDate.ToString(), null);

                    dashboardModel.StartDate = startDateOffset.DateTime;
                    dashboardModel.StartDate = dashboardModel.StartDate.HasValue ? DateTime.SpecifyKind(dashboardModel.StartDate.Value, DateTimeKind.Unspecified) : dashboardModel.StartDate;
                    TimeZoneInfo.FindSystemTimeZoneById(dashboardFilter.TimeZoneName);
                    // The invariant culture fixes the output as two-digit month, two-digit day and
                    // four-digit year joined by hyphens, whatever the user's culture. This
                    // overwrites the value copied from the filter above.
                    dashboardModel.FinalStartDate = dashboardModel.StartDate.Value.ToString("MM-dd-yyyy", System.Globalization.CultureInfo.InvariantCulture);

                    DateTimeOffset endDateOffset = DateTimeOffset.Parse(dashboardModel.EndDate.ToString(), null);

                    dashboardModel.EndDate = endDateOffset.DateTime;
                    dashboardModel.EndDate = dashboardModel.EndDate.HasValue ? DateTime.SpecifyKind(dashboardModel.EndDate.Value, DateTimeKind.Unspecified) : dashboardModel.EndDate;
                    dashboardModel.FinalEndDate = dashboardModel.EndDate.Value.ToString("MM-dd-yyyy", System.Globalization.CultureInfo.InvariantCulture);

                }
                // The flag is set on the session user only after a successful build.
                loggedInUser.IsDashboardLoaded = true;
                var jsonResult = Json(dashboardModel, JsonRequestBehavior.AllowGet);
                // Raises the serializer's length limit so large dashboard payloads do not fail to
                // serialize.
                jsonResult.MaxJsonLength = 2147483644;
                Torrador.Healthcare.Spark.Common.PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetDashboardData - End");
                return jsonResult;
            }
            catch (Exception ex)
            {
                // Every failure, including a missing session user or a service error, is reported
                // as a JSON object with only an error id, so callers must check for that property
                // rather than an HTTP error.
                string lMessageId = Torrador.Healthcare.Spark.Web.CommonFunctions.LogException(ex, "DashboardController.GetSamplePlanList");
                return Json(new
                {
                    error = lMessageId,
                }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
