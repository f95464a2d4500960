using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Common.Logging;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Data.Masters;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.DirectoryServices.AccountManagement;
using System.IdentityModel.Selectors;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text.RegularExpressions;
using System.ServiceModel.Channels;
using System.Threading;
using System.Globalization;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Implements the user service methods.
    /// </summary>
    public class UserService : IUserService
    {
        /// <summary>
        /// The exception message
        /// </summary>
        private string exceptionMessage = string.Empty;

        /// <summary>
        /// To get organization detail from key value pair
        /// </summary>
        /// <param name="messageDetails"> Message information</param>
        /// <param name="language">language to be used</param>
        /// <returns>Organization client admin details</returns>
        public UserModel GetFirstClientAdminDetail(MessageDetail messageDetails, string language)
        {
            // Resolves the workflow named by messageDetails.Source, reads the first client admin
            // of its organization and copies name, email and phone into a new UserModel. Any
            // failure ends in a WebFaultException rather than a null return. statusCode starts at
            // 0 so the error tail at the end can tell whether a step set a specific code or the
            // default must be used.
            short statusCode = 0;
            string exceptionMessage = string.Empty;
            string organizationName = string.Empty;
            UserModel customerData = null;

            try
            {
                // Sets the request locale first so that resource messages used by later steps and
                // by the catch blocks come out in the caller's language.
                KeyValueExtractor.SetLocaleInformation(language);

                // statusCode is passed by reference, so this check may set the code that the error
                // tail reports if the check throws.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                // messageDetails.Source holds the workflow id; the workflow record supplies the
                // organization id and name used by every later step.
                WorkFlowMaster workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    // Set before the throw so the error tail reports 610 instead of the default
                    // 608 for a missing workflow.
                    statusCode = 610;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Captured before the data call so the catch blocks can log against the
                // organization even when a later step fails.
                organizationName = workflowMaster.OrganizationName;
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("Locale", language);
                parameters.Add("OrganizationName", organizationName);

                User user = new User();
                // OrganizationId.Value throws InvalidOperationException when the workflow has no
                // organization; that lands in the generic catch and becomes a fault with status
                // 608.
                UserViewModel userDetail = user.GetFirstClientAdminDetail(workflowMaster.OrganizationId.Value);
                UserModel userDetailModel = new UserModel();
                userDetailModel.FirstName = userDetail.FirstName;
                userDetailModel.LastName = userDetail.LastName;
                userDetailModel.Email = userDetail.Email;
                userDetailModel.PhoneNo = userDetail.PhoneNo;

                customerData = userDetailModel;
            }
            catch (FaultException faultException)
            {
                // The FaultException thrown for a missing workflow is logged as well. When the
                // logger returns no text, the generic resource message is used so the tail always
                // has a non-empty message to throw.
                exceptionMessage = ExceptionManager.LogException(faultException, organizationName, "UserService.GetUserDetail");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }
            catch (Exception exception)
            {
                // Other exceptions take the same route; both catches log under the GetUserDetail
                // name, so log entries from this method carry that label.
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "UserService.GetUserDetail");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }

            // A non-empty message means a catch ran. Destination takes the old Source so the fault
            // is addressed back to the caller, Source becomes this service's constant, and a
            // status still at 0 becomes 608. Example: a missing workflow gives StatusCode 610, a
            // database error gives 608; both are sent as HTTP 400.
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // Reached only when no catch ran, so the model is always filled here.
            return customerData;
        }

        /// <summary>
        /// To check user has atleast one plant access
        /// </summary>
        /// <param name="messageDetails">Message information</param>
        /// <param name="language">language to be used</param>
        /// <param name="UncheckedPlants">All unchecked plant ids</param>
        /// <returns>true/false</returns>
        public Tuple<bool, List<int>> CheckUserWithPlantAccess(MessageDetail messageDetails, string language, List<int> UncheckedPlants)
        {
            // Delegates to User.CheckUserWithPlantAccess for the workflow's organization and the
            // caller's UncheckedPlants list and returns that tuple unchanged. Unlike most workflow
            // methods it does not call SetLocaleInformation, so fault text uses whatever locale
            // the thread already has; the language argument is not read.
            Tuple<bool, List<int>> customerData = new Tuple<bool, List<int>>(false, new List<int>());
            short statusCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workflowMaster = null;

            try
            {
                // The workflow must be authenticated before its record is read; a failure here may
                // set statusCode through the reference argument.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    // A missing workflow reports 609 here, where GetFirstClientAdminDetail and
                    // GetUserDetail use 610 for the same case.
                    statusCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                User user = new User();
                // A workflow without an organization falls back to id 0 rather than throwing,
                // leaving the data layer to decide what id 0 returns.
                int organizationId = workflowMaster.OrganizationId.HasValue ? workflowMaster.OrganizationId.Value : 0;
                customerData = user.CheckUserWithPlantAccess(organizationId, UncheckedPlants);
            }
            catch (Exception exception)
            {
                // workflowMaster may still be null if the lookup itself failed, so the
                // organization name is guarded. When logging yields no text, the raw exception
                // message is used instead of the generic resource string.
                exceptionMessage = ExceptionManager.LogException(exception, workflowMaster == null ? string.Empty : workflowMaster.OrganizationName, "UserService.CheckUserWithPlantAccess");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = exception.Message;
                }
            }

            // Same fault tail as the other workflow methods: the caller becomes the destination,
            // this service the source, and 608 is used unless a step set a code.
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return customerData;
        }

        /// <summary>
        /// To get organization detail from key value pair
        /// </summary>
        /// <returns>Organization client admin all details</returns>
        public List<UserModel> GetAllClientAdminDetailPopup()
        {
            // Lists every client admin without any workflow check and maps only first name, last
            // name and email; phone numbers are not copied. Errors are logged but never thrown, so
            // a caller gets an empty list both when there are no admins and when the query fails.
            string exceptionMessage = string.Empty;
            string organizationName = string.Empty;
            List<UserModel> customerData = new List<UserModel>();
            try
            {
                // Reads admins through the data call meant for use before login, so no
                // organization filter is applied here.
                List<UserViewModel> userDetails = new User().GetAllClientAdminDetailBeforeLogin();

                // A null or empty result keeps the empty list created above, so callers never
                // receive null.
                if (userDetails != null && userDetails.Count > 0)
                {
                    customerData = userDetails.Select(exp => new UserModel()
                    {
                        FirstName = exp.FirstName,
                        LastName = exp.LastName,
                        Email = exp.Email
                    }).ToList();
                }
            }
            catch (FaultException faultException)
            {
                // organizationName is never assigned in this method, so entries are logged without
                // an organization.
                exceptionMessage = ExceptionManager.LogException(faultException, organizationName, "UserService.GetUserDetail");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "UserService.GetUserDetail");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }

            return customerData;
        }

        /// <summary>
        /// This method will notify user about password expiration.
        /// </summary>
        /// <returns>boolean.</returns>
        public bool NotifyUserForPasswordAboutToExpire()
        {
            // Batch entry point: fetch users due for a password-expiry notice, mail them with flag
            // 0, then mark them. Returns false only when an exception escapes; an empty list or a
            // failed send still returns true.
            try
            {
                // Users are flagged once their mail is sent, so the others are listed again on the
                // next run.
                User user = new User();
                List<string> emails = user.GetUsersForIntimationPasswordExpiry();
                // The count test keeps SendNotificationMail from running when nobody is due.
                // SendNotificationMail returns true when at least one mail went out, and in that
                // case every address in the list is passed to the update.
                if (emails.Count > 0 && this.SendNotificationMail(emails, 0))
                {
                    user.UpdateUserNotifiedPasswordExpiry(emails);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Logged against the fixed organization name that is also used to read the global
                // email settings.
                ExceptionManager.LogException(ex, "PELDERIO", "UserService.NotifyUserForPasswordAboutToExpire");
                return false;
            }
        }

        /// <summary>
        /// Send Notification Mail to User
        /// </summary>
        /// <param name="emails">emailId of user</param>
        /// <param name="flag">0 - password expiration email, 1 -3MTS login to custenv</param>
        /// <returns>bool status</returns>
        public bool SendNotificationMail(List<string> emails, int flag)
        {
            // Sends one mail per address, choosing template and subject by flag, and returns true
            // if at least one send succeeded. It returns false without sending when the global
            // settings lack a sender, port or server name, and false after an exception that
            // occurs before any mail went out; exceptions are logged and swallowed.
            bool isMailSend = false;
            try
            {
                User userData = new User();
                EmailModel emailModel = new EmailModel();
                string filePath = string.Empty;
                string mailBody = string.Empty;
                string subject = string.Empty;
                // The default timestamp is the current UTC time in a fixed month-first pattern
                // with a 12-hour clock; it is replaced for recipients whose organization has its
                // own date format.
                string currentDateTime = DateTime.UtcNow.ToString("MM/dd/yyyy hh:mm:ss");
                EmailService email = new EmailService();
                // Settings are read once for all recipients; the three fields tested below must
                // all be non-empty for any mail to be sent.
                EmailSettingModel emailSetting = email.GetEmailSetting("PELDERIO", false);
                if (string.IsNullOrEmpty(emailSetting.FromEmail) || string.IsNullOrEmpty(emailSetting.PortNumber) || string.IsNullOrEmpty(emailSetting.SMTPServerName))
                {
                    return false;
                }

                foreach (String email1 in emails)
                {
                    // The recipient's login name drives both the organization settings lookup and
                    // the UI culture used for resource strings.
                    var username = userData.GetUserLoginNameByEmail(email1);
                    // Key holds the organization's date format and Value its time zone id.
                    KeyValuePair<string, string> organizationConfigData = userData.GetUserOrganziationConfigurationDetails(username);
                    string organizationDateTimeFormat = organizationConfigData.Key;
                    string organizationTimeZone = organizationConfigData.Value;
                    // The literal "default" means no custom format, so the UTC timestamp stays.
                    // Otherwise the current time is moved into the organization's zone and
                    // formatted with the organization's date part plus a 12-hour time and AM/PM
                    // designator; a format of dd/MM/yyyy becomes the pattern dd/MM/yyyy hh:mm:ss
                    // tt. FindSystemTimeZoneById throws for an unknown zone id, which ends the
                    // whole loop through the outer catch.
                    if (!string.IsNullOrEmpty(organizationDateTimeFormat) && organizationDateTimeFormat != "default")
                    {
                        currentDateTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById(organizationTimeZone)).ToString(organizationDateTimeFormat + " hh:mm:ss tt", CultureInfo.InvariantCulture);
                        currentDateTime = Convert.ToString(currentDateTime, CultureInfo.InvariantCulture);
                    }

                    // A fresh recipient list for each address, so every mail goes to exactly one
                    // person even though the same emailModel object is reused.
                    emailModel.Mailto = new List<string>();
                    emailModel.Mailto.Add(email1);

                    // Must run before the resource strings below are read, because
                    // Resources.Messages returns text for the thread's current UI culture.
                    this.SetCurrentThreadCulture(username);

                    // Flag 0 selects the password-expiry template and flag 1 the
                    // customer-environment login template. Any other flag leaves filePath
                    // unchanged; on the first address it is empty, File.ReadAllText throws, and
                    // the outer catch turns that into a false return.
                    if (flag == 0) //// password expiration
                    {
                        filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PasswordExpiryEmailTemplate.txt");
                        subject = Resources.Messages.Email_PasswordExpiration_Text;
                    }
                    else if (flag == 1) //// login to custenv
                    {
                        filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "3MTSLoginToCustEnvironmentTemplate.txt");
                        subject = Resources.Messages.Email_3MTSLogin_Text;
                    }

                    // The template is read from disk for every address; a missing file throws
                    // FileNotFoundException and stops the remaining sends.
                    mailBody = File.ReadAllText(filePath);
                    // The timestamp placeholder has no leading space, but the text placeholders
                    // below include one, so they match only where the template puts a space before
                    // the brace, and that space is consumed by the replacement.
                    mailBody = mailBody.Replace("{LastLoginDateTime}", currentDateTime);
                    mailBody = mailBody.Replace(" {HelloText}", Resources.Messages.HelloText);
                    mailBody = mailBody.Replace(" {PasswordExpirationText}", Resources.Messages.PasswordExpirationText);
                    mailBody = mailBody.Replace(" {ThanksText}", Resources.Messages.ThanksText);
                    mailBody = mailBody.Replace(" {ThreeMSignOffText}", Resources.Messages.ThreeMSignOffText);
                    mailBody = mailBody.Replace(" {3MTSUserText}", Resources.Messages.ThreeMTSUserText);
                    emailModel.Subject = subject;
                    emailModel.MessageBody = mailBody;
                    // One success is enough to make the method return true; failed sends to other
                    // addresses are not reported separately.
                    if (email.SendMail(emailModel))
                    {
                        isMailSend = true;
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception stops the loop; isMailSend keeps whatever earlier iterations set,
                // so a partial run can still return true.
                string exceptionMessage = ExceptionManager.LogException(exception, "PELDERIO", "UserService.SendNotification");
            }

            return isMailSend;
        }

        /// <summary>
        /// This method will send email for new user creation.
        /// </summary>
        /// <param name="user">user object.</param>
        /// <param name="flag">Email message flag. 0=user creation, 1=login to custenv notification, 2=password reset link via unknown user.</param>
        /// <returns>boolean</returns>
        private bool SendEmailForNewUserCreation(UserListModel user, int flag)
        {
            // Tells every admin of the new user's default organization, except the new user, that
            // an account was created. Returns false without sending when the global sender, port
            // or server name is missing, and true if any admin mail succeeded. Exceptions are not
            // caught here and reach the caller.
            bool sent = false;
            EmailModel emailModel = new EmailModel();

            string filePath = string.Empty;
            string mailBody = string.Empty;
            string subject = string.Empty;
            User userData = new User();

            // Global settings are read under the fixed organization name, not the new user's
            // organization.
            EmailService email = new EmailService();
            EmailSettingModel emailSetting = email.GetEmailSetting("PELDERIO", false);
            if (string.IsNullOrEmpty(emailSetting.FromEmail) || string.IsNullOrEmpty(emailSetting.PortNumber) || string.IsNullOrEmpty(emailSetting.SMTPServerName))
            {
                return false;
            }

            // The application URL from the settings is inserted as-is; this method has no fallback
            // when it is empty.
            string applicationUrl = emailSetting.ApplicationUrl;
            AuthenticationMode authenticationMode = AuthenticationMode.AT;
            // With no setting, AT mode is assumed. Enum.Parse accepts a member name or a numeric
            // string and throws ArgumentException for anything else, so an unrecognized setting
            // makes this method throw before any mail is sent.
            if (ConfigurationManager.AppSettings[Constants.AuthenticationModeKey] != null)
            {
                authenticationMode = (AuthenticationMode)Enum.Parse(typeof(AuthenticationMode), ConfigurationManager.AppSettings[Constants.AuthenticationModeKey]);
            }

            // List.Remove drops only the first matching entry, so the new user does not receive
            // the admin notice even when they are an admin of the organization themselves.
            List<string> adminMailList = userData.GetAdminEmailList(user.DefaultOrganization);
            adminMailList.Remove(user.Email);
            foreach (String email1 in adminMailList)
            {
                // Each admin's login name is used twice: to load the admin's name for the greeting
                // and to set the UI culture, so each admin gets the mail in their own language.
                var username = userData.GetUserLoginNameByEmail(email1);
                UserViewModel adminUser = userData.GetUserDetail(username);
                emailModel.Mailto = new List<string>();
                emailModel.Mailto.Add(email1);

                this.SetCurrentThreadCulture(username);

                // Only flag 0 selects a template and subject; Add always passes 0.
                if (flag == 0)  ////send email notification for new user creation.
                {
                    subject = Resources.Messages.NewUserCreationSubject;
                    // In AT mode a user with a login name gets the template that shows it; in any
                    // other mode, or when the login name is empty, the template without login
                    // details is used.
                    if (authenticationMode == AuthenticationMode.AT)
                    {
                        if (!string.IsNullOrEmpty(user.LoginName))
                        {
                            filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NewUserCreationEmailTemplate.txt");
                        }
                        else
                        {
                            filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NewUserCreationEmailTemplateWithoutLogin.txt");
                        }
                    }
                    else
                    {
                        filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NewUserCreationEmailTemplateWithoutLogin.txt");
                    }
                }

                // The template is read again for every admin. A missing file throws to the caller,
                // which in Add becomes a fault after the user has already been stored and mailed.
                mailBody = File.ReadAllText(filePath);
                if (authenticationMode == AuthenticationMode.AT)
                {
                    // AT mode blanks the sensitive-data slot and inserts the new user's login
                    // name; other modes put a fixed resource text in place of the login name.
                    mailBody = mailBody.Replace("{SensitiveData}", string.Empty);
                    mailBody = mailBody.Replace("{LoginName}", user.LoginName);
                }
                else
                {
                    mailBody = mailBody.Replace("{LoginName}", Resources.Messages.LDAPLoginName);
                }

                emailModel.Subject = subject;
                // {AdminUserName} greets the recipient and {UserName} names the new user; first
                // and last names are joined with one space.
                mailBody = mailBody.Replace("{AdminUserName}", adminUser.FirstName + " " + adminUser.LastName);
                mailBody = mailBody.Replace("{UserName}", user.FirstName + " " + user.LastName);
                mailBody = mailBody.Replace("{ApplicationURL}", applicationUrl);
                mailBody = mailBody.Replace("{HelloText}", Resources.Messages.HelloText);
                mailBody = mailBody.Replace("{NewUserCreationText1}", Resources.Messages.NewUserCreationText1);
                mailBody = mailBody.Replace("{UserCreationText2}", Resources.Messages.UserCreationText2);
                mailBody = mailBody.Replace("{NewUserCreationText3}", Resources.Messages.NewUserCreationText3);
                mailBody = mailBody.Replace("{NewUserCreationText4}", Resources.Messages.NewUserCreationText4);
                mailBody = mailBody.Replace("{ThanksText}", Resources.Messages.ThanksText);
                mailBody = mailBody.Replace("{ThreeMSignOffText}", Resources.Messages.ThreeMSignOffText);
                // This key carries two trailing spaces, so it matches only where the template has
                // them, and they are consumed by the replacement.
                mailBody = mailBody.Replace("{PasswordResetText1}  ", Resources.Messages.PasswordResetText1);
                mailBody = mailBody.Replace("{PasswordResetText2}", Resources.Messages.PasswordResetText2);
                mailBody = mailBody.Replace("{UserCreationText5}", Resources.Messages.UserCreationText5);
                mailBody = mailBody.Replace("{UserCreationText4}", Resources.Messages.UserCreationText4);

                emailModel.MessageBody = mailBody;
                // A single successful send makes the method return true; failures for other admins
                // are not reported.
                if (email.SendMail(emailModel))
                {
                    sent = true;
                }
            }

            return sent;
        }

        /// <summary>
        /// This method will lock the user because of entering the invalid password for 5 time.
        /// </summary>
        /// <returns>boolean.</returns>
        public bool LockUserForPasswordExpired()
        {
            // Batch entry point that hands the whole lock pass to User.LockUserForPasswordExpired.
            // True means no exception was raised, not that any user was locked.
            try
            {
                new User().LockUserForPasswordExpired();
                return true;
            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, "PELDERIO", "UserService.LockUserForPasswordExpired");
                return false;
            }
        }

        /// <summary>
        /// To get organization detail from key value pair
        /// </summary>
        /// <param name="messageDetails">Message information</param>
        /// <param name="language">language to be used</param>
        /// <returns>Organization client admin details</returns>
        public UserModel GetUserDetail(MessageDetail messageDetails, string language)
        {
            // Builds the full profile of the logged-in user: user and organization data, validity
            // checks, common-task and menu permissions, role feature permissions, authentication
            // mode and a localized last-login time. It also writes a log entry and stamps a new
            // last-login time, so each call is treated as a login. All failures become a
            // WebFaultException.
            short statusCode = 0;
            string exceptionMessage = string.Empty;
            string organizationName = string.Empty;
            UserModel loggedInUser = null;

            try
            {
                // The request language is applied first and may be replaced further down by the
                // user's own preferred locale.
                KeyValueExtractor.SetLocaleInformation(language);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                WorkFlowMaster workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    // Set before the throw so the fault carries 610 rather than 608.
                    statusCode = 610;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Log folder and file name come from configuration and are reused for every Logger
                // created below.
                string path = ConfigurationManager.AppSettings[Constants.LogFileBasePathKey];
                string file = ConfigurationManager.AppSettings[Constants.LogFileNameKey];

                organizationName = workflowMaster.OrganizationName;
                // Locale and organization name are passed to the dictionary-based GetUserDetail
                // overload, which reads the organization name for its own error logging.
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("Locale", language);
                parameters.Add("OrganizationName", organizationName);

                // RequestorIdentifier is used as the log-on id. The overload returns null when the
                // data layer finds no user and throws FaultException on data errors, which the
                // catch below handles.
                loggedInUser = this.GetUserDetail(workflowMaster.RequestorIdentifier, parameters);

                ////validate if orgnization or facility is active or not 
                if (loggedInUser == null)
                {
                    // A missing profile is treated as an inactive organization: the log entry uses
                    // the information text while the caller sees the localized resource message.
                    Logger logger = new Logger(path, organizationName, file);
                    logger.Log(Category.Information, InformationMessages.InactiveOrganization);
                    throw new FaultException(Resources.Messages.InactiveOrganization);
                }

                ////additional security measure to validate organizational validity
                if (loggedInUser.DefaultOrganizationType == Convert.ToInt16(OrganizationalType.Facility)
                             || loggedInUser.DefaultOrganizationType == Convert.ToInt16(OrganizationalType.TradePartner))
                {
                    // Only facility and trade-partner organizations are checked; once
                    // DefaultOrganizationValidTill is earlier than the current UTC time, the login
                    // is refused with the same inactive-organization message as a missing profile.
                    if (loggedInUser.DefaultOrganizationValidTill < DateTime.UtcNow)
                    {
                        // The expiry is logged under the user's default organization name, not the
                        // workflow's organization name.
                        Logger logger = new Logger(path, loggedInUser.DefaultOrganizationName, file);
                        String message = InformationMessages.OrganizationValiditiyExpired + " for organization: " + loggedInUser.DefaultOrganizationName;
                        logger.Log(Category.Information, message);
                        throw new FaultException(Resources.Messages.InactiveOrganization);
                    }
                }

                if (loggedInUser.Preferences != null)
                {
                    if (!string.IsNullOrEmpty(loggedInUser.Preferences.PreferredLocale))
                    {
                        // The user's preferred locale replaces the request language for the rest
                        // of this call, so later resource strings and display names follow the
                        // user's setting.
                        KeyValueExtractor.SetLocaleInformation(loggedInUser.Preferences.PreferredLocale);
                    }
                }

                PermissionFeature permissionFeature = new PermissionFeature();
                // Permissions are read for the first role of the role list as loaded; an empty
                // role list throws ArgumentOutOfRangeException here and ends in a fault with
                // status 608.
                List<CommonTaskPermissionEntity> commonTaskPermissionList = permissionFeature.GetCommonTaskPermissions(loggedInUser.DefaultOrganization, loggedInUser.UserOrganizationRoles[0].RoleId);
                loggedInUser.CommonTaskPermissions = this.ConvertPermissionToModel(commonTaskPermissionList);
                // The menu list is taken from PermissionFeature.GetMenu without any filtering in
                // this method.
                loggedInUser.Menus = this.ConvertMenuToModel(permissionFeature.GetMenu());

                List<PermissionMaster> rolePermission = permissionFeature.GetRoleFeaturePermission(loggedInUser.DefaultOrganization, loggedInUser.UserOrganizationRoles[0].RoleId);
                // The role list is narrowed to the default organization only after both permission
                // reads, so index 0 above refers to the list before that filter.
                loggedInUser.RoleFeaturePermissions = this.ConvertRolePermissionToModel(rolePermission);

                ////To filter the roles assigned to the user which matches the default organization
                loggedInUser.UserOrganizationRoles = loggedInUser.UserOrganizationRoles.Where(expression => expression.OrganizationId == loggedInUser.DefaultOrganization).ToList();

                if (ConfigurationManager.AppSettings["AuthenticationMode"] != null)
                {
                    // Convert.ToInt32 throws FormatException on a non-numeric setting, which here
                    // turns the whole call into a fault; without the setting the model keeps its
                    // default.
                    loggedInUser.ApplicationAuthenticationMode = Convert.ToInt32(ConfigurationManager.AppSettings["AuthenticationMode"]);
                }

                // The login is logged under the user's default organization name rather than the
                // workflow's.
                Logger logUserLoggedIn = new Logger(path, loggedInUser.DefaultOrganizationName, file);

                // InformationMessages is switched to the invariant culture only while this log
                // text is built, then set back to null so later lookups follow the thread's UI
                // culture again.
                InformationMessages.Culture = CultureInfo.InvariantCulture;
                string message1 = InformationMessages.UserLogged + " user name: " + loggedInUser.FirstName;
                InformationMessages.Culture = null;
                logUserLoggedIn.Log(Category.Information, message1);
                // The new timestamp is written after the profile was read, so the
                // LastLoginDateTime returned below is the previous login, not this one.
                new User().UpdateLastLoginDateTime(workflowMaster.RequestorIdentifier);

                ////converting datetime to organization time zone
                if (loggedInUser.LastLoginDateTime != null)
                {
                    if (loggedInUser.OrganizationConfiguration != null)
                    {
                        if (!string.IsNullOrEmpty(loggedInUser.OrganizationConfiguration.TimezoneName))
                        {
                            // The stored time is treated as UTC and moved into the organization's
                            // zone. FindSystemTimeZoneById throws on an unknown zone id, which
                            // turns the whole call into a fault. Without a configuration or zone
                            // name the UTC value is returned unchanged.
                            TimeZoneInfo timeZoneDefined = TimeZoneInfo.FindSystemTimeZoneById(loggedInUser.OrganizationConfiguration.TimezoneName);
                            loggedInUser.LastLoginDateTime = TimeZoneInfo.ConvertTimeFromUtc(loggedInUser.LastLoginDateTime.Value, timeZoneDefined);
                        }
                    }
                }
            }
            catch (FaultException faultException)
            {
                // organizationName is still empty when the failure happened before the workflow
                // was read, so such entries are logged without an organization.
                exceptionMessage = ExceptionManager.LogException(faultException, organizationName, "UserService.GetUserDetail");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "UserService.GetUserDetail");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }

            // Same fault tail as the other workflow methods; a status left at 0 is reported as
            // 608.
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return loggedInUser;
        }

        /// <summary>
        /// To convert Menu to Model
        /// </summary>
        /// <param name="menus">Menu from DB</param>
        /// <returns>Converted list of menu model</returns>
        private List<MenuModel> ConvertMenuToModel(List<Menu> menus)
        {
            // Copies id, key, URL and image name for each menu in the order given; a null list
            // throws NullReferenceException in the loop.
            List<MenuModel> model = new List<MenuModel>();
            MenuModel menuModel = null;

            foreach (Menu menu in menus)
            {
                menuModel = new MenuModel();
                menuModel.MenuId = menu.MenuId;
                menuModel.MenuKey = menu.MenuKey;
                menuModel.Url = menu.Url;
                menuModel.ImageName = menu.ImageName;
                model.Add(menuModel);
            }

            return model;
        }

        /// <summary>
        /// Maps common-task permission rows to models and picks each row's display name and URL
        /// from its task key and permission level. For most keys MANAGE yields the resource named
        /// key + "Add" with AddUrl, and any other level yields key + "View" with ViewUrl; a few
        /// keys have their own rules, and unlisted keys use the key itself with AddUrl. IsDisplay
        /// is set on the entity inside the switch and copied to the model afterwards, so that copy
        /// must stay after the switch.
        /// </summary>
        private List<CommonTaskPermissionModel> ConvertPermissionToModel(List<CommonTaskPermissionEntity> permissions)
        {
            List<CommonTaskPermissionModel> commonTaskPermissionModelList = new List<CommonTaskPermissionModel>();
            CommonTaskPermissionModel commonTaskPermissionModel = null;
            // One ResourceManager resolves every display name, so names follow the resource
            // culture in effect when GetUserDetail calls this.
            ResourceManager resourceManager = new ResourceManager();
            foreach (CommonTaskPermissionEntity commonTaskPermission in permissions)
            {
                commonTaskPermissionModel = new CommonTaskPermissionModel();
                commonTaskPermissionModel.CommonTaskId = commonTaskPermission.CommonTaskId;
                commonTaskPermissionModel.CommonTaskKey = commonTaskPermission.CommonTaskKey;
                commonTaskPermissionModel.OpeningMode = commonTaskPermission.OpeningMode;
                // Stacked case labels share one handling block; each block ends in break, so no
                // key falls into another key's rules.
                switch (commonTaskPermission.CommonTaskKey)
                {
                    case Constants.CTTestPoint:
                    case Constants.CTUser:
                    case Constants.CTResult:
                    case Constants.CTLuminometerDetail:
                    case Constants.CTLogs:
                    case Constants.CTOrgSetting:
                    case Constants.CTCapaComment:
                    case Constants.CTApplyPassFail:
                        // Example: a row with key K and permission MANAGE gets the text stored
                        // under K + "Add" and links to AddUrl; with any other permission it gets
                        // the text under K + "View" and links to ViewUrl.
                        if (commonTaskPermission.Permission == Convert.ToInt16(PermissionFlag.MANAGE))
                        {
                            commonTaskPermissionModel.CommonTaskDisplayName = resourceManager.GetResourceKeyValue(commonTaskPermission.CommonTaskKey + "Add");
                            commonTaskPermissionModel.Url = commonTaskPermission.AddUrl;
                        }
                        else
                        {
                            commonTaskPermissionModel.CommonTaskDisplayName = resourceManager.GetResourceKeyValue(commonTaskPermission.CommonTaskKey + "View");
                            commonTaskPermissionModel.Url = commonTaskPermission.ViewUrl;
                        }

                        break;

                    case Constants.CTEditSamplePlan:
                        // With MANAGE, menu id 6 shows the key's own text while other menus use
                        // the combined add-and-edit text, and both link to AddUrl. Without MANAGE
                        // the sample-plan view text and ViewUrl are used.
                        if (commonTaskPermission.Permission == Convert.ToInt16(PermissionFlag.MANAGE))
                        {
                            if (commonTaskPermission.MenuId == 6)
                            {
                                commonTaskPermissionModel.CommonTaskDisplayName = resourceManager.GetResourceKeyValue(commonTaskPermission.CommonTaskKey);
                            }
                            else
                            {
                                commonTaskPermissionModel.CommonTaskDisplayName = resourceManager.GetResourceKeyValue("CTAddEditSamplePlan");
                            }

                            commonTaskPermissionModel.Url = commonTaskPermission.AddUrl;
                        }
                        else
                        {
                            commonTaskPermissionModel.CommonTaskDisplayName = resourceManager.GetResourceKeyValue("CTSamplePlanView");
                            commonTaskPermissionModel.Url = commonTaskPermission.ViewUrl;
                        }

                        break;

                    case Constants.CTSamplePlan:
                        {
                            // Without MANAGE this task is hidden rather than shown read-only, and
                            // its display name and URL stay unset.
                            if (commonTaskPermission.Permission == Convert.ToInt16(PermissionFlag.MANAGE))
                            {
                                commonTaskPermissionModel.CommonTaskDisplayName = resourceManager.GetResourceKeyValue(commonTaskPermission.CommonTaskKey + "Add");
                                commonTaskPermissionModel.Url = commonTaskPermission.AddUrl;
                            }
                            else
                            {
                                commonTaskPermission.IsDisplay = false;
                            }
                        }

                        break;

                    case Constants.CTEditResult:
                        // VIEW and MANAGE are checked explicitly here; any other permission value
                        // hides the task.
                        if (commonTaskPermission.Permission == Convert.ToInt16(PermissionFlag.VIEW))
                        {
                            commonTaskPermissionModel.CommonTaskDisplayName = resourceManager.GetResourceKeyValue("CTViewResult");
                            commonTaskPermissionModel.Url = commonTaskPermission.ViewUrl;
                        }

                        else if (commonTaskPermission.Permission == Convert.ToInt16(PermissionFlag.MANAGE))
                        {
                            commonTaskPermissionModel.CommonTaskDisplayName = resourceManager.GetResourceKeyValue(commonTaskPermission.CommonTaskKey);
                            commonTaskPermissionModel.Url = commonTaskPermission.AddUrl;
                        }
                        else
                        {
                            commonTaskPermission.IsDisplay = false;
                        }

                        break;
                    case Constants.CTDashBoard:
                        {
                            // The dashboard task is always displayed, whatever the permission
                            // value, and always links to AddUrl.
                            commonTaskPermission.IsDisplay = true;
                            commonTaskPermissionModel.CommonTaskDisplayName = resourceManager.GetResourceKeyValue(commonTaskPermission.CommonTaskKey);
                            commonTaskPermissionModel.Url = commonTaskPermission.AddUrl;
                            break;
                        }
                    default:
                        // Keys not listed above use the key itself as the resource name and link
                        // to AddUrl regardless of permission.
                        commonTaskPermissionModel.CommonTaskDisplayName = resourceManager.GetResourceKeyValue(commonTaskPermission.CommonTaskKey);
                        commonTaskPermissionModel.Url = commonTaskPermission.AddUrl;
                        break;
                }

                commonTaskPermissionModel.DisplayOrder = Convert.ToInt32(commonTaskPermission.DisplayOrder);
                commonTaskPermissionModel.MenuId = commonTaskPermission.MenuId;
                commonTaskPermissionModel.Permission = commonTaskPermission.Permission;
                // Reads the entity flag, which the switch may have just changed, so hidden tasks
                // reach the client with IsDisplay false.
                commonTaskPermissionModel.IsDisplay = commonTaskPermission.IsDisplay;
                commonTaskPermissionModel.ImageName = commonTaskPermission.ImageName;
                commonTaskPermissionModelList.Add(commonTaskPermissionModel);
            }

            return commonTaskPermissionModelList;
        }

        /// <summary>
        /// Copies organization, role, feature and permission for each role-feature row in the order
        /// given; GetUserDetail stores the result as RoleFeaturePermissions.
        /// </summary>
        private List<PermissionMasterModel> ConvertRolePermissionToModel(List<PermissionMaster> rolePermission)
        {
            List<PermissionMasterModel> model = new List<PermissionMasterModel>();
            PermissionMasterModel rolePermissionModel = null;

            foreach (PermissionMaster permission in rolePermission)
            {
                rolePermissionModel = new PermissionMasterModel();
                rolePermissionModel.OrganizationId = permission.OrganizationId;
                rolePermissionModel.RoleId = permission.RoleId;
                rolePermissionModel.FeatureId = permission.FeatureId;
                rolePermissionModel.Permission = permission.Permission;
                model.Add(rolePermissionModel);
            }

            return model;
        }

        /// <summary>
        /// To get user list for the users added in the organization.
        /// </summary>
        /// <param name="messageDetails">Message Informations</param>
        /// <param name="language">language detail.</param>
        /// <param name="timezoneName">Timezone name</param>
        /// <param name="pageModel">list of pagemodel object.</param>
        /// <param name="locationList">locationlist</param>
        /// <returns>List of Users.</returns>
        public List<UserListModel> GetUsersByOrgId(MessageDetail messageDetails, string language, string timezoneName, string locationList, PageModel pageModel = null)
        {
            // Lists the organization's users, optionally limited to plants, and maps them with
            // last-login times in the given zone and plant assignments. The location list and time
            // zone are parsed before the try, so a bad id or zone name throws its own exception
            // instead of a WebFaultException.
            User usersData = new User();
            short statusCode = 0;
            string organizationName = string.Empty;
            int orgID = 1;
            List<UserListModel> users = new List<UserListModel>();

            // A comma-separated list such as "3,7,12" becomes [3, 7, 12]; null, empty or
            // whitespace gives null, meaning no plant filter. Convert.ToInt32 throws
            // FormatException on an entry such as "a" or the empty part in "3,,7".
            var locations = string.IsNullOrWhiteSpace(locationList) ? null : locationList.Split(',').Select(x => Convert.ToInt32(x)).ToArray();
            // An unknown zone id throws TimeZoneNotFoundException here, outside the error handling
            // below.
            TimeZoneInfo timezoneInfo = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                WorkFlowMaster workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                // The workflow is read without a null check; a missing workflow throws
                // NullReferenceException here and ends as a fault with status 608.
                organizationName = workflowMaster.OrganizationName;

                PageViewModel pageView = null;
                if (pageModel != null)
                {
                    pageView = this.convertPageModelToVM(pageModel);
                    int pageNumber = pageView.PageNumber;
                    int pagesize = pageView.PageSize;
                    // When a page model is supplied, its page size is set to 0 before the query
                    // while the other paging and search fields pass through unchanged.
                    pageView.PageSize = 0;
                }                
                
                // The page view is null when no page model was given, and the data call receives
                // that null.
                List<UserListViewModel> userList = usersData.GetUsersByOrganizationId(workflowMaster.OrganizationId, workflowMaster.UserId, pageView, locations);

                // The cast throws InvalidOperationException if the workflow has no organization;
                // that happens after the query has run.
                orgID = (int)workflowMaster.OrganizationId;

                // Uses the converter that also resolves plant ids and the primary location of each
                // user when locations were given.
                users = this.ConvertEFtoModel(userList, timezoneInfo, locations, orgID);
            }
            catch (FaultException faultException)
            {
                // Writes the shared exceptionMessage field, since this method declares no local of
                // that name; the tail below tests the same field.
                exceptionMessage = ExceptionManager.LogException(faultException, organizationName, "UserService.GetUsersByOrganizationId");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "UserService.GetUsersByOrganizationId");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return users;
        }

        /// <summary>
        /// To get user list for the users added in the organization.
        /// </summary>
        /// <param name="messageDetails">Message Informations</param>
        /// <param name="language">language detail.</param>
        /// <param name="timezoneName">Timezone name</param>
        /// <param name="locationList">locationlist</param>
        /// <returns>List of Users.</returns>
        public List<UserListModel> GetUsersByOrganizationId(MessageDetail messageDetails, string language, string timezoneName, string locationList)
        {
            // Same flow as GetUsersByOrgId without paging: parse locations and zone, check the
            // workflow, query all matching users and convert them. Its catch blocks and tail also
            // use the shared exceptionMessage field.
            User usersData = new User();
            short statusCode = 0;
            string organizationName = string.Empty;
            int orgID = 1;
            List<UserListModel> users = new List<UserListModel>();

            var locations = string.IsNullOrWhiteSpace(locationList) ? null : locationList.Split(',').Select(x => Convert.ToInt32(x)).ToArray();
            // Parsed before the try, so an unknown zone id reaches the caller as
            // TimeZoneNotFoundException rather than a WebFaultException.
            TimeZoneInfo timezoneInfo = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                WorkFlowMaster workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                organizationName = workflowMaster.OrganizationName;

                // This overload takes the location array with no page view, so all matching users
                // are returned in one list.
                List<UserListViewModel> userList = usersData.GetUsersByOrganizationId(workflowMaster.OrganizationId, workflowMaster.UserId, locations);

                orgID = (int)workflowMaster.OrganizationId;

                users = this.ConvertEFtoModel(userList, timezoneInfo, locations, orgID);
            }
            catch (FaultException faultException)
            {
                // Logged under the GetUsersByOrganizationId name, the same label GetUsersByOrgId
                // uses.
                exceptionMessage = ExceptionManager.LogException(faultException, organizationName, "UserService.GetUsersByOrganizationId");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "UserService.GetUsersByOrganizationId");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return users;
        }

        /// <summary>
        /// To provide the list details required for Create under user 
        /// </summary>
        /// <param name="messageDetails"> message information like event date time, workflow id etc</param>
        /// <param name="language">language to be used</param>
        /// <returns>Gets the organization roles and sample plans.</returns>
        public CreateDDlModel GetCreateUserDdlData(MessageDetail messageDetails, string language)
        {
            // Returns the role and sample-plan choices for the create-user form of the workflow's
            // organization. Both lists start empty so the model never has null members, although
            // any error throws instead of returning.
            User usersData = new User();
            short statusCode = 0;
            string organizationName = string.Empty;
            CreateDDlModel createDDl = new CreateDDlModel();
            createDDl.OrganizationRoles = new List<KeyValuePair<short, string>>();
            createDDl.SamplePlans = new List<KeyValuePair<int, string>>();
            try
            {
                // The locale is set before the workflow check so fault text is localized.
                KeyValueExtractor.SetLocaleInformation(language);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                WorkFlowMaster workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    // A missing workflow reports 609.
                    statusCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // A missing organization id falls back to 0, the same rule as
                // CheckUserWithPlantAccess.
                int organizationId = workflowMaster.OrganizationId.HasValue ? workflowMaster.OrganizationId.Value : 0;
                organizationName = workflowMaster.OrganizationName;
                CreateDDlEntity createDDLEntity = usersData.GetCreateUserDdlData(organizationId);
                // The lists are taken over from the data entity as returned; a null list from the
                // data layer replaces the empty default.
                createDDl.OrganizationRoles = createDDLEntity.OrganizationRoles;
                createDDl.SamplePlans = createDDLEntity.SamplePlans;
            }
            catch (FaultException faultException)
            {
                // Writes the shared exceptionMessage field, which the tail below tests.
                exceptionMessage = ExceptionManager.LogException(faultException, organizationName, "UserService.GetCreateUserDdlData");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "UserService.GetCreateUserDdlData");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return createDDl;
        }

        /// <summary>
        /// To get users for add screen
        /// </summary>
        /// <param name="messageDetails">Message Information</param>
        /// <param name="language">language to be used</param>
        /// <param name="pageModel">page information</param>
        /// <param name="roleFilterArray">List of roleId to be filtered</param>
        /// <param name="plantId">plantId for which user assigned need to fetch</param>
        /// <returns>Returns users for add screen</returns>
        public List<UserListModel> GetUsersForTestPlan(MessageDetail messageDetails, string language, PageModel pageModel, List<short> roleFilterArray, int plantId)
        {
            // Returns one page of the organization's users that can be added for plantId, filtered
            // by roleFilterArray, mapped to id, name, email and role name only.
            User userData = new User();
            short statusCode = 0;
            string organizationName = string.Empty;
            List<UserListModel> userList = new List<UserListModel>();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                WorkFlowMaster workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                // The workflow is read without a null check; a missing one throws
                // NullReferenceException and is reported with status 608.
                organizationName = workflowMaster.OrganizationName;

                // pageModel is required; a null model throws NullReferenceException in
                // convertPageModelToVM and ends as a fault.
                PageViewModel pageModelView = this.convertPageModelToVM(pageModel);

                List<UserListViewModel> availableUsers = userData.GetUsersForTestPlan(workflowMaster.OrganizationId, pageModelView, roleFilterArray, plantId);

                // Uses the minimal converter, so titles, status and plant data keep their
                // defaults.
                userList = this.ConvertEFtoModel(availableUsers);
            }
            catch (FaultException faultException)
            {
                // Writes the shared exceptionMessage field, which the tail below tests.
                exceptionMessage = ExceptionManager.LogException(faultException, organizationName, "UserService.GetUsersForTestPlan");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "UserService.GetUsersForTestPlan");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return userList;
        }

        /// <summary>
        /// To get assigned users for add screen
        /// </summary>
        /// <param name="messageDetails">Message Information</param>
        /// <param name="language">language to be used</param>
        /// <param name="pageModel">page information</param>
        /// <param name="roleFilterArray">List of roleId to be filtered</param>
        /// <param name="plantId">plantId for which user assigned need to fetch</param>
        /// <returns>Returns users for add screen</returns>
        public List<UserListModel> GetAssignedUsersForTestPlan(MessageDetail messageDetails, string language, PageModel pageModel, List<short> roleFilterArray, int plantId)
        {
            // Same shape as GetUsersForTestPlan but reads the users already assigned for plantId;
            // its errors are logged under the GetUsersForTestPlan name.
            User userData = new User();
            short statusCode = 0;
            string organizationName = string.Empty;
            List<UserListModel> userList = new List<UserListModel>();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                WorkFlowMaster workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                organizationName = workflowMaster.OrganizationName;

                PageViewModel pageModelView = this.convertPageModelToVM(pageModel);

                // Paging and role filters apply to the assigned users just as they do to the
                // available ones.
                List<UserListViewModel> availableUsers = userData.GetAssignedUsersForTestPlan(workflowMaster.OrganizationId, pageModelView, roleFilterArray, plantId);

                userList = this.ConvertEFtoModel(availableUsers);
            }
            catch (FaultException faultException)
            {
                exceptionMessage = ExceptionManager.LogException(faultException, organizationName, "UserService.GetUsersForTestPlan");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "UserService.GetUsersForTestPlan");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return userList;
        }

        /// <summary>
        /// To convert UserListViewModel to UserModel 
        /// </summary>
        /// <param name="userList">List of users from GetUsersByOrganizationId method</param>
        /// <returns>converted list of users</returns>
        private List<UserListModel> ConvertEFtoModel(List<UserListViewModel> userList)
        {
            // Keeps only id, display name, email and role name per row, in input order; the
            // test-plan screens use this lighter shape.
            List<UserListModel> users = new List<UserListModel>();
            foreach (UserListViewModel userData in userList)
            {
                UserListModel user = new UserListModel();

                user.UserId = userData.UserId;
                user.Name = userData.Name;
                user.Email = userData.Email;
                user.RoleName = userData.RoleName;
                users.Add(user);
            }

            return users;
        }

        /// <summary>
        /// To convert UserListViewModel to UserModel 
        /// </summary>
        /// <param name="userList">List of users from GetUsersByOrganizationId method</param>
        /// <returns>converted list of users</returns>
        private List<UserListModel> ConvertEFtoModel(List<UserListViewModel> userList, TimeZoneInfo timezoneName, int[] locationArray, int orgId)
        {
            // Full per-user mapping for the user list screens. It copies identity, role and status
            // fields, converts the last login from UTC to the given zone and localizes the status
            // name. When a location filter is present it also resolves the user's plants and
            // primary location, which costs three plant queries and one name lookup per user.
            List<UserListModel> users = new List<UserListModel>();
            ResourceManager rm = new ResourceManager();
            EntityLocationMappings location = new EntityLocationMappings();
            foreach (UserListViewModel userData in userList)
            {
                UserListModel user = new UserListModel();
                user.Title = userData.Title;
                user.UserId = userData.UserId;
                user.FirstName = userData.FirstName;
                user.LastName = userData.LastName;
                user.Name = userData.Name;
                user.Email = userData.Email;
                user.DefaultOrganization = userData.DefaultOrganization;
                user.DefaultOrganizationName = userData.DefaultOrganizationName;
                user.LoginName = userData.LoginName;
                user.RoleId = userData.RoleId;
                user.RoleName = userData.RoleName;
                user.PhoneNo = userData.PhoneNo;

                user.Status = userData.Status;

                user.RoleLevel = userData.RoleLevel;

                user.Pin = userData.Pin;
                user.Notes = userData.Notes;

                if (userData.LastLoginDateTime != null)
                {
                    // The stored time is treated as UTC; a null value leaves the model's
                    // LastLoginDateTime at its default.
                    user.LastLoginDateTime = TimeZoneInfo.ConvertTimeFromUtc(userData.LastLoginDateTime.Value, timezoneName);
                }

                // The status number is cast to UserStatus, and the description of that member is
                // used as the resource key for the localized status name.
                user.StatusName = rm.GetResourceKeyValue(((UserStatus)userData.Status).GetDescription());

                if (locationArray != null && locationArray.Length > 0)
                {
                    // PlantIds holds every assigned plant inside the filter and ActivePlantIds
                    // only the active ones; both are limited to locationArray.
                    user.PlantIds = location.GetPlantAssigntoUser(orgId, userData.UserId, locationArray.ToList()).ToArray();
                    user.ActivePlantIds = location.GetActivePlantAssigntoUser(orgId, userData.UserId, locationArray.ToList()).ToArray();
                    var plantIds = location.GetPrimaryPlantAssigntoUser(orgId, userData.UserId, locationArray.ToList());
                    // A primary plant counts only if it is also active and the largest primary id
                    // is positive. Example: primary [5] with active [3, 5, 8] gives 5; primary [9]
                    // with active [3, 8] falls back to the smallest active id, 3; no active plants
                    // leave PrimaryLocation at its default.
                    if (plantIds.Any(x => user.ActivePlantIds.Any(y => y == x)) && plantIds.Count() > 0 && plantIds.Max() > 0)
                    {
                        user.PrimaryLocation = plantIds.Max();
                    }
                    else
                    {
                        plantIds = user.ActivePlantIds.ToList();
                        if (user.ActivePlantIds.Count() > 0) user.PrimaryLocation = user.ActivePlantIds.Min();
                    }

                    List<int> ids = new List<int>();
                    // The list always holds this one id, so the plant name is looked up even when
                    // PrimaryLocation kept its default.
                    ids.Add(user.PrimaryLocation);
                    if (ids.Count > 0) user.PrimaryLocationName = this.GetAssignedPlantName(orgId, ids);
                }

                users.Add(user);
            }

            return users;
        }

        /// <summary>
        /// To convert UserListViewModel to UserModel 
        /// </summary>
        /// <param name="userList">List of users from GetUsersByOrganizationId method</param>
        /// <returns>converted list of users</returns>
        private List<UserListModel> ConvertEFtoModel(List<UserListViewModel> userList, TimeZoneInfo timezoneName, int[] locationArray, int orgId, int UserMasterCount)
        {
            // Identical to the four-argument converter except that every user is stamped with the
            // pre-paging total as UsersCount, so the client can size its pager from any row.
            List<UserListModel> users = new List<UserListModel>();
            ResourceManager rm = new ResourceManager();
            EntityLocationMappings location = new EntityLocationMappings();
            foreach (UserListViewModel userData in userList)
            {
                UserListModel user = new UserListModel();
                user.Title = userData.Title;
                user.UserId = userData.UserId;
                user.FirstName = userData.FirstName;
                user.LastName = userData.LastName;
                user.Name = userData.Name;
                user.Email = userData.Email;
                user.DefaultOrganization = userData.DefaultOrganization;
                user.DefaultOrganizationName = userData.DefaultOrganizationName;
                user.LoginName = userData.LoginName;
                user.RoleId = userData.RoleId;
                user.RoleName = userData.RoleName;
                user.PhoneNo = userData.PhoneNo;

                user.Status = userData.Status;

                user.RoleLevel = userData.RoleLevel;

                user.Pin = userData.Pin;
                user.Notes = userData.Notes;
                // Every row carries the same total, counted before paging in
                // GetUsersByOrganizationIdLocation.
                user.UsersCount = UserMasterCount;
                if (userData.LastLoginDateTime != null)
                {
                    // Converted from UTC into the zone the caller named, as in the four-argument
                    // converter.
                    user.LastLoginDateTime = TimeZoneInfo.ConvertTimeFromUtc(userData.LastLoginDateTime.Value, timezoneName);
                }

                user.StatusName = rm.GetResourceKeyValue(((UserStatus)userData.Status).GetDescription());

                if (locationArray != null && locationArray.Length > 0)
                {
                    user.PlantIds = location.GetPlantAssigntoUser(orgId, userData.UserId, locationArray.ToList()).ToArray();
                    user.ActivePlantIds = location.GetActivePlantAssigntoUser(orgId, userData.UserId, locationArray.ToList()).ToArray();
                    var plantIds = location.GetPrimaryPlantAssigntoUser(orgId, userData.UserId, locationArray.ToList());
                    // Same primary-location rule as the four-argument converter: an active,
                    // positive primary plant wins, otherwise the smallest active plant.
                    if (plantIds.Any(x => user.ActivePlantIds.Any(y => y == x)) && plantIds.Count() > 0 && plantIds.Max() > 0)
                    {
                        user.PrimaryLocation = plantIds.Max();
                    }
                    else
                    {
                        plantIds = user.ActivePlantIds.ToList();
                        if (user.ActivePlantIds.Count() > 0) user.PrimaryLocation = user.ActivePlantIds.Min();
                    }

                    List<int> ids = new List<int>();
                    ids.Add(user.PrimaryLocation);
                    if (ids.Count > 0) user.PrimaryLocationName = this.GetAssignedPlantName(orgId, ids);
                }

                users.Add(user);
            }

            return users;
        }

        /// <summary>
        /// This method will add user
        /// </summary>
        /// <param name="messageDetails">Message Information</param>
        /// <param name="user">User Model deatils</param>
        /// <param name="language">language to be used</param>
        /// <returns>success response message</returns>
        public short Add(MessageDetail messageDetails, UserListModel user, string language)
        {
            // Validates and creates a user, stores plant and sample-plan links, then mails the new
            // user and the organization's admins. Returns 2 when the user mail was sent, 3 when it
            // was not, and -1 when nothing was created. An empty or invalid language only writes
            // the shared exceptionMessage field and returns -1 without throwing; every other
            // failure throws a WebFaultException.
            string organizationName = string.Empty;
            short statusCode = 0;
            short responseMessage = -1;
            int flag = 0;
            Regex emailRegex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");
            string message0 = string.Empty;
            if (!string.IsNullOrEmpty(language))
            {
                //// To validate language ISO

                if (!CommonHelper.IsValidLanguage(language))
                {
                    // The invalid language code is appended to the message. The fault tail sits
                    // only in the else branch, so this message is left in the shared field and not
                    // thrown by this call.
                    exceptionMessage = string.Format("{0}, language is invalid:" + language, Resources.Messages.DataMigration_InvalidValue);
                }
                else
                {
                    try
                    {
                        // Runs inside the try, so an authentication failure becomes a fault
                        // carrying whatever code the check set.
                        CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                        WorkflowManager workflowManager = new WorkflowManager();
                        WorkFlowMaster workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                        // The workflow is read without a null check; a missing one throws
                        // NullReferenceException and is reported with status 608.
                        organizationName = workflowMaster.OrganizationName;

                        Dictionary<string, string> dictionaryParameters = new Dictionary<string, string>();
                        dictionaryParameters.Add("Locale", language);
                        // Resources are resolved with the request language and the fixed
                        // organization name rather than the workflow's organization.
                        dictionaryParameters.Add("OrganizationName", "PELDERIO");
                        KeyValueExtractor.SetLocaleInformation(dictionaryParameters);

                        SamplePlan plan = new SamplePlan();
                        List<int> listPlanId = null;
                        // Sample-plan ids are checked before any validation, but a non-empty
                        // result is acted on only after every other check has passed.
                        message0 = plan.CheckSamplePlanIDsExists(user.SamplePlanIds, out listPlanId);
                        // Checks run in a fixed order and the first failure wins: empty names,
                        // names over 30 characters, email format, duplicate login name, duplicate
                        // email, then unknown sample plans.
                        if (string.IsNullOrEmpty(user.FirstName) || string.IsNullOrEmpty(user.LastName))
                        {
                            Logger logger = new Logger(ConfigurationManager.AppSettings["logFileBasePath"], organizationName, ConfigurationManager.AppSettings["logFileName"]);
                            logger.Log(Category.Information, string.Format("{0}, Firstname or LastName", Resources.Messages.DataMigration_EmptyValue));

                            exceptionMessage = string.Format("{0}, Firstname or LastName", Resources.Messages.DataMigration_EmptyValue);
                        }
                        else if ((user.FirstName.Length > 30) || user.LastName.Length > 30)
                        {
                            // A name of exactly 30 characters passes; 31 is rejected. This failure
                            // is not written to the information log.
                            exceptionMessage = string.Format("{0}, more than 30 characters are not allowed for first name or last name", Resources.Messages.DataMigration_InvalidValue);
                        }
                        else if (ConfigurationManager.AppSettings["AuthenticationMode"] != "0" && user.IsLoginRequired == true
                                 && (string.IsNullOrEmpty(user.Email) || !emailRegex.IsMatch(user.Email)))
                        {
                            // The email is checked only when the AuthenticationMode setting is not
                            // "0" and the user needs a login; a missing setting also counts as not
                            // "0".
                            Logger logger = new Logger(ConfigurationManager.AppSettings["logFileBasePath"], organizationName, ConfigurationManager.AppSettings["logFileName"]);
                            logger.Log(Category.Information, string.Format("{0},Invalid value found, Email", Resources.Messages.DataMigration_InvalidValue));

                            exceptionMessage = string.Format("{0}, Email", Resources.Messages.DataMigration_InvalidValue);
                        }
                        else if (user.LoginName != null && CheckDuplicateLogOnName(user.LoginName, user.UserId))
                        {
                            // A null login name skips the duplicate check; ConvertModeltoEF then
                            // stores the email as the login name.
                            Logger logger = new Logger(ConfigurationManager.AppSettings["logFileBasePath"], organizationName, ConfigurationManager.AppSettings["logFileName"]);
                            logger.Log(Category.Information, Resources.Messages.DuplicateLoginName);

                            exceptionMessage = Resources.Messages.DuplicateLoginName;
                        }
                        else if (CheckDuplicateEmailId(user.Email, user.UserId))
                        {
                            // Runs for every user, whether or not a login is required.
                            Logger logger = new Logger(ConfigurationManager.AppSettings["logFileBasePath"], organizationName, ConfigurationManager.AppSettings["logFileName"]);
                            logger.Log(Category.Information, Resources.Messages.DuplicateEmailId);

                            exceptionMessage = Resources.Messages.DuplicateEmailId;
                        }
                        else if (!string.IsNullOrEmpty(message0))
                        {
                            // The unknown sample-plan ids returned by the earlier check are
                            // appended to the message.
                            exceptionMessage = string.Format("{0}, Sample plan ID:" + message0, Resources.Messages.DataMigration_InvalidValue);
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(user.LanguagePreference))
                            {
                                // A user without a language preference inherits the request
                                // language, which ConvertModeltoEF stores as the preferred locale.
                                user.LanguagePreference = language;
                            }

                            UserMaster userObj = new UserMaster();
                            userObj = this.ConvertModeltoEF(user);
                            // User.Add returns the new id; 0 means nothing was created, so no
                            // links or mails follow and -1 is returned.
                            int userId = new User().Add(userObj);
                            if (userId != 0)
                            {
                                if (user.PlantIds != null)
                                {
                                    // Links are written only for lists that were supplied;
                                    // PrimaryLocation is stored with the plant links.
                                    new EntityLocationMappings().InsertFacilityUserMapping(user.PlantIds, userObj.DefaultOrganization, userId, user.PrimaryLocation);
                                }

                                if (user.SamplePlanIds != null)
                                {
                                    new SamplePlan().InsertSamplePlanUserMapping(user.SamplePlanIds, userObj, userId);
                                }

                                // flag is fixed at 0 in this method, so the user gets the
                                // account-creation template; the result only chooses between
                                // response 2 and 3.
                                if (SendEmail(user, flag, string.Empty))
                                {
                                    responseMessage = 2;
                                }
                                else
                                {
                                    responseMessage = 3;
                                }

                                if (flag == 0)
                                {
                                    // The admin notice is sent after the user mail and its result
                                    // does not change the response; it can still throw and turn
                                    // the call into a fault after the user is stored.
                                    this.SendEmailForNewUserCreation(user, flag);
                                }
                            }
                        }
                    }
                    catch (FaultException faultException)
                    {
                        // FaultExceptions are passed on with their own text and are not logged,
                        // unlike other exceptions.
                        exceptionMessage = faultException.Message;
                    }
                    catch (Exception exception)
                    {
                        exceptionMessage = ExceptionManager.LogException(exception, organizationName, "UserAuthentication.Add");
                        if (string.IsNullOrEmpty(exceptionMessage))
                        {
                            ResourceManager resourceManager = new ResourceManager();
                            // When the logger returns nothing, the fallback text comes from the
                            // resource key "00000908".
                            exceptionMessage = resourceManager.GetResourceKeyValue("00000908");
                        }
                    }

                    // Thrown for validation failures as well as exceptions, since both write the
                    // shared message field.
                    if (!string.IsNullOrEmpty(exceptionMessage))
                    {
                        messageDetails.Destination = messageDetails.Source;
                        messageDetails.Source = Constants.SparkWebApp;
                        messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                        messageDetails.ErrorMessage = exceptionMessage;
                        throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
                    }
                }
            }
            else
            {
                exceptionMessage = string.Format("{0}, language should not null or blank:", Resources.Messages.DataMigration_InvalidValue);
            }

            return responseMessage;
        }

        /// <summary>
        /// To map EF object to model
        /// </summary>
        /// <param name="user">UserListModel object</param>
        /// <returns>the user master object to be saved in DB</returns>
        private UserMaster ConvertModeltoEF(UserListModel user)
        {
            // Builds a UserMaster from the model for both insert and update: UserId 0 marks a new
            // user and sets creation fields, any other id sets edit fields and the id. It also
            // resolves one role for the default organization and attaches a new preference record.
            User userData = new User();
            UserMaster userModel = new UserMaster();
            userModel.FirstName = user.FirstName;
            userModel.LastName = user.LastName;
            userModel.Email = user.Email;
            userModel.Status = user.Status;
            userModel.DefaultOrganization = user.DefaultOrganization;
            // New users get a UTC creation time and the expiry-notice flag cleared.
            if (user.UserId == 0)
            {
                userModel.CreatedDate = DateTime.UtcNow;
                userModel.CreatedBy = user.CreatedBy;
                userModel.IsUserNotifiedForPasswordExpiry = false;
                userModel.PreferencesSet = false;
            }

            userModel.ResetPassword = user.ResetPassword;
            if (string.IsNullOrEmpty(user.LoginName))
            {
                // An empty login name falls back to the email, so such users are stored with their
                // address as the login name.
                userModel.LoginName = user.Email;
            }
            else
            {
                userModel.LoginName = user.LoginName;
            }

            userModel.ResetPassword = user.ResetPassword;
            // The model's SensitiveInfo is copied into Password as given; this method applies no
            // transformation.
            userModel.Password = user.SensitiveInfo;
            userModel.PhoneNo = user.PhoneNo;
            userModel.Pin = user.Pin;
            userModel.LastLoginDateTime = user.LastLoginDateTime;
            userModel.ContractOrganization = null;
            userModel.Notes = user.Notes;
            if (user.UserId != 0)
            {
                // On update the model's CreatedBy is written to CreatedBy and LastEditedBy alike,
                // and the edit time is the current UTC time.
                userModel.CreatedBy = user.CreatedBy;
                userModel.LastEditDate = DateTime.UtcNow;
                userModel.LastEditedBy = user.CreatedBy;
                userModel.UserId = user.UserId;
            }

            userModel.OrganizationRoleMaster = new List<OrganizationRoleMaster>();
            OrganizationRoleMaster role = new OrganizationRoleMaster();
            // A non-zero RoleLevel picks the role of that level in the default organization; 0
            // keeps the role the user already has, found by user id. Example: RoleLevel 2 gets the
            // level-2 role id of that organization.
            if (user.RoleLevel != 0)
            {
                role.RoleId = userData.GetRoleIdFromRoleLevel(user.DefaultOrganization, user.RoleLevel);
            }
            else
            {
                role.RoleId = userData.GetRoleIdFromUserId(user.DefaultOrganization, Convert.ToInt32(user.UserId));
            }

            role.RoleName = user.RoleName;
            role.OrganizationId = user.DefaultOrganization;
            // CurrentRole mirrors the single role attached, which Update compares against the
            // client-admin role.
            userModel.CurrentRole = role.RoleId;
            userModel.OrganizationRoleMaster.Add(role);
            userModel.IsLoginRequired = user.IsLoginRequired;
            userModel.IsEnableLuminometerPin = user.IsEnableLuminometerPin;
            // A new preference record with UTC stamps is attached on every call, carrying only the
            // preferred locale.
            UserPreferences preference = new UserPreferences();
            preference.CreatedBy = user.CreatedBy;
            preference.CreatedDate = DateTime.UtcNow;
            preference.LastEditDate = DateTime.UtcNow;
            preference.LastEditedBy = user.CreatedBy;
            preference.PreferredLocale = user.LanguagePreference;
            userModel.PreferencesSet = true;
            userModel.UserPreferences = preference;

            return userModel;
        }

        /// <summary>
        /// To verify that the email setting configured or not.
        /// </summary>
        /// <returns>Email configured or not.</returns>
        public bool isEmailSettingConfigured()
        {
            // True only when notifications are switched on with the value "1" and sender, port and
            // server name are all present; any other value, including "true", counts as off.
            EmailService emailService = new EmailService();
            EmailSettingModel emailSetting = emailService.GetEmailSetting("PELDERIO", false);
            bool flag = true;
            if (!string.IsNullOrEmpty(emailSetting.IsEmailNotificationEnabled) && emailSetting.IsEmailNotificationEnabled == "1")
            {
                flag = true;
            }
            else
            {
                flag = false;
            }

            // Completeness is checked after the enabled flag, so an enabled but incomplete setup
            // still reports false.
            if (string.IsNullOrEmpty(emailSetting.FromEmail) || string.IsNullOrEmpty(emailSetting.PortNumber) || string.IsNullOrEmpty(emailSetting.SMTPServerName))
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// This method will send email for resetting user password.,
        /// </summary>
        /// <param name="user">user object.</param>
        /// <param name="flag">Email message flag. 0=user creation, 1=login to custenv notification, 2=password reset link via unknown user, 3=password updated from my account.</param>
        /// <param name="url">Represents the url to be used in email when no application url is configured.</param>
        /// <returns>boolean</returns>
        private bool SendEmail(UserListModel user, int flag, string url)
        {
            // Sends one mail to the user, picking template, subject and link by flag: 0 account
            // creation, 3 a password-changed notice with an inline image, and 2 or any other value
            // a password-reset link. Returns false without sending when sender, port, server name
            // or the user's email is missing; other failures throw to the caller.
            bool sent = false;
            EmailModel emailModel = new EmailModel();

            string filePath = string.Empty;
            string mailBody = string.Empty;
            string subject = string.Empty;

            EmailService emailService = new EmailService();
            EmailSettingModel emailSetting = emailService.GetEmailSetting("PELDERIO", false);
            // The user's own address is part of the guard because it is the only recipient.
            if (string.IsNullOrEmpty(emailSetting.FromEmail) || string.IsNullOrEmpty(emailSetting.PortNumber) || string.IsNullOrEmpty(emailSetting.SMTPServerName) || string.IsNullOrEmpty(user.Email))
            {
                return false;
            }

            string applicationUrl = emailSetting.ApplicationUrl;
            AuthenticationMode authenticationMode = AuthenticationMode.AT;
            if (ConfigurationManager.AppSettings[Constants.AuthenticationModeKey] != null)
            {
                // The setting is parsed by enum name or number; a value that matches neither
                // throws ArgumentException.
                authenticationMode = (AuthenticationMode)Enum.Parse(typeof(AuthenticationMode), ConfigurationManager.AppSettings[Constants.AuthenticationModeKey]);
            }

            emailModel.Mailto.Add(user.Email);

            // The user's login name picks the culture for subject and body text, so the mail
            // arrives in the user's language.
            this.SetCurrentThreadCulture(user.LoginName);

            if (flag == 0)    ////send email to user regarding account creation and login details.
            {
                subject = Resources.Messages.Email_UserCredentials_Text;
                filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserCreationEmailTemplate.txt");
            }
            else if (flag == 2)  ////send email to user regarding password reset link with reset token. click on email link will open in another tab to let user enter new password.
            {
                filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserPasswordResetLinkTemplate.txt");
                subject = Resources.Messages.Email_PasswordReset_Text;

                // The reset link carries the encrypted login name, not the plain one. It is
                // URL-encoded, then any '+' and '/' are swapped for '-' and '_' before it becomes
                // the userNameEmail query value.
                var encryptedUserNameEmail = EncryptionHelper.Encrypt(user.LoginName);
                encryptedUserNameEmail = HttpUtility.UrlEncode(encryptedUserNameEmail);

                // Below two lines required to remove "+" and "/" from the encryptedUserNameEmail
                encryptedUserNameEmail = encryptedUserNameEmail.Replace('+', '-');
                encryptedUserNameEmail = encryptedUserNameEmail.Replace('/', '_');

                if (string.IsNullOrEmpty(applicationUrl))
                {
                    // A configured application URL wins over the url argument; the argument is
                    // used only when the setting is empty.
                    applicationUrl = url;
                }

                // No separator is inserted, so the base URL must end with '/' for the reset path
                // to join correctly.
                applicationUrl = applicationUrl + "password/resetpassword?userNameEmail=" + encryptedUserNameEmail;
            }
            else if (flag == 3)  ////send email to user confirming the password update from my account.
            {
                filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserPasswordUpdateMyaccount.txt");
                subject = Resources.Messages.Email_Password_update_Myaccount;
                var myFile = "3m_blank.png";
                String myContentId = "imagecontentId";
                var Attach = new Attachment(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, myFile));
                // The content id lets the template refer to the attached image inline.
                Attach.ContentId = myContentId;
                emailModel.Attachments.Add(Attach);

                if (string.IsNullOrEmpty(applicationUrl))
                {
                    applicationUrl = url;
                }

                // This branch appends a path that starts with '/', unlike the reset links, which
                // assume the base already ends with one.
                applicationUrl += "/Dashboard/Index?showuserprofile=1";
            }
            else   ////send email to user regarding password reset link with reset token. click on email link will redirect user to login page.
            {
                // Flag 1, which UpdateFlagAndStatusResetUserPassword passes, lands here and gets
                // the same template, subject and token as flag 2.
                filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserPasswordResetLinkTemplate.txt");
                subject = Resources.Messages.Email_PasswordReset_Text;

                var encryptedUserNameEmail = EncryptionHelper.Encrypt(user.LoginName);
                encryptedUserNameEmail = HttpUtility.UrlEncode(encryptedUserNameEmail);

                // Below two lines required to remove "+" and "/" from the encryptedUserNameEmail
                encryptedUserNameEmail = encryptedUserNameEmail.Replace('+', '-');
                encryptedUserNameEmail = encryptedUserNameEmail.Replace('/', '_');
                if (string.IsNullOrEmpty(applicationUrl))
                {
                    applicationUrl = url;
                }

                applicationUrl = applicationUrl + "password/resetpassword?userNameEmail=" + encryptedUserNameEmail;
            }

            // A missing template file throws FileNotFoundException to the caller; in Add that
            // becomes a fault after the user is stored.
            mailBody = File.ReadAllText(filePath);
            if (authenticationMode == AuthenticationMode.AT)
            {
                // In AT mode the email fills the login slot with the email label; other modes show
                // the login name with the name label.
                mailBody = mailBody.Replace("{LoginName}", user.Email);
                mailBody = mailBody.Replace("{LoginText}", Resources.Messages.EmailText);
            }
            else
            {
                mailBody = mailBody.Replace("{LoginName}", user.LoginName);
                mailBody = mailBody.Replace("{LoginText}", Resources.Messages.RequireName);
            }

            emailModel.Subject = subject;
            mailBody = mailBody.Replace("{UserName}", user.FirstName + " " + user.LastName);
            mailBody = mailBody.Replace("{ApplicationURL}", applicationUrl);
            mailBody = mailBody.Replace("{HelloText}", Resources.Messages.HelloText);
            if (authenticationMode == AuthenticationMode.AT)
            {
                // The first creation paragraph differs by mode: the AT text or the LDAP text.
                mailBody = mailBody.Replace("{UserCreationText1}", Resources.Messages.UserCreationText1);
            }
            else
            {
                mailBody = mailBody.Replace("{UserCreationText1}", Resources.Messages.UserCreationTextLDAP);
            }

            mailBody = mailBody.Replace("{UserCreationText2}", Resources.Messages.UserCreationText2);
            mailBody = mailBody.Replace("{UserCreationText3}", Resources.Messages.UserCreationText3);
            mailBody = mailBody.Replace("{ThanksText}", Resources.Messages.ThanksText);
            mailBody = mailBody.Replace("{ThreeMSignOffText}", Resources.Messages.ThreeMSignOffText);
            // Placeholders for every template are replaced on every call; keys a template lacks
            // are not found and change nothing. This key carries two trailing spaces, which must
            // be present in the template to match.
            mailBody = mailBody.Replace("{PasswordResetText1}  ", Resources.Messages.PasswordResetText1);
            mailBody = mailBody.Replace("{PasswordResetText2}", Resources.Messages.PasswordResetText2);
            mailBody = mailBody.Replace("{PasswordResetText3}", Resources.Messages.PasswordResetText3);
            mailBody = mailBody.Replace("{PasswordResetText4}", Resources.Messages.PasswordResetText4);
            mailBody = mailBody.Replace("{ApplicationName}", Resources.Messages.ApplicationName);
            mailBody = mailBody.Replace("{UserAccountCreationText1}", Resources.Messages.UserAccountCreationText1);
            mailBody = mailBody.Replace("{UserAccountCreationText2}", Resources.Messages.UserAccountCreationText2);
            mailBody = mailBody.Replace("{UserAccountCreationText3}", Resources.Messages.UserAccountCreationText3);
            mailBody = mailBody.Replace("{3MTradeMark}", Resources.Messages._3MTradeMark);
            mailBody = mailBody.Replace("{NewPasswordResetText1}", Resources.Messages.NewPasswordResetText1);
            mailBody = mailBody.Replace("{NewPasswordResetText2}", Resources.Messages.NewPasswordResetText2);
            mailBody = mailBody.Replace("{NewPasswordResetText3}", Resources.Messages.NewPasswordResetText3);
            mailBody = mailBody.Replace("{NewPasswordResetText4}", Resources.Messages.NewPasswordResetText4);
            mailBody = mailBody.Replace("{NewPasswordResetText5}", Resources.Messages.NewPasswordResetText5);
            mailBody = mailBody.Replace("{NewPasswordResetText6}", Resources.Messages.NewPasswordResetText6);
            mailBody = mailBody.Replace("{NewPasswordResetText7}", Resources.Messages.NewPasswordResetText7);
            mailBody = mailBody.Replace("{NewPasswordResetText8}", Resources.Messages.NewPasswordResetText8);
            mailBody = mailBody.Replace("{NewPasswordResetText9}", Resources.Messages.NewPasswordResetText9);

            emailModel.MessageBody = mailBody;

            if (emailService.SendMail(emailModel))
            {
                sent = true;
            }

            return sent;
        }

        /// <summary>
        /// This method will set the language for the specific UI call.
        /// </summary>
        /// <param name="loginName">current user name</param>
        public void SetCurrentThreadCulture(string loginName)
        {
            // Sets the thread UI culture, which the Resources.Messages properties read, from the
            // user's stored preference or, without one, from the organization's locale. Mail
            // methods call it per recipient just before reading subjects and bodies. new
            // CultureInfo throws for an unknown or null culture name, so a bad stored locale stops
            // that mail.
            UserPref userData = new UserPref();
            UserPreferences userPreference = userData.GetUserPreferencesByLoginName(loginName);

            if (userPreference != null)
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(userPreference.PreferredLocale);
            }
            else if (userPreference == null)
            {
                // The else branch repeats the null test, so exactly one branch runs on every call.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(userData.GetOrganizationLocale(loginName));
            }
        }

        /// <summary>
        /// This method will update user
        /// </summary>
        /// <param name="messageDetails">Message Information</param>
        /// <param name="userObject">UserListModel user object</param>
        /// <param name="editedBy">operator id.</param>
        /// <param name="language">language to be used</param>
        /// <param name="locationFilterId">location filter variable</param>
        /// <returns>Success flag for updation.</returns>
        public short Update(MessageDetail messageDetails, UserListModel userObject, int editedBy, string language, List<int> locationFilterId)
        {
            // Validates an edited user and saves it together with sample plans, plants and primary
            // location. Returns 6 when the data layer saves, 8 when it reports failure, and the
            // client-admin error code when the change would leave no active client admin;
            // validation failures and exceptions throw a WebFaultException.
            string organizationName = string.Empty;
            short statusCode = 0;
            short responseMessage = -1;
            Regex emailRegex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");
            User userData = new User();
            bool isValidUserID = true;
            try
            {
                // Existence is checked before the workflow is read, but the result is acted on
                // only after the duplicate, name and email checks.
                isValidUserID = userData.CheckUserIDExists(userObject.UserId);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                WorkFlowMaster workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                // The workflow is read without a null check; a missing one throws
                // NullReferenceException and ends as a fault with status 608.
                organizationName = workflowMaster.OrganizationName;

                // The order differs from Add: duplicate email first, then names, name length,
                // email format, duplicate login name and finally an unknown user id.
                if (this.CheckDuplicateEmailId(userObject.Email, userObject.UserId))
                {
                    Logger logger = new Logger(ConfigurationManager.AppSettings["logFileBasePath"], organizationName, ConfigurationManager.AppSettings["logFileName"]);
                    logger.Log(Category.Information, Resources.Messages.DuplicateEmailId);

                    exceptionMessage = Resources.Messages.DuplicateEmailId;
                }
                else if (string.IsNullOrEmpty(userObject.FirstName) || string.IsNullOrEmpty(userObject.LastName))
                {
                    Logger logger = new Logger(ConfigurationManager.AppSettings["logFileBasePath"], organizationName, ConfigurationManager.AppSettings["logFileName"]);
                    logger.Log(Category.Information, string.Format("{0}, Firstname or LastName", Resources.Messages.DataMigration_EmptyValue));

                    exceptionMessage = string.Format("{0}, Firstname or LastName", Resources.Messages.DataMigration_EmptyValue);
                }
                else if ((userObject.FirstName.Length > 30) || userObject.LastName.Length > 30)
                {
                    // Same 30-character limit per name as Add; a failure here is not logged.
                    exceptionMessage = string.Format("{0}, more than 30 characters are not allowed for first name or last name", Resources.Messages.DataMigration_InvalidValue);
                }
                else if (ConfigurationManager.AppSettings["AuthenticationMode"] != "0" && userObject.IsLoginRequired == true
                         && (string.IsNullOrEmpty(userObject.Email) || !emailRegex.IsMatch(userObject.Email)))
                {
                    Logger logger = new Logger(ConfigurationManager.AppSettings["logFileBasePath"], organizationName, ConfigurationManager.AppSettings["logFileName"]);
                    logger.Log(Category.Information, string.Format("{0},Invalid value found, Email", Resources.Messages.DataMigration_InvalidValue));

                    exceptionMessage = string.Format("{0}, Email", Resources.Messages.DataMigration_InvalidValue);
                }
                else if (userObject.LoginName != null && this.CheckDuplicateLogOnName(userObject.LoginName, userObject.UserId))
                {
                    Logger logger = new Logger(ConfigurationManager.AppSettings["logFileBasePath"], organizationName, ConfigurationManager.AppSettings["logFileName"]);
                    logger.Log(Category.Information, Resources.Messages.DuplicateLoginName);

                    exceptionMessage = Resources.Messages.DuplicateLoginName;
                }
                else if (!isValidUserID)
                {
                    Logger logger = new Logger(ConfigurationManager.AppSettings["logFileBasePath"], organizationName, ConfigurationManager.AppSettings["logFileName"]);
                    logger.Log(Category.Information, Resources.Messages.InvalidUserID);

                    exceptionMessage = Resources.Messages.InvalidUserID;
                }
                else if (userObject != null)
                {
                    UserMaster userObj = new UserMaster();

                    // The edited user goes through the same converter as Add; its non-zero UserId
                    // makes the converter fill edit stamps and look up the role by level or
                    // existing id.
                    userObj = this.ConvertModeltoEF(userObject);

                    User user = new User();
                    // When exactly one active admin exists and it is the edited user, the user's
                    // status must stay active and the role must stay client admin, so at least one
                    // active client admin remains.
                    List<int> activeAdmInUsers = user.GetActiveAdminUsers();
                    if (activeAdmInUsers.Count() == 1 && userObj.UserId == activeAdmInUsers[0])
                    {
                        if (userObj.Status != Convert.ToInt32(Status.ACTIVE) || userObj.CurrentRole != (int)DefaultRoleTypes.CA)
                        {
                            // Returned directly, skipping both the save and the fault tail.
                            return ErrorMessages.USER_DEACTIVATED_CLIENTADMIN;
                        }
                    }

                    // The assignments, the editor and the location filter all go to the data layer
                    // in one call, which decides how locationFilterId limits the plant changes.
                    if (user.Update(userObj, editedBy, userObject.SamplePlanIds, userObject.PlantIds, locationFilterId, userObject.PrimaryLocation))
                    {
                        responseMessage = 6;
                    }
                    else
                    {
                        responseMessage = 8;
                    }
                }
            }
            catch (FaultException faultException)
            {
                // FaultExceptions are passed on with their own text and are not logged.
                exceptionMessage = faultException.Message;
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "UserAuthentication.Update");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager resourceManager = new ResourceManager();
                    // When the logger returns nothing, the fallback text comes from the resource
                    // key "00000908".
                    exceptionMessage = resourceManager.GetResourceKeyValue("00000908");
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return responseMessage;
        }

        /// <summary>
        /// This method will delete the user
        /// </summary>
        /// <param name="messageDetails">Message Information</param>
        /// <param name="userObjs">UserModel user object</param>
        /// <param name="editedBy">operator id.</param>
        /// <returns>Success flag for deletion.</returns>
        public short Delete(MessageDetail messageDetails, IList<UserListModel> userObjs, int editedBy)
        {
            // Deletes the listed users unless any user id or the editor id is unknown, and never
            // deletes the requester's own account. Returns USER_DELETED or USER_DELETE_FAILED, or
            // 0 when the list is null, and throws a WebFaultException when validation or a call
            // fails.
            string organizationName = string.Empty;
            short statusCode = 0;
            short responseMessage = 0;
            List<UserMaster> users = new List<UserMaster>();
            User usersData = new User();
            bool isValidUserID = true;
            bool isValidEditedBy = true;
            try
            {
                // Authentication runs before the workflow read so a bad workflow fails early with
                // the code the check sets.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                WorkFlowMaster workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                organizationName = workflowMaster.OrganizationName;

                // A null list skips validation and deletion and leaves the response at 0.
                if (userObjs != null)
                {
                    foreach (UserListModel user in userObjs)
                    {
                        // One unknown id is enough to reject the whole batch.
                        if (!usersData.CheckUserIDExists(user.UserId))
                        {
                            isValidUserID = false;
                        }

                        // The editor check repeats per user with the same id, so its last result
                        // is the one kept.
                        isValidEditedBy = usersData.CheckUserIDExists(editedBy);
                    }
                }

                if (!isValidUserID)
                {
                    exceptionMessage = string.Format("{0}, Invalid User Id", Resources.Messages.DataMigration_InvalidValue);
                }
                else if (!isValidEditedBy)
                {
                    exceptionMessage = string.Format("{0}, Invalid Edited By", Resources.Messages.DataMigration_InvalidValue);
                }
                else if (userObjs != null)
                {
                    foreach (UserListModel user in userObjs)
                    {
                        if (user != null)
                        {
                            UserMaster userObj = this.ConvertModeltoEF(user);
                            // The workflow's own user is skipped, so a request that lists only the
                            // requester deletes nobody and reports failure.
                            if (workflowMaster.UserId != user.UserId)
                            {
                                users.Add(userObj);
                            }
                        }
                    }

                    // Returned directly without calling the data layer or the fault tail.
                    if (users.Count == 0)
                    {
                        responseMessage = ErrorMessages.USER_DELETE_FAILED;
                        return responseMessage;
                    }

                    // All remaining users go to the data layer in one call; a false result reports
                    // failure for the whole batch.
                    if (usersData.Delete(users, editedBy))
                    {
                        responseMessage = ErrorMessages.USER_DELETED;
                    }
                    else
                    {
                        responseMessage = ErrorMessages.USER_DELETE_FAILED;
                    }
                }
            }
            catch (FaultException faultException)
            {
                exceptionMessage = faultException.Message;
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "UserService.Delete");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager resourceManager = new ResourceManager();
                    exceptionMessage = resourceManager.GetResourceKeyValue("00000908");
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return responseMessage;
        }

        /// <summary>
        /// This method will check duplicate email id.
        /// </summary>
        /// <param name="emailId">client-side user email id.</param>
        /// <param name="userId"> UserMaster user Id.</param>
        /// <returns>true or false</returns>
        private bool CheckDuplicateEmailId(string emailId, int userId)
        {
            // Thin wrapper over User.CheckDuplicateEmailId; Add, Update and CheckUserExists pass
            // the user's own id along with the email.
            return new User().CheckDuplicateEmailId(emailId, userId);
        }

        /// <summary>
        /// This method will check duplicate Log On Name.
        /// </summary>
        /// <param name="logOnName">client-side user log on name.</param>
        /// <param name="userId"> UserMaster user Id.</param>
        /// <returns>true or false</returns>
        private bool CheckDuplicateLogOnName(string logOnName, int userId)
        {
            // Thin wrapper over User.CheckDuplicateLogOnName; callers skip it when the login name
            // is null.
            return new User().CheckDuplicateLogOnName(logOnName, userId);
        }

        /// <summary>
        /// This method will get the User Id.
        /// </summary>
        /// <param name="userName">client-side user name.</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>User Id</returns>
        public int GetUserId(string userName, Dictionary<string, string> parameters)
        {
            // Looks up a user id by login name after applying the locale and organization from
            // parameters. Errors become a FaultException with the logged text or a resource
            // fallback; the message goes through the shared exceptionMessage field.
            string organizationName = string.Empty;
            int userId = 0;
            try
            {
                // Locale first, so the fallback message below is localized.
                KeyValueExtractor.SetLocaleInformation(parameters);

                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                userId = new User().GetUserId(userName);
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "User.GetUserId");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                // Dictionary-based methods throw a plain FaultException carrying only the text,
                // since they have no MessageDetail to return.
                throw new FaultException(exceptionMessage);
            }

            return userId;
        }


        /// <summary>
        /// This method will get the User Id, last change password date & status.
        /// </summary>
        /// <param name="userName">client-side user name.</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>User Id</returns>
        public UserResetPasswordModal GetUserInfoResetPassword(string userName, Dictionary<string, string> parameters)
        {
            // Returns only the id, last password-change date and status of the user named
            // userName. A null record from the data layer throws NullReferenceException here and
            // is reported as a FaultException.
            string organizationName = string.Empty;
            UserMaster modelUserMaster = new UserMaster();
            UserResetPasswordModal modelUserDetail = new UserResetPasswordModal();
            try
            {
                KeyValueExtractor.SetLocaleInformation(parameters);

                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                // Looked up by user name, the same call the forgot-password flow uses.
                modelUserMaster = new User().GetUserDetailsByUserName(userName);
                modelUserDetail.UserId = modelUserMaster.UserId;
                modelUserDetail.LastChangePasswordDate = modelUserMaster.LastChangePasswordDate;
                modelUserDetail.Status = modelUserMaster.Status;
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "User.GetUserId");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return modelUserDetail;
        }

        /// <summary>
        /// Starts a forgot-password request: finds the user by name, stamps a new
        /// last-password-change date and mails a reset link with flag 2. If the mail fails, the
        /// previous date is written back so the stamp does not stand without a sent link. Returns
        /// Constants.ConstantNine when the link was sent and Constants.ConstantTen when the stamp
        /// or the mail failed; an unknown user or any error ends in a FaultException with code 638
        /// appended.
        /// </summary>
        public short GetUserDetailsForForgotPasswordEmail( string userName, Dictionary<string, string> parameters, string url)
        {
            string organizationName = string.Empty;
            UserMaster modelUserMaster = new UserMaster();
            UserListModel modelUserListModel = new UserListModel();

            short userId = -1;
            try
            {
                KeyValueExtractor.SetLocaleInformation(parameters);

                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                User user = new User();

                modelUserMaster = user.GetUserDetailsByUserName(userName);
                modelUserListModel.UserId = modelUserMaster.UserId;
                modelUserListModel.LoginName = modelUserMaster.LoginName;
                modelUserListModel.FirstName = modelUserMaster.FirstName;
                modelUserListModel.LastName = modelUserMaster.LastName;
                modelUserListModel.Email = modelUserMaster.Email;
                // Saved before the update so it can be restored if sending fails.
                DateTime? getPreviousUpdateDateTime = modelUserMaster.LastChangePasswordDate; 
                // A UserId of 0 marks no matching user; the message is thrown after the try, where
                // the code suffix is added.
                if (modelUserListModel.UserId == 0)
                {
                    exceptionMessage = "User does not exist";
                }
                else
                {
                    if (user.UpdateLastChangePasswordDate(modelUserListModel.UserId))
                    {
                        // The url argument serves as the link base only when no application URL is
                        // configured.
                        if (this.SendEmail(modelUserListModel, 2, url))
                        {
                            userId = Constants.ConstantNine;
                        }
                        else
                        {
                            // Rolls the date back to the saved value, which may be null.
                            user.ResetLastChangePasswordDate(modelUserListModel.UserId, getPreviousUpdateDateTime);
                            userId = Constants.ConstantTen;
                        }
                    }
                    else
                    {
                        // The stamp could not be written, so no mail is attempted.
                        userId = Constants.ConstantTen;
                    }
                }
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "User.GetUserDetailsForForgotPasswordEmail");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    short code = 638;
                    exceptionMessage = Resources.Messages.User_Get + "(" + Resources.Messages.Code_Text + code + ")";
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                short code = 638;
                throw new FaultException(exceptionMessage + "(" + Resources.Messages.Code_Text + code + ")");
            }

            return userId;
        }

        /// <summary>
        /// This method will the user password.
        /// </summary>
        /// <param name="userId">user Id.</param>
        /// <param name="password">The new password.</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <param name="url"> The URL</param>
        /// <returns>Success flag for user</returns>
        public bool UpdatePassword(int userId, string password, Dictionary<string, string> parameters, string url)
        {
            // Loads the user, writes the new password through User.UpdatePassword and sends the
            // flag-3 password-changed notice, with url as the fallback link base. The user's
            // details are copied before the update so the notice can address the user.
            string organizationName = string.Empty;
            bool isUpdate = false;
            try
            {
                KeyValueExtractor.SetLocaleInformation(parameters);

                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                User user = new User();

                UserMaster modelUserMaster = new UserMaster();
                UserListModel modelUserListModel = new UserListModel();

                // Read by id; the copied name and email fill the notice's placeholders.
                modelUserMaster = user.GetUserDetailsByUserId(userId);
                {
                    modelUserListModel.UserId = modelUserMaster.UserId;
                    modelUserListModel.LoginName = modelUserMaster.LoginName;
                    modelUserListModel.FirstName = modelUserMaster.FirstName;
                    modelUserListModel.LastName = modelUserMaster.LastName;
                    modelUserListModel.Email = modelUserMaster.Email;
                }

                isUpdate = user.UpdatePassword(userId, password);
                {
                    SendEmail(modelUserListModel, 3, url);
                }

                // Returns from inside the try, so the code below runs only after an exception.
                return isUpdate;
            }
            catch (Exception exception)
            {
                // No fallback text here; if logging returns nothing and the shared field is empty,
                // false is returned without an exception.
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "User.UpdatePassword");
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return isUpdate;
        }

        /// <summary>
        /// This method will the user password.
        /// </summary>
        /// <param name="userId">user Id.</param>
        /// <param name="password">The new password.</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>Success flag for user</returns>
        public bool SavePassword(int userId, string password, Dictionary<string, string> parameters)
        {
            // Stores the password through User.SavePassword without loading the user or sending a
            // notice, unlike UpdatePassword. It returns from inside the try, so isUpdate is
            // returned only after an exception whose logging yields no message.
            string organizationName = string.Empty;
            bool isUpdate = false;
            try
            {
                KeyValueExtractor.SetLocaleInformation(parameters);

                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);
                return new User().SavePassword(userId, password);
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "User.UpdatePassword");
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return isUpdate;
        }

        /// <summary>
        /// This method will get the user password.
        /// </summary>
        /// <param name="userId">user Id.</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>The stored password value</returns>
        public string GetPassword(int userId, Dictionary<string, string> parameters)
        {
            // Returns the password value the data layer stores for the user, as stored; an error
            // becomes a FaultException with the logged text or a resource fallback.
            string organizationName = string.Empty;
            string passwordValue = string.Empty;

            try
            {
                KeyValueExtractor.SetLocaleInformation(parameters);

                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                passwordValue = new User().GetPassword(userId);
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "User.GetPassword");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.User_GetPassword;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return passwordValue;
        }

        /// <summary>
        /// This method will get the reset password flag.
        /// </summary>
        /// <param name="userId">user Id.</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>boolean passwordStatus</returns>
        public bool GetResetPasswordStatus(int userId, Dictionary<string, string> parameters)
        {
            // Returns whether the user must reset the password; a missing flag is treated as an
            // error and never becomes false.
            string organizationName = string.Empty;
            bool? resetPasswordFlag = null;

            try
            {
                KeyValueExtractor.SetLocaleInformation(parameters);

                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                resetPasswordFlag = new User().GetResetPasswordStatus(userId);
                if (!resetPasswordFlag.HasValue)
                {
                    exceptionMessage = Resources.Messages.User_GetResetPasswordFlag;
                    // Thrown inside the try so the catch below logs it like any other failure.
                    throw new FaultException(exceptionMessage);
                }
            }
            catch (Exception sqlException)
            {
                exceptionMessage = ExceptionManager.LogException(sqlException, organizationName, "User.GetResetPasswordFlag");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.User_GetResetPasswordFlag;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            // Reached only when no exception occurred and the flag had a value, so the cast cannot
            // fail.
            return (bool)resetPasswordFlag;
        }

        /// <summary>
        /// To get user information for created user
        /// </summary>
        /// <param name="organizationId">user organization</param>
        /// <param name="userId">created user id</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <param name="timezoneName">Timezone name</param>
        /// <returns>Model of created user  </returns>
        public UserListModel GetUserInformation(int organizationId, int userId, List<KeyValuePair<string, string>> parameters, string timezoneName)
        {
            // Returns the model of one user of the given organization, converting the last login
            // into timezoneName when a zone is given. Returns null when the user is not found;
            // data or time zone errors become a FaultException.
            string organizationName = string.Empty;
            try
            {
                // This overload takes a list of pairs rather than a dictionary for locale and
                // organization name.
                KeyValueExtractor.SetLocaleInformation(parameters);

                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                UserListViewModel userData = new User().GetUserInformation(userId, organizationId);

                // A null zone returns the stored UTC time unchanged.
                if (timezoneName == null && userData != null)
                {
                    return UserService.EFtoUserModel(userData);
                }
                else
                {
                    TimeZoneInfo timezoneInfo = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);
                    if (userData != null)
                    {
                        UserListModel userModel = UserService.EFtoUserModel(userData);
                        if (userData.LastLoginDateTime != null)
                        {
                            // Converts the model's copy, which EFtoUserModel took from the entity.
                            userModel.LastLoginDateTime = TimeZoneInfo.ConvertTimeFromUtc(userModel.LastLoginDateTime.Value, timezoneInfo);
                        }

                        return userModel;
                    }
                }
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "User.GetUserInformation");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.User_Get;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return null;
        }

        /// <summary>
        /// This method will check validate the user.
        /// </summary>
        /// <param name="logOnId">user log on id.</param>
        /// <param name="domain">user domain name</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>Returns the KeyValuePair of userId and OrganizationName</returns>
        public KeyValuePair<int, string> ValidateUser(string logOnId, string domain, Dictionary<string, string> parameters)
        {
            // Passes log-on id and domain to User.ValidateUser and returns its pair of user id and
            // organization name. No locale is set here, unlike GetUserId and the password methods.
            string organizationName = string.Empty;
            try
            {
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                return new User().ValidateUser(logOnId, domain);
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "User.ValidateUser");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.User_Get;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return new KeyValuePair<int, string>();
        }

        /// <summary>
        /// This method will check validate the user.
        /// </summary>
        /// <param name="logOnId">user log on id.</param>
        /// <param name="status">status of the user account</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>Returns the status</returns>
        public bool UpdateStatus(string logOnId, short status, Dictionary<string, string> parameters)
        {
            // Sets the status of the account with the given log-on id and returns the data layer's
            // result; no locale is set and no mail is sent.
            string organizationName = string.Empty;
            bool statusUpdate = false;

            try
            {
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                statusUpdate = new User().UpdateStatus(logOnId, status);
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "User.UpdateStatus");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.User_Get;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return statusUpdate;
        }

        /// <summary>
        /// This method will lock the user account.
        /// </summary>
        /// <param name="logOnId">user log on id.</param>
        /// <param name="status">status of the user account</param>
        /// <param name="failedAttempCount">failed login attempt count.</param>
        /// <param name="organizationId">user organization id</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>Returns the status</returns>
        public bool UpdateStatusLocked(string logOnId, short status, int failedAttempCount, int organizationId, Dictionary<string, string> parameters)
        {
            // Writes the new status and, when failedAttempCount is exactly 4, mails every admin of
            // organizationId that the account was locked. Any other count only updates the status,
            // and the mail result does not affect the return value.
            string organizationName = string.Empty;
            List<string> EmailList = new List<string>();
            bool statusUpdate = false;

            try
            {
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                statusUpdate = new User().UpdateStatus(logOnId, status);

                // Only the value 4 triggers the admin mail, so calls with other counts never send
                // it.
                if (failedAttempCount == 4)
                {
                    EmailList = new User().GetAdminEmailList(organizationId);
                    // Mail errors thrown here are caught below and turn the call into a
                    // FaultException even though the status was already written.
                    this.SendUserLockedEmail(EmailList, logOnId);
                }
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "User.UpdateStatus");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.User_Get;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return statusUpdate;
        }

        /// <summary>
        /// This method will send email if an user's account is blocked for entering invalid credentials 5 times.
        /// </summary>
        /// <param name="Emails">email list string</param>
        /// <param name="userName">user logOnName</param>
        /// <returns>email send status</returns>
        private bool SendUserLockedEmail(List<string> Emails, string userName)
        {
            // Mails each address a lock notice naming userName, localized per recipient, and
            // returns true if any send succeeded. The authentication mode is read before the
            // settings check, so an unrecognized mode setting throws even when mail is not
            // configured.
            bool sent = false;
            EmailModel emailModel = new EmailModel();

            string filePath = string.Empty;
            string mailBody = string.Empty;
            AuthenticationMode authenticationMode = AuthenticationMode.AT;
            if (ConfigurationManager.AppSettings[Constants.AuthenticationModeKey] != null)
            {
                authenticationMode = (AuthenticationMode)Enum.Parse(typeof(AuthenticationMode), ConfigurationManager.AppSettings[Constants.AuthenticationModeKey]);
            }

            EmailService emailService = new EmailService();
            // Returns false without sending when sender, port or server name is missing.
            EmailSettingModel emailSetting = emailService.GetEmailSetting("PELDERIO", false);
            if (string.IsNullOrEmpty(emailSetting.FromEmail) || string.IsNullOrEmpty(emailSetting.PortNumber) || string.IsNullOrEmpty(emailSetting.SMTPServerName))
            {
                return false;
            }

            string subject = string.Empty;

            foreach (String email in Emails)
            {
                emailModel.Mailto = new List<string>();
                emailModel.Mailto.Add(email);
                this.SetCurrentThreadCulture(email);

                subject = Resources.Messages.Email_UserLocked_Text;

                // filePath holds the template text from here on, not a path; the body is built in
                // it and then copied to mailBody. The file is read again for every recipient.
                filePath = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserLockedTemplate.txt"));
                // These keys include a leading space, which must be present in the template to
                // match and is consumed by the replacement.
                filePath = filePath.Replace(" {ThreeMSignOffText}", Resources.Messages.ThreeMSignOffText);
                filePath = filePath.Replace(" {ThanksText}", Resources.Messages.ThanksText);
                filePath = filePath.Replace(" {HelloText}", Resources.Messages.HelloText);
                // AT mode uses the non-LDAP first paragraph; other modes use the standard one.
                if (authenticationMode == AuthenticationMode.AT)
                {
                    filePath = filePath.Replace("{UserLockedText1}", Resources.Messages.UserLockedTextNONLDAP);
                }
                else
                {
                    filePath = filePath.Replace("{UserLockedText1}", Resources.Messages.UserLockedText1);
                }

                filePath = filePath.Replace("{UserLockedText2}", Resources.Messages.UserLockedText2);
                // The locked account is named by the log-on id passed in, not by a display name.
                filePath = filePath.Replace("{UserName}", userName);
                mailBody = filePath;

                emailModel.Subject = subject;
                emailModel.MessageBody = mailBody;

                if (emailService.SendMail(emailModel))
                {
                    sent = true;
                }
            }

            return sent;
        }

        /// <summary>
        /// This method will delete failed login attempts.
        /// </summary>
        /// <param name="logOnId">user log on id.</param>
        /// <param name="organizationId">user organization id</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>Deletion status</returns>
        public bool DeleteFailedAttempt(string logOnId, int organizationId, Dictionary<string, string> parameters)
        {
            // Clears the stored failed logon attempts for the log-on id in organizationId and
            // returns the data layer's result.
            string organizationName = string.Empty;
            bool result = false;

            try
            {
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                result = new User().DeleteFailedAttempt(logOnId, organizationId);
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "User.DeleteFailedAttempt");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.User_Get;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return result;
        }

        /// <summary>
        /// This method will add login Attempt failed.
        /// </summary>
        /// <param name="failedAttempt">failed login attempts variable </param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>Status.</returns>
        public bool AddFailedAttempt(FailedLoginAttempts failedAttempt, Dictionary<string, string> parameters)
        {
            // Stores one failed attempt record as given. A null record is turned into
            // ArgumentNullException inside the try so it takes the same logging and FaultException
            // path as data errors.
            string organizationName = string.Empty;
            bool result = false;
            try
            {
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                if (failedAttempt == null)
                {
                    throw new ArgumentNullException("failedAttempt");
                }

                new User().AddFailedAttempt(failedAttempt);
                result = true;
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "User.AddFailedAttempt");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.User_Get;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return result;
        }

        /// <summary>
        /// This method will add login Attempt failed for forgot password.
        /// </summary>
        /// <param name="organizationId">organization id</param>
        /// <param name="loginName">login name</param> 
        /// <param name="parameters">Parameters to be used by service logic</param>
        public void AddFailedAttemptForForgotPassword(int organizationId, string loginName, Dictionary<string, string> parameters)
        {
            // Records a forgot-password attempt for loginName in organizationId, stamped with the
            // current UTC time and the Forgot attempt type. Errors throw a FaultException with
            // code 638 appended.
            string organizationName = string.Empty;
            try
            {
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                User user = new User();
                FailedLoginAttempts failedAttempt = new FailedLoginAttempts();
                failedAttempt.LoginName = loginName;
                failedAttempt.OrganizationId = organizationId;
                failedAttempt.LoginDateTime = DateTime.UtcNow;
                // The attempt type separates these records from ordinary failed logons.
                failedAttempt.AttemptType = (short)Attempt.Forgot;
                user.AddFailedAttempt(failedAttempt);
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "User.AddFailedAttemptForForgotPassword");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    short code = 638;
                    exceptionMessage = Resources.Messages.User_Get + "(" + Resources.Messages.Code_Text + code + ")";
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                short code = 638;
                throw new FaultException(exceptionMessage + "(" + Resources.Messages.Code_Text + code + ")");
            }
        }

        /// <summary>
        /// This method will check user failed login attempt count.
        /// </summary>
        /// <param name="logOnId">user LogOnId.</param>
        /// <param name="organizationId">organization id</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>Count</returns>
        public int CheckFailedLogOnCount(string logOnId, int organizationId, Dictionary<string, string> parameters)
        {
            // Returns the data layer's count of failed logons for the log-on id in the
            // organization; errors become a FaultException.
            string organizationName = string.Empty;
            int count = 0;

            try
            {
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);
                count = new User().CheckFailedLogOnCount(logOnId, organizationId);
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "User.CheckFailedLogOnCount");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.User_Get;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return count;
        }

        /// <summary>
        /// This method will check user failed login attempt count for forgot password.
        /// </summary>
        /// <param name="loginName">user Login Name.</param>
        /// <param name="organizationId">organization id</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>Count</returns>
        public int CheckFailedLogOnCountForForgotPassword(string loginName, int organizationId, Dictionary<string, string> parameters)
        {
            // Counterpart of CheckFailedLogOnCount for forgot-password attempts keyed by login
            // name; errors carry code 638 like the other forgot-password methods.
            string organizationName = string.Empty;
            int count = 0;

            try
            {
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);
                count = new User().CheckFailedLogOnCountForForgotPassword(loginName, organizationId);
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "User.CheckFailedLogOnCountForForgotPassword");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    short code = 638;
                    exceptionMessage = Resources.Messages.User_Get + "(" + Resources.Messages.Code_Text + code + ")";
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                short code = 638;
                throw new FaultException(exceptionMessage + "(" + Resources.Messages.Code_Text + code + ")");
            }

            return count;
        }

        /// <summary>
        /// This method will get the user detail.
        /// </summary>
        /// <param name="logOnId">user log on id.</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>User object</returns>
        public UserModel GetUserDetail(string logOnId, Dictionary<string, string> parameters)
        {
            // Loads a user by log-on id and maps it with UserVMToModel, which also pulls the email
            // settings and the saved dashboard filter. Returns null when no user is found; errors
            // become a FaultException. The MessageDetail-based GetUserDetail builds on this
            // overload.
            string organizationName = string.Empty;

            try
            {
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);
                UserViewModel user = new User().GetUserDetail(logOnId);

                if (user != null)
                {
                    return this.UserVMToModel(user);
                }
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "User.GetUserDetail");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.User_Get;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return null;
        }

        /// <summary>
        /// This method will get the user detail.
        /// </summary>
        /// <param name="logOnId">user log on id.</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>User object</returns>
        public UserModel GetUserDetailOnLogOn(string logOnId, Dictionary<string, string> parameters)
        {
            // Same steps and result as the dictionary-based GetUserDetail overload, logged under
            // the same name.
            string organizationName = string.Empty;

            try
            {
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);
                UserViewModel user = new User().GetUserDetail(logOnId);

                if (user != null)
                {
                    return this.UserVMToModel(user);
                }
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "User.GetUserDetail");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.User_Get;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return null;
        }

        /// <summary>
        /// This method will get the user status.
        /// </summary>
        /// <param name="logOnId">user log on id.</param>
        /// <param name="language">language to be used</param>
        /// <param name="messageDetails">message details</param>
        /// <returns>User status</returns>
        public short GetUserStatus(MessageDetail messageDetails, string logOnId, string language)
        {
            // Returns the status number of the account with logOnId; a status of 0 is reported as
            // an unknown user, worded for the authentication mode. Only the workflow's existence
            // is checked, not its authentication.
            short statusCode = 0;
            short status = 0;

            try
            {
                // The locale comes from the request language with the fixed organization name.
                KeyValueExtractor.SetLocaleInformation(new Dictionary<string, string>() { { "Locale", language }, { "OrganizationName", "PELDERIO" } });

                WorkflowManager workflowManager = new WorkflowManager();

                if (!workflowManager.CheckWorkflowIdExist(messageDetails.Source))
                {
                    statusCode = 609;
                    // A plain Exception with the localized message; 609 is set first so the fault
                    // reports it.
                    throw new Exception(Resources.Messages.WorkflowIdNotFound);
                }

                status = new User().GetUserStatus(logOnId);
                if (status == 0)
                {
                    // Here a missing setting means LDAP, while the mail methods fall back to AT.
                    AuthenticationMode authenticationMode = AuthenticationMode.LDAP;
                    if (ConfigurationManager.AppSettings[Constants.AuthenticationModeKey] != null)
                    {
                        authenticationMode = (AuthenticationMode)Enum.Parse(typeof(AuthenticationMode), ConfigurationManager.AppSettings[Constants.AuthenticationModeKey]);
                    }

                    if (authenticationMode == AuthenticationMode.LDAP)
                    {
                        // LDAP mode gets the invalid-user-name text; other modes get the
                        // invalid-email text.
                        throw new FaultException(Resources.Messages.ErrorInvalidUserNameText);
                    }
                    else
                    {
                        throw new FaultException(Resources.Messages.ErrorInvalidEmail);
                    }
                }
            }
            catch (Exception exception)
            {
                // Every error here is logged under the fixed organization name.
                exceptionMessage = ExceptionManager.LogException(exception, "PELDERIO", "UserService.GetUserStatus");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return status;
        }

        /// <summary>
        /// This method will get the preferences of the primary location.
        /// </summary>
        /// <param name="messageDetails">message details</param>
        /// <param name="organizationId"> organization id</param>
        /// <param name="plantId">plant Id</param>
        /// <returns>Location preferences</returns>
        public LocationPreferenceModel GetPreferenceForPrimayLocation(MessageDetail messageDetails, int organizationId, int plantId)
        {
            // Reads the preferences of a plant within the workflow's organization and fills
            // defaults for missing values: non-military time, period number format and a session
            // timeout of 1. Returns null when the plant has no record.
            short statusCode = 0;
            string exceptionMessage = string.Empty;
            string organizationName = string.Empty;
            LocationPreferenceModel locationPreferenceModel = new LocationPreferenceModel();
            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                WorkFlowMaster workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    // A missing workflow reports 604 here.
                    statusCode = 604;
                    throw new FaultException("Provided workflow id not exist.");
                }

                organizationName = workflowMaster.OrganizationName;
                // The organizationId argument is replaced by the workflow's organization, so the
                // value passed in is not used.
                organizationId = workflowMaster.OrganizationId.Value;

                Locations location = new Locations();
                LocationMaster result = location.GetPreferenceForPrimaryLocation(organizationId, plantId);
                if (result == null)
                {
                    // A missing plant yields null, which the final return statement also returns.
                    locationPreferenceModel = null;
                }
                else
                {
                    // LocationPreference is read without a null check; a location with no
                    // preference row throws NullReferenceException and ends in a fault.
                    locationPreferenceModel.MobileDataStoragePeriod = result.LocationPreference.MobileDataStoragePeriod;
                    if (result.LocationPreference.IsMilitaryTime != null)
                    {
                        locationPreferenceModel.IsMilitaryTime = (bool)result.LocationPreference.IsMilitaryTime;
                    }
                    else
                    {
                        locationPreferenceModel.IsMilitaryTime = false;
                    }

                    if (result.LocationPreference.NumberFormat != null)
                    {
                        locationPreferenceModel.NumberFormat = (short)result.LocationPreference.NumberFormat;
                    }
                    else
                    {
                        locationPreferenceModel.NumberFormat = (short)NumberFormat.Period;
                    }

                    locationPreferenceModel.RequirePasswordForDevice = result.LocationPreference.RequirePasswordForDevice;
                    if (result.LocationPreference.SessionTimeout != null)
                    {
                        locationPreferenceModel.SessionTimeout = (int)result.LocationPreference.SessionTimeout;
                    }
                    else
                    {
                        locationPreferenceModel.SessionTimeout = 1;
                    }

                    locationPreferenceModel.TemperatureUnit = result.LocationPreference.TemperatureUnit;
                    locationPreferenceModel.DateFormat = result.LocationPreference.DateFormat;
                    return locationPreferenceModel;
                }
            }
            catch (FaultException faultException)
            {
                // This path has no fallback text; when logging returns nothing the method returns
                // null instead of throwing.
                exceptionMessage = ExceptionManager.LogException(faultException, organizationName, "UserService.GetPreferenceForPrimayLocation");
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "UserService.GetPreferenceForPrimayLocation");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager resourceManager = new ResourceManager();
                    // When the logger returns nothing, the fallback text comes from the resource
                    // key "00000908".
                    exceptionMessage = resourceManager.GetResourceKeyValue("00000908");
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return null;
        }

        /// <summary>
        /// To map the values from the DB object to VM
        /// </summary>
        /// <param name="userDetails"> DB object containing user's info</param>
        /// <returns>return the user viewmodel.</returns>
        private static UserListModel EFtoUserModel(UserListViewModel userDetails)
        {
            // Static field-by-field copy from the list view model to the list model, including the
            // stored password into SensitiveInfo and the role name into both RoleName and
            // RoleNameOld. Roles are copied only when present; otherwise UserOrganizationRoles
            // keeps its default.
            UserListModel user = new UserListModel();
            user.ContractOrganization = userDetails.ContractOrganization;
            user.ContractOrganizationName = userDetails.ContractOrganizationName;
            user.CreatedBy = userDetails.CreatedBy;
            user.DefaultOrganization = userDetails.DefaultOrganization;
            user.DefaultOrganizationName = userDetails.DefaultOrganizationName;
            user.Email = userDetails.Email;
            user.FirstName = userDetails.FirstName;
            user.LastEditDate = userDetails.LastEditDate;
            user.LastEditedBy = userDetails.LastEditedBy;
            user.LastLoginDateTime = userDetails.LastLoginDateTime;
            user.LastName = userDetails.LastName;
            user.LoginName = userDetails.LoginName;
            user.Name = userDetails.Name;
            user.Notes = userDetails.Notes;
            user.SensitiveInfo = userDetails.Password;
            user.PhoneNo = userDetails.PhoneNo;
            user.Pin = userDetails.Pin;
            user.ResetPassword = userDetails.ResetPassword;
            user.RoleId = userDetails.RoleId;
            user.RoleLevel = userDetails.RoleLevel;
            user.RoleName = userDetails.RoleName;
            user.RoleNameOld = userDetails.RoleName;
            user.Status = userDetails.Status;
            user.Title = userDetails.Title;
            user.UserId = userDetails.UserId;
            user.LanguagePreference = userDetails.LanguagePreference;
            user.IsLoginRequired = userDetails.IsLoginRequired;
            user.IsEnableLuminometerPin = userDetails.IsEnableLuminometerPin;
            user.LastChangePasswordDate = userDetails.LastChangePasswordDate;
            if (userDetails.UserOrganizationRoles != null)
            {
                IList<OrganizationRolesModel> userOrgRolesmodel = new List<OrganizationRolesModel>();
                // Each role is copied into a new model in the same order.
                foreach (OrganizationRolesViewModel UserOrgRoleVM in userDetails.UserOrganizationRoles)
                {
                    OrganizationRolesModel orgModel = new OrganizationRolesModel();
                    orgModel.CreatedBy = UserOrgRoleVM.CreatedBy;
                    orgModel.CreatedDate = UserOrgRoleVM.CreatedDate;
                    orgModel.LastEditDate = UserOrgRoleVM.LastEditDate;
                    orgModel.LastEditedBy = UserOrgRoleVM.LastEditedBy;
                    orgModel.OrganizationId = UserOrgRoleVM.OrganizationId;
                    orgModel.OrganizationName = UserOrgRoleVM.OrganizationName;
                    orgModel.PermissionXML = UserOrgRoleVM.PermissionXML;
                    orgModel.RoleId = UserOrgRoleVM.RoleId;
                    orgModel.RoleLevel = UserOrgRoleVM.RoleLevel;
                    orgModel.RoleLevelName = UserOrgRoleVM.RoleLevelName;
                    orgModel.RoleName = UserOrgRoleVM.RoleName;
                    userOrgRolesmodel.Add(orgModel);
                }

                user.UserOrganizationRoles = userOrgRolesmodel;
            }

            return user;
        }

        /// <summary>
        /// To map the values from the ViewModel to VM
        /// </summary>
        /// <param name="model">viewmodel containing user's info</param>
        /// <returns>return the user viewmodel.</returns>
        private UserModel UserVMToModel(UserViewModel model)
        {
            // Maps the user view model to UserModel, adding the email settings of the default
            // organization and the saved dashboard filter. Organization configuration and
            // preferences are copied only when present.
            User userData = new User();
            UserModel returnUser = new UserModel();
            returnUser.ApplicationAuthenticationMode = model.ApplicationAuthenticationMode;
            returnUser.ApplicationId = model.ApplicationId;
            returnUser.BaseOrganizationId = model.BaseOrganizationId;
            returnUser.DefaultOrganization = model.DefaultOrganization;
            returnUser.DefaultOrganizationConfigurationStep = model.DefaultOrganizationConfigurationStep;
            returnUser.DefaultOrganizationHierarchyLevel = model.DefaultOrganizationHierarchyLevel;
            returnUser.DefaultOrganizationName = model.DefaultOrganizationName;
            returnUser.DefaultOrganizationType = model.DefaultOrganizationType;
            returnUser.DefaultOrganizationValidTill = model.DefaultOrganizationValidTill;
            returnUser.DisplayConfirmationMessage = model.DisplayConfirmationMessage;
            returnUser.Email = model.Email;
            returnUser.FirstName = model.FirstName;
            returnUser.IsConfigurationComplete = model.IsConfigurationComplete;
            returnUser.LastLoginDateTime = model.LastLoginDateTime;
            returnUser.LastName = model.LastName;
            returnUser.OrganizationLogo = model.OrganizationLogo;
            returnUser.ResetPassword = model.ResetPassword;
            returnUser.Title = model.Title;
            returnUser.UserId = model.UserId;
            returnUser.PreferencesSet = model.PreferenceSet;
            returnUser.OrganizationLocale = model.OrganizationLocale;

            // Days until expiry above Constants.FifteenDaysPasswordExpiry are replaced by
            // Constants.ZeroPasswordExpiry, so only values within that limit reach the client
            // unchanged.
            returnUser.PExpireInDays = model.PExpireInDays > Constants.FifteenDaysPasswordExpiry ? Constants.ZeroPasswordExpiry : model.PExpireInDays;
            returnUser.ApplicationVersion = model.ApplicationVersion;
            returnUser.IsDashboardLoaded = model.IsDashboardLoaded;
            returnUser.ContractOrganization = model.ContractOrganization;
            if (model.UserOrganizationRoles != null)
            {
                IList<OrganizationRolesModel> userOrgRolesmodel = new List<OrganizationRolesModel>();
                foreach (OrganizationRolesViewModel UserOrgRoleVM in model.UserOrganizationRoles)
                {
                    OrganizationRolesModel orgModel = new OrganizationRolesModel();
                    orgModel.CreatedBy = UserOrgRoleVM.CreatedBy;
                    orgModel.CreatedDate = UserOrgRoleVM.CreatedDate;
                    orgModel.LastEditDate = UserOrgRoleVM.LastEditDate;
                    orgModel.LastEditedBy = UserOrgRoleVM.LastEditedBy;
                    orgModel.OrganizationId = UserOrgRoleVM.OrganizationId;
                    orgModel.OrganizationName = UserOrgRoleVM.OrganizationName;
                    orgModel.PermissionXML = UserOrgRoleVM.PermissionXML;
                    orgModel.RoleId = UserOrgRoleVM.RoleId;
                    orgModel.RoleLevel = UserOrgRoleVM.RoleLevel;
                    orgModel.RoleLevelName = UserOrgRoleVM.RoleLevelName;
                    orgModel.RoleName = UserOrgRoleVM.RoleName;
                    userOrgRolesmodel.Add(orgModel);
                }

                returnUser.UserOrganizationRoles = userOrgRolesmodel;
            }

            if (model.OrganizationConfiguration != null)
            {
                OrganizationConfiguration orgConfig = model.OrganizationConfiguration;
                OrganizationConfigurationModel orgConfigModel = new OrganizationConfigurationModel();
                orgConfigModel.OrganizationId = orgConfig.OrganizationId;
                orgConfigModel.ChangeTestPointThreshold = orgConfig.ChangeTestPointThreshold;
                orgConfigModel.MobileDataStoragePeriod = orgConfig.MobileDataStoragePeriod;
                orgConfigModel.PassThreshold = orgConfig.ATPPassThreshold;
                orgConfigModel.FailThreshold = orgConfig.ATPFailThreshold;
                orgConfigModel.TimezoneName = orgConfig.TimezoneName;
                orgConfigModel.RequireStrongPassword = orgConfig.RequireStrongPassword;
                orgConfigModel.DateFormat = orgConfig.DateFormat;
                orgConfigModel.NumberFormat = orgConfig.NumberFormat;
                orgConfigModel.RequirePasswordforDevice = orgConfig.RequirePasswordForDevice;
                orgConfigModel.SyncType = orgConfig.SyncType;
                orgConfigModel.TemperatureUnit = orgConfig.TemperatureUnit;
                // ReadEmailConfiguration swallows errors and returns null, so EmailSettings may be
                // null even when a configuration exists.
                orgConfigModel.EmailSettings = ReadEmailConfiguration(model.DefaultOrganizationName);
                orgConfigModel.IsMilitaryTime = orgConfig.IsMilitaryTime;
                orgConfigModel.CountryName = orgConfig.CountryName;
                // A missing, zero or negative timeout becomes 1; null, 0 and -5 all give 1, while
                // 30 stays 30.
                if (orgConfig.SessionTimeout == null || orgConfig.SessionTimeout <= 0)
                {
                    orgConfigModel.SessionTimeout = 1;
                }
                else
                {
                    orgConfigModel.SessionTimeout = (int)orgConfig.SessionTimeout;
                }

                returnUser.OrganizationConfiguration = orgConfigModel;
            }

            if (model.Preferences != null)
            {
                UserPreferencesMasterModel userPref = new UserPreferencesMasterModel();
                userPref.CreatedBy = model.Preferences.CreatedBy;
                userPref.CreatedDate = model.Preferences.CreatedDate;
                userPref.LastEditDate = model.Preferences.LastEditDate;
                userPref.LastEditedBy = model.Preferences.LastEditedBy;
                userPref.PreferredLocale = model.Preferences.PreferredLocale;
                // Secret question and answer are copied into the model as stored.
                userPref.SecretAnswer = model.Preferences.SecretAnswer;
                userPref.SecretQuestion = model.Preferences.SecretQuestion;
                userPref.UserId = model.Preferences.UserId;
                returnUser.Preferences = userPref;
            }

            // The dashboard filter is loaded by user id in a separate query and merged into the
            // same model.
            returnUser = UserService.DeserilizeDashboardFilter(userData.GetDashboardFilter(model.UserId), returnUser);
            return returnUser;
        }

        /// <summary>
        /// To get the xml file and convert it to the user model
        /// </summary>
        /// <param name="filters">containing the user dashboard filters</param>
        /// <param name="userdetail">model of the userdetail</param>
        /// <returns>user model</returns>
        private static UserModel DeserilizeDashboardFilter(UserDashboardFilters filters, UserModel userdetail)
        {
            // Deserializes the stored dashboard filter XML into a DashboardFilter, adds the
            // location list and selection flags and, for time periods 1 to 4, recomputes the date
            // range against today. Without stored filters the user model is returned unchanged.
            DashboardFilter dashboardfilter = new DashboardFilter();
            if (filters != null)
            {
                XmlSerializer serializer = new XmlSerializer(dashboardfilter.GetType());
                StringReader fileName = new StringReader(filters.DashboardFilterXml);
                // XmlSerializer throws InvalidOperationException on malformed XML, and a null
                // DashboardFilterXml makes StringReader throw ArgumentNullException.
                dashboardfilter = (DashboardFilter)serializer.Deserialize(fileName);
                // A comma list such as "4,9" becomes [4, 9]; null or empty gives null. int.Parse
                // throws FormatException on a non-numeric entry.
                dashboardfilter.LocationPlantArray = filters.locationHierarchy == null || filters.locationHierarchy == string.Empty ? null : Array.ConvertAll(filters.locationHierarchy.Split(','), int.Parse);
                if (filters.IsSelectNone == null)
                {
                    // No stored value counts as select-none.
                    dashboardfilter.isSelectedNone = true;
                }
                else
                {
                    dashboardfilter.isSelectedNone = Convert.ToBoolean(filters.IsSelectNone);
                }

                // A plain text search of the raw XML: any occurrence of the element name sets the
                // flag, whatever its value.
                if (filters.DashboardFilterXml.Contains("DateOptionSelected"))
                {
                    dashboardfilter.isTestTypeUpdated = true;
                }
                else
                {
                    dashboardfilter.isTestTypeUpdated = false;
                }

                // Time periods map to date options: 1 today, 2 this week, 3 this month, 4 this
                // quarter. These ranges are rebuilt from today so a saved filter shows the current
                // period; other periods keep the dates stored in the XML.
                if (dashboardfilter.TimePeriod == 1)
                {
                    dashboardfilter.DateOptionSelected = "1";
                    Dictionary<string, DateTime> dateRange = GetSelectedDateRange(Convert.ToInt32(dashboardfilter.DateOptionSelected));
                    dashboardfilter.StartDate = dateRange["startDate"];
                    dashboardfilter.EndDate = dateRange["endDate"];
                }

                if (dashboardfilter.TimePeriod == 2)
                {
                    dashboardfilter.DateOptionSelected = "3";
                    Dictionary<string, DateTime> dateRange = GetSelectedDateRange(Convert.ToInt32(dashboardfilter.DateOptionSelected));
                    dashboardfilter.StartDate = dateRange["startDate"];
                    dashboardfilter.EndDate = dateRange["endDate"];
                }

                if (dashboardfilter.TimePeriod == 3)
                {
                    dashboardfilter.DateOptionSelected = "5";
                    Dictionary<string, DateTime> dateRange = GetSelectedDateRange(Convert.ToInt32(dashboardfilter.DateOptionSelected));
                    dashboardfilter.StartDate = dateRange["startDate"];
                    dashboardfilter.EndDate = dateRange["endDate"];
                }

                if (dashboardfilter.TimePeriod == 4)
                {
                    dashboardfilter.DateOptionSelected = "7";
                    Dictionary<string, DateTime> dateRange = GetSelectedDateRange(Convert.ToInt32(dashboardfilter.DateOptionSelected));
                    dashboardfilter.StartDate = dateRange["startDate"];
                    dashboardfilter.EndDate = dateRange["endDate"];
                }

                userdetail.DashboardFilter = dashboardfilter;
            }

            return userdetail;
        }

        /// <summary>
        /// Turns a date option into start and end dates from the local clock, returned under the
        /// keys "startDate" and "endDate". Options 1 to 10 are today, yesterday, this week, last
        /// week, this month, last month, this quarter, last quarter, this year and last year; any
        /// other value gives today for both.
        /// </summary>
        public static Dictionary<string, DateTime> GetSelectedDateRange(int userSelection)
        {
            DateTime startDate = DateTime.Today;
            DateTime endDate = DateTime.Today;
            Dictionary<string, DateTime> valuePair = new Dictionary<string, DateTime>();
            switch (userSelection)
            {
                case 1: ////today
                    startDate = DateTime.Today;
                    endDate = DateTime.Today;
                    break;
                case 2: ////yesterday
                    startDate = DateTime.Today.AddDays(-1);
                    endDate = DateTime.Today.AddDays(-1);
                    break;
                case 3: ////this week
                    // Weeks start on Monday: (DayOfWeek + 6) % 7 counts days since Monday.
                    // Wednesday gives (3 + 6) % 7 = 2, so the start is two days back; Sunday gives
                    // 6, going back to the Monday before.
                    startDate = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
                    endDate = DateTime.Today;
                    break;
                case 4: ////last week
                    // Monday of last week is this week's Monday minus 7 days, and the end is six
                    // days later, a Sunday.
                    DateTime start = DateTime.Today.AddDays(-(((int)DateTime.Now.DayOfWeek + 6) % 7) - 7);
                    startDate = start;
                    endDate = start.AddDays(6);
                    break;
                case 5: ////this month
                    startDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    endDate = DateTime.Today;
                    break;
                case 6: ////last month
                    DateTime firstOfThisMonth = DateTime.Today;
                    DateTime firstOfTargetMonth = new DateTime(firstOfThisMonth.Year, firstOfThisMonth.Month, 1);
                    // Starting from the first of this month, one month back is the first of last
                    // month and one day back is the last day of last month.
                    DateTime lastMonthFirstDay = firstOfTargetMonth.AddMonths(-1);
                    var lastOfLastMonth = firstOfTargetMonth.AddDays(-1);
                    startDate = lastMonthFirstDay;
                    endDate = lastOfLastMonth;
                    break;
                case 7: ////this quarter
                    DateTime today = DateTime.Now;
                    // Quarter number from the month: August gives (8 - 1) / 3 + 1 = 3, whose first
                    // month is 3 * 3 - 2 = 7, so the range starts on the first of July and ends
                    // today.
                    int quarterNumber = (today.Month - 1) / 3 + 1;
                    DateTime firstDayOfQuarter = new DateTime(today.Year, (3 * quarterNumber) - 2, 1);
                    startDate = firstDayOfQuarter;
                    endDate = DateTime.Today;
                    break;
                case 8: ////last quarter
                    DateTime now = DateTime.Now;
                    // The previous quarter's number: August gives 2, covering April to June, with
                    // the end taken as the day before the first of July. January to March give 0,
                    // which stands for the fourth quarter of the previous year.
                    int quarterNumberPrev = (now.Month - 1) / 3;
                    if (quarterNumberPrev == 0)
                    {
                        quarterNumberPrev = 4;
                        DateTime firstDayOfQuarterPREV = new DateTime(now.Year - 1, (3 * quarterNumberPrev) - 2, 1);
                        // The last day of the previous year is the day before the first of January
                        // of this year.
                        DateTime lastDayOfQuarterPREV = new DateTime(now.Year, 1, 1).AddDays(-1);
                        startDate = firstDayOfQuarterPREV;
                        endDate = lastDayOfQuarterPREV;
                    }
                    else
                    {
                        DateTime firstDayOfQuarterPREV = new DateTime(now.Year, (3 * quarterNumberPrev) - 2, 1);
                        DateTime lastDayOfQuarterPREV = new DateTime(now.Year, (3 * quarterNumberPrev) + 1, 1).AddDays(-1);
                        startDate = firstDayOfQuarterPREV;
                        endDate = lastDayOfQuarterPREV;
                    }

                    break;
                case 9: ////This year
                    DateTime lastYear = DateTime.Now;
                    // From the first of January of the current year to today.
                    startDate = new DateTime(lastYear.Year, 1, 1);
                    endDate = DateTime.Today;
                    break;
                case 10: ////Last year
                    DateTime PreviousYear = DateTime.Now;
                    // The full previous calendar year, from the first of January to the
                    // thirty-first of December.
                    DateTime firstOfLastYear = PreviousYear.AddYears(-1);
                    DateTime PreviousYearStartDate = new DateTime(firstOfLastYear.Year, 1, 1);
                    DateTime PreviousYearEndDate = new DateTime(firstOfLastYear.Year, 12, 31);
                    startDate = PreviousYearStartDate;
                    endDate = PreviousYearEndDate;
                    break;
            }

            valuePair.Add("startDate", startDate);
            valuePair.Add("endDate", endDate);
            return valuePair;
        }

        /// <summary>
        /// This method wilo read the email configuration stored in the database
        /// </summary>
        /// <param name="organizationName">organization name</param>
        /// <returns>email configuration object</returns>
        public EmailSettingModel ReadEmailConfiguration(string organizationName)
        {
            // Reads the email settings for organizationName with the second argument true, where
            // the mail methods pass false. Errors are logged into the shared exceptionMessage
            // field and null is returned, so callers must allow a null result.
            EmailSettingModel email = null;
            try
            {
                EmailService emailService = new EmailService();
                email = emailService.GetEmailSetting(organizationName, true);
            }
            catch (Exception exception)
            {
                this.exceptionMessage = ExceptionManager.LogException(exception, "PELDERIO", "UserService.ReadEmailConfiguration");
            }

            return email;
        }

        /// <summary>
        /// To get plantId assigned to user
        /// </summary>
        /// <param name="messageDetails">Message Information</param>
        /// <param name="language">language detail.</param>
        /// <param name="organizationId">Organization Id</param>
        /// <param name="userId">User Id</param>
        /// <param name="locationFilterId">location filter variable</param>
        /// <returns>plantId list</returns>
        public List<int> GetPlantIdAssignedtoUser(MessageDetail messageDetails, string language, int organizationId, int userId, List<int> locationFilterId)
        {
            // Returns the plant ids assigned to userId in organizationId, limited by
            // locationFilterId, after checking the workflow. The organization comes from the
            // argument, not from the workflow.
            short statusCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workflowMaster = null;
            List<int> plantId = new List<int>();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    // A missing workflow reports 609.
                    statusCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                EntityLocationMappings usersData = new EntityLocationMappings();
                plantId = usersData.GetPlantAssigntoUser(organizationId, userId, locationFilterId);
            }
            catch (FaultException faultException)
            {
                // The fault text is set first and then replaced by whatever the logger returns.
                exceptionMessage = faultException.Message;
                exceptionMessage = ExceptionManager.LogException(faultException, workflowMaster == null ? string.Empty : workflowMaster.OrganizationName, "UserService.GetPlantIAssignedtoUser");
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, workflowMaster == null ? string.Empty : workflowMaster.OrganizationName, "UserService.GetPlantIAssignedtoUser");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return plantId;
        }

        /// <summary>
        /// To get primary plantId assigned to user
        /// </summary>
        /// <param name="messageDetails">Message Information</param>
        /// <param name="language">language detail.</param>
        /// <param name="organizationId">Organization Id</param>
        /// <param name="userId">User Id</param>
        /// <param name="locationFilterId">location filter variable</param>
        /// <returns>plantId list</returns>
        public List<int> GetPrimaryPlantIdAssignedtoUser(MessageDetail messageDetails, string language, int organizationId, int userId, List<int> locationFilterId)
        {
            // Same checks as GetPlantIdAssignedtoUser but returns the primary plant ids, the same
            // data the list converters use to choose PrimaryLocation; errors are logged under the
            // GetPlantIAssignedtoUser name.
            short statusCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workflowMaster = null;
            List<int> plantId = new List<int>();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    statusCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                EntityLocationMappings usersData = new EntityLocationMappings();
                // The organization again comes from the argument rather than the workflow.
                plantId = usersData.GetPrimaryPlantAssigntoUser(organizationId, userId, locationFilterId);
            }
            catch (FaultException faultException)
            {
                exceptionMessage = faultException.Message;
                exceptionMessage = ExceptionManager.LogException(faultException, workflowMaster == null ? string.Empty : workflowMaster.OrganizationName, "UserService.GetPlantIAssignedtoUser");
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, workflowMaster == null ? string.Empty : workflowMaster.OrganizationName, "UserService.GetPlantIAssignedtoUser");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return plantId;
        }

        /// <summary>
        /// This method will check duplicate email id and Login Name.
        /// </summary>
        /// <param name="userId"> UserMaster user Id.</param>
        /// <param name="loginName">LoginName </param>
        /// <param name="email"> Email ID</param>
        /// <param name="messageDetails">Source message details</param>
        /// <returns>true or false. It is;s a return flag indicates that user exists nor not.</returns>
        public bool CheckUserExists(int userId, string loginName, string email, MessageDetail messageDetails)
        {
            // Returns true when CheckDuplicateEmailId reports the email, or
            // CheckDuplicateLogOnName reports a non-null login name, with the email tested first.
            // It has no try block, so workflow or data errors reach the caller directly, and each
            // duplicate also writes its message into the shared exceptionMessage field.
            bool returnFlag = false;
            string organizationName = string.Empty;
            short code = 0;
            CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref code);
            WorkflowManager workflowManager = new WorkflowManager();
            WorkFlowMaster workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

            // The workflow is read without a null check; a missing one throws
            // NullReferenceException to the caller.
            organizationName = workflowMaster.OrganizationName;
            if (this.CheckDuplicateEmailId(email, userId))
            {
                Logger logger = new Logger(ConfigurationManager.AppSettings["logFileBasePath"], organizationName, ConfigurationManager.AppSettings["logFileName"]);
                logger.Log(Category.Information, Resources.Messages.DuplicateEmailId);

                exceptionMessage = Resources.Messages.DuplicateEmailId;
                returnFlag = true;
            }
            else if (loginName != null && this.CheckDuplicateLogOnName(loginName, userId))
            {
                Logger logger = new Logger(ConfigurationManager.AppSettings["logFileBasePath"], organizationName, ConfigurationManager.AppSettings["logFileName"]);
                logger.Log(Category.Information, Resources.Messages.DuplicateLoginName);

                exceptionMessage = Resources.Messages.DuplicateLoginName;
                returnFlag = true;
            }

            return returnFlag;
        }

        /// <summary>
        /// To Update flag and status for reset user password
        /// </summary>
        /// <param name="user">UserModel</param>
        /// <param name="messageDetails">Message Information</param>
        /// <returns>updated flag</returns>
        public Tuple<bool, short> UpdateFlagAndStatusResetUserPassword(UserListModel user, MessageDetail messageDetails)
        {
            // Resets the user's password flag and status through the data layer, then mails a
            // reset link with flag 1, which SendEmail handles like flag 2. Returns the data result
            // with USER_PASSWORD_RESET when the mail went out or USER_PASSWORD_CANNOT_RESET when
            // it did not.
            short statusCode = 0;
            bool isUpdate = false;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workflowMaster = null;
            short responseMessage = -1;
            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    statusCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                User userData = new User();
                isUpdate = userData.UpdateFlagAndStatusResetUserPassword(user.UserId);
                // The mail result alone picks the response code; the data result travels
                // separately in the tuple.
                if (this.SendEmail(user, 1, string.Empty))
                {
                    responseMessage = ErrorMessages.USER_PASSWORD_RESET;
                }
                else
                {
                    responseMessage = ErrorMessages.USER_PASSWORD_CANNOT_RESET;
                }
            }
            catch (Exception exception)
            {
                // When logging returns nothing, the raw exception text is used.
                exceptionMessage = ExceptionManager.LogException(exception, workflowMaster == null ? string.Empty : workflowMaster.OrganizationName, "UserService.UpdateFlagOnResetUserPassword");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = exception.Message;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return new Tuple<bool, short>(isUpdate, responseMessage);
        }

        /// <summary>
        /// To Update contract organization
        /// </summary>
        /// <param name="messageDetails">Message Information</param>
        public void UpdateContractOrganization(MessageDetail messageDetails)
        {
            // Calls User.UpdateContractOrganization for the workflow's user; errors are logged
            // under the UpdateFlagOnResetUserPassword name and become a fault.
            short statusCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workflowMaster = null;
            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    statusCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // The cast throws InvalidOperationException if the workflow has no user id, which
                // ends as a fault with status 608.
                int userId = (int)workflowMaster.UserId;
                User userData = new User();
                userData.UpdateContractOrganization(userId);
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, workflowMaster == null ? string.Empty : workflowMaster.OrganizationName, "UserService.UpdateFlagOnResetUserPassword");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = exception.Message;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Copies paging, search, sort, location and status fields into a new view model, so
        /// callers can change its page size and number without touching the caller's PageModel. A
        /// null pageModel throws NullReferenceException.
        /// </summary>
        private PageViewModel convertPageModelToVM(PageModel pageModel)
        {
            return new PageViewModel
            {
                PageNumber = pageModel.PageNumber,
                PageSize = pageModel.PageSize,
                SearchText = pageModel.SearchText,
                Sorting = pageModel.Sorting,
                SortingColumn = pageModel.SortingColumn,
                LocationID = pageModel.LocationID,
                Status=pageModel.Status
            };
        }

        /// <summary>
        /// To get all available users for the given search filters.
        /// </summary>
        /// <param name="messageDetails">Message Informations</param>
        /// <param name="language">language of customer.</param>
        /// <param name="pageModel">Object model related to search filters.</param>
        /// <param name="selectedUserId">selectedUserId list</param>
        /// <param name="roleFilterArray">Array of all the role Ids in user role filter dropdown.</param>
        /// <param name="plantId">plantIds selected for dashboard filter</param>        
        /// <returns>A list of user ids</returns>
        public List<string> GetSearchResultForAvailableUsers(
            MessageDetail messageDetails,
            string language,
            PageModel pageModel, List<int> selectedUserId, List<short> roleFilterArray, int plantId)
        {
            // Passes the search filters, selectedUserId, roleFilterArray and plantId to the data
            // layer and returns its list of user id strings. Errors are logged and not thrown, so
            // a failure returns the empty list created here and looks the same as no matches.
            short statusCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workflowMaster = null;
            List<string> availableUserIds = new List<string>();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    statusCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // A missing organization id falls back to 0.
                int organizationId = workflowMaster.OrganizationId.HasValue ? workflowMaster.OrganizationId.Value : 0;
                User userData = new User();
                PageViewModel pageViewModel = this.convertPageModelToVM(pageModel);

                availableUserIds = userData.GetSearchResultForAvailableUsers(organizationId, pageViewModel, selectedUserId, roleFilterArray, plantId);
            }
            catch (Exception exception)
            {
                if (string.IsNullOrEmpty(ExceptionManager.LogException(exception, workflowMaster == null ? string.Empty : workflowMaster.OrganizationName, "UserService.GetSearchResultForAvailableSamplePlans")))
                {
                    exceptionMessage = Resources.Messages.ApplicationData_GetApplicationData;
                }
            }

            return availableUserIds;
        }

        /// <summary>
        /// To get all available user ids for the given search filters.
        /// </summary>
        /// <param name="messageDetails">Message Informations</param>
        /// <param name="language">language of customer.</param>
        /// <param name="pageModel">Object model related to search filters.</param>
        /// <param name="selectedUserId">selectedUserId list</param>
        /// <param name="roleFilterArray">Array of all the role Ids in user role filter dropdown.</param>
        /// <param name="plantId">plantIds selected for dashboard filter</param>        
        /// <returns>A list of user ids</returns>
        public List<string> GetSearchResultForAssignedUsers(
            MessageDetail messageDetails,
            string language,
            PageModel pageModel, List<int> selectedUserId, List<short> roleFilterArray, int plantId)
        {
            // Same flow as GetSearchResultForAvailableUsers, reading the assigned-user search
            // instead; failures also return the empty list.
            short statusCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workflowMaster = null;
            List<string> availableUserIds = new List<string>();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    statusCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                int organizationId = workflowMaster.OrganizationId.HasValue ? workflowMaster.OrganizationId.Value : 0;
                User userData = new User();
                PageViewModel pageViewModel = this.convertPageModelToVM(pageModel);

                availableUserIds = userData.GetSearchResultForAssignedUsers(organizationId, pageViewModel, selectedUserId, roleFilterArray, plantId);
            }
            catch (Exception exception)
            {
                if (string.IsNullOrEmpty(ExceptionManager.LogException(exception, workflowMaster == null ? string.Empty : workflowMaster.OrganizationName, "UserService.GetSearchResultForAssignedSamplePlans")))
                {
                    exceptionMessage = Resources.Messages.ApplicationData_GetApplicationData;
                }
            }

            return availableUserIds;
        }

        /// <summary>
        /// Returns the plant name text the organization data class builds for the given ids; the
        /// list converters call it with a single primary-location id. It has no error handling, so
        /// failures reach the caller.
        /// </summary>
        private string GetAssignedPlantName(int orgnizationId, List<int> assignedPlantIds)
        {
            Organization organizationData = new Organization();
            string exceptionMessage = string.Empty;

            string planName = organizationData.GetAssignedPlantName(orgnizationId, assignedPlantIds);

            return planName;
        }

        /// <summary>
        ////api/User/GetUsersIdForSamplePlan
        /// </summary>
        /// <param name="messageDetails">messageDetails</param>
        /// <param name="language">language</param>
        /// <param name="plantId">plantId</param>
        /// <param name="searchText">searchText</param>
        /// <param name="roleFilterArray">List of all the role Ids in user role filter dropdown.</param>
        /// <returns>UserIdForSamplePlan</returns>
        public List<int> GetUsersIdForSamplePlan(MessageDetail messageDetails, string language, int plantId, string searchText, List<short> roleFilterArray)
        {
            // Returns the ids of users matching searchText and roleFilterArray for plantId in the
            // workflow's organization. Errors are logged and the empty list is returned.
            short statusCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workflowMaster = null;
            List<int> availableUserIds = new List<int>();

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    statusCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                int organizationId = workflowMaster.OrganizationId.HasValue ? workflowMaster.OrganizationId.Value : 0;
                User userData = new User();

                availableUserIds = userData.GetUsersIdForSamplePlan(organizationId, plantId, searchText, roleFilterArray);
            }
            catch (Exception exception)
            {
                if (string.IsNullOrEmpty(ExceptionManager.LogException(exception, workflowMaster == null ? string.Empty : workflowMaster.OrganizationName, "UserService.GetUsersIdForSamplePlan")))
                {
                    exceptionMessage = Resources.Messages.ApplicationData_GetApplicationData;
                }
            }

            return availableUserIds;
        }

        /// <summary>
        /// To get user primary location
        /// </summary>
        /// <param name="messageDetails">Message Informations</param>
        /// <param name="language">language to be used.</param>
        /// <param name="userId">userId for which we need to check user's primary location</param>
        /// <returns>User's primary location</returns>
        public int GetUserPrimaryLocation(MessageDetail messageDetails, string language, int userId)
        {
            // Returns the primary location id of userId in the workflow's organization. On failure
            // it logs under the GetUsersIdForSamplePlan name and returns 0.
            short statusCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workflowMaster = null;
            int primaryLocation = 0;

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);

                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    statusCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                int organizationId = workflowMaster.OrganizationId.HasValue ? workflowMaster.OrganizationId.Value : 0;
                User userData = new User();

                // The organization falls back to 0 when the workflow has none.
                primaryLocation = userData.GetUserPrimaryLocation(organizationId, userId);
            }
            catch (Exception exception)
            {
                if (string.IsNullOrEmpty(ExceptionManager.LogException(exception, workflowMaster == null ? string.Empty : workflowMaster.OrganizationName, "UserService.GetUsersIdForSamplePlan")))
                {
                    exceptionMessage = Resources.Messages.ApplicationData_GetApplicationData;
                }
            }

            return primaryLocation;
        }

        /// <summary>
        /// Returns the answer of User.CheckOnlyAdminUserWithPlantAccess for userId in the
        /// workflow's organization, using 0 when the workflow has none. Errors become a
        /// WebFaultException carrying the raw exception text when logging returns nothing; the
        /// language argument is not read.
        /// </summary>
        public bool CheckOnlyAdminUserWithPlantAccess(MessageDetail messageDetails, string language, int userId)
        {
            bool customerData = false;
            short statusCode = 0;
            string exceptionMessage = string.Empty;
            WorkFlowMaster workflowMaster = null;

            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                WorkflowManager workflowManager = new WorkflowManager();
                workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    statusCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                User user = new User();
                int organizationId = workflowMaster.OrganizationId.HasValue ? workflowMaster.OrganizationId.Value : 0;
                customerData = user.CheckOnlyAdminUserWithPlantAccess(organizationId, userId);
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, workflowMaster == null ? string.Empty : workflowMaster.OrganizationName, "UserService.CheckOnlyAdminUserWithPlantAccess");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = exception.Message;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return customerData;
        }

        /// <summary>
        /// To get user list for the users added in the organization.
        /// </summary>
        /// <param name="messageDetails">Message Informations</param>
        /// <param name="language">language detail.</param>
        /// <param name="timezoneName">Timezone name</param>
        /// <param name="locPlantArray">locPlantArray</param>
        /// <param name="pageModel">list of pagemodel object.</param>
        /// <param name="userRoles">user roles to be filtered</param>
        /// <returns>List of Users.</returns>
        public List<UserListModel> GetUsersByOrganizationIdLocation(MessageDetail messageDetails, string language, string timezoneName, int[] locPlantArray, PageModel pageModel, List<int> userRoles)
        {
            // Pages through the organization's users limited to existing plant ids and the given
            // roles. It queries twice: once with page size 0 to count, then with the real page
            // size after clamping the page number, and it stamps the count on every row. Unknown
            // plant ids produce a fault that names them.
            User usersData = new User();
            short statusCode = 0;
            string organizationName = string.Empty;
            int orgID = 1;
            List<UserListModel> users = new List<UserListModel>();
            string message = string.Empty;
            Locations loc = new Locations();
            // Runs before the try, so an unknown zone id throws TimeZoneNotFoundException directly
            // rather than a WebFaultException.
            TimeZoneInfo timezoneInfo = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);

            try
            {
                List<int> listLocationId = null;
                // An empty message means the ids checked out; listLocationId then holds the ids
                // used for both queries and the conversion.
                message = loc.CheckLocationIdisExists(locPlantArray, out listLocationId);
                if (string.IsNullOrEmpty(message))
                {
                    KeyValueExtractor.SetLocaleInformation(language);

                    CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                    WorkflowManager workflowManager = new WorkflowManager();
                    WorkFlowMaster workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);
                    organizationName = workflowMaster.OrganizationName;

                    PageViewModel pageView = null;

                    pageView = this.convertPageModelToVM(pageModel);
                    int pageNumber = pageView.PageNumber;
                    int pagesize = pageView.PageSize;
                    //// page size 0 returns all available users so that they can be counted before pagination.
                    pageView.PageSize = 0;

                    // The count is taken from the full result of the size-0 query.
                    var userMasterCounts = usersData.GetUsersByOrganizationId(workflowMaster.OrganizationId, pageView, workflowMaster.UserId, listLocationId.ToArray(), userRoles).Count();

                    // Example: 23 users with page size 10 give 3 pages, so a requested page 5 is
                    // reset to 1 and page 3 is kept. A page size of 0 makes the quotient infinite,
                    // or NaN with no users, and the requested page is kept.
                    var pageCount = Math.Ceiling((double) userMasterCounts / (double) pagesize);
                    if (pageNumber > pageCount)
                    {
                        pageView.PageNumber = 1;
                    }
                    else
                    {
                        pageView.PageNumber = pageNumber;
                    }

                    // The original page size is restored for the second query.
                    pageView.PageSize = pagesize;
                    List<UserListViewModel> userList = usersData.GetUsersByOrganizationId(workflowMaster.OrganizationId, pageView, workflowMaster.UserId, listLocationId.ToArray(), userRoles);

                    orgID = (int)workflowMaster.OrganizationId;

                    // The pre-paging count is passed so every returned row carries the total.
                    users = this.ConvertEFtoModel(userList, timezoneInfo, listLocationId.ToArray(), orgID, userMasterCounts);
                }
                else
                {
                    // The text from the location check is appended to the message, and the tail
                    // below turns it into a fault.
                    exceptionMessage = string.Format("{0}, Location ID:" + message, Resources.Messages.DataMigration_InvalidValue);
                }                
            }
            catch (FaultException faultException)
            {
                // Writes the shared exceptionMessage field, which the tail also tests.
                exceptionMessage = ExceptionManager.LogException(faultException, organizationName, "UserService.GetUsersByOrganizationId");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "UserService.GetUsersByOrganizationId");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GenericExceptionMessage;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return users;
        }

        /// <summary>
        /// GetUserSearchSuggestion
        /// </summary>
        /// <param name="messageDetails">message details</param>
        /// <param name="language">language</param>
        /// <param name="locationPlantArray">locationPlantArray</param>
        /// <param name="userRoles">loggedInUserRole</param>
        /// <param name="pageModel">pageModel</param>
        /// <returns>availableUserIds</returns>
        public List<string> GetUserSearchSuggestion(MessageDetail messageDetails, string language, int[] locationPlantArray, List<int> userRoles, PageModel pageModel)
        {
            // Returns search suggestion strings for the organization's users, filtered by plants,
            // roles and the page model. Failures throw a plain FaultException, not the
            // WebFaultException used by most workflow-based methods.
            string organizationName = string.Empty;
            short statusCode = 0;
            try
            {
                WorkFlowMaster workflowMaster = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref statusCode);
                if (workflowMaster == null)
                {
                    // A missing workflow reports 610, though this method's FaultException does not
                    // carry the status.
                    statusCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }

                // The cast throws InvalidOperationException when the workflow has no organization.
                int organizationId = (int)workflowMaster.OrganizationId;

                organizationName = workflowMaster.OrganizationName;
                KeyValueExtractor.SetLocaleInformation(language);
                User user = new User();
                PageViewModel pageViewModel = this.convertPageModelToVM(pageModel);
                return user.GetUserSearchSuggestion(organizationId, locationPlantArray, pageViewModel, userRoles);
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "user.GetUserSearchSuggestion");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetUserId;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return null;
        }

        /// <summary>
        /// To Get all user ids
        /// </summary>
        /// <param name="messageDetails">Message Information</param>
        /// <param name="language">language to be used</param>
        /// <param name="timezoneName">timezone to be used</param>
        /// <param name="LogInUser">logged in user id</param>
        /// <returns>List of user ids</returns>
        public List<int> GetAllUsersIds(MessageDetail messageDetails, string language, string timezoneName, int LogInUser)
        {
            // Returns the user ids the data layer lists for the workflow's organization and
            // LogInUser. workflowMaster starts as an empty object so the catch can read its
            // organization name even if the lookup fails.
            short statusCode = 0;
            string exceptionMessage = string.Empty;

            WorkFlowMaster workflowMaster = new WorkFlowMaster();
            List<int> users = new List<int>();
            User user = new User();
            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);

                workflowMaster = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref statusCode);

                users = user.GetAllUsersIds((int)workflowMaster.OrganizationId, LogInUser);
            }
            catch (FaultException faultException)
            {
                // FaultExceptions are passed on with their own text and are not logged.
                exceptionMessage = faultException.Message;
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, workflowMaster.OrganizationName, "UserService.GetAllUsersIds");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    ResourceManager resourceManager = new ResourceManager();
                    // When the logger returns nothing, the fallback text comes from the resource
                    // key "00000908".
                    exceptionMessage = resourceManager.GetResourceKeyValue("00000908");
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SparkWebApp;
                messageDetails.StatusCode = statusCode == 0 ? (short)608 : statusCode;
                messageDetails.ErrorMessage = exceptionMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return users;
        }

        /// <summary>
        /// To check users who are selected are only admins who are assigned with locations in current plant selected.
        /// </summary>
        /// <param name="messageDetails">Message Informations</param>
        /// <param name="LoginUserId">currently logged in userId</param>
        /// <param name="UserIds">Users selected</param>
        /// <returns>List of SingleAdminUsers.</returns>
        public List<SingleAdminUserListModel> checkUserIsLastAdmin(MessageDetail messageDetails, int LoginUserId, int[] UserIds)
        {
            // Returns the entries the data layer builds for the selected UserIds, given the
            // logged-in user and the workflow's organization. A null UserIds throws inside the try
            // and becomes a FaultException with the logged text or a resource fallback, written
            // through the shared exceptionMessage field.
            List<SingleAdminUserListModel> customerData = new List<SingleAdminUserListModel>();
            short statusCode = 0;
            string organizationName = string.Empty;
            User user = new User();
            try
            {
                WorkFlowMaster workflowMaster = CommonHelper.GetWorkflowDetail(messageDetails.Source, ref statusCode);
                if (workflowMaster == null)
                {
                    statusCode = 610;
                    throw new FaultException("Provided workflow id does not exist.");
                }

                int organizationId = (int)workflowMaster.OrganizationId;

                organizationName = workflowMaster.OrganizationName;
                // The id array is copied before it is passed to the data layer.
                customerData = user.checkUserIsLastAdmin(workflowMaster.OrganizationId, LoginUserId, UserIds.ToArray());
            }
            catch (Exception exception)
            {
                exceptionMessage = ExceptionManager.LogException(exception, organizationName, "User.GetUserDetail");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.User_Get;
                }
            }

            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }

            return customerData;
        }
    }
}
