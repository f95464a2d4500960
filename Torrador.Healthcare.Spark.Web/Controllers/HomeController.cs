/*
 * HomeController serves the signed-in area: a few plain views, the logo image, and small JSON
 * endpoints for the setup step, the version, the session timeout and first-time default data, plus
 * a download of the sync manager executable. Most actions read the UserModel stored in
 * Session["LoggedInUser"], and InsertDefaultData writes it back after changing it. SetSyncRedirect
 * stores a URL in Session["SetSyncRedirect"]. DownloadSyncManagerExe uses that URL only when no
 * executable is found, and only if IsApplicationUrl accepts it; otherwise it goes to the
 * application root.
 */
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.Reporting.WebForms;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using Resources = Torrador.Healthcare.Spark.Web.App_LocalResources.Resources;

namespace Torrador.Healthcare.Spark.Web.Controllers
{
    /// <summary>
    /// This class represents home operation
    /// </summary>
    [SessionFilter]
    public class HomeController : BaseController
    {
        /// <summary>
        /// This action method returns the introduction 1
        /// </summary>
        /// <returns>returns introduction 1 view</returns>
        public ActionResult Introduction1()
        {
            return this.View();
        }

        /// <summary>
        /// This action method returns the unauthorized
        /// </summary>
        /// <returns>returns unauthorized view</returns>
        public ActionResult Unauthorized()
        {
            return this.View();
        }

        /// <summary>
        /// This action method returns the error page
        /// </summary>
        /// <returns>returns error page view</returns>
        public ActionResult ErrorPage()
        {
            return this.View();
        }

        /// <summary>
        /// This action method get the logo image
        /// </summary>
        /// <returns>returns logo image</returns>
        public FileContentResult GetImage()
        {
            // Starting from null lets both cases, no user in session and a user with no logo
            // bytes, fall through to the same blank image below.
            byte[] imageData = null;

            if (this.Session["LoggedInUser"] != null)
            {
                imageData = ((UserModel)this.Session["LoggedInUser"]).OrganizationLogo;
            }

            if (imageData == null)
            {
                // The fallback file is read from disk on every request that reaches this branch.
                imageData = System.IO.File.ReadAllBytes(this.Server.MapPath("~/Images/3m_blank.png"));
            }

            return new FileContentResult(imageData, "image/jpeg");
        }

        /// <summary>
        /// Updates the user's current config step
        /// </summary>
        /// <param name="currentStep">Current Step to Set</param>
        /// <returns>JSON Result</returns>
        [HttpPost]
        public JsonResult UpdateCurrentStep(short currentStep)
        {
            var user = (UserModel)this.Session["LoggedInUser"];

            // The step is saved first. If saving throws, the logged result goes back as Data and
            // none of the redirect choices below are returned.
            try
            {
                CommonFunctions.UpdateCurrentStep(currentStep, user, false);
            }
            catch (Exception ex)
            {
                var result = CommonFunctions.LogException(ex, "HomeController.UpdateCurrentStep");
                return this.Json(new { Data = result }, JsonRequestBehavior.AllowGet);
            }

            // Users with this flag set always go to organization configuration. Other users go to
            // their preferences page until PreferencesSet is true, and after that to whatever page
            // RedirectToSpecificPage returns.
            if (!user.Is3MUser)
            {
                if (user.PreferencesSet)
                {
                    var urll = CommonFunctions.RedirectToSpecificPage(user);
                    return this.Json(new { Data = urll, Status = "Success", Message = string.Empty }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return this.Json(new { Data = "../Masters/UserPreferences/UserPreferences", Status = "Success", Message = string.Empty }, JsonRequestBehavior.AllowGet);
                }
            }
            else
            {
                return this.Json(new { Data = "../configuration/organizationconfiguration/organizationconfiguration", Status = "Success", Message = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// This action method get application version
        /// </summary>
        /// <returns>returns application version</returns>
        public JsonResult GetVersion()
        {
            // The response is an empty string when there is no user in the session.
            string version = string.Empty;
            if (this.Session["LoggedInUser"] != null)
            {
                version = ((UserModel)this.Session["LoggedInUser"]).ApplicationVersion;
            }

            return this.Json(version);
        }

        /// <summary>
        /// This action method update the session time.
        /// </summary>
        /// <returns>returns string</returns>
        public JsonResult UpdateSessionTime()
        {
            string result = string.Empty;
            var user = (UserModel)this.Session["LoggedInUser"];
            // 60 is used only when the session holds no user.
            int sessionTimeOutSeconds = 60;
            if (user != null)
            {
                // For example, a SessionTimeout of 20 gives 20.
                sessionTimeOutSeconds = user.SessionTimeout; // Session.Timeout is in minutes
            }

            if (this.HttpContext.Session != null)
            {
                // This changes the timeout of the current session only.
                this.HttpContext.Session.Timeout = sessionTimeOutSeconds;
                result = "Session timeout updated Successfully!!";
            }

            return this.Json(result);
        }

        /// <summary>
        /// This action method update the session time.
        /// </summary>
        /// <param name="url">current url</param>
        /// <returns>returns string</returns>
        public JsonResult ResetSessionTime(string url)
        {
            string result = string.Empty;
            var user = (UserModel)this.Session["LoggedInUser"];
            int sessionTimeOutSeconds = 60;
            if (user != null)
            {
                sessionTimeOutSeconds = user.SessionTimeout; // Session.Timeout is in minutes
            }

            if (this.HttpContext.Session != null)
            {
                // The match is case-sensitive and can occur anywhere in the URL. For example, a
                // URL ending in "/DataMigration/Index" gets 1440 minutes, which is 24 hours,
                // instead of the user's own timeout.
                if (!string.IsNullOrEmpty(url) && url.Contains("DataMigration"))
                {
                    this.HttpContext.Session.Timeout = 1440;
                }
                else
                {
                    this.HttpContext.Session.Timeout = sessionTimeOutSeconds;
                }

                result = "Session timeout updated Successfully!!";
            }

            // SessionTimeout reports the value actually applied, so the caller can see whether the
            // migration timeout or the user's timeout was used.
            return this.Json(new { result, SessionTimeout = this.HttpContext.Session.Timeout });
        }

        /// <summary>
        /// This action method returns the introduction 2
        /// </summary>
        /// <returns>returns introduction 2 view</returns>
        #region Introduction
        public ActionResult Introduction2()
        {
            this.ViewBag.Message = Resources.Home_Introduction2_PageTitle;
            return this.View();
        }

        /// <summary>
        /// insert default organization data on first time login = 0.
        /// </summary>
        /// <returns>string return type</returns>
        public JsonResult InsertDefaultData()
        {
            UserModel user = (UserModel)this.Session["LoggedInUser"];
            string result = string.Empty;
            // Only a user whose configuration step is still 0 triggers the insert. Any other user
            // gets an empty Data value.
            if (user.DefaultOrganizationConfigurationStep == 0)
            {
                var messageDetailinstance = CommonFunctions.GetMessageDetailInstance(false);
                var culture = CultureInfo.CurrentCulture;
                IDefaultDataService defaultDataService = ServiceHelper.GetServiceChannel<IDefaultDataService>();
                try
                {
                    // The service's return value replaces the permission XML of the first
                    // organization role, so the user must have at least one role here.
                    user.UserOrganizationRoles[0].PermissionXML = defaultDataService.InsertDefaultData(messageDetailinstance, culture.Name);
                    // The changed user object is stored back in the session so that later requests
                    // see the new permissions.
                    this.Session["LoggedInUser"] = user; // to reload config step once default organization data is inserted.
                }
                catch (Exception ex)
                {
                    // On failure Data holds the logged result; on success it stays an empty
                    // string.
                    result = CommonFunctions.LogException(ex, "HomeController.InsertDefaultData");
                }
            }

            return this.Json(new { Data = result });
        }
        #endregion

        [HttpPost]
        public JsonResult SetSyncRedirect(string url)
        {
            // The URL is stored exactly as sent. It is only checked later, in
            // DownloadSyncManagerExe, before any redirect.
            this.Session["SetSyncRedirect"] = url;
            return this.Json(new { Message = "Session set successfully." });
        }

        public ActionResult DownloadSyncManagerExe()
        {
            string fileName = string.Empty;
            string destindelpath = string.Empty;
            string tmpPath = string.Empty;
            string[] tmpLocalFile = new string[0];
            string pathofdeltafolder = this.Server.MapPath("~/SyncManagerExecutable/");
            if (System.IO.Directory.Exists(pathofdeltafolder))
            {
                // The search includes subfolders. When the folder does not exist, the empty array
                // leads to the redirect branch.
                tmpLocalFile = System.IO.Directory.GetFiles(pathofdeltafolder, "*.exe", SearchOption.AllDirectories);
            }

            if (tmpLocalFile.Length > 0)
            {
                // If there are several executables, the first path GetFiles returns is the one
                // served.
                tmpPath = tmpLocalFile[0];
                // Copying one character at a time builds a string equal to tmpPath.
                foreach (char c in tmpPath)
                {
                    destindelpath = destindelpath + c.ToString();
                }

                fileName = Path.GetFileName(destindelpath);
                // The octet-stream type and the file's own name make the browser save the file
                // rather than display it.
                return File(destindelpath, "application/octet-stream", fileName);
            }
            else
            {
                // Convert.ToString turns a missing session value into an empty string, which
                // IsApplicationUrl rejects, so the user is sent to the application root.
                var url = Convert.ToString(this.Session["SetSyncRedirect"]);
                if (!this.IsApplicationUrl(url))
                {
                    return Redirect(this.Url.Content("~/"));
                }

                return Redirect(url);
            }
        }

        /// <summary>
        /// Resolves url against the current request URL and accepts it only if the result is http
        /// or https with the same host and port. A relative path such as "/Home/Introduction1"
        /// therefore passes. An absolute URL on another host, or one with another scheme, fails,
        /// and so does an empty value.
        /// </summary>
        private bool IsApplicationUrl(string url)
        {
            Uri target;
            return !string.IsNullOrEmpty(url)
                && Uri.TryCreate(this.Request.Url, url, out target)
                && (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
                && string.Equals(target.Authority, this.Request.Url.Authority, StringComparison.OrdinalIgnoreCase);
        }
    }
}
