/*
 * Runs the web app's two-step sign-in and its sign-off. The GET LogOn action labels the login page
 * by the authentication mode that the service reports. LogOnUserNameOrEmail checks the entered
 * name, decides whether a password change or reset is needed, and leaves IsFirstTimeLogin, UserId
 * and enforceStrongPassword in session. The POST LogOn reads those keys, saves a new password when
 * required, authenticates the encrypted password, loads the user detail into session and routes
 * the user by role level and configuration progress. LogOff clears the session and the
 * authentication cookie and turns off caching. Each remote call goes through a service channel,
 * and the POST actions first store the workflow destination in session through
 * EstablishConnection.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;

namespace Torrador.Healthcare.Spark.Web.Controllers
{
    /// <summary>
    /// Every action talks to back-end services through ServiceHelper channels and passes data
    /// between requests through Session keys rather than through view models.
    /// </summary>
    public class LogOnController : BaseController
    {
        /// <summary>
        /// Static, so one value is shared by every request in the application domain, not held per
        /// user. LogOff sets it to true and the GET LogOn resets it to false; nothing else in this
        /// class reads it.
        /// </summary>
        private static bool IsSignOut = false;
        /// <summary>
        /// Static and shared across all requests. GetApplicationMode fills it with the mode string,
        /// which is compared against "1" and "0". LogOnUserNameOrEmail reads it without refreshing
        /// it, so it holds whatever the most recent GetAuthenticationMode call stored. It is empty
        /// until the first successful call.
        /// </summary>
        private static string ApplicationAuthenticationMode = string.Empty;

        /// <summary>
        /// Renders the login page to enter login credentials
        /// </summary>
        /// <returns>ActionResult</returns>
        public ActionResult LogOn(string returnUrl)
        {
            ViewBag.ReturnUrl = returnUrl;
            // Drops the name recorded by an earlier successful first step, so a fresh page load
            // starts without an accepted user name.
            Session["UsernameOrEmail"] = null;
            // Mode "1" shows the email label and the non-LDAP heading, and "0" shows the username
            // label and the LDAP heading. Any other value falls to the combined email-or-username
            // label, including an empty string when the service was never reached.
            ViewBag.AuthenticationMode = GetAuthenticationMode();
            if (ViewBag.AuthenticationMode == "1")
            {
                ViewBag.UsernameOrEmail = Resources.Usr_GridEmail;
                ViewBag.LoginPageHeading = Resources.NonLDAPLoginHeadingText;
            }
            else
            {
                if (ViewBag.AuthenticationMode == "0")
                {
                    ViewBag.UsernameOrEmail = Resources.Audit_ColHeaderUsername;
                    ViewBag.LoginPageHeading = Resources.LDAPLoginHeadingText;
                }
                else
                {
                    ViewBag.UsernameOrEmail = Resources.Usr_GridEmailorUserName;
                    ViewBag.LoginPageHeading = Resources.LoginHeadingText;
                }
            }
            // The flag is only reset here; it has no other effect on the page.
            if (IsSignOut)
            {
                IsSignOut = false;
            }

            return this.View();
        }

        /// <summary>
        /// Sets the connection properties for WCF Service
        /// </summary>
        private void EstablishConnection(string userName)
        {
            // Called with the trimmed user name before the services are used, so that WorkFlowId
            // is already in session for later calls in the same request.
            MessageDetail messageDetail = CommonFunctions.EstablishConnectionToService(userName);
            Session["WorkFlowId"] = messageDetail.Destination;
        }

        /// <summary>
        /// Gets Authentication mode-AD/Database
        /// </summary>
        private void GetApplicationMode()
        {
            try
            {
                var serviceChannel = ServiceHelper.GetServiceChannel<IUserAuthentication>();
                // Replaces the process-wide ServicePointManager callback with one that accepts a
                // server certificate only when there are no SSL policy errors. Because it is
                // global, it applies to every outgoing HTTPS call in the process, and it is
                // reassigned before several service calls in this class.
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                ApplicationAuthenticationMode = serviceChannel.GetAuthenticationMode();
            }
            catch (Exception ex)
            {
                // On failure the static field keeps its previous value, and the logged message is
                // placed in ViewBag.Message for the view.
                ViewBag.Message = CommonFunctions.LogException(ex, "LogOnController.GetAuthenticationMode");
            }
        }

        /// <summary>
        /// Reads Authentication mode from the authentication service
        /// </summary>
        /// <returns>Value to denote the authentication mode</returns>
        public string GetAuthenticationMode()
        {
            var message = string.Empty;
            // Refreshes the shared static field from the service, then returns it, so callers
            // always get the latest value fetched by any request.
            GetApplicationMode();

            try
            {
                return ApplicationAuthenticationMode;
            }
            catch (Exception ex)
            {
                return CommonFunctions.LogException(ex, "LogOnController.GetAuthenticationMode");
            }
        }


        /// <summary>
        /// Checks if user is in Active state in DB or LDAP. if User is in Active state calls LogOn service to validate credentials
        /// </summary>
        /// <param name="userObj">The user object with username value set in it</param>
        /// <returns>Errormessage - In case of any error,PasswordChange - True if user logged in first time</returns>
        [HttpPost]
        public ActionResult LogOnUserNameOrEmail([Bind(Include = "UserName")]LoginUserModel userObj)
        {
            // These defaults go back in the JSON whenever no branch overwrites them; redirectLink
            // stays empty in every path of this method.
            var errorMessage = string.Empty;
            var userNameAvailableMessage = string.Empty;
            var redirectLink = string.Empty;
            EmailSettingModel emailSetting = null;
            try
            {
                // Clears state from any earlier attempt, so a stale first-time-login flag or user
                // id cannot be picked up by the following LogOn post.
                Session["IsFirstTimeLogin"] = null;
                Session["UserId"] = null;
                Session["enforceStrongPassword"] = null;
                Session["PreviousSelectlocations"] = null;

                var authenticationChannel = ServiceHelper.GetServiceChannel<IUserAuthentication>();
                var userServiceChannel = ServiceHelper.GetServiceChannel<IUserService>();
                var cultureInfo = CultureInfo.CurrentCulture;
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                // Set the connection values for the WCF Service
                this.EstablishConnection(userObj.UserName.Trim());

                var message = CommonFunctions.GetMessageDetailInstance();
                //no authentication required, only check for user status
                var resultUserStatus = userServiceChannel.GetUserStatus(message, userObj.UserName, cultureInfo.Name);
                // Status 0 is reported as an unknown name with code 615, 2 and 3 as a locked or
                // inactive account, and 4 as not invited. Any other value continues to the
                // authentication call below.
                if (resultUserStatus == 0)
                {
                    //Username {UserName} is Incorrect. Please enter correct Username (Code:615)
                    return Json(new
                    {
                        ErrorMessage = Resources.FrgPass_UserNameErr + "(" + Resources.Code_Text + 615 + ")"
                    }
                    , JsonRequestBehavior.AllowGet);
                }
                else if (resultUserStatus == 2)
                {
                    //Account Locked or Inactive, please contact administrator
                    return Json(new
                    {
                        ErrorMessage = Resources.UserAccountLockedOrInactive
                    },
                                            JsonRequestBehavior.AllowGet);
                }
                else if (resultUserStatus == 3)
                {
                    //Account Locked or Inactive, please contact administrator
                    return Json(new
                    {
                        ErrorMessage = Resources.UserAccountLockedOrInactive
                    },
                                            JsonRequestBehavior.AllowGet);
                }
                else if (resultUserStatus == 4)
                {
                    //Contact administrator
                    return Json(new
                    {
                        ErrorMessage = Resources.UserAccountNotInvited
                    },
                                            JsonRequestBehavior.AllowGet);
                }

                // RequestType is 3 for this name-only call and 1 for the password call in LogOn. A
                // returned StatusCode of 637 is taken as a first-time login that must change its
                // password.
                userObj.RequestType = 3;
                message = authenticationChannel.AuthenticateUser(message, userObj, cultureInfo.Name);
                var passwordChangeStatus = message.StatusCode == 637;
                Session["IsFirstTimeLogin"] = passwordChangeStatus;
                var userPasswordRule = true;
                int userId = 0;
                var locale = CommonFunctions.GetLocaleInformation();
                // The id is looked up separately, and a result of 0 is answered with the same
                // unknown-name error (code 615) as status 0.
                userId = userServiceChannel.GetUserId(userObj.UserName, locale);
                if (userId == 0)
                {
                    return Json(new
                    {
                        ErrorMessage = Resources.FrgPass_UserNameErr + "(" + Resources.Code_Text + 615 + ")"
                    },
   JsonRequestBehavior.AllowGet);
                }
                // A first-time login, for any name other than one fixed support account, reads the
                // organization's password-strength rule. It stores the id and the rule in session
                // for LogOn to use when saving the new password.
                if (passwordChangeStatus && userObj.UserName.ToLower() != "support.user@company.example")
                {
                    userPasswordRule = ServiceHelper.GetServiceChannel<IUserPreferencesService>().GetPasswordType(userId, locale);
                    Session["UserId"] = userId;
                    Session["enforceStrongPassword"] = userPasswordRule;
                }
                else
                {
                    // Runs when there is no first-time login, or for the fixed support account.
                    // The pending-reset check only runs when the mode is not "0" and the name is
                    // not that support account.
                    if (userObj.UserName.ToLower() != "support.user@company.example" && ApplicationAuthenticationMode != "0")
                    {
                        var organizationName = string.Empty;
                        bool isEmailNotificationEnabled = false;
                        // Email notification counts as enabled only when the locale holds an
                        // organization name, settings exist for it, and the flag equals
                        // Constants.IntegerTrueString; otherwise it stays false.
                        if (locale.TryGetValue(Constants.OrganizationNameKey, out organizationName))
                        {
                            emailSetting = userServiceChannel.ReadEmailConfiguration(organizationName);
                            isEmailNotificationEnabled = (emailSetting != null) ? (emailSetting.IsEmailNotificationEnabled == Constants.IntegerTrueString ? true : false) : false;
                        }

                        if (userServiceChannel.GetResetPasswordStatus(userId, locale))
                        {
                            // The name is URL-encoded and then encrypted.
                            string encryptedUserName = HttpUtility.UrlEncode(userObj.UserName);
                            encryptedUserName = EncryptionHelper.Encrypt(encryptedUserName);

                            //making the format of encrypted string URL friendly
                            encryptedUserName = encryptedUserName.Replace('+', '-');
                            // Replacing '+' with '-' and '/' with '_' keeps the ciphertext usable
                            // as a URL route value. For example, "ab+c/d" becomes "ab-c_d".
                            encryptedUserName = encryptedUserName.Replace('/', '_');

                            // When notifications are on, the user is told the reset goes through
                            // email instead of receiving the reset-page link.
                            if (isEmailNotificationEnabled)
                            {
                                return Json(new
                                {
                                    RedirectLink = Url.Action(""),
                                    errorMessage = Resources.UserAccountResetThroughEmail,
                                }, JsonRequestBehavior.AllowGet);
                            }

                            // errorMessage is still empty at this point; the client gets the
                            // encrypted name inside the ResetPassword link.
                            return Json(new
                            {
                                RedirectLink = Url.Action("ResetPassword", "Password", new { UserName = encryptedUserName }),
                                errorMessage
                            }, JsonRequestBehavior.AllowGet);
                        }

                    }
                }

                // An empty ErrorMessage from AuthenticateUser means the name was accepted. It is
                // then remembered in session and reported as available.
                if (message.ErrorMessage.Length > 0)
                {
                    errorMessage = message.ErrorMessage;
                }
                else
                {
                    userNameAvailableMessage = "User is Available";
                    Session["UsernameOrEmail"] = userObj.UserName;
                }

                // EnforceStrongPassword stays true unless the first-time branch fetched the
                // organization's actual rule.
                return Json(new
                {
                    ErrorMessage = errorMessage,
                    UserNameAvailableMessage = userNameAvailableMessage,
                    PasswordChange = passwordChangeStatus,
                    EnforceStrongPassword = userPasswordRule,
                    RedirectLink = redirectLink,
                }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Any exception, service faults included, is logged and its text returned.
                // PasswordChange and EnforceStrongPassword are left out of this response.
                errorMessage = CommonFunctions.LogException(ex, "LogOnController.LogOnUserNameOrEmail");
                return Json(
                  new
                  {
                      ErrorMessage = errorMessage,
                      UserNameAvailableMessage = userNameAvailableMessage,
                      RedirectLink = redirectLink,
                  },
                  JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Validates login credentials and logs in user to landing pages
        /// </summary>
        /// <param name="userObj">The user object with credentiasl entered by user</param>
        /// <param name="returnUrl">The url to which the user needs to be redirected to after login</param>
        /// <returns>ActionResult</returns>
        [HttpPost]
        public ActionResult LogOn([Bind(Include = "UserName,Password")]LoginUserModel userObj, string returnUrl)
        {
            UserModel loggedInUser = null;
            try
            {
                var authenticationChannel = ServiceHelper.GetServiceChannel<IUserAuthentication>();
                var cultureInfo = CultureInfo.CurrentCulture;
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                //Set the connection values for the WCF Service
                this.EstablishConnection(userObj.UserName.Trim());

                // Refreshes the mode. Here only "1" selects the email label; every other value
                // selects the username label.
                ViewBag.AuthenticationMode = GetAuthenticationMode();

                if (ViewBag.AuthenticationMode == "1")
                {
                    ViewBag.UsernameOrEmail = Resources.Usr_GridEmail;
                }
                else
                {
                    ViewBag.UsernameOrEmail = Resources.Audit_ColHeaderUsername;
                }

                var message = CommonFunctions.GetMessageDetailInstance();

                // The password is encrypted once. The same ciphertext is used both to save a new
                // first-time password and to authenticate. The strength check below still sees the
                // plain text, because userObj.Password is only overwritten afterwards.
                var passwordBytes = EncryptionHelper.Encrypt(userObj.Password);
                userObj.RequestType = 1;

                // First time login of PELDERIO user to force change the password
                if (Session["IsFirstTimeLogin"] != null && Session["IsFirstTimeLogin"].ToString() == "True")
                {
                    string enforceStrongPassword = Convert.ToString(Session["enforceStrongPassword"]);
                    // The strength check applies only in mode "1" and when the stored rule is
                    // "True". A failure is thrown as a FaultException, caught at the end of LogOn,
                    // and shown in ViewBag.Message.
                    if (ViewBag.AuthenticationMode == "1" && enforceStrongPassword == "True" && !this.ValidatePassword(userObj.Password))
                    {
                        throw new FaultException(Resources.ChgPass_CriteriaErr);
                    }

                    userObj.Password = passwordBytes;
                    var userSPChannel = ServiceHelper.GetServiceChannel<IUserService>();
                    var locale = CommonFunctions.GetLocaleInformation();
                    ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                    // Without a stored UserId nothing is saved, but the flow still goes on to
                    // authenticate with the entered password.
                    if (Session["UserId"] != null)
                    {
                        int userID = (int)Session["UserId"];

                        if (!userSPChannel.SavePassword(userID, userObj.Password, locale))
                        {
                            throw new FaultException(Resources.RegisterUser_ErrorMessage);
                        }

                        // Clearing these keys after a successful save means a repeated post
                        // authenticates normally instead of saving again.
                        Session["UserId"] = null;
                        Session["IsFirstTimeLogin"] = null;
                        Session["enforceStrongPassword"] = null;
                    }
                }

                userObj.Password = passwordBytes;

                // Status 613 and 614 are kept as flags and later copied onto the user model as
                // Is3MUser and ShowPasswordGenerationByDate.
                message = authenticationChannel.AuthenticateUser(message, userObj, cultureInfo.Name);
                var passwordMigrationStatus = message.StatusCode == 613;
                var passwordGenerationStatus = message.StatusCode == 614;

                var loginServiceChannel = ServiceHelper.GetServiceChannel<IUserService>();
                message = CommonFunctions.GetMessageDetailInstance();
                loggedInUser = loginServiceChannel.GetUserDetail(message, cultureInfo.Name);

                NotificationModelForUser notificationStatus = new NotificationModelForUser();
                // Each login puts a fresh notification model in session with every popup enabled.
                notificationStatus = GetDefaultNotificationStatus();
                Session["NotificationPopupStatus"] = notificationStatus;

                // A null user detail skips all routing and returns the login view with no message
                // set.
                if (loggedInUser != null)
                {
                    // Picks the role entry for the user's default organization.
                    var currentUserOrgRole = loggedInUser.UserOrganizationRoles.FirstOrDefault(expression => expression.OrganizationId == loggedInUser.DefaultOrganization);

                    // In an organization with a multi-location sample plan, role levels other than
                    // 3 and 1 get RestrictAccess and the login view. If the service check fails it
                    // returns false, so no restriction applies.
                    if (IsOrganizationHavingMultiLocationSP() && currentUserOrgRole.RoleLevel != 3 && currentUserOrgRole.RoleLevel != 1)
                    {
                        ViewBag.RestrictAccess = true;
                    }
                    else
                    {
                        if (loggedInUser.Preferences != null)
                        {
                            CommonFunctions.SetCulture(loggedInUser.Preferences.PreferredLocale);
                        }

                        // The organization id from GetLanguageInformation drives both
                        // configuration reads below.
                        var organizationId = CommonFunctions.GetLanguageInformation(loggedInUser);
                        var organizationConfigChannel = ServiceHelper.GetServiceChannel<IOrganizationConfigurationService>();
                        var isDeleteObject = organizationConfigChannel.GetOrganizationConfigurationDeleteObjectValue(message, organizationId);
                        var organizationConfig = organizationConfigChannel.GetOrganizationConfiguration(message, organizationId);
                        if (loggedInUser != null)
                        {
                            loggedInUser.Is3MUser = passwordMigrationStatus;
                            loggedInUser.ShowPasswordGenerationByDate = passwordGenerationStatus;
                            loggedInUser.OrganizationConfiguration.DeleteObjects = isDeleteObject;

                            // organizationConfig may not be found
                            if (organizationConfig != null)
                            {
                                // A positive configured timeout is kept, and anything else becomes
                                // 1. For example, 20 stays 20, while 0 or -5 gives 1. The value
                                // comes from the user model's own OrganizationConfiguration;
                                // organizationConfig only serves as a presence check.
                                loggedInUser.SessionTimeout = loggedInUser.OrganizationConfiguration.SessionTimeout > 0 ? loggedInUser.OrganizationConfiguration.SessionTimeout : 1;
                            }
                            else
                            {
                                loggedInUser.SessionTimeout = 1;
                            }

                            // Stored before any redirect decision, so the user is in session even
                            // when a password-change redirect or a fault follows.
                            Session["LoggedInUser"] = loggedInUser;

                            // check if SA
                            var currentUserRoleLevel = 0;
                            // The role level for this check comes from the first role in the list,
                            // not from the default-organization role used elsewhere.
                            if (loggedInUser.UserOrganizationRoles.Count > 0)
                            {
                                currentUserRoleLevel = loggedInUser.UserOrganizationRoles[0].RoleLevel;
                            }

                            // For role levels 7 and 6, incomplete configuration throws a fault
                            // that ends up as the view message. Complete configuration in SPARK
                            // mode with ResetPassword set goes to ChangePasswordFirst whatever
                            // Is3MUser holds.
                            if (currentUserRoleLevel == 7 || currentUserRoleLevel == 6)
                            {
                                if (loggedInUser.IsConfigurationComplete)
                                {
                                    if (loggedInUser.ApplicationAuthenticationMode == (int)Enums.EnumAuthenticationMode.SPARK)
                                    {
                                        if (loggedInUser.ResetPassword)
                                        {
                                            return RedirectToAction("ChangePasswordFirst", "Password");
                                        }
                                    }
                                }
                                else
                                {
                                    throw new System.ServiceModel.FaultException(Resources.OrgConf_NotCompleted);
                                }
                            }

                            // For all other users the forced change applies only when Is3MUser
                            // (status 613) is false.
                            if (loggedInUser.ApplicationAuthenticationMode == (int)Enums.EnumAuthenticationMode.SPARK &&
                                loggedInUser.ResetPassword && !loggedInUser.Is3MUser)
                            {
                                return RedirectToAction("ChangePasswordFirst", "Password");
                            }

                            return RedirectUser(loggedInUser, returnUrl);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure in the flow, including faults thrown on purpose above, ends here
                // with its logged text shown on the re-rendered login view.
                ViewBag.Message = CommonFunctions.LogException(ex, "LogOnController.LogOn");
            }

            return this.View();
        }

        /// <summary>
        /// Redirect user User/Admin/Non Conf user
        /// </summary>
        /// <param name="loggedInUser">Logged in user udetial</param>
        /// <param name="returnUrl">return to any page</param>
        /// <returns></returns>
        private ActionResult RedirectUser(UserModel loggedInUser, string returnUrl)
        {
            // Role level 3 goes to the introduction on first login (no LastLoginDateTime) and
            // otherwise to admin routing. Level 1 switches culture and then uses admin routing.
            // Any other level uses normal routing only when configuration is complete.
            var currentUserOrgRole = loggedInUser.UserOrganizationRoles.FirstOrDefault(expression => expression.OrganizationId == loggedInUser.DefaultOrganization);

            if (currentUserOrgRole != null)
            {
                if (currentUserOrgRole.RoleLevel == 3)
                {
                    if (!loggedInUser.LastLoginDateTime.HasValue)
                    {
                        return RedirectToAction("Introduction1", "Home");
                    }

                    return RedirectAdminUser(loggedInUser, returnUrl);
                }
                else if (currentUserOrgRole.RoleLevel == 1)
                {
                    // Thread culture is set from the organization's locale before the task texts
                    // are updated, so they are produced in that language. An invalid locale name
                    // makes the CultureInfo constructor throw, and LogOn's catch handles it.
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(loggedInUser.OrganizationLocale);
                    Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
                    CommonFunctions.UpdateCommonTaskText(loggedInUser);
                    return RedirectAdminUser(loggedInUser, returnUrl);
                }
                else if (loggedInUser.IsConfigurationComplete)
                {
                    return RedirectNormalUser(loggedInUser, returnUrl);
                }
                else
                {
                    ViewBag.Message = Resources.OrgConf_NotCompleted;
                }
            }
            else
            {
                // No role for the default organization is reported as a data discrepancy on the
                // login view.
                ViewBag.Message = Resources.DataDescrepancy;
            }

            return this.View();
        }

        /// <summary>
        /// redirect normal user
        /// </summary>
        /// <param name="loggedInUser">Logged in user udetial</param>
        /// <param name="returnUrl">return to any page</param>
        /// <returns></returns>
        private ActionResult RedirectNormalUser(UserModel loggedInUser, string returnUrl)
        {
            // A first login always goes to the introduction, before returnUrl is considered.
            if (!loggedInUser.LastLoginDateTime.HasValue)
            {
                return RedirectToAction("Introduction1", "Home");
            }

            // Accepts returnUrl only when it is local, longer than one character, starts with "/"
            // and does not start with "//" or "/\". For example, "/Dashboard" passes, while "/"
            // and "//host" fall through. A null returnUrl fails IsLocalUrl before Length is read.
            if (Url.IsLocalUrl(returnUrl) && returnUrl.Length > 1 && returnUrl.StartsWith("/") &&
                !returnUrl.StartsWith("//") && !returnUrl.StartsWith("/\\"))
            {
                return Redirect(returnUrl);
            }

            // The preferences page comes after the returnUrl check, so a valid return address
            // takes priority over unset preferences.
            if (!loggedInUser.PreferencesSet)
            {
                return RedirectToAction("UserPreferences", "UserPreferences", new { area = "Masters" });
            }

            return RedirectToAction("Index", "Dashboard");
        }

        /// <summary>
        /// redirect admin user
        /// </summary>
        /// <param name="loggedInUser">Logged in user udetial</param>
        /// <param name="returnUrl">return to any page</param>
        /// <returns></returns>
        private ActionResult RedirectAdminUser(UserModel loggedInUser, string returnUrl)
        {
            // Incomplete configuration sends admins back into the setup flow. Unset preferences
            // are handled first unless Is3MUser is set, and step 0 still goes to the introduction.
            if (!loggedInUser.IsConfigurationComplete)
            {
                if (!loggedInUser.PreferencesSet && !loggedInUser.Is3MUser)
                {
                    if (loggedInUser.DefaultOrganizationConfigurationStep == 0)
                    {
                        return RedirectToAction("Introduction1", "Home");
                    }

                    return RedirectToAction("UserPreferences", "UserPreferences", new { area = "Masters" });
                }

                // Each stored step resumes the matching setup page; for example, step 4 opens
                // location details and step 9 opens the dashboard. A step outside 0–9 renders the
                // login view.
                switch (loggedInUser.DefaultOrganizationConfigurationStep)
                {
                    case 0:
                        return RedirectToAction("Introduction1", "Home");
                    case 1:
                        return RedirectToAction("OrganizationConfiguration", "OrganizationConfiguration", new { area = "Configuration" });
                    case 2:
                        return RedirectToAction("List", "User", new { area = "Masters" });
                    case 3:
                        return RedirectToAction("Index", "DataMigration", new { area = "Masters" });
                    case 4:
                        return RedirectToAction("GetLocationDetails", "Location", new { area = "Masters" });
                    case 5:
                        return RedirectToAction("Index", "Variable", new { area = "Masters" });
                    case 6:
                        return RedirectToAction("DefaultValues", "Variable", new { area = "Masters" });
                    case 7:
                        return RedirectToAction("Index", "TestPoint", new { area = "Masters" });
                    case 8:
                        return RedirectToAction("List", "SamplePlan", new { area = "Masters" });
                    case 9:
                        return RedirectToAction("Index", "Dashboard");
                    default:
                        return this.View();
                }
            }

            // Same local-address rules as in RedirectNormalUser.
            if (Url.IsLocalUrl(returnUrl) && returnUrl.Length > 1 && returnUrl.StartsWith("/") &&
                !returnUrl.StartsWith("//") && !returnUrl.StartsWith("/\\"))
            {
                return Redirect(returnUrl);
            }

            if (!loggedInUser.PreferencesSet && !loggedInUser.Is3MUser)
            {
                return RedirectToAction("UserPreferences", "UserPreferences", new { area = "Masters" });
            }

            // Admins of organizations with a multi-location sample plan land on the reconciling
            // facility page instead of the dashboard.
            if (IsOrganizationHavingMultiLocationSP())
            {
                return RedirectToAction("Index", "ReconcilingFacility");
            }

            return RedirectToAction("Index", "Dashboard");
        }

        /// <summary>
        /// Logout method will clears the current session
        /// </summary>
        /// <returns>redirection to login page</returns>
        [HttpGet]
        public ActionResult LogOff()
        {
            UserModel loggedInUser = Session["LoggedInUser"] as UserModel;
            if (loggedInUser != null)
            {
                System.Web.Security.FormsAuthentication.GetAuthCookie(loggedInUser.UserId.ToString(CultureInfo.CurrentCulture), false).Expires = DateTime.UtcNow.AddDays(-1);
            }

            // Clear empties the session items at once, and Abandon ends the session after this
            // request. SignOut then removes the forms-authentication ticket cookie.
            this.Session.Clear();
            this.Session.Abandon();
            System.Web.Security.FormsAuthentication.SignOut();
            // These headers mark the response expired and not storable by any cache, so the
            // browser's Back button reloads pages from the server instead of showing cached
            // copies.
            HttpContext.Response.Buffer = true;
            HttpContext.Response.ExpiresAbsolute = DateTime.Now.AddDays(-1);
            HttpContext.Response.Expires = 0;
            HttpContext.Response.CacheControl = "no-cache";
            HttpContext.Response.Cache.SetExpires(DateTime.UtcNow.AddDays(-1));
            HttpContext.Response.Cache.SetValidUntilExpires(false);
            HttpContext.Response.Cache.SetRevalidation(HttpCacheRevalidation.AllCaches);
            HttpContext.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            HttpContext.Response.Cache.SetNoStore();

            // Redirects to the GET LogOn, which resets this shared flag.
            IsSignOut = true;
            return this.RedirectToAction("LogOn", "LogOn");
        }

        /// <summary>
        /// Validates Password
        /// </summary>
        /// <param name="password">password for validation criteria check entered by the user</param>
        /// <returns>boolean True/False </returns>
        private bool ValidatePassword(string password)
        {
            // Counts three categories, lowercase, uppercase, and digit-or-special, and requires
            // all three; a null password fails. There is no length rule.
            if (password == null)
            {
                return false;
            }

            // lower: 1 char, upper: 1 char, digit or special chars: 1 char
            int cntPwd = 0;

            if (Regex.Match(password, "[a-z]").Success)
            {
                cntPwd++;
            }

            if (Regex.Match(password, "[A-Z]").Success)
            {
                cntPwd++;
            }

            // Non alphanumeric is last for order criteria for check pwd criteria.
            if (Regex.Match(password, "[0-9]").Success || Regex.Match(password, "[_\\-,!/\\[//\\]/#$^*+=`{}%|:;'?/.@@()\\\\&]").Success)
            {
                cntPwd++;
            }

            // A digit or any character in the special class counts once. For example, "abcDEF"
            // scores 2 and fails, while "abcDEF1" and "Abc!" score 3 and pass.
            if (cntPwd < 3)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets list of clientadmin detail to dislpay
        /// </summary>
        /// <returns>List of admin users</returns>
        public JsonResult GetAdminDetail()
        {
            // Errors return AdminUsers as an empty string instead of a list, with the logged text
            // in Error.
            try
            {
                var userServiceChannel = ServiceHelper.GetServiceChannel<IUserService>();
                var admins = userServiceChannel.GetAllClientAdminDetailPopup();
                return Json(new
                {
                    AdminUsers = admins,
                    Error = string.Empty,
                }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(
                    new
                    {
                        AdminUsers = string.Empty,
                        Error = CommonFunctions.LogException(ex, "ContactController.ContactClientAdmin"),
                    },
                    JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Static and called up to twice per login, from LogOn and from RedirectAdminUser. Any
        /// failure is logged and treated as false.
        /// </summary>
        private static bool IsOrganizationHavingMultiLocationSP()
        {
            var result = false;
            try
            {
                var cultureInfo = CultureInfo.CurrentCulture;
                var messageDetail = CommonFunctions.GetMessageDetailInstance();
                var serviceChannel = ServiceHelper.GetServiceChannel<IReconcilingFacilityService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
                result = serviceChannel.isHavingMultiLocationSamplePlan(messageDetail, cultureInfo.Name);
            }
            catch (Exception ex)
            {
                result = false;
                CommonFunctions.LogException(ex, "LogOnController.IsOrganizationHavingMultiLocationSP");
            }
            return result;
        }

        /// <summary>
        /// Builds a new model each time with all six popup flags true.
        /// </summary>
        private NotificationModelForUser GetDefaultNotificationStatus()
        {
            return new NotificationModelForUser
            {
                DisplayTestPointPopup = true,
                DisplayTestTypePopup = true,
                DisplayLocationPopup = true,
                DisplayCleaningChemicalPopup = true,
                DisplayLMManageSectionPopup = true,
                DisplayLMTestingSectionPopup = true,
            };
        }
    }
}
