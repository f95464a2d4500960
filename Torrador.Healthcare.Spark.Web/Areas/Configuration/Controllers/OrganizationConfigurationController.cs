/*
 * Serves the organization configuration step of the setup wizard: it renders the page, returns
 * settings and lookup lists as JSON, and saves settings or removes the logo through the
 * organization configuration and time zone services. Each action reads the logged-in user from
 * session, derives locale and language data from it, and opens a fresh service channel for the
 * call. Time zones are shown to the browser as display labels but stored as zone ids: reading
 * converts id to label, and saving converts label back to id. The email password is decrypted on
 * read and encrypted before save. Logo bytes move through Session["OrganizationLogo"], which
 * reading fills and which save and delete copy into the model when UpdateLogo is true.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.Areas.Configuration.Controllers
{
    /// <summary>
    /// The actions cast Session["LoggedInUser"] and dereference it without a null check, so each
    /// one relies on a user already being in session.
    /// </summary>
    [SessionFilter]
    public class OrganizationConfigurationController : BaseController
    {
        #region METHODS

        /// <summary>
        /// AllowGet lets the page fetch the date format list with a plain GET request.
        /// </summary>
        public JsonResult GetDateFormats()
        {
            return this.Json(CommonFunctions.GetDateFormats(), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Any failure while reading is logged and sent back as an ErrorJsonResult payload rather
        /// than as an HTTP error status.
        /// </summary>
        public JsonResult GetOrganizationConfiguration()
        {
            try
            {
                return this.Json(this.ReadOrganizationConfiguration(), JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return this.Json(
                    new ErrorJsonResult<string>(CommonFunctions.LogException(e, "OrganizationConfigurationController.GetOrganizationConfiguration")),
                    JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Renders the page with permission level, submit caption, time zone list, preselected zone
        /// index and time frame list in ViewBag, and passes the stored configuration as the model.
        /// </summary>
        public ActionResult OrganizationConfiguration()
        {
            PermissionLevel pLevel = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.OrganizationConfiguration);
            this.ViewBag.Permission = pLevel;
            UserModel user = (UserModel)this.Session["LoggedInUser"];
            this.ViewBag.SubmitButtonText = string.Empty;

            // Checking the current step
            CommonFunctions.RedirectToStep(1);

            // This session variable is used to get the message, that we will get after conversion.
            this.Session["AfterUploaderror"] = null;
            // These conversion and upload keys are cleared along with the upload message, so
            // values left from an earlier visit are not read by later steps.
            this.Session["NG3Level"] = null;
            this.Session["NG3RadioButton"] = null;
            this.Session["IsNG3Checked"] = null;
            this.Session["MDBConvertedFileName"] = null;
            this.Session["NoSampleID"] = null;
            this.Session["IsALreadyConverted"] = null;

            // If configuration is complete then if user click save button then it will stay on first page
            // from next time onwards.
            if (user.IsConfigurationComplete)
            {
                // Once configuration is complete the button gets the save caption; otherwise it
                // keeps the empty string set above.
                this.ViewBag.SubmitButtonText = Resources.OrgConf_SaveButtonText;
            }

            // The returned locale dictionary is not used here.
            CommonFunctions.GetLocaleInformation(user);
            MessageDetail messageObj = CommonFunctions.GetMessageDetailInstance();

            ITimeZoneService service = ServiceHelper.GetServiceChannel<ITimeZoneService>();

            // Creating List of items of TimezoneMasterModel
            OrganizationConfigurationModel configuration = null;
            // Any exception in this block is swallowed: the selected index falls back to 0, the
            // model stays null if the read had not finished, and TimeFrameSelectList stays unset
            // if the failure came first.
            try
            {
                List<TimezoneMasterModel> timezoneList = service.GetTimeZones(messageObj);
                this.ViewBag.TimeZones = timezoneList;
                configuration = this.ReadOrganizationConfiguration();

                // Localization of DateTime value.
                string systemTimeZone = TimeZoneInfo.Local.Id;

                // The server's local zone id is used to preselect the dropdown. If the list has no
                // entry with that id, the code falls back to "UTC".
                if (!timezoneList.Any(x => x.Timezone == systemTimeZone))
                {
                    systemTimeZone = "UTC";
                }

                // For the selected timezone, it will show that timezone on dropdown
                // If Any other value comes, then it search for "UTC", as there are more values.
                ViewBag.timezoneSelectedIndex = timezoneList.IndexOf(timezoneList.First(x => x.Timezone == systemTimeZone));
                ViewBag.TimeFrameSelectList = this.getTimeFrameList();
            }
            catch
            {
                ViewBag.timezoneSelectedIndex = 0;
            }

            return this.View(configuration);
        }

        [HttpPost]
        public JsonResult SetOrganizationConfiguration([Bind(Include = "OrganizationName,IsConfigurationComplete,OrganizationId,ChangeTestPointThreshold," +
            "MobileDataStoragePeriod," +
            "TimezoneName,PassThreshold,FailThreshold,RequireStrongPassword,CreatedBy,LastEditDate,LastEditedBy,DateFormat,IsMilitaryTime," +
            "NumberFormat,RequirePasswordforDevice,SyncType,OrganizationLogo,UpdateLogo,EmailSettings,TemperatureUnit,DeleteObjects,SessionTimeout,CountryName,LogoFileName,IsLogoDeleted")] OrganizationConfigurationModel userInput)
        {
            try
            {
                // Errors are logged under the given label and returned as an ErrorJsonResult; only
                // a save that does not throw reaches the success message below.
                this.SaveOrganizationConfiguration(userInput);
            }
            catch (Exception e)
            {
                return this.Json(
                    new ErrorJsonResult<string>(CommonFunctions.LogException(e, "OrganizationConfigurationController.SaveOrganizationConfiguration")),
                    JsonRequestBehavior.AllowGet);
            }

            return this.Json(new SuccessJsonResult<string>(Resources.OrgConf_Success), JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult UpdateCurrentStep(short currentStep)
        {
            try
            {
                UserModel user = (UserModel)this.Session["LoggedInUser"];
                // The client is told to redirect to the user list only when the step update does
                // not throw.
                CommonFunctions.UpdateCurrentStep(currentStep, user, false);
            }
            catch (Exception e)
            {
                return this.Json(
                     new ErrorJsonResult<string>(CommonFunctions.LogException(e, "OrganizationConfigurationController.UpdateCurrentStep")),
                     JsonRequestBehavior.AllowGet);
            }

            // redirecting to user list page.
            return this.Json(new RedirectJson<string>("../../Masters/User/List"), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Converts between a zone id (Timezone) and its label (DisplayTimezone) in either
        /// direction, chosen by inputType, by scanning the full list fetched from the service on
        /// every call. For example, "timeZoneName" with an id returns the matching label. An
        /// unknown inputType or a value with no match returns string.Empty, and callers store that
        /// empty string as is.
        /// </summary>
        private string GetTimeZoneName(string timeZoneName, string inputType)
        {
            UserModel user = (UserModel)this.Session["LoggedInUser"];
            List<TimezoneMasterModel> timezoneList = new List<TimezoneMasterModel>();
            CommonFunctions.GetLocaleInformation(user);
            ITimeZoneService service = ServiceHelper.GetServiceChannel<ITimeZoneService>();

            MessageDetail messageObj = CommonFunctions.GetMessageDetailInstance();
            timezoneList = service.GetTimeZones(messageObj);

            if (inputType == "timeZoneDisplayName")
            {
                foreach (TimezoneMasterModel timezoneObj in timezoneList)
                {
                    if (timezoneObj.DisplayTimezone == timeZoneName)
                    {
                        return timezoneObj.Timezone;
                    }
                }
            }
            else if (inputType == "timeZoneName")
            {
                foreach (TimezoneMasterModel timezoneObj in timezoneList)
                {
                    if (timezoneObj.Timezone == timeZoneName)
                    {
                        return timezoneObj.DisplayTimezone;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Fetches the stored configuration for the user's language. The new model created first is
        /// replaced by the service result, so a null from the service is returned as null and the
        /// block below is skipped.
        /// </summary>
        private OrganizationConfigurationModel ReadOrganizationConfiguration()
        {
            UserModel user = (UserModel)this.Session["LoggedInUser"];
            OrganizationConfigurationModel orgConfigurationItem = new OrganizationConfigurationModel();
            IOrganizationConfigurationService service = ServiceHelper.GetServiceChannel<IOrganizationConfigurationService>();

            MessageDetail messageObj = CommonFunctions.GetMessageDetailInstance();
            string languageCode = CommonFunctions.GetLanguageInformation(user);

            orgConfigurationItem = service.GetOrganizationConfiguration(messageObj, languageCode);

            if (orgConfigurationItem != null)
            {
                // The stored value is a zone id; it is turned into the display label the dropdown
                // shows. An id not in the list becomes an empty string.
                orgConfigurationItem.TimezoneName = this.GetTimeZoneName(orgConfigurationItem.TimezoneName, "timeZoneName");
                // Both logo session keys start out as the stored logo, so a later save or delete
                // with UpdateLogo true writes back these bytes unless the session value was
                // replaced in the meantime.
                this.Session["OrganizationLogo"] = orgConfigurationItem.OrganizationLogo;
                this.Session["OrganizationImageLogo"] = orgConfigurationItem.OrganizationLogo;

                // If Email setting is not null and orgConfigurationItem.EmailSettings.Password property is not null,
                // then only decrypt it.
                if (orgConfigurationItem.EmailSettings != null && !string.IsNullOrEmpty(orgConfigurationItem.EmailSettings.Password))
                {
                    // The password is kept encrypted in storage; callers of this method get it in
                    // plain text.
                    orgConfigurationItem.EmailSettings.Password = EncryptionHelper.Decrypt(orgConfigurationItem.EmailSettings.Password);
                }
            }

            return orgConfigurationItem;
        }

        /// <summary>
        /// Decides between adding and updating by asking the service for the stored configuration.
        /// The posted zone label is turned back into an id, and the email password is encrypted,
        /// before either branch runs.
        /// </summary>
        private void SaveOrganizationConfiguration([Bind(Include = "OrganizationName,IsConfigurationComplete,OrganizationId,ChangeTestPointThreshold," +
            "MobileDataStoragePeriod," +
            "TimezoneName,PassThreshold,FailThreshold,RequireStrongPassword,CreatedBy,LastEditDate,LastEditedBy,DateFormat,IsMilitaryTime," +
            "NumberFormat,RequirePasswordforDevcie,SyncType,OrganizationLogo,UpdateLogo,EmailSettings,TemperatureUnit,DeleteObjects,SessionTimeout,CountryName,LogoFileName")] OrganizationConfigurationModel userInput)
        {
            UserModel user = (UserModel)this.Session["LoggedInUser"];
            Dictionary<string, string> featureList = CommonFunctions.GetLocaleInformation(user);

            // The posted value is a display label. A label not found in the service list becomes
            // an empty string, and that empty string is saved.
            string selectedTimezoneName = this.GetTimeZoneName(userInput.TimezoneName, "timeZoneDisplayName");

            IOrganizationConfigurationService service = ServiceHelper.GetServiceChannel<IOrganizationConfigurationService>();
            MessageDetail messageObj = CommonFunctions.GetMessageDetailInstance();
            string languageCode = CommonFunctions.GetLanguageInformation(user);

            // Encryption happens before the branch, so both the added model and the updated one
            // carry the encrypted password.
            if (userInput.EmailSettings != null && !string.IsNullOrEmpty(userInput.EmailSettings.Password))
            {
                userInput.EmailSettings.Password = EncryptionHelper.Encrypt(userInput.EmailSettings.Password);
            }

            // A null result means no configuration is stored yet for this login, so the first
            // branch builds a new one from the posted model.
            OrganizationConfigurationModel inputOrgConfiguration = service.GetOrganizationConfiguration(messageObj, languageCode);

            // It is coming from Edit (PUT method), as Get method will return null, if no organization is there against that
            // Login.
            if (inputOrgConfiguration == null)
            {
                userInput.TimezoneName = selectedTimezoneName;
                // The organization id always comes from the user's default organization, not from
                // the posted value.
                userInput.OrganizationId = user.DefaultOrganization;
                // The session logo is used only when the client sets UpdateLogo; otherwise the
                // posted OrganizationLogo value is kept.
                if (this.Session["OrganizationLogo"] != null && userInput.UpdateLogo == true)
                {
                    userInput.OrganizationLogo = (byte[])this.Session["OrganizationLogo"];
                    this.Session["OrganizationImageLogo"] = this.Session["OrganizationLogo"];
                }

                // Add is called only while the user's configuration is incomplete. If it is
                // complete, nothing is persisted, but the session is still updated below.
                if (user.IsConfigurationComplete == false)
                {
                    service.Add(userInput, user.UserId, featureList);
                }

                // The session user gets the posted model, with the zone id and the encrypted
                // password, so later pages read it without another service call.
                user.OrganizationConfiguration = userInput;
                this.Session["LoggedInUser"] = user;
            }
            else
            {
                // It will only update below fields as DataMigration and Rule Management are for Organizational Level
                inputOrgConfiguration.ChangeTestPointThreshold = userInput.ChangeTestPointThreshold;
                // Only the posted fields copied here overwrite the stored record; fields such as
                // OrganizationId keep their stored values.
                inputOrgConfiguration.MobileDataStoragePeriod = userInput.MobileDataStoragePeriod;

                inputOrgConfiguration.TimezoneName = selectedTimezoneName;
                // Pass and fail thresholds are always stored as 0, whatever the client posted.
                inputOrgConfiguration.PassThreshold = 0;
                inputOrgConfiguration.FailThreshold = 0;
                inputOrgConfiguration.RequireStrongPassword = userInput.RequireStrongPassword;
                inputOrgConfiguration.RequirePasswordforDevice = userInput.RequirePasswordforDevice;
                inputOrgConfiguration.DateFormat = userInput.DateFormat;
                inputOrgConfiguration.IsMilitaryTime = userInput.IsMilitaryTime;
                inputOrgConfiguration.NumberFormat = userInput.NumberFormat;
                inputOrgConfiguration.SyncType = userInput.SyncType;

                // The whole EmailSettings object is replaced, so a null posted value clears the
                // stored settings.
                inputOrgConfiguration.EmailSettings = userInput.EmailSettings;
                inputOrgConfiguration.TemperatureUnit = userInput.TemperatureUnit;
                inputOrgConfiguration.OrganizationName = userInput.OrganizationName;
                inputOrgConfiguration.DeleteObjects = userInput.DeleteObjects;
                inputOrgConfiguration.SessionTimeout = userInput.SessionTimeout;
                inputOrgConfiguration.CountryName = userInput.CountryName;
                inputOrgConfiguration.LogoFileName = userInput.LogoFileName;
                inputOrgConfiguration.IsLogoDeleted = userInput.IsLogoDeleted;
                // When the logo is marked deleted, the file at the LogoPath app setting, mapped to
                // a server path, is removed if it exists. The guard below also stops the session
                // logo from being written back.
                if (userInput.IsLogoDeleted)
                {
                    string appLogoPath = this.Request.MapPath(ConfigurationManager.AppSettings["LogoPath"]);
                    if (System.IO.File.Exists(appLogoPath))
                    {
                        System.IO.File.Delete(appLogoPath);
                    }
                }

                if (this.Session["OrganizationLogo"] != null && userInput.UpdateLogo == true && !userInput.IsLogoDeleted)
                {
                    inputOrgConfiguration.OrganizationLogo = (byte[])this.Session["OrganizationLogo"];
                    this.Session["OrganizationImageLogo"] = this.Session["OrganizationLogo"];
                }

                // Update runs only when the stored record belongs to the user's default
                // organization. Otherwise nothing is saved, but the session copy is still replaced
                // below.
                if (user.DefaultOrganization == inputOrgConfiguration.OrganizationId)
                {
                    service.Update(inputOrgConfiguration, user.UserId, featureList);
                }

                // After saving, these eight fields in the session copy are set back to the values
                // the user already had in session. As a result, only the other fields, such as
                // name, email, temperature unit and logo, show new values in session, while the
                // stored record holds all of the new values.
                inputOrgConfiguration.MobileDataStoragePeriod = user.OrganizationConfiguration.MobileDataStoragePeriod;
                inputOrgConfiguration.TimezoneName = user.OrganizationConfiguration.TimezoneName;
                inputOrgConfiguration.RequirePasswordforDevice = user.OrganizationConfiguration.RequirePasswordforDevice;
                inputOrgConfiguration.DateFormat = user.OrganizationConfiguration.DateFormat;
                inputOrgConfiguration.IsMilitaryTime = user.OrganizationConfiguration.IsMilitaryTime;
                inputOrgConfiguration.NumberFormat = user.OrganizationConfiguration.NumberFormat;
                inputOrgConfiguration.SessionTimeout = user.OrganizationConfiguration.SessionTimeout;
                inputOrgConfiguration.CountryName = user.OrganizationConfiguration.CountryName;
                user.OrganizationConfiguration = inputOrgConfiguration;
                this.Session["LoggedInUser"] = user;  // getting updated configuration for other pages
            }
        }

        /// <summary>
        /// The values 0, 1 and 2 stand for hours, days and months; only the captions come from
        /// localized resources.
        /// </summary>
        private IList<SelectListItem> getTimeFrameList()
        {
            return new List<SelectListItem>
            {
                new SelectListItem { Value = "0", Text = Resources.OrgPreferences_Hours },
                new SelectListItem { Value = "1", Text = Resources.OrgPreferences_Days },
                new SelectListItem { Value = "2", Text = Resources.OrgPreferences_Months }
            };
        }

        [HttpPost]
        public JsonResult DashboardUpdateCurrentStep()
        {
            try
            {
                UserModel user = (UserModel)this.Session["LoggedInUser"];
                // A failure is logged and returned as an ErrorJsonResult; on success there is no
                // redirect, unlike UpdateCurrentStep.
                CommonFunctions.DashboardUpdateCurrentStep(user);
            }
            catch (Exception e)
            {
                return this.Json(
                     new ErrorJsonResult<string>(CommonFunctions.LogException(e, "OrganizationConfigurationController.DashboardUpdateCurrentStep")),
                     JsonRequestBehavior.AllowGet);
            }

            return this.Json(JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Looks up countries matching the search text. An empty match list returns null, which MVC
        /// renders as an empty response, whereas the state and city lookups return a
        /// PlainJsonResult holding an empty string.
        /// </summary>
        public JsonResult GetCountryNames(PageModel pageModel)
        {
            List<KeyValuePair<int, string>> countryNames = new List<KeyValuePair<int, string>>();
            UserModel user = (UserModel)this.Session["LoggedInUser"];
            Dictionary<string, string> featureList = CommonFunctions.GetLocaleInformation(user);
            ITimeZoneService service = ServiceHelper.GetServiceChannel<ITimeZoneService>();
            MessageDetail messageObj = CommonFunctions.GetMessageDetailInstance();
            string languageCode = CommonFunctions.GetLanguageInformation(user);

            countryNames = service.GetCountryNames(messageObj, languageCode, pageModel.SearchText);

            if (countryNames.Count > 0)
            {
                JsonResult jsonobj = this.Json(new PlainJsonResult<List<KeyValuePair<int, string>>>(countryNames), JsonRequestBehavior.AllowGet);
                // Raises the serializer's length limit far above its default, so long lists are
                // not rejected when serialized.
                jsonobj.MaxJsonLength = int.MaxValue - 3;
                return jsonobj;
            }

            return null;
        }

        /// <summary>
        /// Same pattern as the country lookup, narrowed to the given country id; no match yields a
        /// PlainJsonResult with an empty string.
        /// </summary>
        public JsonResult GetStateNames(PageModel pageModel, int countryId)
        {
            List<KeyValuePair<int, string>> stateNames = new List<KeyValuePair<int, string>>();
            UserModel user = (UserModel)this.Session["LoggedInUser"];
            ITimeZoneService service = ServiceHelper.GetServiceChannel<ITimeZoneService>();
            MessageDetail messageObj = CommonFunctions.GetMessageDetailInstance();
            string languageCode = CommonFunctions.GetLanguageInformation(user);

            stateNames = service.GetStateNames(messageObj, languageCode, pageModel.SearchText, countryId);

            if (stateNames.Count > 0)
            {
                JsonResult jsonobj = this.Json(new PlainJsonResult<List<KeyValuePair<int, string>>>(stateNames), JsonRequestBehavior.AllowGet);
                jsonobj.MaxJsonLength = int.MaxValue - 3;
                return jsonobj;
            }

            return this.Json(new PlainJsonResult<string>(string.Empty), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Same pattern, narrowed to the given state id.
        /// </summary>
        public JsonResult GetCityNames(PageModel pageModel, int stateId)
        {
            List<KeyValuePair<int, string>> cityNames = new List<KeyValuePair<int, string>>();
            UserModel user = (UserModel)this.Session["LoggedInUser"];
            ITimeZoneService service = ServiceHelper.GetServiceChannel<ITimeZoneService>();
            MessageDetail messageObj = CommonFunctions.GetMessageDetailInstance();
            string languageCode = CommonFunctions.GetLanguageInformation(user);

            cityNames = service.GetCityNames(messageObj, languageCode, pageModel.SearchText, stateId);
            if (cityNames.Count > 0)
            {
                JsonResult jsonobj = this.Json(new PlainJsonResult<List<KeyValuePair<int, string>>>(cityNames), JsonRequestBehavior.AllowGet);
                jsonobj.MaxJsonLength = int.MaxValue - 3;
                return jsonobj;
            }

            return this.Json(new PlainJsonResult<string>(string.Empty), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the zone names for the searched country as dropdown items whose text and value
        /// are both the zone name, or null when the service finds none.
        /// </summary>
        public JsonResult GetCountryWiseTimeZones(PageModel pageModel)
        {
            List<string> timeZoneList = new List<string>();
            UserModel user = (UserModel)this.Session["LoggedInUser"];
            CommonFunctions.GetLocaleInformation(user);
            ITimeZoneService service = ServiceHelper.GetServiceChannel<ITimeZoneService>();
            MessageDetail messageObj = CommonFunctions.GetMessageDetailInstance();
            string languageCode = CommonFunctions.GetLanguageInformation(user);

            timeZoneList = service.GetCountryWiseTimeZones(messageObj, languageCode, pageModel.SearchText);
            if (timeZoneList.Count() > 0)
            {
                List<SelectListItem> tzList = new List<SelectListItem>();
                foreach (string tz in timeZoneList)
                {
                    tzList.Add(new SelectListItem { Text = tz, Value = tz });
                }

                return this.Json(tzList, JsonRequestBehavior.AllowGet);
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Removes the organization logo through DeleteOrganizationConfigurationLogo; a failure is
        /// logged and returned as an ErrorJsonResult.
        /// </summary>
        [HttpPost]
        public JsonResult DelOrganizationConfiguration([Bind(Include = "OrganizationName,IsConfigurationComplete,OrganizationId,ChangeTestPointThreshold," +
            "MobileDataStoragePeriod," +
            "TimezoneName,PassThreshold,FailThreshold,RequireStrongPassword,CreatedBy,LastEditDate,LastEditedBy,DateFormat,IsMilitaryTime," +
            "NumberFormat,RequirePasswordforDevcie,SyncType,OrganizationLogo,UpdateLogo,EmailSettings,TemperatureUnit,DeleteObjects,SessionTimeout,CountryName")] OrganizationConfigurationModel userInput)
        {
            try
            {
                this.DeleteOrganizationConfigurationLogo(userInput);
            }
            catch (Exception e)
            {
                return this.Json(
                    new ErrorJsonResult<string>(CommonFunctions.LogException(e, "OrganizationConfigurationController.SaveOrganizationConfiguration")),
                    JsonRequestBehavior.AllowGet);
            }

            return this.Json(new SuccessJsonResult<string>(Resources.OrgConf_Success), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Follows the same lookup and branching as the save path but calls DeleteLogo instead of
        /// Add or Update. When a stored record exists, only the organization name, and the session
        /// logo if UpdateLogo is set, are copied onto it before the call.
        /// </summary>
        private void DeleteOrganizationConfigurationLogo([Bind(Include = "OrganizationName,IsConfigurationComplete,OrganizationId,ChangeTestPointThreshold," +
            "MobileDataStoragePeriod," +
            "TimezoneName,PassThreshold,FailThreshold,RequireStrongPassword,CreatedBy,LastEditDate,LastEditedBy,DateFormat,IsMilitaryTime," +
            "NumberFormat,RequirePasswordforDevcie,SyncType,OrganizationLogo,UpdateLogo,EmailSettings,TemperatureUnit,DeleteObjects,SessionTimeout,CountryName")] OrganizationConfigurationModel userInput)
        {
            UserModel user = (UserModel)this.Session["LoggedInUser"];
            Dictionary<string, string> featureList = CommonFunctions.GetLocaleInformation(user);

            IOrganizationConfigurationService service = ServiceHelper.GetServiceChannel<IOrganizationConfigurationService>();
            MessageDetail messageObj = CommonFunctions.GetMessageDetailInstance();
            string languageCode = CommonFunctions.GetLanguageInformation(user);

            OrganizationConfigurationModel inputOrgConfiguration = service.GetOrganizationConfiguration(messageObj, languageCode);

            // It is coming from Edit (PUT method), as Get method will return null, if no organization is there against that
            // Login.
            if (inputOrgConfiguration == null)
            {
                userInput.OrganizationId = user.DefaultOrganization;
                // This path also copies the session logo onto the model when UpdateLogo is true,
                // before DeleteLogo receives it.
                if (this.Session["OrganizationLogo"] != null && userInput.UpdateLogo == true)
                {
                    userInput.OrganizationLogo = (byte[])this.Session["OrganizationLogo"];
                    this.Session["OrganizationImageLogo"] = this.Session["OrganizationLogo"];
                }

                // DeleteLogo is called only while configuration is incomplete; the session user is
                // replaced either way.
                if (user.IsConfigurationComplete == false)
                {
                    service.DeleteLogo(userInput, user.UserId, featureList);
                }

                user.OrganizationConfiguration = userInput;
                this.Session["LoggedInUser"] = user;
            }
            else
            {
                // It will only update below fields as DataMigration and Rule Management are for Organizational Level
                inputOrgConfiguration.OrganizationName = userInput.OrganizationName;

                if (this.Session["OrganizationLogo"] != null && userInput.UpdateLogo == true)
                {
                    inputOrgConfiguration.OrganizationLogo = (byte[])this.Session["OrganizationLogo"];
                    this.Session["OrganizationImageLogo"] = this.Session["OrganizationLogo"];
                }

                // As in the save path, the service is called only for the user's default
                // organization, and the session copy is refreshed even when it is not called.
                if (user.DefaultOrganization == inputOrgConfiguration.OrganizationId)
                {
                    service.DeleteLogo(inputOrgConfiguration, user.UserId, featureList);
                }

                user.OrganizationConfiguration = inputOrgConfiguration;
                this.Session["LoggedInUser"] = user;  // getting updated configuration for other pages
            }
        }
    }
}
