/*
 * Serves the luminometer device pages and the JSON endpoints their scripts call to list, look up,
 * add, edit and delete luminometers. Each JSON action gets an IDeviceService channel from
 * ServiceHelper, builds a fresh MessageDetail and passes the current culture name. Many actions
 * also pass the logged-in user's organization timezone and the plant ids from that user's
 * dashboard filter, so results follow the plants the user has selected. Session is the shared
 * state: EditLm stores the serial number that GetLuminometerDetailsData later reads, and
 * GetLuminometerDataList keeps the grid's sort order and column between calls. Caught exceptions
 * are logged through CommonFunctions.LogException and returned to the client, either as
 * DataSourceResult errors or in an exceptionMessage field.
 */
namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime;
    using System.Web.Mvc;
    using Common;
    using Kendo.Mvc.Extensions;
    using Kendo.Mvc.UI;
    using Torrador.Healthcare.Spark.Model;
    using Services.Interfaces;
    using Web.App_Code;
    using Web.App_LocalResources;

    [SessionFilter]
    public class LuminometerDetailsController : BaseController
    {
        /// <summary>
        /// Both messages start empty for each controller instance. An action sets at most one of
        /// them and returns both, so the client can tell the outcome by which one is non-empty.
        /// </summary>
        private string successMessage = string.Empty;
        private string exceptionMessage = string.Empty;

        /// <summary>
        /// Resets a fixed set of session keys to null before the list page renders. Any later
        /// reader in the same session then sees them unset until another action sets them again.
        /// </summary>
        public ActionResult Index()
        {
            // The permission level for the DeviceSettings feature goes to the view through
            // ViewBag, so the page can decide what to enable.
            ViewBag.Permission = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.DeviceSettings);
            Session["AfterUploaderror"] = null;
            Session["NG3Level"] = null;
            Session["NG3RadioButton"] = null;
            Session["IsNG3Checked"] = null;
            Session["MDBConvertedFileName"] = null;
            Session["NoSampleID"] = null;
            Session["IsALreadyConverted"] = null;
            return this.View();
        }

        // For Add Lumniometer
        public ActionResult AddLuminometer()
        {
            return this.View();
        }

        //// For Edit Lumniometer
        public ActionResult EditLuminometer()
        {
            // Uses the same DeviceSettings permission lookup as Index, so the edit page gets the
            // same permission level.
            ViewBag.Permission = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.DeviceSettings);
            return this.View();
        }

        /// <summary>
        /// Stores the serial number in the session under "deviceSerialNumber".
        /// GetLuminometerDetailsData reads that key, so this action must run before the edit page
        /// asks for its data. The timezone argument only reaches the view as a display name.
        /// </summary>
        public ActionResult EditLm(string deviceSerialNumber, string timezone)
        {
            Session["deviceSerialNumber"] = deviceSerialNumber;
            ViewBag.TimeZoneShortName = timezone;
            return this.View();
        }

        /// <summary>
        /// This function Get Luminometer Details for luminometer edit Page
        /// </summary>
        /// <returns>Luminometer Data</returns>
        public JsonResult GetLuminometerDetailsData()
        {
            // The user object is read from the session. Its organization configuration supplies
            // the timezone and date format used below.
            var loggedinUser = (UserModel)this.Session["LoggedInUser"];
            LuminometerDetailsModel luminoMeterModel = new LuminometerDetailsModel();
            string deviceSerialNumber = string.Empty;
            try
            {
                // If EditLm has not stored a serial number, the empty string is passed to the
                // service unchanged.
                if (this.Session["deviceSerialNumber"] != null)
                {
                    deviceSerialNumber = this.Session["deviceSerialNumber"].ToString();
                }

                IDeviceService tcService = ServiceHelper.GetServiceChannel<IDeviceService>();

                // An empty list is sent whenever the user has no dashboard filter or selects no
                // plants. This same guard is repeated in several actions below.
                List<int> plantIds = new List<int>();
                if (loggedinUser != null && loggedinUser.DashboardFilter != null && loggedinUser.DashboardFilter.LocationPlantArray != null && loggedinUser.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    plantIds = loggedinUser.DashboardFilter.LocationPlantArray.ToList();
                }

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                var culture = CultureInfo.CurrentCulture;
                luminoMeterModel = tcService.GetLuminometerData(messageDetail, deviceSerialNumber, culture.Name, loggedinUser.OrganizationConfiguration.TimezoneName, plantIds);
                this.successMessage = Resources.Luminometer_DetailsUpdate;
                // Appends a 12-hour time with an AM/PM designator to the organization's date
                // pattern. For example, a time of 14:07:09 is rendered as 02:07:09 PM. ToString
                // with no provider uses the current culture for separators and designators.
                string dateFormat = loggedinUser.OrganizationConfiguration.DateFormat + " hh:mm:ss tt";
                // Each date is formatted only when present. A missing value leaves its string
                // property at the model's default, so the page shows no value.
                if (luminoMeterModel.CalibrationDate.HasValue)
                {
                    luminoMeterModel.CalibrationDateString = luminoMeterModel.CalibrationDate.Value.ToString(dateFormat);
                }

                if (luminoMeterModel.LastSyncTime.HasValue)
                {
                    luminoMeterModel.LastSyncTimeString = luminoMeterModel.LastSyncTime.Value.ToString(dateFormat);
                }
            }
            catch (Exception ex)
            {
                return this.Json(new DataSourceResult { Errors = CommonFunctions.LogException(ex, "LuminometerDetailsController.GetLuminometerData") });
            }

            // Returning the LuminometerDetailsModel as a JSON Result
            return this.Json(new { luminoMeterModel, exceptionMessage, successMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// RedirectToLuminometerEdit
        /// </summary>
        /// <param name="deviceSerialNumber">deviceSerialNumber</param>
        /// <returns>urlToRedirect</returns>
        public JsonResult RedirectToLuminometerEdit(string deviceSerialNumber)
        {
            // The serial number is stored under a session key that begins with the user id, so
            // each user has a separate entry. The returned JSON holds only the EditLm URL in the
            // Masters area, and the client is expected to navigate there.
            var loggedinUser = (UserModel)this.Session["LoggedInUser"];
            string urlToRedirect = string.Empty;
            this.Session[loggedinUser.UserId.ToString() + "_UseLuminometerRedirectSession"] = deviceSerialNumber;
            urlToRedirect = this.Url.Action("EditLm", "LuminometerDetails", new { area = "Masters" });
            return this.Json(new { urlToRedirect });
        }

        // Method responsible for getting Luminometer List

        /// <summary>
        /// This function Get Luminometer.
        /// </summary>
        /// <param name="datasouceRequest">data raw request</param>
        /// <returns>Luminometer Data</returns>
        public JsonResult GetLuminometerData([Bind(Include = "Aggregates,Filters,Groups,Page,PageSize,Sorts")]DataSourceRequest datasouceRequest)
        {
            List<LuminometerModel> luminoMeterList = new List<LuminometerModel>();
            var loggedinUser = (UserModel)this.Session["LoggedInUser"];
            try
            {
                IDeviceService tcService = ServiceHelper.GetServiceChannel<IDeviceService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                var culture = CultureInfo.CurrentCulture;

                // The service returns the whole list for the culture and timezone, with no plant
                // filter applied.
                luminoMeterList = tcService.GetLuminometerDetails(messageDetail, culture.Name, loggedinUser.OrganizationConfiguration.TimezoneName);
            }
            catch (Exception ex)
            {
                return this.Json(new DataSourceResult { Errors = CommonFunctions.LogException(ex, "LuminometerDetailsController.GetLuminometerData") });
            }

            // ToDataSourceResult applies the request's filters, sorts, groups, aggregates and
            // paging in memory to the full list. It produces the page and the total count that the
            // Kendo grid expects.
            DataSourceResult result = luminoMeterList.ToDataSourceResult(datasouceRequest);
            JsonResult jsonResult = this.Json(result, JsonRequestBehavior.AllowGet);
            // Raising MaxJsonLength close to int.MaxValue stops the serializer's default length
            // limit from throwing on large lists. The same setting is used on every large response
            // in this controller.
            jsonResult.MaxJsonLength = int.MaxValue - 3;

            return jsonResult;
        }

        /// <summary>
        /// This function Update the Luminometer Values.
        /// </summary>
        /// <param name="luminoMeter">Luminometer Model</param>
        /// <returns>Luminometer Details Model</returns>
        [HttpPost]
        public JsonResult UpdateLuminometerDetails([Bind(Include = "Name,LuminometerId,MappedPlants,DeviceSerialNumber")]LuminometerModel luminoMeter)
        {
            var loggedinUser = (UserModel)this.Session["LoggedInUser"];

            LuminometerDetailsModel updateLuminoMeterModel = new LuminometerDetailsModel();
            try
            {
                IDeviceService tcService = ServiceHelper.GetServiceChannel<IDeviceService>();

                List<int> plantIds = new List<int>();
                if (loggedinUser != null && loggedinUser.DashboardFilter != null && loggedinUser.DashboardFilter.LocationPlantArray != null && loggedinUser.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    plantIds = loggedinUser.DashboardFilter.LocationPlantArray.ToList();
                }

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                var culture = CultureInfo.CurrentCulture;
                // The service applies the changes and returns a details model. Only its plant
                // lists are passed back, so the client can refresh both plant selections.
                updateLuminoMeterModel = tcService.UpdateLuminometerDetails(messageDetail, culture.Name, luminoMeter, plantIds);
                this.successMessage = Resources.Luminometer_DetailsUpdate;
            }
            catch (Exception ex)
            {
                // On failure, this action replies with a DataSourceResult holding the logged error
                // instead of the message object.
                return this.Json(new DataSourceResult { Errors = CommonFunctions.LogException(ex, "LuminometerDetailsController.UpdateLuminometerDetails") });
            }

            return this.Json(new { exceptionMessage = this.exceptionMessage, successMessage = this.successMessage, PlantList = updateLuminoMeterModel.PlantList, SelectedPlantList = updateLuminoMeterModel.SelectedPlantList }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// To Edit Luminometer Details
        /// </summary>
        /// <param name="luminoMeter">LuminometerModel</param>
        /// <returns>Json</returns>
        [HttpPost]
        public JsonResult EditLuminometerDetails([Bind(Include = "Name,LuminometerId,MappedPlants,DeviceSerialNumber")]LuminometerModel luminoMeter)
        {
            LuminometerDetailsModel updateLuminoMeterModel = new LuminometerDetailsModel();
            try
            {
                IDeviceService tcService = ServiceHelper.GetServiceChannel<IDeviceService>();

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                var culture = CultureInfo.CurrentCulture;

                var loggedinUser = (UserModel)this.Session["LoggedInUser"];
                List<int> plantIds = new List<int>();
                if (loggedinUser != null && loggedinUser.DashboardFilter != null && loggedinUser.DashboardFilter.LocationPlantArray != null && loggedinUser.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    plantIds = loggedinUser.DashboardFilter.LocationPlantArray.ToList();
                }

                updateLuminoMeterModel = tcService.UpdateLuminometerDetails(messageDetail, culture.Name, luminoMeter, plantIds);
                this.successMessage = Resources.Luminometer_DetailsUpdate;
            }
            catch (Exception ex)
            {
                this.exceptionMessage = CommonFunctions.LogException(ex, "LuminometerDetailsController.EditLuminometerDetails");
            }

            // After an exception, the plant lists come from the freshly constructed model, so the
            // response keeps its shape and successMessage stays empty.
            return this.Json(new { exceptionMessage = this.exceptionMessage, successMessage = this.successMessage, PlantList = updateLuminoMeterModel.PlantList, SelectedPlantList = updateLuminoMeterModel.SelectedPlantList }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// This function adds the Luminometer Details.
        /// </summary>
        /// <param name="luminoMeter">Luminometer Model</param>
        /// <returns>luminoMeter Details</returns>
        [HttpPost]
        public JsonResult AddLuminometerDetails([Bind(Include = "Name,MappedPlants,DeviceSerialNumber")]LuminometerModel luminoMeter)
        {
            try
            {
                IDeviceService tcService = ServiceHelper.GetServiceChannel<IDeviceService>();

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                var culture = CultureInfo.CurrentCulture;
                tcService.AddLuminometerDetails(messageDetail, culture.Name, luminoMeter);
                this.successMessage = Resources.Luminometer_DetailsAdd;
            }
            catch (Exception ex)
            {
                this.exceptionMessage = CommonFunctions.LogException(ex, "LuminometerDetailsController.AddLuminometerDetails");
            }

            // The add outcome is reported only through the two messages; no created record is
            // returned.
            return this.Json(new { exceptionMessage = this.exceptionMessage, successMessage = this.successMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// This function Delete the Luminometer Values.
        /// </summary>
        /// <param name="LumiID">List of integer</param>
        /// <returns>Luminometer  to be  delete</returns>
        [HttpPost]
        public JsonResult DeleteLuminometer(List<int> LumiID)
        {
            try
            {
                IDeviceService tcService = ServiceHelper.GetServiceChannel<IDeviceService>();

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                var culture = CultureInfo.CurrentCulture;
                // The success message is set only when the service returns true. A false result
                // leaves both messages empty, and the client must treat that as not deleted.
                if (tcService.DeleteLuminometer(messageDetail, culture.Name, LumiID) == true)
                {
                    this.successMessage = Resources.Luminometer_Deleted;
                }
            }
            catch (Exception ex)
            {
                var exceptionError = CommonFunctions.LogException(ex, "LuminometerDetailsController.DeleteLuminometer");
                // Errors here use an Error property, unlike the DataSourceResult shape that other
                // actions return.
                return this.Json(new { Error = exceptionError }, JsonRequestBehavior.AllowGet);
            }

            return this.Json(new { exceptionMessage = this.exceptionMessage, successMessage = this.successMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// This function Get Level One Plants Data for Luminometer
        /// </summary>
        /// <returns>LuminometerData</returns>
        public JsonResult GetLevelOnePlantsData()
        {
            List<KeyValuePair<int, string>> LuminometerData = new List<KeyValuePair<int, string>>();
            try
            {
                IDeviceService tcService = ServiceHelper.GetServiceChannel<IDeviceService>();

                var loggedinUser = (UserModel)this.Session["LoggedInUser"];
                List<int> plantIds = new List<int>();
                if (loggedinUser != null && loggedinUser.DashboardFilter != null && loggedinUser.DashboardFilter.LocationPlantArray != null && loggedinUser.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    plantIds = loggedinUser.DashboardFilter.LocationPlantArray.ToList();
                }

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                var culture = CultureInfo.CurrentCulture;
                // The service returns id and name pairs for top-level plants, limited by the
                // user's plant ids.
                LuminometerData = tcService.GetLevelOnePlantData(messageDetail, culture.Name, plantIds);
                // Sorts by display name with the default string comparer, which depends on the
                // current culture, so the client gets the list alphabetized.
                LuminometerData = LuminometerData.OrderBy(x => x.Value).ToList();
                this.successMessage = Resources.Luminometer_DetailsUpdate;
            }
            catch (Exception ex)
            {
                return this.Json(new DataSourceResult { Errors = CommonFunctions.LogException(ex, "LuminometerDetailsController.GetLevelOnePlantsData") });
            }

            // Returning the LuminometerDetailsModel as a JSON Result
            return this.Json(new { exceptionMessage = this.exceptionMessage, successMessage = this.successMessage, LuminometerData = LuminometerData }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// This action Method will get Luminometer List based on Pagination
        /// </summary>
        /// <param name="pageModel">pageModel</param>
        /// <param name="isPageLoadingFirstime">isPageLoadingFirstime</param>
        /// <returns>Luminometer</returns>
        public JsonResult GetLuminometerDataList(PageModel pageModel, bool isPageLoadingFirstime)
        {
            var loggedinUser = (UserModel)Session["LoggedInUser"];
            try
            {
                IDeviceService tcService = ServiceHelper.GetServiceChannel<IDeviceService>();

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                var culture = CultureInfo.CurrentCulture;
                // A page number of 0 is treated as the first page.
                pageModel.PageNumber = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;

                // The first load records the client's sort in session. Later paging calls depend
                // on it, so a call that is neither a first load nor a header click throws if those
                // session keys were never set. The catch block then returns an error result.
                if (isPageLoadingFirstime)
                {
                    this.Session["SortingOrder"] = pageModel.Sorting;
                    this.Session["SortingName"] = pageModel.SortingColumn;
                }
                else if (pageModel.IsHeaderClick)
                {
                    // A header click toggles the order. "Asc" becomes "Desc", and any other value,
                    // including null, becomes "Asc". The new order and clicked column are saved
                    // for later pages.
                    if (pageModel.Sorting == "Asc")
                    {
                        this.Session["SortingOrder"] = "Desc";
                    }
                    else
                    {
                        this.Session["SortingOrder"] = "Asc";
                    }

                    pageModel.Sorting = this.Session["SortingOrder"].ToString();
                    this.Session["SortingName"] = pageModel.SortingColumn;
                }
                else
                {
                    // Plain paging reuses the saved order and column, which overrides whatever the
                    // client sent.
                    pageModel.Sorting = this.Session["SortingOrder"].ToString();
                    pageModel.SortingColumn = this.Session["SortingName"].ToString();
                }

                List<int> plantIds = new List<int>();
                if (loggedinUser != null && loggedinUser.DashboardFilter != null && loggedinUser.DashboardFilter.LocationPlantArray != null && loggedinUser.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    plantIds = loggedinUser.DashboardFilter.LocationPlantArray.ToList();
                }

                // The organization's date format is passed so the service can format dates in the
                // rows it returns.
                string dateFormat = ((UserModel)Session["LoggedInUser"]).OrganizationConfiguration.DateFormat;
                Tuple<List<LuminometerModel>, bool> luminoMeterList = tcService.GetLuminometerDetailList(messageDetail, culture.Name, loggedinUser.OrganizationConfiguration.TimezoneName, pageModel, dateFormat, plantIds);

                var count = 0;
                // Each row carries the total match count in luminometerMasterCount, so the first
                // row gives the count for all pages. No rows means a count of 0.
                if (luminoMeterList.Item1 != null && luminoMeterList.Item1.Count() > 0)
                {
                    count = luminoMeterList.Item1.FirstOrDefault().luminometerMasterCount;
                }

                // A page size of 0 means one page holding everything. For example, 45 rows with
                // size 20 gives 3 pages, and 45 with size 0 gives 1. When both size and count are
                // 0, the page count is 0.
                var pageSize = pageModel.PageSize == 0 ? count : pageModel.PageSize;
                double pageCount = pageSize == 0 ? 0 : Math.Ceiling(count / (double)pageSize);
                // A page number beyond the last page is reported as page 1. With 45 rows and size
                // 20, a request for page 4 comes back as page 1. With no rows, the page count is
                // 0, so the page number is always reset to 1.
                if (pageModel.PageNumber > pageCount)
                {
                    pageModel.PageNumber = 1;
                }

                // pageSize is the size actually used for paging, while PageSizeT echoes the size
                // the client requested. IsNewLumiFound passes on the service's boolean flag
                // unchanged.
                JsonResult jsonResult = this.Json(new { luminoMeterList = luminoMeterList.Item1, pagecount = pageCount, pageNumber = pageModel.PageNumber, totalCount = count, pageSize = pageSize, PageSizeT = pageModel.PageSize, Sorting = pageModel.Sorting, SortingColumn = pageModel.SortingColumn, IsNewLumiFound = luminoMeterList.Item2 }, JsonRequestBehavior.AllowGet);
                jsonResult.MaxJsonLength = int.MaxValue - 3;
                return jsonResult;
            }
            catch (Exception ex)
            {
                return this.Json(new DataSourceResult { Errors = CommonFunctions.LogException(ex, "LuminometerDetailsController.GetLuminometerDataList") });
            }
        }

        /// <summary>
        /// Returns the id list from the service, which is called with only the culture name, so no
        /// plant or timezone filter is applied.
        /// </summary>
        public JsonResult GetLumiAllDataList()
        {
            List<int> allLumiOrGroupIds = new List<int>();
            var loggedinUser = (UserModel)this.Session["LoggedInUser"];
            try
            {
                IDeviceService tcService = ServiceHelper.GetServiceChannel<IDeviceService>();

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                var culture = CultureInfo.CurrentCulture;
                allLumiOrGroupIds = tcService.GetLumiAllDataList(messageDetail, culture.Name);

                JsonResult jsonResult = this.Json(new { allLumiOrGroupIds = allLumiOrGroupIds }, JsonRequestBehavior.AllowGet);
                jsonResult.MaxJsonLength = int.MaxValue - 3;
                return jsonResult;
            }
            catch (Exception ex)
            {
                return this.Json(new DataSourceResult { Errors = CommonFunctions.LogException(ex, "LuminometerDetailsController.GetLumiAllDataList") });
            }
        }

        [HttpPost]
        public JsonResult CheckSerialNumber(string deviceSerialNumber)
        {
            // The value stays false if the service is never reached. On success, the reply holds
            // the service's answer along with the two empty messages.
            bool isSerialNumberNew = false;
            try
            {
                IDeviceService tcService = ServiceHelper.GetServiceChannel<IDeviceService>();

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                var culture = CultureInfo.CurrentCulture;
                isSerialNumberNew = tcService.CheckSerialNumber(messageDetail, culture.Name, deviceSerialNumber);
            }
            catch (Exception ex)
            {
                return this.Json(new DataSourceResult { Errors = CommonFunctions.LogException(ex, "LuminometerDetailsController.UpdateLuminometerDetails") });
            }

            return this.Json(new { isSerialNumberNew = isSerialNumberNew, exceptionMessage = this.exceptionMessage, successMessage = this.successMessage }, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult GetVersionData()
        {
            // Returns the service's software information model whole, with the raised length limit
            // on the response.
            try
            {
                SoftwareInformationModel versionDetailsList = new SoftwareInformationModel();
                IDeviceService tcService = ServiceHelper.GetServiceChannel<IDeviceService>();

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                var culture = CultureInfo.CurrentCulture;
                versionDetailsList = tcService.GetVersionData(messageDetail, culture.Name);

                JsonResult jsonResult = this.Json(new { versionDetailsList = versionDetailsList }, JsonRequestBehavior.AllowGet);
                jsonResult.MaxJsonLength = int.MaxValue - 3;
                return jsonResult;
            }
            catch (Exception ex)
            {
                return this.Json(new DataSourceResult { Errors = CommonFunctions.LogException(ex, "LuminometerDetailsController.UpdateLuminometerDetails") });
            }
        }

        /// <summary>
        /// Passes the search text and location id from the page model, together with the user's
        /// timezone, date format and plant ids. The service returns the matching strings for the
        /// search box.
        /// </summary>
        public JsonResult GetLumiSearchBoxDataList(PageModel pageModel)
        {
            List<string> SearchBoxData = new List<string>();
            var loggedinUser = (UserModel)Session["LoggedInUser"];
            try
            {
                IDeviceService tcService = ServiceHelper.GetServiceChannel<IDeviceService>();

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                var culture = CultureInfo.CurrentCulture;
                string dateFormat = ((UserModel)Session["LoggedInUser"]).OrganizationConfiguration.DateFormat;

                List<int> plantIds = new List<int>();
                if (loggedinUser != null && loggedinUser.DashboardFilter != null && loggedinUser.DashboardFilter.LocationPlantArray != null && loggedinUser.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    plantIds = loggedinUser.DashboardFilter.LocationPlantArray.ToList();
                }

                SearchBoxData = tcService.GetLumiSearchBoxDataList(messageDetail, culture.Name, loggedinUser.OrganizationConfiguration.TimezoneName, pageModel.SearchText, dateFormat, plantIds, pageModel.LocationID);
                JsonResult jsonResult = this.Json(new { SearchBoxData = SearchBoxData }, JsonRequestBehavior.AllowGet);
                jsonResult.MaxJsonLength = int.MaxValue - 3;
                return jsonResult;
            }
            catch (Exception ex)
            {
                return this.Json(new DataSourceResult { Errors = CommonFunctions.LogException(ex, "LuminometerDetailsController.GetLumiSearchBoxDataList") });
            }
        }
    }
}
