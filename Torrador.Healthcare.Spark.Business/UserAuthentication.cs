/*
 * Authenticates a login request made under a service workflow, then writes the outcome onto that
 * workflow. AuthenticateUser first checks the calling workflow and then handles one of three
 * request types: a password login through ValidateUserCreadential, which uses CheckLoginAttempt to
 * count failures, warn and lock; a device serial number lookup; or a check that a user name or
 * e-mail exists. The helpers return little directly. They write the organization, user, status and
 * authentication-mode values into instance fields, and AuthenticateUser reads those fields
 * afterwards to build the updated workflow record and the response status code. When the code
 * detects a failure, it sets the statusCode field and throws a FaultException; AuthenticateUser
 * logs it and, when the logged message is non-empty, sends it back in a WebFaultException with
 * HTTP 400.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Common.Logging;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;

namespace Torrador.Healthcare.Spark.Business
{
    public class UserAuthentication : IUserAuthentication
    {
        /// <summary>
        /// Organization found by whichever request path ran; AuthenticateUser writes it into the
        /// workflow record and uses it for the organization-configuration check.
        /// </summary>
        private int organizationId;
        /// <summary>
        /// Taken from the second pipe-separated field of the ValidateUser result, or looked up by
        /// organization id on the device path.
        /// </summary>
        private string organizationName = string.Empty;
        /// <summary>
        /// Set only after a successful password check; the device and user-name paths leave it at
        /// its current value.
        /// </summary>
        private int userId;
        /// <summary>
        /// Set on the support-terminal path when the organization key does not match, whether or
        /// not the password matched; in the success response it outranks every other status code.
        /// </summary>
        private bool is3MUser;
        /// <summary>
        /// Set when a support-terminal login falls back to forms authentication; picks the
        /// password-generation status code on success unless is3MUser or the user-name result
        /// outranks it.
        /// </summary>
        private bool showPasswordGenerationByDate = false;
        /// <summary>
        /// Parsed from the third pipe-separated field; in AuthenticateUser, 2 gives the
        /// inactive-user message, 3 the locked message and 4 the not-invited message.
        /// </summary>
        private short UserStatus = 0;
        /// <summary>
        /// Each detected failure sets this before throwing; 0 means none was chosen, so the error
        /// response falls back to AuthenticationServiceRequestError.
        /// </summary>
        private short statusCode = 0;
        /// <summary>
        /// Read from the AuthenticationModeKey app setting when present, or forced to NonLDAP by
        /// the support-terminal key match; it picks the authenticator and the wording of failure
        /// messages.
        /// </summary>
        private AuthenticationMode authenticationMode;

        /// <summary>
        /// Returns whether the password matches, and fills organizationId, organizationName,
        /// UserStatus and, on success, userId as it goes. Lockout and invitation faults thrown by
        /// CheckLoginAttempt pass straight through to the caller. If ValidateUser yields an
        /// organization id of 0 or less, no password is checked and the result is false.
        /// </summary>
        private bool ValidateUserCreadential(string userName, string password, Dictionary<string, string> config, bool isSyncManager)
        {
            bool isAuthenticated = false;
            IAuthentication authentication = null;
            List<string> adminUserEmailList = new List<string>();
            // Passed to SendNotificationMail after a successful support-terminal login; the value
            // is fixed here.
            int loginUserRequest = 1;

            // When support terminal login
            if (userName.ToLower() == Constants.ThreeMTCUserID.ToLower())
            {
                UserService userService = new UserService();
                // The lookup is by user name only, with an empty second argument. The key is the
                // organization id and the value is a pipe-separated record read by position: [0]
                // key text, [1] organization name, [2] status, [3] letter sender.
                KeyValuePair<int, string> validateUser = userService.ValidateUser(userName, string.Empty, config);
                organizationId = validateUser.Key;
                string startWithText = string.Empty;
                if (organizationId > 0)
                {
                    // When the record has no pipe, the fields keep their previous values and
                    // startWithText stays empty.
                    if (validateUser.Value.Split(new char[] { '|' }).Length > 1)
                    {
                        string[] userInfo = validateUser.Value.Split(new char[] { '|' });
                        startWithText = userInfo[0];
                        organizationName = userInfo[1];
                        UserStatus = Convert.ToInt16(userInfo[2]);
                    }

                    // A record whose first field equals the encrypted global organization key is
                    // checked as an ordinary forms login, and the result flags that a
                    // date-generated password is in play.
                    if (startWithText == EncryptionHelper.Encrypt(Constants.GlobalOrganizationKey))
                    {
                        authenticationMode = AuthenticationMode.NonLDAP;
                        authentication = new FormsAuthentication();
                        isAuthenticated = authentication.Authenticate(userName, password);
                        showPasswordGenerationByDate = true;
                    }
                    else
                    {
                        // Any other support-terminal record must match a password generated from
                        // the current local time and then encrypted, so the accepted value depends
                        // on when the request arrives.
                        string threeMTSPassword = EncryptionHelper.Encrypt(new PasswordGeneration().Generate3MTSPassword(DateTime.Now));
                        isAuthenticated = (password == threeMTSPassword);
                        is3MUser = true;
                        if (isAuthenticated == true)
                        {
                            // Only a successful support-terminal login notifies that
                            // organization's admin addresses.
                            adminUserEmailList = new Torrador.Healthcare.Spark.Data.User().GetAdminEmailList(organizationId);
                            userService.SendNotificationMail(adminUserEmailList, loginUserRequest);
                        }
                    }
                    if (isAuthenticated == true)
                    {
                        // The user id is fetched only on success, so a failed attempt leaves
                        // userId unchanged.
                        userId = userService.GetUserId(userName, config);
                    }
                }
            }
            // Other than support terminal login
            else
            {
                UserService userService = new UserService();
                KeyValuePair<int, string> validateUser = userService.ValidateUser(userName, string.Empty, config);
                organizationId = validateUser.Key;
                if (organizationId > 0)
                {
                    if (validateUser.Value.Split(new char[] { '|' }).Length > 1)
                    {
                        string[] userInfo = validateUser.Value.Split(new char[] { '|' });
                        organizationName = userInfo[1];
                        UserStatus = Convert.ToInt16(userInfo[2]); 
                    }

                    // Without the setting, authenticationMode keeps its current value, so the
                    // switch below may match neither case.
                    if (ConfigurationManager.AppSettings[Constants.AuthenticationModeKey] != null)
                        authenticationMode = (AuthenticationMode)Enum.Parse(typeof(AuthenticationMode), ConfigurationManager.AppSettings[Constants.AuthenticationModeKey]);

                    switch (authenticationMode)
                    {
                        // Set authentication type to LDAP or NonLDAP
                        case AuthenticationMode.LDAP:
                            authentication = new LDAPAuthentication();
                            break;
                        case AuthenticationMode.NonLDAP:
                            authentication = new FormsAuthentication();
                            break;
                    }
                    
                    //Check user account is invited or not
                    if (UserStatus != 4)
                    {
                       // Authenticate user with LDAP or Non LDAP
                        isAuthenticated = authentication.Authenticate(userName, password);

                        // Status 4 skips this block entirely and returns false without checking
                        // the password. Status 2 skips attempt tracking, so an inactive user's
                        // success reaches AuthenticateUser, which reports the inactive account.
                        if (UserStatus != 2)
                        {
                            // Can throw a FaultException for locked, not-invited, warned or
                            // wrong-password outcomes; it returns normally only after a success
                            // with status 1.
                            CheckLoginAttempt(isAuthenticated, userName, organizationId, config, isSyncManager);
                        }

                        if (isAuthenticated == true)
                        {
                            userId = userService.GetUserId(userName, config);
                        }
                    }
                }
            }

            // Reaching this line with false after a failed check is only possible when
            // CheckLoginAttempt was skipped or the organization was not found.
            return isAuthenticated;
        }

        /// <summary>
        /// Returns whether the name resolves to an organization, plus the fourth pipe field as the
        /// letter sender. It sets organizationId as a side effect for the configuration check and
        /// workflow record that follow.
        /// </summary>
        private KeyValuePair<bool, string> ValidateUserNameOrEmailCreadential(string userName, Dictionary<string, string> config)
        {
            bool isCredentialExists = false;
            string letterSentBy = string.Empty;
            UserService userService = new UserService();
            KeyValuePair<int, string> validateUser = userService.ValidateUser(userName, string.Empty, config);
            organizationId = validateUser.Key;
            if (organizationId > 0)
            {
                if (validateUser.Value.Split(new char[] { '|' }).Length > 1)
                {
                    string[] userInfo = validateUser.Value.Split(new char[] { '|' });
                    // Example: a record "a|Org|1|" yields an empty sender, which AuthenticateUser
                    // treats as no letter sent.
                    letterSentBy = userInfo[3];
                }
                // Existence depends only on a positive organization id; the pipe layout does not
                // affect it.
                isCredentialExists = true;
            }

            return new KeyValuePair<bool, string>(isCredentialExists, letterSentBy);
        }

        /// <summary>
        /// Called after every password check unless the status is 2 or 4. Only a success with
        /// status 1 returns normally, by clearing stored failures. Every other combination,
        /// including a success with another status, goes on to the lock, invite and attempt-count
        /// checks below, and each of those ends by throwing a FaultException.
        /// </summary>
        private void CheckLoginAttempt(bool isAuthenticated, string userName, int organizationId, Dictionary<string, string> config, bool isSyncManager)
        {
            UserService userService = new UserService();

            string organizationNameCurrent = KeyValueExtractor.GetOrganizationNameParameter(config);
            string LogFilePath = ConfigurationManager.AppSettings[Constants.LogFileBasePathKey];
            string LogFileName = ConfigurationManager.AppSettings[Constants.LogFileNameKey];
            // The log is kept per organization, named from the config dictionary rather than the
            // account's own organization.
            Logger logClient = new Logger(LogFilePath, organizationNameCurrent, LogFileName);

            List<string> adminUserEmailList = new List<string>();

            if (isAuthenticated == true && UserStatus == 1)
            {
                userService.DeleteFailedAttempt(userName, organizationId, config);
            }
            else
            {
                // Check user is account locked.
                if (UserStatus == 3)
                {
                    string message = Business.Resources.InformationMessages.UserAccountLocked + " for User name: " + userName;
                    logClient.Log(Common.Logging.Category.Debug, message);
                    statusCode = StatusCodeConstants.AuthenticationServiceAccountLocked;

                    throw new FaultException(Business.Resources.Messages.UserAccountLocked);
                }

                // Check user account has been invited.
                if (UserStatus == 4)
                {
                    string message = Business.Resources.InformationMessages.UserAccountNotInvited + " for User name: " + userName;
                    logClient.Log(Common.Logging.Category.Debug, message);
                    statusCode = StatusCodeConstants.AuthenticationServiceAccountNotInvited;

                    throw new FaultException(Business.Resources.Messages.UserAccountNotInvited);
                }

                // The count is read before this attempt is recorded, so it counts earlier failures
                // only.
                int attemptsCount = userService.CheckFailedLogOnCount(userName, organizationId, config);
                // Example: with two stored failures, this third one is recorded and answered with
                // a warning fault instead of the plain wrong-password fault.
                if (attemptsCount == 2)
                {
                    AddFailedAttempt(userName, config, userService, organizationId);
                    string message = Business.Resources.InformationMessages.FailedLoginAttemptWarning + " Count: " + attemptsCount.ToString() + " User name: " + userName;
                    logClient.Log(Common.Logging.Category.Debug, message);
                    statusCode = StatusCodeConstants.AuthenticationServiceWarningForInvalidAttemptsAttemmp3;
                    throw new FaultException(authenticationMode == AuthenticationMode.NonLDAP ? Business.Resources.Messages.FailedLoginAttemptWarning : Business.Resources.Messages.FailedLoginAttemptWarningLDAP);
                }
                else if (attemptsCount >= 4 && authenticationMode == AuthenticationMode.NonLDAP)
                {
                    // In NonLDAP mode, from the fifth failure on, the attempt is recorded and the
                    // account is locked; the admin e-mail goes out only when the count is exactly
                    // 4, so later attempts do not send it again.
                    AddFailedAttempt(userName, config, userService, organizationId);

                    //Update the user's status to locked
                    userService.UpdateStatus(userName, (short)UserStatusesEnum.Locked, config);

                    //4 retry done, Send email
                    if (attemptsCount == 4)
                    {
                        // Admin addresses come from the account's organization, not the
                        // organization named in the config.
                        adminUserEmailList = new Torrador.Healthcare.Spark.Data.User().GetAdminEmailList(organizationId);
                        SendEmail(adminUserEmailList, userName);
                    }

                    string message = Business.Resources.InformationMessages.UserAccountLocked + " Count: " + attemptsCount.ToString() + " User name: " + userName;
                    logClient.Log(Common.Logging.Category.Debug, message);
                    statusCode = StatusCodeConstants.AuthenticationServiceAccountLocked;
                    
                    throw new FaultException(Business.Resources.Messages.UserAccountLocked);
                }
                else
                {
                    // In LDAP mode this branch records nothing, so the only failure recorded in
                    // LDAP mode is the one taken when the count is exactly 2.
                    if (authenticationMode == AuthenticationMode.NonLDAP)
                        AddFailedAttempt(userName, config, userService, organizationId);

                    // A fresh logger with the same path, organization and file name as the one
                    // above.
                    logClient = new Logger(LogFilePath, organizationNameCurrent, LogFileName);
                    string message = Business.Resources.InformationMessages.InvalidCredential + " with user name: " + userName;
                    logClient.Log(Common.Logging.Category.Debug, message);
                    statusCode = StatusCodeConstants.AuthenticationServiceInvalidCredential;

                    if (authenticationMode == AuthenticationMode.NonLDAP)
                    {
                        // The sync-manager client receives a fixed literal message, while other
                        // clients receive the localized resource text.
                        if (isSyncManager)
                        {
                            throw new FaultException("Incorrect Password.");
                        }
                        else
                        {
                            throw new FaultException(Business.Resources.Messages.NonLDAPErrorInvalidPassword);
                        }
                    }
                    else
                    {
                        throw new FaultException(Business.Resources.Messages.LDAPErrorInvalidPassword);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the locked-account notice to each address and returns true if at least one send
        /// succeeded. An empty list, or missing From address, port or SMTP server in the default
        /// organization's settings, returns false without sending anything.
        /// </summary>
        private Boolean SendEmail(List<string> Emails, string userName)
        {
            Boolean isSendMail = false;
            EmailModel model = new EmailModel();
            string body = string.Empty;
            EmailService emailService = new EmailService();
            //Check whether mail setting is configure or not
            EmailSettingModel emailSetting = emailService.GetEmailSetting(Constants.DefaultOrganizationName, false);
            if (string.IsNullOrEmpty(emailSetting.FromEmail) || string.IsNullOrEmpty(emailSetting.PortNumber) || string.IsNullOrEmpty(emailSetting.SMTPServerName))
            {
                return false;
            }
            string assignUserText = string.Empty;
            foreach (string email in Emails)
            {
                // A new one-recipient list for each address, so each admin gets a separate
                // message.
                model.Mailto = new List<string>();
                model.Mailto.Add(email);

                // Switches the thread's UI culture to that recipient's locale so the resource
                // strings below resolve in their language; the culture stays switched after the
                // method returns.
                SetCurrentThreadCulture(email);

                assignUserText = Business.Resources.Messages.Email_UserLocked_Text;
                // The template is read from the application base directory on every loop pass; a
                // missing file throws out of this method.
                body = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserLockedTemplate.txt"));
                // The first three placeholders are matched together with a leading space, so a
                // template without that space keeps those tokens unchanged.
                body = body.Replace(" {ThreeMSignOffText}", Business.Resources.Messages.ThreeMSignOffText);
                body = body.Replace(" {ThanksText}", Business.Resources.Messages.ThanksText);
                body = body.Replace(" {HelloText}", Business.Resources.Messages.HelloText);
                body = body.Replace("{UserLockedText1}", Business.Resources.Messages.UserLockedText1);
                body = body.Replace("{UserLockedText2}", Business.Resources.Messages.UserLockedText2);
                body = body.Replace("{UserName}", userName);
               

                model.Subject = assignUserText;
                model.MessageBody = body;
            
                // A failed send does not stop the loop; the remaining addresses are still tried.
                if (emailService.SendMail(model))
                {
                    isSendMail = true;
                }
                
            }

            return isSendMail;
        }

        /// <summary>
        /// Uses the user's preferred locale when preferences exist for the login name, and
        /// otherwise the organization locale. A locale name the runtime does not recognize makes
        /// the CultureInfo constructor throw.
        /// </summary>
        public void SetCurrentThreadCulture(string loginName)
        {
            UserPref userPref = new UserPref();
            UserPreferences userPreferences = userPref.GetUserPreferencesByLoginName(loginName);
            
            if (userPreferences != null)
            {
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(userPreferences.PreferredLocale);
            }
            else
            {
                if(userPreferences == null)
                {
                    Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(userPref.GetOrganizationLocale(loginName));
                }
            }
           
        }


        /// <summary>
        ///  Authenticate User Credentials
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="userInformation">The login information.</param>
        /// <param name="language">The language.</param>
        /// <returns>Authenticate User Credentials and returns workflowId with Authentication Detail.</returns>
        public MessageDetail AuthenticateUser(MessageDetail messageDetails, LoginUserModel userInformation, string language)
        {
            string retMessage = string.Empty;
            string skey = string.Empty;
            bool isauthenticated = false;
            bool isSyncManager = false;
            try
            {
             
                    // The default organization key is used only to tag exception logs.
                    skey = ConfigurationManager.AppSettings[Constants.DefaultOrganizationKey];
                    Dictionary<string, string> config = new Dictionary<string, string>();
                    config.Add("Locale", language);
                    config.Add("OrganizationName", Constants.DefaultOrganizationName);
                    // The request is localized with the caller's language and always runs under
                    // the default organization name.
                    KeyValueExtractor.SetLocaleInformation(config);


                    // Check if the sender source instument or sparkmoniotr, if not return error message to user
                    WorkflowManager workflowManager = new WorkflowManager();
                    // The incoming Source must name a workflow that
                    // GetUnauthenticatedWorkflowDetail can find; otherwise the request is refused
                    // before any credential is examined.
                    WorkFlowMaster workflowDetail = workflowManager.GetUnauthenticatedWorkflowDetail(messageDetails.Source);
                    if (workflowDetail == null)
                    {
                        statusCode = StatusCodeConstants.AuthenticationServiceInvalidCredential;

                        throw new FaultException(Business.Resources.Messages.WorkflowIdNotFound);
                    }

                    // Marks the sync-manager client, which later gets the literal "Incorrect
                    // Password." text.
                    if (workflowDetail.ConsumerSource == "SPARK_SM")
                    {
                        isSyncManager = true;
                    }

                    if (userInformation == null)
                    {
                        statusCode = StatusCodeConstants.AuthenticationServiceInvalidCredential;
                        throw new FaultException(Business.Resources.Messages.InvalidCredential);
                    }

                    switch (userInformation.RequestType)
                    {
                        case (int)UserLoginRequestType.LoginInformation:
                            // Status checks apply only after a successful password check; failures
                            // thrown inside the helper reach the catch below with their own status
                            // codes.
                            if (!ValidateUserCreadential(userInformation.UserName, userInformation.Password, config, isSyncManager))
                            {
                                statusCode = StatusCodeConstants.AuthenticationServiceInvalidCredential;
                                throw new FaultException(Business.Resources.Messages.InvalidCredential);
                            }
                            else if (UserStatus == 2)
                            {
                                statusCode = StatusCodeConstants.AuthenticationServiceInvalidCredential;
                                throw new FaultException(Business.Resources.Messages.Authentication_InactiveUser);
                            }
                            else if (UserStatus == 3)
                            {
                                statusCode = StatusCodeConstants.AuthenticationServiceInvalidCredential;
                                throw new FaultException(Business.Resources.Messages.UserAccountLocked);
                            }
                            else if (UserStatus == 4)
                            {
                                statusCode = StatusCodeConstants.AuthenticationServiceAccountNotInvited;
                                throw new FaultException(Business.Resources.Messages.UserAccountNotInvited);
                            }
                            break;

                        case (int)UserLoginRequestType.LuminometerSerialNumber:
                            LuminometerManager luminometerManager = new LuminometerManager();
                            // The UserName field carries the device serial number on this path; no
                            // password is checked.
                            if (!luminometerManager.CheckLuminometerExist(userInformation.UserName))
                            {
                                statusCode = StatusCodeConstants.AuthenticationServiceForDeviceExist;
                                throw new FaultException("Provided device serial number not exist.");
                            }

                            LuminometerMaster luminometerDetail = luminometerManager.GetLuminometerDetail(userInformation.UserName);
                            // Only the organization comes from the device, so userId keeps its
                            // current value.
                            organizationId = luminometerDetail.OrganizationId;
                            Organization organization = new Organization();
                            organizationName = organization.GetOrganizationName(organizationId);
                            break;

                        case (int)UserLoginRequestType.UserNameOrEmail:
                            // Also sets organizationId for the configuration check and the
                            // workflow update below.
                            KeyValuePair<bool, string> validateUserDetails = ValidateUserNameOrEmailCreadential(userInformation.UserName, config);
                            bool isCredentialExists = validateUserDetails.Key;
                            string letterSentBy = validateUserDetails.Value;
                            if (!isCredentialExists)
                            {
                                // Get initial authentication mode setted in configuration file
                                if (ConfigurationManager.AppSettings[Constants.AuthenticationModeKey] != null)
                                    authenticationMode = (AuthenticationMode)Enum.Parse(typeof(AuthenticationMode), ConfigurationManager.AppSettings[Constants.AuthenticationModeKey]);

                                statusCode = StatusCodeConstants.AuthenticationServiceInvalidCredential;

                                if (authenticationMode == AuthenticationMode.LDAP)
                                {
                                    throw new FaultException(Business.Resources.Messages.ErrorInvalidUserNameText);
                                }
                                else
                                {
                                    throw new FaultException(Business.Resources.Messages.ErrorInvalidEmail);
                                }
                            }
                            // isauthenticated selects status code 637 in the response. The
                            // support-terminal id is always false. Otherwise it is true only when
                            // the letter sender is blank or the text "null" in any case, so a
                            // sender of " NULL " counts as true.
                            if (userInformation.UserName.ToLower() == Constants.ThreeMTCUserID.ToLower())
                            {
                                isauthenticated = false;
                            }
                            else if (letterSentBy.Trim() == "" || letterSentBy.Trim().ToLower() == "null")
                            {
                                isauthenticated = true;
                            }
                            else
                            {
                                isauthenticated = false;
                            }
                            break;

                        default:
                            statusCode = StatusCodeConstants.AuthenticationServiceInvalidCredential;
                            throw new FaultException(Business.Resources.Messages.InvalidCredential);
                    }

                    // Instrument and sync-manager clients are refused until their organization's
                    // configuration is complete; other consumer sources skip this check.
                    if (workflowDetail.ConsumerSource == "SPARK_INSTRUMENT" || workflowDetail.ConsumerSource == "SPARK_SM")
                    {
                        Organization organization = new Organization();
                        bool organizationConfigComplete = organization.CheckOrganizationConfigurationComplete(organizationId);
                        if (organizationConfigComplete == false)
                        {
                            statusCode = StatusCodeConstants.AuthenticationOrganizationConfigurationNotCompleted;
                            throw new FaultException("Organization configuration not completed.");
                        }
                    }

                    // Convert String to Guid and initalize entity and send it to dataaccess
                    Guid workFlowId;
                    // Source must also parse as a GUID, because it becomes the workflow id being
                    // updated; this is checked only after the credentials pass.
                    if (!Guid.TryParse(messageDetails.Source, out workFlowId))
                    {
                        statusCode = StatusCodeConstants.AuthenticationServiceWorkflowIdentifierFormatError;

                        throw new FaultException(Business.Resources.Messages.GenericExceptionMessage);
                    }

                    //Create new workflow id
                    workflowDetail = new WorkFlowMaster();
                    workflowDetail.WorkFlowId = workFlowId;
                    // A user name or e-mail check gives no password, so it leaves the workflow unauthenticated.
                    workflowDetail.IsAuthenticated = userInformation.RequestType != (int)UserLoginRequestType.UserNameOrEmail;
                    workflowDetail.LastUsedDate = DateTime.UtcNow;
                    workflowDetail.OrganizationName = organizationName;
                    workflowDetail.OrganizationId = organizationId;
                    workflowDetail.UserId = userId;

                    workflowManager.UpdateWorkflowIdentifier(workflowDetail);

                    // The reply is addressed back to the requesting workflow and marked as coming
                    // from the web app.
                    messageDetails.Destination = messageDetails.Source;
                    messageDetails.Source = Constants.SourceSPARK_WEBAPP;
                    messageDetails.Type = Constants.AuthenticationServiceResponse;
                    // Precedence: is3MUser, then isauthenticated (637), then the
                    // password-generation flag, then plain success. Example: a user-name check
                    // with a blank letter sender and no support-terminal login returns 637.
                    messageDetails.StatusCode = is3MUser ? StatusCodeConstants.AuthenticationServiceRequestSuccessWith3MUser : (isauthenticated ? (short)637 : (showPasswordGenerationByDate ? StatusCodeConstants.AuthenticationServicePasswordGenerationByDateForNonLDAP : StatusCodeConstants.AuthenticationServiceRequestSuccess));
                    messageDetails.ErrorMessage = string.Empty;
            }
            catch (FaultException faultEx)
            {
                // Log exceptions
              
                retMessage = ExceptionManager.LogException(faultEx, skey, "UserAuthentication.AuthenticateUser");
            }
            catch (Exception authenticateEx)
            {
                // Log exceptions
                retMessage = ExceptionManager.LogException(authenticateEx, skey, "UserAuthentication.AuthenticateUser");

                // Applies only to unexpected exceptions, when the logger returns no text. The
                // message is then chosen by mode and by whether the user-name path had set
                // isauthenticated.
                if (string.IsNullOrEmpty(retMessage))
                {
                    if (authenticationMode == AuthenticationMode.LDAP)
                    {
                        retMessage = Business.Resources.Messages.LDAPErrorInvalidPassword;
                    }
                    else if (isauthenticated)
                    {
                        if (isSyncManager)
                        {
                            retMessage = "Incorrect Password.";
                        }
                        else
                        {
                            retMessage = Business.Resources.Messages.NonLDAPErrorInvalidPassword;
                        }
                    }
                    else
                    {
                        retMessage = Business.Resources.Messages.InvalidCredential;
                    }
                }
            }

            // If error occur send appropriate message and Web Exception
            if (!string.IsNullOrEmpty(retMessage))
            {
                // The error reply is sent back to the requesting workflow with the stored status
                // code, or the generic request-error code when none was set.
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = Constants.SourceSPARK_WEBAPP;
                messageDetails.StatusCode = statusCode == 0 ? StatusCodeConstants.AuthenticationServiceRequestError : statusCode;
                messageDetails.ErrorMessage = retMessage;
                // The caller receives HTTP 400 with the filled MessageDetail as the fault body,
                // not a normal return.
                throw new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
            }
            return messageDetails;
        }

        /// <summary>
        /// Returns the raw "AuthenticationMode" app setting when it is set and non-empty; otherwise
        /// it returns the current field's enum value as a number.
        /// </summary>
        public string GetAuthenticationMode()
        {
            string authMode = string.Empty;
            string retMessage = string.Empty;
            string skey = string.Empty;
            // This local hides the field and is never changed, so errors here always report
            // GeneralException.
            short statusCode = 0;
            try
            {
                skey = ConfigurationManager.AppSettings[Constants.DefaultOrganizationKey];
                // Get initial authentication mode setted in configuration file
                if (System.Configuration.ConfigurationManager.AppSettings["AuthenticationMode"] != null)
                    authMode = System.Configuration.ConfigurationManager.AppSettings["AuthenticationMode"];
            }
            catch (FaultException authModeFaultEx)
            {
                // Log exceptions
                retMessage = authModeFaultEx.Message;
            }
            catch (Exception authModeEx)
            {
                // Log exceptions
                retMessage = ExceptionManager.LogException(authModeEx, skey, "UserAuthentication.GetAuthenticationMode");
            }

            // If error occur send appropriate message and Web Exception
            if (!string.IsNullOrEmpty(retMessage))
            {
                MessageDetail messageDetails = new MessageDetail();
                messageDetails.Source = Constants.SourceSPARK_WEBAPP;
                messageDetails.StatusCode = statusCode == 0 ? StatusCodeConstants.GeneralException : statusCode;
                messageDetails.ErrorMessage = retMessage;
                throw new WebFaultException<MessageDetail>(messageDetails, System.Net.HttpStatusCode.BadRequest);
            }


            if (authMode != string.Empty)
                return authMode;

            // Example: with no setting, a fresh instance returns the numeric value of the enum's
            // default member.
            return ((int)authenticationMode).ToString();
        }

        /// <summary>
        /// Stores one failure record per call, stamped in UTC, which CheckFailedLogOnCount later
        /// counts.
        /// </summary>
        private static void AddFailedAttempt(string userName, Dictionary<string, string> config, UserService userService, int organizationId)
        {
            FailedLoginAttempts failedLoginAttempts = new FailedLoginAttempts();
            failedLoginAttempts.LoginName = userName;
            failedLoginAttempts.OrganizationId = organizationId;
            failedLoginAttempts.LoginDateTime = DateTime.UtcNow;
            failedLoginAttempts.AttemptType = (short)Common.AttemptType.Fail;
            userService.AddFailedAttempt(failedLoginAttempts, config);
        }
    }
}
