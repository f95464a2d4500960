/*
 * Runs the data archival page: Index prepares the view, SaveArchivalData records a new archival
 * schedule, and GetArchivalDetails lists existing archival entries for a Kendo grid. Each action
 * reads the logged-in user from the "LoggedInUser" session key, and that user's organization time
 * zone drives every date conversion. Schedule times arrive in the organization's local time and
 * are stored in UTC. Listings are filtered by plant locations taken from the session's dashboard
 * filter, or from the user's top-level locations when that filter has none. Both JSON actions
 * catch exceptions and return a logged error message in place of data.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Web;
using System.Web.Mvc;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    /// <summary>
    /// Controller class for data archival module.
    /// </summary>
    [SessionFilter]
    public class DataArchivalController : BaseController
    {
        /// <summary>
        /// Default view function
        /// </summary>
        /// <returns> Index view</returns>
        public ActionResult Index()
        {
            // The session user supplies the configuration flag and the organization time zone used
            // below.
            UserModel loggedInUser = (UserModel)Session["LoggedInUser"];

            if (!loggedInUser.IsConfigurationComplete)
            {
                // The one-argument Redirect ends the response, so users whose configuration is
                // incomplete do not reach the rest of the action.
                Response.Redirect("~/home/unauthorized");
            }

            PermissionLevel featurePermission = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.DataArchive);
            // The view reads the data archive feature's permission level from ViewBag.Permission.
            ViewBag.Permission = featurePermission;
            // These session keys are reset to null each time the page opens, so values stored
            // under them earlier in the session are dropped.
            Session["AfterUploaderror"] = null;
            Session["NG3Level"] = null;
            Session["NG3RadioButton"] = null;
            Session["IsNG3Checked"] = null;
            Session["MDBConvertedFileName"] = null;
            Session["NoSampleID"] = null;
            Session["IsALreadyConverted"] = null;

            if (loggedInUser != null)
            {
                // The date is the organization's local date, not the server's; for example, 02:00
                // UTC in a zone at UTC-5 is 21:00 on the previous day, so the previous day's date
                // is shown.
                ViewBag.CurrentDate = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById(loggedInUser.OrganizationConfiguration.TimezoneName)).Date.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);

                // Thirty days are subtracted before conversion, so the view gets the local date
                // one month back.
                ViewBag.OneMonthBeforeDate = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow - TimeSpan.FromDays(30), TimeZoneInfo.FindSystemTimeZoneById(loggedInUser.OrganizationConfiguration.TimezoneName)).Date.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);

                // Unlike the two dates above, this value keeps the time to the second, and it is
                // 30 minutes later than the current local time.
                ViewBag.CurrentDateTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow.AddMinutes(30), TimeZoneInfo.FindSystemTimeZoneById(loggedInUser.OrganizationConfiguration.TimezoneName)).ToString("MM-dd-yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            }

            return View();
        }

        /// <summary>
        /// Save archival details data method
        /// </summary>
        /// <param name="dataArchivalModel">DataArchivalModel object instance</param>
        /// <returns> Json instance</returns>
        [HttpPost]
        public JsonResult SaveArchivalData([Bind(Include = "StartDate,EndDate,SamplePlan,ScheduleOn,ArchivalStatus,IsAlive")]DataArchivalModel dataArchivalModel)
        {
            string error = string.Empty;
            string successData = string.Empty;
            UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
            try
            {
                var timeZone = TimeZoneInfo.FindSystemTimeZoneById(loggedInUser.OrganizationConfiguration.TimezoneName);
                // Clearing the kind makes ConvertTimeToUtc read the posted value as local time in
                // timeZone; for example, 14:00 in a zone at UTC+5:30 is stored as 08:30 UTC.
                dataArchivalModel.ScheduleOn = DateTime.SpecifyKind(dataArchivalModel.ScheduleOn, DateTimeKind.Unspecified);
                dataArchivalModel.ScheduleOn = TimeZoneInfo.ConvertTimeToUtc(dataArchivalModel.ScheduleOn, timeZone);
                var messageInformation = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo cultureInformation = CultureInfo.CurrentCulture;
                IDataArchivalService serviceProxy = ServiceHelper.GetServiceChannel<IDataArchivalService>();
                // CreatedDate is not in the Bind list, so it cannot come from the request and is
                // always stamped here in UTC.
                dataArchivalModel.CreatedDate = DateTime.UtcNow;
                serviceProxy.SaveArchivalData(messageInformation, cultureInformation.Name, dataArchivalModel);
                successData = Resources.DataArchival_SuccessMsg;
            }
            catch (FaultException faultException)
            {
                // A service fault's message is passed to the client as is, without logging.
                error = faultException.Message;
            }
            catch (Exception ex)
            {
                error = CommonFunctions.LogException(ex, "SamplePlanController.PopulateDetailsOfSamplePlan");
            }

            // The client tells success from failure by which of the two fields is non-empty.
            return this.Json(new { ErrorMessage = error, SuccessData = successData }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Get archival details data method
        /// </summary>
        /// <param name="request">Kendo data source request instance</param>
        /// <returns> Json instance</returns>
        public JsonResult GetArchivalDetails([Bind(Include = "Aggregates,Filters,Groups,Page,PageSize,Sorts")]DataSourceRequest request)
        {
            UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
            try
            {
                var messageInformation = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo cultureInformation = CultureInfo.CurrentCulture;
                IDataArchivalService serviceProxy = ServiceHelper.GetServiceChannel<IDataArchivalService>();

                int[] selectedLocation = null;

                if (loggedInUser.DashboardFilter != null && loggedInUser.DashboardFilter.LocationPlantArray != null && loggedInUser.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    // Zero entries are removed from the plant array before it is used as the
                    // location filter.
                    selectedLocation = loggedInUser.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                }
                else
                {
                    // Until the dashboard has run, the session's filter has no plants: the user's
                    // top-level locations are taken, as the dashboard's run would.
                    selectedLocation = ServiceHelper.GetServiceChannel<ILocationService>().GetLevelOneLocationsAssignedToUser(messageInformation, cultureInformation.Name).Select(x => x.Key).ToArray();
                }

                // Only six fields are copied, and each date is marked Unspecified; ToList loads
                // every row, so the Kendo paging on the next step runs in memory.
                var result = serviceProxy.GetArchivalDetailsData(messageInformation, cultureInformation.Name, loggedInUser.OrganizationConfiguration.TimezoneName, selectedLocation).Select(archivalData => new DataArchivalModel
                {
                    StartDate = DateTime.SpecifyKind(archivalData.StartDate, DateTimeKind.Unspecified),
                    EndDate = DateTime.SpecifyKind(archivalData.EndDate, DateTimeKind.Unspecified),
                    ScheduleOn = DateTime.SpecifyKind(archivalData.ScheduleOn, DateTimeKind.Unspecified),
                    UserName = archivalData.UserName,
                    SamplePlanName = archivalData.SamplePlanName,
                    ArchivalStatus = archivalData.ArchivalStatus
                }).ToList() /* Executing select query with local db instance instead of performing server-side operation with service DB instance(Assigning values forcibly due to its referece type of variables in class)*/;

                // ToDataSourceResult applies the request's filters, sorts, groups and paging to
                // the full list, and returns one page plus the total count.
                JsonResult jsonData = this.Json(result.ToDataSourceResult(request), JsonRequestBehavior.AllowGet);
                // Raising the serializer limit close to int.MaxValue keeps large result pages from
                // failing at the default length.
                jsonData.MaxJsonLength = 2147483644;

                return jsonData;
            }
            catch (Exception ex)
            {
                var errMsg = CommonFunctions.LogException(ex, "TestPointController.PopulateTestPointDetails");
                // On failure the JSON carries only ErrorMessage, with no grid data.
                return Json(new { ErrorMessage = errMsg });
            }
        }
    }
}
