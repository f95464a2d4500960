/*
 * Handles the second step of creating a user, where the first step's entries are kept in the
 * session under "UserDetails". The GET action fills ViewBag from that session entry when it is
 * present, or from the logged-in user's defaults when it is not. Both branches look up the
 * level-one locations assigned to the logged-in user and set the organization's device-password
 * flag from them. The POST action lays the session values over the bound model and clears the
 * session entries. It then sets login and password fields by authentication mode, calls the user
 * service and returns a JSON object of message strings.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using Torrador.Healthcare.Spark.Web.Enums;
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using System.ServiceModel;
using System.Web;
using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    [SessionFilter]
    public partial class UserController : BaseController
    {
        /// <summary>
        /// Adding the user.
        /// </summary>
        /// <returns>Add user action.</returns>
        public ActionResult Add()
        {
            // The permission level for the Users feature goes to the view through
            // ViewBag.Permission.
            PermissionLevel level = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.Users);
            this.ViewBag.Permission = level;
            CommonFunctions.RedirectToStep(2);
            var roles = this.GetCreateUserRoles();
            // A "UserDetails" entry means an earlier step stored the user being created, so
            // plants, primary location and language are restored from it; otherwise the page gets
            // empty plants and a language taken from the logged-in user.
            if (this.Session["UserDetails"] != null)
            {
                UserModel loggedUser = (UserModel)this.Session["LoggedInUser"];
                ViewBag.PlantIds = ((UserListModel)this.Session["UserDetails"]).PlantIds;
                ViewBag.PrimaryLocationId = ((UserListModel)this.Session["UserDetails"]).PrimaryLocation;
                this.ViewBag.IsStepOneComplete = true;
                List<KeyValuePair<int, string>> level1Locations = new List<KeyValuePair<int, string>>();
                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                // Each pair is a location id and its name; the list gives both the primary
                // location's display name and the plant ids passed to the PIN preference query.
                level1Locations = locationService.GetLevelOneLocationsAssignedByUserId(messageDetail, CultureInfo.CurrentCulture.Name, loggedUser.OrganizationConfiguration.OrganizationId, loggedUser.UserId).ToList();
                // PrimarylocationName is set only when the stored primary location id is among the
                // logged-in user's level-one locations; otherwise it is left unset.
                List<KeyValuePair<int, string>> userLocation = level1Locations.Where(kvp => kvp.Key == ((UserListModel)this.Session["UserDetails"]).PrimaryLocation).ToList();
                if (userLocation.Count() > 0)
                {
                    ViewBag.PrimarylocationName = userLocation[0].Value;
                }

                int[] level1PlantIds = level1Locations.Select(x => x.Key).ToArray();
                // A count above zero sets RequirePasswordforDevice to true, for example 2 gives
                // true and 0 gives false; the change is made on the UserModel object read from the
                // session.
                if (locationService.GetPlantUserPreferenceForLuminometerPin(messageDetail, loggedUser.OrganizationConfiguration.OrganizationId, level1PlantIds) > 0)
                {
                    loggedUser.OrganizationConfiguration.RequirePasswordforDevice = true;
                }
                else
                {
                    loggedUser.OrganizationConfiguration.RequirePasswordforDevice = false;
                }

                ViewBag.sessionLanguage = ((UserListModel)this.Session["UserDetails"]).LanguagePreference;
            }
            else
            {
                UserModel loggedUser = (UserModel)this.Session["LoggedInUser"];
                List<KeyValuePair<int, string>> level1AssignedLocations = new List<KeyValuePair<int, string>>();
                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                level1AssignedLocations = locationService.GetLevelOneLocationsAssignedByUserId(messageDetail, CultureInfo.CurrentCulture.Name, loggedUser.OrganizationConfiguration.OrganizationId, loggedUser.UserId).ToList();
                int[] level1AssignedPlantIds = level1AssignedLocations.Select(x => x.Key).ToArray();
                if (locationService.GetPlantUserPreferenceForLuminometerPin(messageDetail, loggedUser.OrganizationConfiguration.OrganizationId, level1AssignedPlantIds) > 0)
                {
                    loggedUser.OrganizationConfiguration.RequirePasswordforDevice = true;
                }
                else
                {
                    loggedUser.OrganizationConfiguration.RequirePasswordforDevice = false;
                }

                this.ViewBag.PlantIds = string.Empty;
                // Picks the first LanguagePreference value whose description equals the user's
                // PreferredLocale and turns its short value into a string; when nothing matches,
                // FirstOrDefault yields the enum's zero value, so the string is "0".
                string selectedLang = Convert.ToString((short)Enum.GetValues(typeof(LanguagePreference)).Cast<LanguagePreference>().FirstOrDefault(v => v.GetDescription() == loggedUser.Preferences.PreferredLocale));
                this.ViewBag.selectedLanguage = selectedLang;
            }

            var organizationRoles = this.GetCreateUserRoles();
            // ViewBag.Roles is null when GetCreateUserRoles returns null, while the view's model
            // comes from the earlier call.
            this.ViewBag.Roles = organizationRoles != null ? organizationRoles.OrganizationRoles : null;
            return this.View(roles);
        }

        /// <summary>
        /// Adding the user.
        /// </summary>
        /// <returns>Response of other modules.</returns>
        [HttpPost]
        public ActionResult Add([Bind(Include = "FirstName,LastName,LoginName,Email,Pin,RoleId,RoleLevel,RoleName,Status,Password,LanguagePreference,IsLoginRequired,IsEnableLuminometerPin,SamplePlanIds,PlantIds,PrimaryLocation")]UserListModel user)
        {
            string password = string.Empty;
            if (user.SensitiveInfo != null)
            {
                password = user.SensitiveInfo;
            }

            // This generated value is the one encrypted into SensitiveInfo for accounts that are
            // not Windows-authenticated.
            password = CommonFunctions.GenerateRandomPassword();
            string errorMessage = string.Empty;
            string successMessage = string.Empty;
            string pollutedMessage = string.Empty;
            string userEmailErrorMessage = string.Empty;
            UserModel applicationUser = (UserModel)this.Session["LoggedInUser"];
            user.DefaultOrganization = applicationUser.DefaultOrganization;
            user.DefaultOrganizationName = applicationUser.DefaultOrganizationName;
            user.CreatedBy = applicationUser.UserId;
            // When step-one data exists, its values replace the posted values for every field
            // listed here, so the session copy wins over the form.
            if (this.Session["UserDetails"] != null)
            {
                UserListModel session = (UserListModel)this.Session["UserDetails"];
                user.FirstName = session.FirstName;
                user.LastName = session.LastName;
                user.LoginName = session.LoginName;
                user.Email = session.Email;
                user.Pin = session.Pin;
                user.RoleId = session.RoleId;
                user.RoleLevel = session.RoleLevel;
                user.RoleName = session.RoleName;
                user.IsLoginRequired = session.IsLoginRequired;
                user.IsEnableLuminometerPin = session.IsEnableLuminometerPin;
                user.PlantIds = session.PlantIds;
                user.LanguagePreference = session.LanguagePreference;
                user.Status = session.Status;
                user.PrimaryLocation = session.PrimaryLocation;
                ViewBag.PrimaryLocationId = user.PrimaryLocation;
                List<KeyValuePair<int, string>> level1Locations = new List<KeyValuePair<int, string>>();
                level1Locations = ServiceHelper.GetServiceChannel<ILocationService>().GetLevelOneLocationsAssignedByUserId(CommonFunctions.GetMessageDetailInstance(), CultureInfo.CurrentCulture.Name, applicationUser.OrganizationConfiguration.OrganizationId, user.UserId).ToList();
                List<KeyValuePair<int, string>> userLocation = level1Locations.Where(kvp => kvp.Key == user.PrimaryLocation).ToList();
                if (userLocation.Count() > 0)
                {
                    ViewBag.PrimarylocationName = userLocation[0].Value;
                }
            }

            // The language arrives as a numeric string; it is parsed to short, cast to
            // LanguagePreference and replaced by that value's description, so "1" becomes the
            // description of enum value 1.
            user.LanguagePreference = ((LanguagePreference)Convert.ToInt16(user.LanguagePreference)).GetDescription();
            // Both session entries are cleared before the service call, so the next GET starts
            // without step-one data whether or not the add succeeds.
            this.Session["UserDetails"] = null;
            this.Session["UsersAssignedPlans"] = null;
            // Windows authentication stores no password and requests no reset; other modes use the
            // email as login name, store the encrypted random password and set ResetPassword.
            if (applicationUser.ApplicationAuthenticationMode == Convert.ToInt32(AuthenticationMode.Windows))
            {
                user.SensitiveInfo = null;
                user.ResetPassword = false;
            }
            else
            {
                user.LoginName = user.Email;
                user.SensitiveInfo = EncryptionHelper.Encrypt(password);
                user.ResetPassword = true;
            }

            // This runs after the authentication branch, so a user who needs no login ends with
            // null email and login name even when the login name was just set from the email.
            if (!user.IsLoginRequired)
            {
                user.Email = null;
                user.LoginName = null;
            }

            try
            {
                // A result that matches none of the cases below leaves every message empty, so the
                // JSON then carries no success or error text.
                short result = -1;
                MessageDetail message = CommonFunctions.GetMessageDetailInstance();
                result = ServiceHelper.GetServiceChannel<IUserService>().Add(message, user, CultureInfo.CurrentCulture.Name);
                switch (result)
                {
                    // Of the three handled codes, only a send failure fills two fields: success
                    // text plus the mail error.
                    case (short)Torrador.Healthcare.Spark.Common.Enums.UserMessage.UserAddedAndEmailSent:
                        successMessage = Resources.Usr_UserAddedAndEmailSent;
                        break;
                    case (short)Torrador.Healthcare.Spark.Common.Enums.UserMessage.UserAddFailed:
                        errorMessage = Resources.User_AddGeneralException;
                        break;
                    case (short)Torrador.Healthcare.Spark.Common.Enums.UserMessage.UserAddedEmailFailed:
                        successMessage = Resources.Usr_UserAddedText;
                        userEmailErrorMessage = Resources.Usr_MailSendingException;
                        break;
                }
            }
            catch (Exception ex)
            {
                // LogException returns the text that is sent back in the Exception field.
                errorMessage = CommonFunctions.LogException(ex, "UserController.Add");
            }

            // Polluted is never set in this action and is always returned empty; AllowGet lets the
            // JSON result be served to GET requests as well.
            return this.Json(new { Polluted = pollutedMessage, Exception = errorMessage, UserEmailException = userEmailErrorMessage, Success = successMessage, isEnableLuminometerPin = user.IsEnableLuminometerPin }, JsonRequestBehavior.AllowGet);
        }
    }
}
