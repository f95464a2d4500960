/*
 * Builds the report dashboard page for the signed-in user from the session user, several service
 * channels and session keys. Index loads the user's locations, keeps the top-level ones that the
 * saved dashboard filter selects, works out which locations have no results, and puts the plant
 * label, mail permission and date strings into ViewBag. One-shot session values (the selected tab
 * and the loaded filter info) are read and then cleared, and the upload and conversion session
 * keys are reset before the view is returned with the user's dashboard filter. Any exception is
 * caught, and its message is shown on a view with no model.
 */
using Kendo.Mvc.UI;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class ReportController : BaseController
    {
        #region ::Index
        /// <summary>
        /// An empty selectedTab means no override. A non-empty value takes precedence over any tab
        /// stored in session.
        /// </summary>
        public ActionResult Index(string selectedTab = "")
        {
            try
            {
                string plantDefaultName = Constants.PlantDefaultName;
                // The session user is cast directly, so a missing user fails on the next line and
                // ends up in the catch block.
                UserModel user = (UserModel)Session["LoggedInUser"];
                if (user.IsConfigurationComplete == false)
                {
                    Response.Redirect("~/home/unauthorized");
                }

                PermissionLevel permission = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.DashboardFilter);
                ViewBag.Permission = permission;

                ILocationService locationClient = ServiceHelper.GetServiceChannel<ILocationService>();
                IEmailService emailClient = ServiceHelper.GetServiceChannel<IEmailService>();
                IReportService reportClient = ServiceHelper.GetServiceChannel<IReportService>();

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);

                var culture = CultureInfo.CurrentCulture;
                var unFilteredLocationList = locationClient.GetUserwiseLocationDetail(messageDetail, culture.Name).ToList();
                // Top-level locations are those whose ParentLocationId is 0.
                var results = unFilteredLocationList.FindAll(current => current.ParentLocationId
                                                                             == 0);

                ViewBag.LocationList = new List<LocationModel>(); // Intentionally empty list for KENDO drop down
                // Until the dashboard has run, the saved filter has no plants (a user with none
                // saved gets a new one, as the dashboard does): it takes the user's top-level
                // locations, as the dashboard's run would.
                user.DashboardFilter = user.DashboardFilter ?? new DashboardFilter();
                // Only a null array is replaced. For example, with top-level ids 3 and 7 and no
                // saved plants, the array becomes [3, 7]. An empty saved array stays empty and
                // leaves filteredList empty.
                user.DashboardFilter.LocationPlantArray = user.DashboardFilter.LocationPlantArray ?? results.Select(x => x.LocationId).ToArray();
                var filteredList = results.Where(x => user.DashboardFilter.LocationPlantArray.Contains(x.LocationId)).ToList();
                // Receives the filtered top-level locations together with the full unfiltered
                // list.
                var HierarchizedLocation = GetHasChildrenValueOfLocationModel(filteredList, unFilteredLocationList);

                var locationWithResult = reportClient.GetAllResultLocations(user.OrganizationConfiguration.OrganizationId);

                // Ids are compared as strings. With user locations 3, 7 and 12 and result
                // locations "7", this yields "3" and "12". Except also drops duplicate ids.
                List<string> noResultLocation = unFilteredLocationList.Select(x => x.LocationId.ToString()).Except(locationWithResult).ToList();

                // Cached in session so that later requests can reuse the hierarchy.
                Session["LocationHierarchy"] = HierarchizedLocation;
                ViewBag.NoResultLocation = noResultLocation;
                ViewBag.LocationList = HierarchizedLocation;
                IDashboardService dashboardClient = ServiceHelper.GetServiceChannel<IDashboardService>();
                string plantName = dashboardClient.GetFirstLevelPlantName(user.DefaultOrganization, messageDetail);
                ViewBag.PlantName = plantName;
                // The comparison ignores case and surrounding spaces. A plant named like the
                // default gets the localized Level1 label instead of its own name.
                if (plantName.ToUpper().Trim() == plantDefaultName.ToUpper().Trim())
                {
                    ViewBag.PlantName = App_LocalResources.Resources.Level1;
                }
                else
                {
                    ViewBag.PlantName = plantName;
                }

                // The stored tab is used once and then cleared, so a later visit without it falls
                // back to the selectedTab argument only.
                if (Session["selectedDashboardTab"] != null)
                {
                    ViewBag.selectedDashboardTab = Session["selectedDashboardTab"];
                    Session["selectedDashboardTab"] = null;
                }

                if (selectedTab != "")
                {
                    ViewBag.selectedDashboardTab = selectedTab;
                }

                // Filter info loaded elsewhere is shown once and then removed from session.
                if (Session["FilterInfo"] != null)
                {
                    CollectiveDashboardFilter filter = (CollectiveDashboardFilter)Session["FilterInfo"];
                    ViewBag.ReportName = filter.ReportName;
                    ViewBag.ReportFilterId = filter.ReportFilterId;
                    ViewBag.IsFavorite = filter.IsFavorite;
                    ViewBag.LoadedSchedule = filter.Schedule;
                    Session["FilterInfo"] = null;
                }

                // Email settings are fetched only when absent and are then cached on the session
                // user object.
                if (user.OrganizationConfiguration.EmailSettings == null)
                {
                    user.OrganizationConfiguration.EmailSettings = emailClient.GetEmailSetting(user.DefaultOrganizationName, false);
                }

                bool allowMail = false;
                ViewBag.allowMail = allowMail;
                // The notification flag is a string, and only the exact value "1" enables mail.
                if (user.OrganizationConfiguration.EmailSettings != null && user.OrganizationConfiguration.EmailSettings.IsEmailNotificationEnabled == "1")
                {
                    ViewBag.allowMail = true;
                }

                if (user.DashboardFilter != null)
                {
                    // Date values are set only when both the start and end dates are present.
                    if (user.DashboardFilter.StartDate.HasValue)
                    {
                        if (user.DashboardFilter.EndDate.HasValue)
                        {
                            // A fixed invariant format, so the second of January renders as 01-02
                            // followed by the year, regardless of the current culture.
                            ViewBag.StartDateString = user.DashboardFilter.StartDate.Value.ToString(
                                "MM-dd-yyyy",
                                CultureInfo.InvariantCulture);
                            ViewBag.EndDateString = user.DashboardFilter.EndDate.Value.ToString(
                                "MM-dd-yyyy",
                                CultureInfo.InvariantCulture);

                            // The same dates rendered in the organization's configured date
                            // format.
                            ViewBag.FinalStartDate = user.DashboardFilter.StartDate.Value.ToString(user.OrganizationConfiguration.DateFormat,
                                CultureInfo.InvariantCulture);
                            ViewBag.FinalEndDate = user.DashboardFilter.EndDate.Value.ToString(user.OrganizationConfiguration.DateFormat,
                                CultureInfo.InvariantCulture);
                            ViewBag.FinalStartDate1 = user.DashboardFilter.FinalStartDate;
                            ViewBag.FinalEndDate1 = user.DashboardFilter.FinalEndDate;
                        }
                    }
                }

                // Resets the upload, NG3 and MDB conversion state left from earlier work before
                // the page is shown.
                Session["AfterUploaderror"] = null;
                Session["NG3Level"] = null;
                Session["NG3RadioButton"] = null;
                Session["IsNG3Checked"] = null;
                Session["MDBConvertedFileName"] = null;
                Session["NoSampleID"] = null;
                Session["IsALreadyConverted"] = null;
                return View(user.DashboardFilter);
            }
            catch (Exception ex)
            {
                // The fallback view receives no model and only the exception message.
                ViewBag.exceptionMessage = ex.Message;
                return View();
            }
        }
        #endregion ::Index
    }
}
