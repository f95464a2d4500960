/*
 * Serves the Masters-area user screens with JSON: editing a user, checking and deleting users, and
 * building drop-down data for the create/edit form. Most actions read the signed-in user from
 * Session["LoggedInUser"], get a service channel through ServiceHelper, and pass a fresh
 * MessageDetail to it. They turn the short status code the service returns into localized message
 * text. CheckUserIsAdmin and DeleteUsers share Session["DeleteUserIds"]: CheckUserIsAdmin may
 * store a comma-separated id list there, and the next DeleteUsers call deletes those ids instead
 * of the posted ones, then clears the key. EditUserDetails likewise uses the "UserDetails" session
 * entry and clears it on every call.
 */
using ImageResizer;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Mime;
using System.ServiceModel;
using System.Web.Mvc;
using System.Xml.Linq;
using Microsoft.CSharp;
using System.IO.Compression;
using System.Web;
using System.Net.Security;
using System.Web.Script.Serialization;
using System.Security.Cryptography.X509Certificates;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    using Resources = Torrador.Healthcare.Spark.Web.App_LocalResources;

    /// <summary>
    /// Controller for working with users in the Masters area.
    /// </summary>
    public partial class UserController : BaseController
    {
        #region Public Methods
        /// <summary>
        /// Gets the luminometer active count.
        /// </summary>
        /// <param name="plantIds">The plant ids.</param>
        /// <returns>Actionresult</returns>
        public ActionResult GetLuminometerActiveCount(List<int> plantIds)
        {
            string error = string.Empty;
            try
            {
                UserModel loggedinUser = (UserModel)Session["LoggedInUser"];
                // This list stays empty here, so the fallback on the service call below passes an
                // empty array whenever no plant ids are posted.
                List<KeyValuePair<int, string>> plantInformation = new List<KeyValuePair<int, string>>();
                ILocationService retLocationService = ServiceHelper.GetServiceChannel<ILocationService>();
                MessageDetail retMessage = CommonFunctions.GetMessageDetailInstance();

                var array = plantInformation.Select(x => x.Key).ToArray();
                // The posted plant ids are used when there is at least one; null and an empty list
                // both take the fallback array.
                var activeLocationsCount = retLocationService.GetPlantUserPreferenceForLuminometerPin(retMessage, loggedinUser.OrganizationConfiguration.OrganizationId, ((plantIds != null && plantIds.Count != 0) ? plantIds.ToArray() : array));
                JsonResult jsonRes = this.Json(new { ActiveLocationsCount = activeLocationsCount }, JsonRequestBehavior.AllowGet);
                // Raises the serializer's size limit far above its default, so a large result is
                // not rejected while it is turned into JSON.
                jsonRes.MaxJsonLength = Int32.MaxValue - 3;
                return jsonRes;
            }
            catch (Exception ex)
            {
                error = CommonFunctions.LogException(ex, "UserController.CheckUserWithPlantAccess");
                // Errors come back with Error and Count fields instead of ActiveLocationsCount, so
                // the client has to check for Error.
                return this.Json(new { Error = error, Count = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Checks the user with plant access.
        /// </summary>
        /// <param name="UncheckedPlants">The unchecked plants.</param>
        /// <returns>Json result</returns>
        [HttpPost]
        public JsonResult CheckUserWithPlantAccess(List<int> UncheckedPlants)
        {
            string error = string.Empty;
            var plantswithIncorrectAccess = new Tuple<bool, List<int>>(false, new List<int>());
            try
            {
                IUserService retUserService = ServiceHelper.GetServiceChannel<IUserService>();
                MessageDetail retMessage = CommonFunctions.GetMessageDetailInstance();
                CultureInfo cultureInfo = CultureInfo.CurrentCulture;

                // The service returns a pair: Item1 is sent as Status and Item2 as the ids of
                // plants without access.
                plantswithIncorrectAccess = retUserService.CheckUserWithPlantAccess(retMessage, cultureInfo.Name, UncheckedPlants);

                JsonResult jsonRes = this.Json(new { Status = plantswithIncorrectAccess.Item1, PlantsWithoutAccess = plantswithIncorrectAccess.Item2 }, JsonRequestBehavior.AllowGet);
                jsonRes.MaxJsonLength = Int32.MaxValue - 3;
                return jsonRes;
            }
            catch (Exception ex)
            {
                error = CommonFunctions.LogException(ex, "UserController.CheckUserWithPlantAccess");
                // On failure the client gets Error and an empty Count, not Status or
                // PlantsWithoutAccess.
                return this.Json(new { Error = error, Count = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Method to Allow Edit User details
        /// </summary>
        /// <param name="user">User array</param>
        /// <returns>Returns JsonResult</returns>
        [HttpPost]
        public JsonResult EditUserDetails([Bind(Include = "UserId,FirstName,LastName,LoginName,Email,PhoneNo,Pin,RoleId,RoleLevel,RoleNameOld,RoleName,Status,Notes,Password,IsLoginRequired,IsEnableLuminometerPin,SensitiveInfo,LanguagePreference,SamplePlanIds,PlantIds,CreatedBy,PrimaryLocation")] UserListModel user)
        {
            // Variable Decleration and Initialization.
            short status = -1;
            string successMessage = string.Empty;
            string errorMessage = string.Empty;
            string warningMessage = string.Empty;
            string emailExcep = string.Empty;
            string resultUrl = string.Empty;
            // Every audit field below comes from the signed-in user, whatever the client posted,
            // so a post cannot set who made the edit.
            UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
            user.LastEditedBy = loggedInUser.UserId;
            user.DefaultOrganization = loggedInUser.DefaultOrganization;
            user.ResetPassword = loggedInUser.ResetPassword;
            user.LastEditDate = DateTime.UtcNow;
            // When an edit form has stored the user in session, the stored identity, role, plant,
            // status and login values replace the posted ones. Only the other bound fields, such
            // as PhoneNo, Notes, Password and SamplePlanIds, keep what the client sent.
            if (Session["UserDetails"] != null)
            {
                UserListModel userInformation = (UserListModel)Session["UserDetails"];
                user.UserId = userInformation.UserId;
                user.FirstName = userInformation.FirstName;
                user.LastName = userInformation.LastName;
                user.LoginName = userInformation.LoginName;
                user.Email = userInformation.Email;
                user.Pin = userInformation.Pin;
                user.RoleId = userInformation.RoleId;
                user.RoleLevel = userInformation.RoleLevel;
                user.RoleName = userInformation.RoleName;
                user.RoleNameOld = userInformation.RoleNameOld;
                user.IsLoginRequired = userInformation.IsLoginRequired;
                user.IsEnableLuminometerPin = userInformation.IsEnableLuminometerPin;
                user.PlantIds = userInformation.PlantIds;
                user.PrimaryLocation = userInformation.PrimaryLocation;
                user.LanguagePreference = userInformation.LanguagePreference;
                user.Status = userInformation.Status;
                user.SensitiveInfo = userInformation.SensitiveInfo;
                user.CreatedBy = userInformation.CreatedBy;
            }
            // Both session entries are cleared before the update runs, so a later edit never
            // reuses stale data, even when this update fails.
            Session["UserDetails"] = null;
            Session["UsersAssignedPlans"] = null;
            // Under Windows authentication the login name is always the email address.
            if (loggedInUser.ApplicationAuthenticationMode == Convert.ToInt32(AuthenticationMode.Windows))
            {
                user.LoginName = user.Email;
            }

            // Editing another user goes back to the list. A user editing themselves with
            // SensitiveInfo set is sent to the reset-password page instead.
            if (loggedInUser.UserId != user.UserId)
            {
                resultUrl = Url.Action("List", "User", new { area = "Masters" });
            }
            else if (user.SensitiveInfo != null)
            {
                string userNameEmail = user.LoginName;
                // The login name is URL-encoded and encrypted, and then '+' and '/' are swapped
                // for '-' and '_', so the token can go in the query string without those
                // characters. Whatever page reads it must undo the swap before it decrypts.
                userNameEmail = HttpUtility.UrlEncode(userNameEmail);
                userNameEmail = EncryptionHelper.Encrypt(userNameEmail);
                userNameEmail = userNameEmail.Replace('+', '-');
                userNameEmail = userNameEmail.Replace('/', '_');
                resultUrl = "/Password/ResetPassword?userNameEmail=" + userNameEmail;
            }
            else
            {
                resultUrl = Url.Action("List", "User", new { area = "Masters" });
            }

            if (user.LanguagePreference != null)
            {
                // The posted value is a number in string form. It is converted to the
                // LanguagePreference enum and stored as that member's description. A value that
                // isn't numeric throws here, outside the try block.
                user.LanguagePreference = EnumExtension.GetDescription((Torrador.Healthcare.Spark.Web.Enums.LanguagePreference)Convert.ToInt16(user.LanguagePreference));
            }

            // This runs after the redirect URL is built, so the reset link still uses the login
            // name that is cleared here.
            if (!user.IsLoginRequired)
            {
                user.Email = null;
                user.LoginName = null;
            }

            try
            {
                MessageDetail retMessage = CommonFunctions.GetMessageDetailInstance();
                CultureInfo cultureInfo = CultureInfo.CurrentCulture;

                // Setting up the variables and calling the service
                IUserService retUserService = ServiceHelper.GetServiceChannel<IUserService>();
                UserModel loggedinUser = (UserModel)Session["LoggedInUser"];
                List<int> selPlantIds = new List<int>();
                // The user != null test does nothing at this point: user was already dereferenced
                // above.
                if (user != null && loggedinUser.DashboardFilter != null &&
                                    loggedinUser.DashboardFilter.LocationPlantArray != null &&
                                    loggedinUser.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    selPlantIds = loggedinUser.DashboardFilter.LocationPlantArray.ToList();
                }
                else
                {
                    // Until the dashboard has run, the session's filter has no plants: the user's
                    // top-level locations are taken, as the dashboard's run would.
                    selPlantIds = ServiceHelper.GetServiceChannel<ILocationService>().GetLevelOneLocationsAssignedToUser(retMessage, cultureInfo.Name).Select(x => x.Key).ToList();
                }

                // selPlantIds is either the plants chosen in the dashboard filter or the user's
                // level-one locations.
                status = retUserService.Update(retMessage, user, loggedInUser.UserId, cultureInfo.Name, selPlantIds);
                // Only when users change their own language are the session copy's locale and
                // location-based display settings refreshed, taken from the preferences of the
                // primary location. CommonTaskText is then rebuilt so it uses the new locale.
                if (loggedInUser.Preferences != null && user.LanguagePreference != null && loggedInUser.UserId == user.UserId)
                {
                    LocationPreferenceModel locpref = retUserService.GetPreferenceForPrimayLocation(retMessage, loggedInUser.OrganizationConfiguration.OrganizationId, user.PrimaryLocation);
                    loggedInUser.Preferences.PreferredLocale = user.LanguagePreference;
                    if (locpref != null)
                    {
                        // The cast throws if the location preference has no storage period.
                        loggedInUser.OrganizationConfiguration.MobileDataStoragePeriod = (int)locpref.MobileDataStoragePeriod;
                        loggedInUser.OrganizationConfiguration.NumberFormat = locpref.NumberFormat;
                        loggedInUser.OrganizationConfiguration.IsMilitaryTime = locpref.IsMilitaryTime;
                        loggedInUser.OrganizationConfiguration.DateFormat = locpref.DateFormat;
                        loggedInUser.OrganizationConfiguration.SessionTimeout = locpref.SessionTimeout;
                        loggedInUser.OrganizationConfiguration.TemperatureUnit = locpref.TemperatureUnit;
                        loggedInUser.OrganizationConfiguration.RequirePasswordforDevice = locpref.RequirePasswordForDevice;
                    }

                    CommonFunctions.UpdateCommonTaskText(loggedInUser);
                }

                // Status 8 means the service hit an exception. In every other case a self-edit
                // copies the new name and email onto the signed-in user object.
                if (status != 8 && user.UserId == loggedInUser.UserId)
                {
                    loggedInUser.Email = user.Email;
                    loggedInUser.FirstName = user.FirstName;
                    loggedInUser.LastName = user.LastName;
                }

                // Status codes not listed here leave all messages empty, and the response still
                // carries the result URL.
                switch (status)
                {
                    case 11:
                        warningMessage = Resources.Resources.Usr_AtleastOneAdminUser;
                        break;
                    case 6:              // For Success
                        successMessage = Resources.Resources.Usr_UserUpdated;
                        break;
                    case 9:
                        successMessage = Resources.Resources.Usr_UserUpdatedAndEmailSent;
                        break;
                    case 10:
                        successMessage = Resources.Resources.Usr_UserUpdatedAndEmailFailed;
                        break;
                    case 12:
                        successMessage = Resources.Resources.UserResetPasswordEmailSent;
                        break;
                    case 13:
                        successMessage = Resources.Resources.UserResetPasswordEmailNotSent;
                        break;
                    case 8:             // For Exception
                        warningMessage = Resources.Resources.Usr_GeneralException;
                        break;
                    case 5:            // For Success and Mail Excep
                        successMessage = Resources.Resources.Usr_UserUpdated;
                        emailExcep = Resources.Resources.Usr_MailSendingException;
                        if (loggedInUser.UserId != user.UserId)
                        {
                            // When the email fails while editing someone else, the URL is cleared
                            // so the client stays on the page and can show the email warning.
                            resultUrl = string.Empty;
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                // logging the exception
                warningMessage = CommonFunctions.LogException(ex, "UserController.EditUserDetails");
            }

            return Json(new { Error = errorMessage, Warning = warningMessage, EmailExcep = emailExcep, Success = successMessage, ResultURL = resultUrl, IsEnableLuminometerPin = user.IsEnableLuminometerPin }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Deletes the users.
        /// </summary>
        /// <param name="UserIDs">The user i ds.</param>
        /// <returns>
        /// Json result
        /// </returns>
        [HttpPost]
        public JsonResult DeleteUsers(int[] UserIDs)
        {
            List<int> userids = new List<int>();
            string successMessage = string.Empty;
            string warningMessage = string.Empty;
            UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
            // An id list stored by CheckUserIsAdmin takes priority over the posted ids. For
            // example, a stored "4,7,9" becomes [4, 7, 9]. Int32.Parse throws on any entry that
            // isn't a number.
            if (!string.IsNullOrEmpty(Session["DeleteUserIds"] as string))
            {

                string[] oDeleteUserIds = Convert.ToString(Session["DeleteUserIds"]).Split(',');
                int[] aDeleteUserIds = new int[oDeleteUserIds.Length];
                for (int i = 0; i < oDeleteUserIds.Length; i++)
                {
                    aDeleteUserIds[i] = Int32.Parse(oDeleteUserIds[i]);
                }
                userids = aDeleteUserIds.ToList();
            }
            else
            {
                // Throws when nothing is posted and no id list is stored in session.
                userids = UserIDs.ToList();
            }
            // Users cannot delete themselves. Only the first occurrence of their id is removed, so
            // with stored "4,7,9" and signed-in user 7 the list becomes [4, 9].
            if (userids.Contains(loggedInUser.UserId))
            {
                userids.RemoveAt(userids.IndexOf(loggedInUser.UserId));
            }
            IList<UserListModel> retUserList = new List<UserListModel>();
            // Each model carries only an id. The loop below adds the DELETED status and audit
            // fields, so deletion is a status update through the service.
            for (int i = 0; i < userids.Count; i++)
            {
                UserListModel tmpusermodel = new UserListModel();
                tmpusermodel.UserId = userids[i];
                retUserList.Add(tmpusermodel);
            }
            short status = -1;
            if (retUserList != null && (UserModel)Session["LoggedInUser"] != null)
            {
                try
                {
                    foreach (UserListModel user in retUserList)
                    {
                        if (user != null)
                        {
                            user.Status = (short)Torrador.Healthcare.Spark.Common.UserStatus.DELETED;
                            user.LastEditedBy = loggedInUser.UserId;
                            user.DefaultOrganization = loggedInUser.DefaultOrganization;
                            user.LastEditDate = DateTime.UtcNow;
                        }
                    }

                    MessageDetail retMessage = CommonFunctions.GetMessageDetailInstance();
                    // Setting up the variables and calling the service
                    IUserService retUserService = ServiceHelper.GetServiceChannel<IUserService>();
                    status = retUserService.Delete(retMessage, retUserList, loggedInUser.UserId);
                    switch (status)
                    {
                        // 14 is success and 15 is a general failure. Any other code, including the
                        // starting -1, is reported with the NullObject text.
                        case 14:
                            successMessage = Resources.Resources.Usr_UserDeleted;
                            break;
                        case 15:
                            warningMessage = Resources.Resources.Usr_GeneralException;
                            break;
                        default:
                            warningMessage = Resources.Resources.NullObject;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // logging the exception
                    warningMessage = CommonFunctions.LogException(ex, "UserController.DeleteUsers");
                }
            }

            // The stored id list is removed on every path, so it applies to a single delete call
            // only.
            Session.Remove("DeleteUserIds");
            return Json(new { Warning = warningMessage, Success = successMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// A lazy iterator that turns a comma-separated string into integers. Null or empty input
        /// yields nothing, and any piece that fails int.TryParse is skipped, so "1,x, 3" yields 1
        /// and 3 (surrounding spaces are accepted).
        /// </summary>
        public static IEnumerable<int> StringToIntList(string str)
        {
            if (String.IsNullOrEmpty(str))
                yield break;
            foreach (var s in str.Split(','))
            {
                int num;
                if (int.TryParse(s, out num))
                    yield return num;
            }
        }

        /// <summary>
        /// Checks if user is the last admin user.
        /// </summary>
        /// <param name="UserIDs">The user i ds.</param>
        /// <returns>Returns JsonResult</returns>
        [HttpPost]
        public JsonResult CheckUserIsAdmin(int[] UserIDs)
        {
            string successMessage = string.Empty;
            string errorMessage = string.Empty;
            bool userlogin = false;
            UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
            string singleUserdata = string.Empty;
            try
            {
                if (UserIDs != null)
                {
                    // userlogin tells the client the signed-in user was among those selected. That
                    // id is then removed, so the last-admin check only covers other users.
                    userlogin = UserIDs.Contains(loggedInUser.UserId);
                    UserIDs = UserIDs.Where(val => val != loggedInUser.UserId).ToArray();
                    List<SingleAdminUserListModel> delUserList = new List<SingleAdminUserListModel>();

                    // Setting up the variables and calling the service
                    IUserService retUserService = ServiceHelper.GetServiceChannel<IUserService>();
                    MessageDetail retMessage = CommonFunctions.GetMessageDetailInstance();
                    // The service result tells the client what the selection would mean for the
                    // remaining admin users. The scenario value of the first entry decides the
                    // follow-up.
                    delUserList = retUserService.checkUserIsLastAdmin(retMessage, Convert.ToInt32(loggedInUser.UserId), UserIDs.ToArray());
                    if (delUserList != null)
                    {

                        // With an empty list FirstOrDefault gives 0, so no ids are stored.
                        int scenarioAdmin = delUserList.Select(x => x.scenario).FirstOrDefault();
                        if (scenarioAdmin == 3 || scenarioAdmin == 4 || scenarioAdmin == 5)
                        {
                            // For scenarios 3, 4 and 5, the DeleteUserIds of the first entry are
                            // joined with commas, for example "4,9". That string is stored for
                            // DeleteUsers to use in place of the ids the client posts next.
                            var r = Array.ConvertAll(delUserList.Select(x => x.DeleteUserIds).ToArray()[0], ele => ele.ToString());
                            var CollectedDeleteIds = string.Join(",", r);

                            Session["DeleteUserIds"] = Convert.ToString(CollectedDeleteIds);
                        }


                        successMessage = Resources.Resources.CommentDeletion_SuccessMessage;
                        // The list is serialized to a string here, so SingleUser reaches the
                        // client as JSON text inside the JSON response and has to be parsed a
                        // second time.
                        singleUserdata = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(delUserList);
                    }
                    else
                    {
                        errorMessage = Resources.Resources.Comment_Exception;
                    }

                }
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "CapacommentsController.DeleteComments");
            }

            // When UserIDs is null, every field stays at its initial value: empty strings and
            // false.
            JsonResult jsonRes = this.Json(new { SingleUser = singleUserdata, UserstatusLoggedIn = userlogin, error = errorMessage, success = successMessage }, JsonRequestBehavior.AllowGet);
            jsonRes.MaxJsonLength = Int32.MaxValue - 3;
            return jsonRes;
        }

        /// <summary>
        /// Method to test Auto generated password
        /// </summary>
        /// <returns>Returns a random string</returns>
        public string GeneratePassword()
        {
            // As an MVC action, the returned string is written directly as the response body.
            return CommonFunctions.GenerateRandomPassword();
        }

        /// <summary>
        /// Gets the customer roles.
        /// </summary>
        /// <returns>Json Result</returns>
        public JsonResult GetOrganizationRoles()
        {
            try
            {
                // Initializing the instance to get the organization roles from DB
                List<OrganizationRolesModel> orgRolesInformation = FetchOrganizationRoles();

                // Role levels 3, 7 and 6 get localized administrator, supervisor and technician
                // names. Other levels keep the name from the database.
                orgRolesInformation.ForEach(x =>
                {
                    if (x.RoleLevel == 3)
                    {
                        x.RoleName = Resources.Resources.AdministratorRole_Text;
                    }
                    else if (x.RoleLevel == 7)
                    {
                        x.RoleName = Resources.Resources.SupervisorRole_Text;
                    }
                    else if (x.RoleLevel == 6)
                    {
                        x.RoleName = Resources.Resources.TechnicianRole_Text;
                    }
                });

                return Json(orgRolesInformation, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                ViewBag.Message = CommonFunctions.LogException(ex, "UserController.GetOrganizationRoles");
            }

            // On failure the action returns null, which MVC turns into an empty response. The
            // logged message goes into ViewBag, which a JSON client never sees.
            return null;
        }

        public JsonResult GetUserStatus(short selectedStatus = 0)
        {
            var model = UserStatus(selectedStatus);
            return Json(model, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// DELETED is added to the standard status list only when it is the current status, so a
        /// deleted user's status can still be displayed but is not offered as a choice for others.
        /// </summary>
        public List<SelectListItem> UserStatus(short selectedStatus = 0)
        {
            List<SelectListItem> result = CommonFunctions.GetEnumStatus();
            if (selectedStatus == (short)Torrador.Healthcare.Spark.Common.UserStatus.DELETED)
            {
                SelectListItem deletedUser = new SelectListItem();
                // The display text is found by using the enum member's description as a resource
                // key.
                deletedUser.Text = CommonFunctions.GetResourceKeyValue(EnumExtension.GetDescription((Torrador.Healthcare.Spark.Common.UserStatus)selectedStatus));
                deletedUser.Value = selectedStatus.ToString();
                result.Add(deletedUser);
            }
            return result;

        }
        /// <summary>
        /// Binds the service based on supplied model.
        /// </summary>
        /// <returns>Returns JsonResult</returns>
        public JsonResult GetCreateUserDdlData(short selectedStatus = 0)
        {
            try
            {
                CreateDDlModel allDropDowns = new CreateDDlModel();
                MessageDetail retMessage = CommonFunctions.GetMessageDetailInstance();
                CultureInfo cultureInfo = CultureInfo.CurrentCulture;
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];

                // Setting up the variables and calling the service
                IUserService retUserService = ServiceHelper.GetServiceChannel<IUserService>();
                // The service supplies the roles and other lists. The languages and statuses it
                // returns are replaced below with lists built here.
                allDropDowns = retUserService.GetCreateUserDdlData(retMessage, cultureInfo.Name);
                allDropDowns.Languages = new List<KeyValuePair<string, string>>();
                allDropDowns.UserStatus = new List<KeyValuePair<string, string>>();
                var UserStatus = CommonFunctions.GetEnumStatusForUser();
                // Same rule as UserStatus: DELETED is added only when the edited user already has
                // that status.
                if (selectedStatus == (short)Torrador.Healthcare.Spark.Common.UserStatus.DELETED)
                {
                    SelectListItem deletedUser = new SelectListItem();
                    deletedUser.Text = CommonFunctions.GetResourceKeyValue(EnumExtension.GetDescription((Torrador.Healthcare.Spark.Common.UserStatus)selectedStatus));
                    deletedUser.Value = selectedStatus.ToString();
                    UserStatus.Add(new KeyValuePair<string, string>(deletedUser.Text, deletedUser.Value));
                }
                allDropDowns.UserStatus = UserStatus;
                string defaultLangOrgp = string.Empty;
                var items = new List<KeyValuePair<string, string>>();
                var Langs = CommonFunctions.GetEnumLanguagePreference();
                foreach (var item in Langs)
                {
                    // The organization default is matched against the raw enum text before that
                    // text is replaced with its localized label, so this comparison must stay
                    // ahead of the next line. It ignores case, and if nothing matches,
                    // DefaultLanguageOrG is empty.
                    if (item.Text.ToLower() == loggedInUser.OrganizationLocale.ToLower()) { defaultLangOrgp = item.Value; }
                    // The label comes from the resource key "UsrPref_Lang" plus the value, so
                    // value "2" looks up "UsrPref_Lang2".
                    item.Text = CommonFunctions.GetResourceKeyValue("UsrPref_Lang" + item.Value);
                    items.Add(new KeyValuePair<string, string>(item.Text, item.Value));
                }
                // Languages are sorted by their localized label, and the value breaks ties.
                items = items.OrderBy(item => item.Key)
                           .ThenBy(item => item.Value)
                           .Select(item => new KeyValuePair<string, string>(item.Key, item.Value))
                           .ToList();
                allDropDowns.Languages = items;
                // Each role keeps its level key, and its name becomes the resource "RoleLevel_"
                // plus that key, for example "RoleLevel_3".
                allDropDowns.OrganizationRoles = allDropDowns.OrganizationRoles.Select(x => new KeyValuePair<short, string>(x.Key, CommonFunctions.GetResourceKeyValue("RoleLevel_" + x.Key))).ToList();
                return Json(new { RolesList = allDropDowns, DefaultLanguageOrG = defaultLangOrgp }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                ViewBag.Message = CommonFunctions.LogException(ex, "UserController.GetCreateUserDdlData");
            }

            // As in GetOrganizationRoles, a failure gives an empty response, and the logged
            // message goes into ViewBag.
            return null;
        }
        #endregion Public Methods
    }
}
