/*
 * Handles password changes for a signed-in user and the forgot-password flow for users who are not
 * signed in. The recovery flow runs in order: CheckUserName returns the user's secret question,
 * SubmitPasswordRecoveryAnswer checks the answer and returns a ResetPassword link carrying the
 * encrypted login name, ResetPassword decodes that link and calls ValidateUserName, and
 * SubmitResetPassword stores the new password and signs the user in through
 * LogOnAfterPasswordReset. The steps share state through session keys. ValidateUserName writes
 * "UserId" and "enforceStrongPassword", ValidatePassword and SubmitResetPassword read them, and
 * ResetPassword writes "UsernameOrEmail", which ForgotPassword requires. Passwords and secret
 * answers are compared as encrypted strings against the values the services return.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Common.Logging;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;

namespace Torrador.Healthcare.Spark.Web.Controllers
{
    /// <summary>
    /// Class Change Password Controller
    /// </summary>
    public class PasswordController : BaseController
    {
        /// <summary>
        /// Authentication mode of the application
        /// </summary>
        private static string ApplicationAuthenticationMode = string.Empty;

        /// <summary>
        ///  Is password strongly enforced
        /// </summary>
        [SessionFilter]
        public ActionResult ChangePassword()
        {
            // The signed-in user is read from the "LoggedInUser" session slot, which
            // LogOnAfterPasswordReset fills after a reset.
            UserModel loggedInUser = (UserModel)this.Session["LoggedInUser"];

            // The view gets true only when an organization configuration exists and requires
            // strong passwords; a missing configuration counts as false.
            if (loggedInUser.OrganizationConfiguration != null && loggedInUser.OrganizationConfiguration.RequireStrongPassword)
            {
                this.ViewBag.requireStrongPassword = true;
            }
            else
            {
                this.ViewBag.requireStrongPassword = false;
            }

            return this.View();
        }

        /// <summary>
        ///  Is password strongly enforced
        /// </summary>
        [SessionFilter]
        public ActionResult ChangePasswordFirst()
        {
            // Same flag setup as ChangePassword, but for the view shown on a user's first password
            // change.
            UserModel loggedInUser = (UserModel)this.Session["LoggedInUser"];

            if (loggedInUser.OrganizationConfiguration != null && loggedInUser.OrganizationConfiguration.RequireStrongPassword)
            {
                this.ViewBag.requireStrongPassword = true;
            }
            else
            {
                this.ViewBag.requireStrongPassword = false;
            }

            return this.View();
        }

        /// <summary>
        ///  Save an update to the password
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>Json result.</returns>
        [HttpPost]
        [SessionFilter]
        public JsonResult Save([Bind(Include = "OldPassword,NewPassword,ReenterPassword")]ChangePasswordModel input)
        {
            // The locale dictionary built from this user is passed to every user-service call
            // below.
            UserModel loggedInUser = (UserModel)this.Session["LoggedInUser"];
            bool resetPasswordStatus = false;
            Dictionary<string, string> localeInformation =
                CommonFunctions.GetLocaleInformation(loggedInUser);

            // Users authenticated in WinLDAP mode cannot change their password here, so the
            // request stops before any service call.
            if (loggedInUser.ApplicationAuthenticationMode == Convert.ToInt32(AuthenticationMode.WinLDAP))
            {
                return this.Json(
                    new { ErrorMessage = Torrador.Healthcare.Spark.Web.App_LocalResources.Resources.ChgPass_LDAPErr },
                    JsonRequestBehavior.AllowGet);
            }

            // The checks run in a fixed order: re-entry mismatch, then strength rules, then the
            // service-side checks. The first failure is the only error returned.
            if (input.NewPassword != input.ReenterPassword)
            {
                return this.Json(
                    new { ErrorMessage = Torrador.Healthcare.Spark.Web.App_LocalResources.Resources.ChgPass_MismatchErr },
                    JsonRequestBehavior.AllowGet);
            }

            // Strength is judged by the "enforceStrongPassword" session value, not by the
            // organization flag the ChangePassword view shows.
            if (!this.ValidatePassword(input.NewPassword))
            {
                return this.Json(
                    new { ErrorMessage = Torrador.Healthcare.Spark.Web.App_LocalResources.Resources.ChgPass_CriteriaErr },
                    JsonRequestBehavior.AllowGet);
            }

            try
            {
                IUserService serviceChannel = ServiceHelper.GetServiceChannel<IUserService>();
                // Both passwords are encrypted before comparison. The equality tests below only
                // hold if Encrypt gives the same output for the same input as the value
                // GetPassword returns.
                string oldPassword = EncryptionHelper.Encrypt(input.OldPassword);
                string newPassword = EncryptionHelper.Encrypt(input.NewPassword);

                // This sets a process-wide static callback on ServicePointManager, not one limited
                // to this request. A server certificate is accepted only when the TLS check
                // reports no policy errors.
                ServicePointManager.ServerCertificateValidationCallback =
                    (RemoteCertificateValidationCallback)((sender, cert, chain, error) => error == SslPolicyErrors.None);

                // The stored password is fetched and compared in encrypted form, so a wrong old
                // password is rejected before anything is written.
                if (oldPassword != serviceChannel.GetPassword(loggedInUser.UserId, localeInformation))
                {
                    return this.Json(
                        new { ErrorMessage = Torrador.Healthcare.Spark.Web.App_LocalResources.Resources.ChgPass_OldPassErr },
                        JsonRequestBehavior.AllowGet);
                }

                // The stored password is fetched again here. If the new encrypted password equals
                // it, the update is refused.
                if (newPassword == serviceChannel.GetPassword(loggedInUser.UserId, localeInformation))
                {
                    return this.Json(
                        new { ErrorMessage = Torrador.Healthcare.Spark.Web.App_LocalResources.Resources.ChgPass_OldNewSameErr },
                        JsonRequestBehavior.AllowGet);
                }

                // The reset flag is read before UpdatePassword, so it reflects the account as it
                // was before this change. It decides whether the success response includes a
                // redirect.
                resetPasswordStatus = serviceChannel.GetResetPasswordStatus(loggedInUser.UserId, localeInformation);

                Uri currentUri = System.Web.HttpContext.Current.Request.Url;
                var uri = currentUri.Scheme + Uri.SchemeDelimiter + currentUri.Host + ":" + currentUri.Port.ToString() + "//";

                // Only after every check passes is the new encrypted password sent to the service
                // together with the base address.
                serviceChannel.UpdatePassword(loggedInUser.UserId, newPassword, localeInformation, uri);
            }
            catch (Exception exception)
            {
                // Any service failure is logged, and the text LogException returns becomes the
                // error message in the JSON.
                return this.Json(new { ErrorMessage = CommonFunctions.LogException(exception, "PasswordController.Save") }, JsonRequestBehavior.AllowGet);
            }

            // When the account was flagged for a reset, the client also gets the
            // Home/Introduction1 URL to move to.
            if (resetPasswordStatus)
            {
                return this.Json(new { Url = this.Url.Action("Introduction1", "Home"), Message = Torrador.Healthcare.Spark.Web.App_LocalResources.Resources.ChgPass_Success }, JsonRequestBehavior.AllowGet);
            }

            return this.Json(new { Message = Torrador.Healthcare.Spark.Web.App_LocalResources.Resources.ChgPass_Success }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// validate to check the password strength 
        /// </summary>
        /// <param name="password">password</param>
        /// <returns>boolean check</returns>
        private bool ValidatePassword(string password)
        {
            bool passwordEnforced;
            // The flag only records whether ValidateUserName stored a password type in session.
            // The stored value itself is checked further down.
            passwordEnforced = this.Session["enforceStrongPassword"] != null;

            // An empty or null password fails at once only when no password type is in session.
            // With a type present, the null case is left to the regex calls below, where it ends
            // in the catch block.
            if (string.IsNullOrEmpty(password) && !passwordEnforced)
            {
                return false;
            }

            try
            {
                // Test if password is strong or not
                int valid = 0;

                // The "valid" counter counts how many rule groups match. Strong mode needs all 3,
                // and the other modes need 1.
                if (passwordEnforced)
                {
                    // In strong mode there are three tests: an uppercase letter, a symbol from the
                    // first character class, and a digit or a symbol from the second class. A
                    // symbol also satisfies the third test, so "Abc!" scores 3 and passes, while
                    // "abc1" scores 1 and fails.
                    if ((bool)this.Session["enforceStrongPassword"] == true)
                    {
                        // Password must contain atleast one capital letter
                        if (Regex.Match(password, @"[A-Z]").Success)
                        {
                            valid = valid + 1;
                        }

                        // Password must contain a special character ( _ - . @ ( ) \ " & ,)
                        if (Regex.Match(password, @"[_\-,!/\[//\]/#$^*+=`{}%|:;'?/.@@()\\&~]").Success)
                        {
                            valid = valid + 1;
                        }

                        // Password must contain a digit or a special character ( _ - . @ ( ) \ " & )
                        if (Regex.Match(password, @"[0-9]").Success || Regex.Match(password, @"[_\-,!/\[//\]/#$^*+=`{}%|:;'?/.@@()\\&]").Success)
                        {
                            valid = valid + 1;
                        }

                        // Fewer than 3 matching groups means at least one strong-mode rule failed.
                        if (valid < 3)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Password must contain atleast one of the characters
                        if (Regex.Match(password, @"[0-9A-Za-z\s_\-,.@()""\\&]").Success)
                        {
                            valid = valid + 1;
                        }

                        // When a password type is stored but is false, one letter, digit,
                        // whitespace or listed symbol is enough. For example, "a" passes and "¤"
                        // alone fails.
                        if (valid < 1)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // Password must contain atleast one of the characters
                    if (Regex.Match(password, @"[0-9A-Za-z\s_\-,.@()""\\&]").Success)
                    {
                        valid = valid + 1;
                    }

                    // With no password type in session, the same single-character rule applies as
                    // in the non-strong branch.
                    if (valid < 1)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // A regex failure, including a null password in strong mode, is logged into
                // ViewBag.Message and treated as an invalid password.
                this.ViewBag.Message = CommonFunctions.LogException(ex, "PasswordController.ValidatePassword");
                return false;
            }
        }

        /// <summary>
        ///  Returns the login name or email from where forgot password reset needs to start
        /// </summary>
        public ActionResult ForgotPassword()
        {
            // This page only opens after ResetPassword has stored the "UsernameOrEmail" session
            // value. Any non-null value passes, including an empty string.
            if (this.Session["UsernameOrEmail"] == null)
            {
                 return this.RedirectToAction("LogOn", "LogOn"); 
            }

            // Mode "1" labels the input as an email address, and any other value, including the
            // empty string after a failed lookup, labels it as a user name.
            this.ViewBag.AuthenticationMode = this.GetAuthenticationMode();

            if (this.ViewBag.AuthenticationMode == "1")
            {
                this.ViewBag.UsernameOrEmail = Resources.Usr_GridEmail;
            }
            else
            {
                this.ViewBag.UsernameOrEmail = Resources.Audit_ColHeaderUsername;
            }

            // The view gets "1" or "0" so it can tell whether email-based reset is available.
            this.ViewBag.EmailSettingsAvailable = this.GetEmailSettingsEnabled();
            return this.View();
        }

        /// <summary>
        ///  Returns the login name or email from where forgot password reset needs to start
        /// </summary>
        public ActionResult ResetPassword(string userNameEmail)
        {
            // This stays empty when no token is supplied, which sends the request back to LogOn
            // below.
            string pageLoadUsernameOrEmail = string.Empty;
            int resultOfValidateUserNameMethod = 0;
            this.ViewBag.AuthenticationMode = this.GetAuthenticationMode();

            if (this.ViewBag.AuthenticationMode == "1")
            {
                this.ViewBag.UsernameOrEmail = Resources.Usr_GridEmail;
            }
            else
            {
                this.ViewBag.UsernameOrEmail = Resources.Audit_ColHeaderUsername;
            }

            if (!string.IsNullOrEmpty(userNameEmail))
            {
                try
                {
                    // This undoes the URL-safe substitution made in SubmitPasswordRecoveryAnswer:
                    // '-' becomes '+' and '_' becomes '/' again before decryption. It is then
                    // decrypted, trimmed and URL-decoded in the reverse order of encoding.
                    userNameEmail = userNameEmail.Replace('-', '+');
                    userNameEmail = userNameEmail.Replace('_', '/');
                    userNameEmail = EncryptionHelper.Decrypt(userNameEmail).Trim();
                    pageLoadUsernameOrEmail = HttpUtility.UrlDecode(userNameEmail);
                }
                catch
                {
                    // Any decode or decrypt failure shows the invalid-link message with its error
                    // code instead of redirecting.
                    this.ViewBag.Message = Resources.InvalidResetUrl + "(" + Resources.Code_Text + Constants.ErrorInvalidUrl + ")";
                    return this.View();
                }
            }

            if (pageLoadUsernameOrEmail == "")
            {
                // The session value is set to empty rather than removed, so ForgotPassword's null
                // check will still let the user through.
                this.Session["UsernameOrEmail"] = string.Empty;
                return this.RedirectToAction("LogOn", "LogOn"); 
            }

            // A result of 0 means the user may reset. ValidateUserName has then also put "UserId"
            // and "enforceStrongPassword" in session for SubmitResetPassword.
            resultOfValidateUserNameMethod = this.ValidateUserName(pageLoadUsernameOrEmail);

            if (resultOfValidateUserNameMethod != 0)
            {
                // Each known rejection code picks its own message. UserNotFound shares the
                // locked/inactive text, and any other nonzero code, such as a general service
                // failure, gets the user-not-found text.
                if (resultOfValidateUserNameMethod == Constants.LinkExipred)
                {
                    this.ViewBag.NotAllowedMessage = Resources.ResetPasswordUrlExpired;
                }
                else if (resultOfValidateUserNameMethod == Constants.LockedOrInactive || resultOfValidateUserNameMethod == Constants.LockedOrInactiveTemporary)
                {
                    this.ViewBag.NotAllowedMessage = Resources.UserAccountLockedOrInactive;
                }
                else if (resultOfValidateUserNameMethod == Constants.NotInvited)
                {
                    this.ViewBag.NotAllowedMessage = Resources.UserAccountNotInvited;
                }
                else if (resultOfValidateUserNameMethod == Constants.UserNotFound) 
                {
                    this.ViewBag.NotAllowedMessage = Resources.UserAccountLockedOrInactive;
                }
                else
                {
                    this.ViewBag.NotAllowedMessage = Resources.FrgPass_UsrNotFound;
                }

                // The decoded login is kept in session whether or not validation passed.
                this.Session["UsernameOrEmail"] = pageLoadUsernameOrEmail;
            }
            else
            {
                this.Session["UsernameOrEmail"] = pageLoadUsernameOrEmail;
            }

            return this.View();
        }

        /// <summary>
        /// Get Application Mode
        /// </summary>
        private void GetApplicationMode()
        {
            try
            {
                // The result is written to the static ApplicationAuthenticationMode field, which
                // every request in the process shares. A failed call leaves the previous value in
                // place, or the initial empty string.
                IUserAuthentication serviceChannel = ServiceHelper.GetServiceChannel<IUserAuthentication>();
                ServicePointManager.ServerCertificateValidationCallback = (RemoteCertificateValidationCallback)((sender, cert, chain, error) => error == SslPolicyErrors.None);
                // Each call overwrites the shared field with whatever the service reports now.
                ApplicationAuthenticationMode = serviceChannel.GetAuthenticationMode();
            }
            catch (Exception ex)
            {
                this.ViewBag.Message = CommonFunctions.LogException(ex, "LogOnController.GetAuthenticationMode");
            }
        }

        /// <summary>
        /// get authentication mode 
        /// </summary> 
        /// <returns>get authentication mode</returns>
        public string GetAuthenticationMode()
        {
            // Call to check application authentication mode
            this.GetApplicationMode();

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
        /// Get whether EmailSettings exists or not
        /// </summary> 
        /// <returns>"1" if email settings are configured, otherwise "0"</returns>
        private string GetEmailSettingsEnabled()
        {
            // Any failure reports "0", so the view treats email settings as unavailable when the
            // service cannot be reached.
            try
            {
                string isEmailSettignsAvailable = "0";
                IUserService serviceChannel = ServiceHelper.GetServiceChannel<IUserService>();
                ServicePointManager.ServerCertificateValidationCallback = (RemoteCertificateValidationCallback)((sender, cert, chain, error) => error == SslPolicyErrors.None);
                isEmailSettignsAvailable = serviceChannel.isEmailSettingConfigured() ? "1" : "0";
                return isEmailSettignsAvailable;
            }
            catch (Exception ex)
            {
                this.ViewBag.Message = CommonFunctions.LogException(ex, "LogOnController.GetAuthenticationMode");
                return "0";
            }
        }

        /// <summary>
        ///  Sending mail based on username / email 
        /// </summary>
        /// <param name="LoginName">login name</param> 
        /// <param name="fromLoggedInUser">fromLoggedInUser</param>
        /// <returns>Json result.</returns>
        public JsonResult ResetPasswordSendEmail(string LoginName, bool fromLoggedInUser = false)
        {
            // This stays -1 unless the service returns a state. Only the states in the switch
            // below produce a message.
            short returnState = -1;
            string successString = string.Empty;
            string errorString = string.Empty;
            string warningString = string.Empty;
            string exceptionalWarning = string.Empty;
            // No user is signed in on this path, so locale data is built without a user model.
            Dictionary<string, string> localeInformation = CommonFunctions.GetLocaleInformation(null); 

            // A null or empty login name is rejected before any service call.
            if (LoginName == null || LoginName == "")
            {
                return this.Json(new { ErrorMessage = Resources.FrgPass_UsernameBlankErr + "(" + Resources.Code_Text + Constants.ErrorUserValidationFailed + ")" }, JsonRequestBehavior.AllowGet);
            }

            try
            {
                CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
                // This first instance is used only for its Destination, which is stored in session
                // under WorkFlowId. A fresh instance then replaces it for the status query.
                MessageDetail messageDetailInstance = CommonFunctions.EstablishConnectionToService(LoginName);
                this.Session[Constants.WorkFlowId] = messageDetailInstance.Destination;
                messageDetailInstance = CommonFunctions.GetMessageDetailInstance();
                IUserService serviceChannel = ServiceHelper.GetServiceChannel<IUserService>();
                short resultStatus = serviceChannel.GetUserStatus(messageDetailInstance, LoginName, culture.Name);

                // Status 0 gives the user-name error, 2 or 3 the locked/inactive text, and 4 the
                // not-invited text. Any other status goes on to send the reset email.
                if (resultStatus == 0)
                {
                    return this.Json(new { ErrorMessage = Resources.FrgPass_UserNameErr + "(" + Resources.Code_Text + Constants.ErrorUserValidationFailed + ")" }, JsonRequestBehavior.AllowGet);
                }
                else if (resultStatus == 2 || resultStatus == 3)
                {
                    return this.Json(new { ErrorMessage = Resources.UserAccountLockedOrInactive }, JsonRequestBehavior.AllowGet);
                }
                else if (resultStatus == 4)
                {
                    return this.Json(new { ErrorMessage = Resources.UserAccountNotInvited }, JsonRequestBehavior.AllowGet);
                }

                var uri = System.Web.HttpContext.Current.Request.Url;
                var organizationPath = uri.Scheme + Uri.SchemeDelimiter + uri.Host + ":" + uri.Port.ToString() + "//";

                returnState = serviceChannel.GetUserDetailsForForgotPasswordEmail(LoginName, localeInformation, organizationPath);

                // When a signed-in user starts the reset and it succeeds, the session is rebuilt.
                // The stored password is decrypted here, and LogOnAfterPasswordReset encrypts it
                // again.
                if (fromLoggedInUser && returnState == Constants.Success && this.Session["LoggedInUser"] != null)
                {
                    LoginUserModel loginUserModel = new LoginUserModel();
                    loginUserModel.UserName = LoginName;
                    loginUserModel.Password = EncryptionHelper.Decrypt(serviceChannel.GetPassword(((UserModel)this.Session["LoggedInUser"]).UserId, localeInformation));
                    LogOnAfterPasswordReset(loginUserModel);
                }

                // Each known state fills at most a success and a warning string.
                // SendingEmailException fills both success and ExceptionalWarning. Unknown states
                // leave all strings empty.
                switch (returnState)
                {
                    case Constants.InvitedUserNotUpdated:
                        warningString = Resources.Usr_AtleastOneAdminUser;
                        break;
                    case Constants.UserUpdated:
                        successString = Resources.Usr_UserUpdated;
                        break;
                    case Constants.SuccessAndAlsoEmailSent:
                        successString = Resources.Usr_UserUpdatedAndEmailSent;
                        break;
                    case Constants.EmailSendingFailed:
                        warningString = Resources.Usr_UserUpdatedAndEmailFailed;
                        break;
                    case Constants.Failed:
                        warningString = Resources.Usr_GeneralException;
                        break;
                    case Constants.SendingEmailException:
                        successString = Resources.Usr_UserUpdated;
                        exceptionalWarning = Resources.Usr_MailSendingException;
                        break;
                }

                // The Error field is always empty on this path. Failures are reported through
                // Warning or through ErrorMessage in the catch block.
                return this.Json(new { Error = errorString, Warning = warningString, ExceptionalWarning = exceptionalWarning, Success = successString }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return this.Json(new { ErrorMessage = CommonFunctions.LogException(ex, "PasswordController.ResetPasswordSendEmail") }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// validate to check the log in name
        /// </summary>
        /// <param name="LoginName">LoginName</param>
        /// <returns>resultUsertatus</returns>
        private int ValidateUserName(string LoginName)
        {
            // A null login returns UserNotFound without contacting any service, and ResetPassword
            // shows the locked/inactive text for it.
            if (LoginName == null)
            {
                return Constants.UserNotFound;
            }

            UserResetPasswordModal userDetail = new UserResetPasswordModal();
            int resultUserStatus = 0;
            Dictionary<string, string> localeInformation = CommonFunctions.GetLocaleInformation(null);
            try
            {
                // As in ResetPasswordSendEmail, only the Destination of this instance is kept, as
                // the session WorkFlowId.
                MessageDetail messageDetailInstance = CommonFunctions.EstablishConnectionToService(LoginName);
                this.Session[Constants.WorkFlowId] = messageDetailInstance.Destination;
                messageDetailInstance = CommonFunctions.GetMessageDetailInstance();

                userDetail = ServiceHelper.GetServiceChannel<IUserService>().GetUserInfoResetPassword(LoginName, localeInformation);

                if (userDetail != null)
                {
                    // Status 0 and unknown users return UserAccountNotFound, and 2, 3 and 4 return
                    // their own codes. The order matters because the UserId check runs only for
                    // other statuses.
                    if (userDetail.Status == 0)
                    {
                        return Constants.UserAccountNotFound;
                    }
                    else if (userDetail.Status == 2)
                    {
                        return Constants.LockedOrInactive;
                    }
                    else if (userDetail.Status == 3)
                    {
                        return Constants.LockedOrInactiveTemporary;
                    }
                    else if (userDetail.Status == 4)
                    {
                        return Constants.NotInvited;
                    }

                    // On success the user id is both the result check and the id stored in
                    // session. The method itself still returns 0 on success, not the id.
                    resultUserStatus = userDetail.UserId;
                    if (resultUserStatus == 0)
                    {
                        return Constants.UserAccountNotFound; // Record Not Found in Database
                    }

                    // "UserId" is stored before the expiry check, so it remains in session even
                    // when the link turns out to be expired.
                    this.Session["UserId"] = resultUserStatus;
                    if (userDetail.LastChangePasswordDate != null)
                    {
                        // The cutoff is local now plus one day. For example, at 10:00 on a given
                        // day the cutoff is 10:00 the next day.
                        DateTime today = System.DateTime.Now;
                        DateTime expirytime = today.AddDays(1);
                        // The stored date is treated as local standard time and converted to UTC.
                        // The zone lookup can throw, and that is caught below.
                        TimeZoneInfo userTimeZone = System.TimeZoneInfo.FindSystemTimeZoneById(System.TimeZone.CurrentTimeZone.StandardName);
                        userDetail.LastChangePasswordDate = System.DateTime.SpecifyKind(userDetail.LastChangePasswordDate.Value, System.DateTimeKind.Unspecified);
                        userDetail.LastChangePasswordDate = System.TimeZoneInfo.ConvertTimeToUtc(userDetail.LastChangePasswordDate.Value, userTimeZone);
                        // The link counts as expired only when the converted last-change date is
                        // later than the cutoff.
                        if (userDetail.LastChangePasswordDate > expirytime)
                        {
                            return Constants.LinkExipred;
                        }
                    }

                }
                else
                {
                    return Constants.UserAccountNotFound;
                }

                IUserPreferencesService serviceChannel = ServiceHelper.GetServiceChannel<IUserPreferencesService>();
                // The password type for this user is stored in session, where ValidatePassword
                // reads it as a bool.
                this.Session["enforceStrongPassword"] = serviceChannel.GetPasswordType(resultUserStatus, localeInformation);

            }
            catch (OutOfMemoryException ex)
            {
                // Every caught exception is logged to ViewBag.Message and reported as
                // GeneralComException, which ResetPassword maps to the user-not-found text.
                this.ViewBag.Message = CommonFunctions.LogException(ex, "PasswordController.ValidateUserName");
                return Constants.GeneralComException;
            }
            catch (ArgumentNullException ex)
            {
                this.ViewBag.Message = CommonFunctions.LogException(ex, "PasswordController.ValidateUserName");
                return Constants.GeneralComException;
            }
            catch (TimeZoneNotFoundException ex)
            {
                this.ViewBag.Message = CommonFunctions.LogException(ex, "PasswordController.ValidateUserName");
                return Constants.GeneralComException;
            }
            catch (SecurityException ex)
            {
                this.ViewBag.Message = CommonFunctions.LogException(ex, "PasswordController.ValidateUserName");
                return Constants.GeneralComException;
            }
            catch (InvalidTimeZoneException ex)
            {
                this.ViewBag.Message = CommonFunctions.LogException(ex, "PasswordController.ValidateUserName");
                return Constants.GeneralComException;
            }
            catch (Exception ex)
            {
                this.ViewBag.Message = CommonFunctions.LogException(ex, "PasswordController.ValidateUserName");
                return Constants.GeneralComException;
            }

            // 0 tells ResetPassword the account may go on to set a new password.
            return 0;
        }

        /// <summary>
        ///  Save an forgot password username to check the validity
        /// </summary>
        /// <param name="inputData">input data</param>
        /// <returns>Input Data and stauts code</returns>
        [HttpPost]
        public JsonResult CheckUserName([Bind(Include = "Answer,SecretQuestion,LoginName")]ForgotPasswordModel inputData)
        {
            // Only a null login name is rejected here. An empty string goes on to the service
            // status check.
            if (inputData.LoginName == null)
            {
                return this.Json(new { ErrorMessage = Resources.FrgPass_UsernameBlankErr }, JsonRequestBehavior.AllowGet);
            }

            int userId = 0;
            Dictionary<string, string> localeInformation = CommonFunctions.GetLocaleInformation(null);

            try
            {
                CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
                MessageDetail messageDetailInstance = CommonFunctions.EstablishConnectionToService(inputData.LoginName);
                this.Session[Constants.WorkFlowId] = messageDetailInstance.Destination;
                // The WorkFlowId session value is set from the first instance before a fresh
                // instance is used for GetUserStatus.
                messageDetailInstance = CommonFunctions.GetMessageDetailInstance();
                IUserService serviceChannel = ServiceHelper.GetServiceChannel<IUserService>();
                short resultStatus = serviceChannel.GetUserStatus(messageDetailInstance, inputData.LoginName, culture.Name);
                // The statuses map to the same messages as in ResetPasswordSendEmail: 0 gives the
                // user-name error, 2 or 3 locked/inactive, and 4 not invited.
                if (resultStatus == 0)
                {
                    return this.Json(new { ErrorMessage = Resources.FrgPass_UserNameErr }, JsonRequestBehavior.AllowGet);
                }
                else if (resultStatus == 2 || resultStatus == 3)
                {
                    return this.Json(new { ErrorMessage = Resources.UserAccountLockedOrInactive }, JsonRequestBehavior.AllowGet);
                }
                else if (resultStatus == 4)
                {
                    return this.Json(new { ErrorMessage = Resources.UserAccountNotInvited }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    userId = serviceChannel.GetUserId(inputData.LoginName, localeInformation);

                    // An id of 0 means no matching user, even though the status check passed.
                    if (userId == 0)
                    {
                        return this.Json(new { ErrorMessage = Resources.FrgPass_UsrNotFound }, JsonRequestBehavior.AllowGet);
                    }

                    IUserPreferencesService preferencesService = ServiceHelper.GetServiceChannel<IUserPreferencesService>();
                    var userPreferences = preferencesService.GetUserPreferences(userId, localeInformation);

                    // Recovery needs a saved question and a saved answer. If either is missing,
                    // the user gets the "not set" error with its code.
                    if (userPreferences == null || userPreferences.SecretQuestion == null || userPreferences.SecretAnswer == null)
                    {
                        return this.Json(new { ErrorMessage = Resources.FrgPass_RecoveryNotSetErr + "(" + Resources.Code_Text + Constants.ErrorSecretQuestionNoSet + ")" }, JsonRequestBehavior.AllowGet);
                    }

                    // The question number selects a resource key. For example, SecretQuestion 2
                    // reads "UsrPref_Ques2", so only the localized text is sent back.
                    string outputQuestion = CommonFunctions.GetResourceKeyValue("UsrPref_Ques" + userPreferences.SecretQuestion.ToString());

                    return this.Json(new { Question = outputQuestion }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return this.Json(new { ErrorMessage = CommonFunctions.LogException(ex, "PasswordController.CheckUserName") }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        ///  Save an forgot password answer to check the validity
        /// </summary>
        /// <param name="inputData">input data</param>
        /// <returns>Input Data and stauts code</returns>
        [HttpPost]
        public JsonResult SubmitPasswordRecoveryAnswer([Bind(Include = "Answer,SecretQuestion,LoginName")]ForgotPasswordModel inputData)
        {
            string messageToDisplay = string.Empty;
            Dictionary<string, string> localeInformation = CommonFunctions.GetLocaleInformation(null);
            // The logger writes to a file named from configuration and the organization found in
            // the locale data. It records lock events below.
            string orgName = KeyValueExtractor.GetOrganizationNameParameter(localeInformation);
            string basePath = ConfigurationManager.AppSettings[Constants.LogFileBasePathKey];
            string fileName = ConfigurationManager.AppSettings[Constants.LogFileNameKey];
            Logger logger = new Logger(basePath, orgName, fileName);

            try
            {
                IUserService serviceChannel = ServiceHelper.GetServiceChannel<IUserService>();
                UserModel user = serviceChannel.GetUserDetailOnLogOn(inputData.LoginName, localeInformation);

                // A missing user and a user id of 0 both give the locked/inactive message, so the
                // response does not show which case happened.
                if (user == null)
                {
                    return this.Json(new { ErrorMessage = Resources.UserAccountLockedOrInactive }, JsonRequestBehavior.AllowGet);
                }

                if (user != null && user.UserId == 0)
                {
                    return this.Json(new { ErrorMessage = Resources.UserAccountLockedOrInactive }, JsonRequestBehavior.AllowGet);
                }

                if (inputData.Answer == null)
                {
                    return this.Json(new { ErrorMessage = Resources.FrgPass_BlankAnswerErr }, JsonRequestBehavior.AllowGet);
                }

                IUserPreferencesService preferencesService = ServiceHelper.GetServiceChannel<IUserPreferencesService>();
                var userPreferences = preferencesService.GetUserPreferences(user.UserId, localeInformation);

                if (userPreferences == null)
                {
                    return this.Json(new { ErrorMessage = Resources.FrgPass_RecoveryNotSetErr }, JsonRequestBehavior.AllowGet);
                }

                // The answer is lowercased before encryption, so the comparison ignores case.
                // Stored answers must therefore be the encrypted lowercase form.
                inputData.Answer = EncryptionHelper.Encrypt(inputData.Answer.ToLower());

                // The count is read before this attempt is recorded, so it reflects earlier
                // failures only.
                int failedCount = serviceChannel.CheckFailedLogOnCountForForgotPassword(inputData.LoginName, user.DefaultOrganization, localeInformation);

                // Once 5 failures are recorded, even a correct answer is refused.
                if (failedCount >= 5 || inputData.Answer != userPreferences.SecretAnswer)
                {
                    // The message depends on the earlier failures: 2 gives Attempt1 and 3 gives
                    // Attempt2. At 4 or more the account is locked with status 3 and the event is
                    // logged. For example, a wrong answer with 4 earlier failures locks the
                    // account, shows Attempt3 and writes a security log line.
                    if (failedCount == 2)
                    {
                        messageToDisplay = Resources.ForgotPassword_Attempt1;
                    }
                    else if (failedCount == 3)
                    {
                        messageToDisplay = Resources.ForgotPassword_Attempt2;
                    }
                    else if (failedCount >= 4)
                    {
                        serviceChannel.UpdateStatusLocked(inputData.LoginName, 3, failedCount, user.DefaultOrganization, localeInformation);
                        messageToDisplay = Resources.ForgotPassword_Attempt3;
                        string logMessage = Resources.ForgotPassword_Attempt3 + " Count: " + failedCount.ToString() + " User name: " + inputData.LoginName;
                        logger.Log(Category.Security, logMessage);
                    }
                    else
                    {
                        messageToDisplay = Resources.FrgPass_IncorrectAnsErr;
                    }

                    // Every refusal, including the locking case, adds one more failed attempt.
                    serviceChannel.AddFailedAttemptForForgotPassword(user.DefaultOrganization, inputData.LoginName, localeInformation);
                    return this.Json(new { ErrorMessage = messageToDisplay }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    // The token is URL-encoded, encrypted, then made URL-safe by turning '+' into
                    // '-' and '/' into '_'. ResetPassword reverses these steps.
                    var login = System.Web.HttpUtility.UrlEncode(inputData.LoginName);
                    login = Torrador.Healthcare.Spark.Common.EncryptionHelper.Encrypt(login);
                    login = login.Replace('+', '-');
                    login = login.Replace('/', '_');

                    return this.Json(new { Url = this.Url.Action("ResetPassword", "Password", new { userNameEmail = login }) }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return this.Json(new { ErrorMessage = CommonFunctions.LogException(ex, "PasswordController.SubmitPasswordRecoveryAnswer") }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        ///  Save an update to the reset password
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>Json result.</returns>
        [HttpPost]
        public JsonResult SubmitResetPassword([Bind(Include = "OldPassword,NewPassword,ReenterPassword")]ChangePasswordModel input, string userName, bool currentpasswordRequired = false)
        {
            int userId = 0;
            string dashboardPageURL = string.Empty;

            // "UserId" is only set by ValidateUserName. Without it the client is sent back to
            // LogOn.
            if (this.Session["UserId"] != null)
            {
                userId = (int)this.Session["UserId"];
            }
            else
            {
                return this.Json(new { Url = this.Url.Action("LogOn", "LogOn") }, JsonRequestBehavior.AllowGet);
            }
            // Strength is judged against the "enforceStrongPassword" value that ValidateUserName
            // stored for this user.
            if (!this.ValidatePassword(input.NewPassword))
            {
                return this.Json(new { ErrorMessage = Resources.ChgPass_CriteriaErr + "(" + Resources.Code_Text + Constants.ErrorUserValidationFailed + ")" }, JsonRequestBehavior.AllowGet);
            }

            Dictionary<string, string> localeInformation = CommonFunctions.GetLocaleInformation(null);

            string newPassword = EncryptionHelper.Encrypt(input.NewPassword);

            try
            {
                IUserService serviceChannel = ServiceHelper.GetServiceChannel<IUserService>();
                ServicePointManager.ServerCertificateValidationCallback = (RemoteCertificateValidationCallback)((sender, cert, chain, error) => error == SslPolicyErrors.None);
                string oldPassword = EncryptionHelper.Encrypt(input.OldPassword);
                // The old password is checked only when the caller asks for it. Otherwise the
                // reset link alone authorizes the change.
                if (currentpasswordRequired && (oldPassword != serviceChannel.GetPassword(userId, localeInformation)))
                {
                    return this.Json(new { ErrorMessage = Resources.Old_Password_Validation }, JsonRequestBehavior.AllowGet);
                }

                Uri currUri = System.Web.HttpContext.Current.Request.Url;
                var organizationPath = currUri.Scheme + Uri.SchemeDelimiter + currUri.Host + ":" + currUri.Port.ToString() + "//";

                // The password is updated before the user-name check below, so an empty userName
                // still leaves the new password stored.
                serviceChannel.UpdatePassword(userId, newPassword, localeInformation, organizationPath);
                LoginUserModel objClass = new LoginUserModel();

                // Only an exact empty string is rejected. A null userName goes on to the login
                // attempt.
                if (userName == string.Empty)
                {
                    return this.Json(new { ErrorMessage = Resources.FrgPass_UserNameErr + "(" + Resources.Code_Text + Constants.ErrorUserValidationFailed + ")" }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    objClass.UserName = userName;
                    // The plain new password is passed in, and LogOnAfterPasswordReset encrypts it
                    // before authenticating.
                    objClass.Password = input.NewPassword;
                    bool authenticateStatus = this.LogOnAfterPasswordReset(objClass);

                    if (!authenticateStatus)
                    {
                        return this.Json(new { ErrorMessage = Torrador.Healthcare.Spark.Web.App_LocalResources.Resources.RegisterUser_ErrorMessage + "(" + Resources.Code_Text + Constants.ErrorLDAPAuthenticationFailed + ")" }, JsonRequestBehavior.AllowGet);
                    }
                }

                // The redirect target is based on the user that LogOnAfterPasswordReset just put
                // in session.
                dashboardPageURL = CommonFunctions.RedirectToSpecificPage((UserModel)this.Session["LoggedInUser"]);
            }
            catch (Exception ex)
            {
                return this.Json(new { ErrorMessage = CommonFunctions.LogException(ex, "PasswordController.SubmitPasswordRecoveryAnswer") }, JsonRequestBehavior.AllowGet);
            }

            return this.Json(new { Message = Torrador.Healthcare.Spark.Web.App_LocalResources.Resources.RstPass_Success, RedirectUrl = dashboardPageURL }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// To Authenticate a valid user and check whether he has permissions before logging into system
        /// </summary>
        /// <param name="userObj">user information object</param>
        /// <returns>true if the user model was stored in the session, otherwise false</returns>
        private bool LogOnAfterPasswordReset([Bind(Include = "UserName,Password")] LoginUserModel userObj)
        {
            UserModel loggedInUser = null;

            try
            {
                IUserAuthentication authenticateService = ServiceHelper.GetServiceChannel<IUserAuthentication>();
                CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
                ServicePointManager.ServerCertificateValidationCallback = (RemoteCertificateValidationCallback)((sender, cert, chain, error) => error == SslPolicyErrors.None);
                MessageDetail messageDetailInstance = CommonFunctions.GetMessageDetailInstance();
                // The caller's model is changed in place: its password is replaced with the
                // encrypted form and its request type is set to log-on.
                string sentPassword = EncryptionHelper.Encrypt(userObj.Password);
                userObj.RequestType = (short)Constants.RequestTypeLogOn;
                userObj.Password = sentPassword;

                messageDetailInstance = authenticateService.AuthenticateUser(messageDetailInstance, userObj, culture.Name);
                var userService = ServiceHelper.GetServiceChannel<IUserService>();
                // The instance returned by AuthenticateUser is replaced with a fresh one, which is
                // used for the user details, the organization settings and the two status flags
                // below.
                messageDetailInstance = CommonFunctions.GetMessageDetailInstance();

                loggedInUser = userService.GetUserDetail(messageDetailInstance, culture.Name);
                // The culture switches to the user's preferred locale when one is saved, before
                // the language parameter is built from the user.
                if (loggedInUser.Preferences != null && loggedInUser.Preferences.PreferredLocale != null)
                {
                    CommonFunctions.SetCulture(loggedInUser.Preferences.PreferredLocale);
                }

                string languageParameter = CommonFunctions.GetLanguageInformation(loggedInUser);

                IOrganizationConfigurationService serviceChannel = ServiceHelper.GetServiceChannel<IOrganizationConfigurationService>();
                bool originalDelete = serviceChannel.GetOrganizationConfigurationDeleteObjectValue(messageDetailInstance, languageParameter);
                OrganizationConfigurationModel organizationConfiguration = serviceChannel.GetOrganizationConfiguration(messageDetailInstance, languageParameter);

                // Two flags come from the status code of the fresh message instance and are copied
                // onto the user model below.
                bool is3MUser = messageDetailInstance.StatusCode == Constants.ManageTestKit;
                bool showGeneratedPassword = messageDetailInstance.StatusCode == Constants.ShowGeneratedPassword;
                
                if (loggedInUser != null)
                {
                    loggedInUser.Is3MUser = is3MUser;
                    loggedInUser.ShowPasswordGenerationByDate = showGeneratedPassword;
                    if (organizationConfiguration != null)
                    {
                        loggedInUser.OrganizationConfiguration = organizationConfiguration;
                        loggedInUser.OrganizationConfiguration.DeleteObjects = originalDelete;
                        // The session timeout falls back to 1 when the organization gives 0 or
                        // less, or has no configuration. For example, a configured 0 becomes 1 and
                        // 20 stays 20.
                        loggedInUser.SessionTimeout = loggedInUser.OrganizationConfiguration.SessionTimeout > 0 ? loggedInUser.OrganizationConfiguration.SessionTimeout : Convert.ToInt32(1);
                    }
                    else
                    {
                        loggedInUser.SessionTimeout = Convert.ToInt32(1);
                    }

                    NotificationModelForUser showPopups = new NotificationModelForUser();
                    showPopups = this.GetDefaultNotificationStatus();
                    // Every notification popup starts enabled for the new session.
                    this.Session["NotificationPopupStatus"] = showPopups;

                    // The user is stored last, so "LoggedInUser" is only set when every step above
                    // succeeded.
                    this.Session["LoggedInUser"] = loggedInUser;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged into ViewBag.Message and reported as false, and the
                // session user is left unchanged.
                this.ViewBag.Message = CommonFunctions.LogException(ex, "PasswordController.LogOnAfterPasswordReset");
                return false;
            }
        }

        /// <summary>
        /// To GetDefaultNotificationStatus.
        /// </summary>
        private NotificationModelForUser GetDefaultNotificationStatus()
        {
            // Every popup flag is set to true, and each call builds a new object, so sessions
            // never share one.
            NotificationModelForUser defaultValues = new NotificationModelForUser();
            defaultValues.DisplayTestPointPopup = true;
            defaultValues.DisplayTestTypePopup = true;
            defaultValues.DisplayLocationPopup = true;
            defaultValues.DisplayCleaningChemicalPopup = true;
            defaultValues.DisplayLMManageSectionPopup = true;
            defaultValues.DisplayLMTestingSectionPopup = true;
            return defaultValues;
        }
    }
}
