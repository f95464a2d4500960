/*
 * Runs the login sequence for the sync manager. The authentication command copies the entered
 * credentials into the user session singleton, opens the web connection, and calls the injected
 * login service. On success it downloads the application data and stores it in both the device and
 * user sessions. It then looks for the entered user among the users that must log in, and sets the
 * name, admin and menu flags on the main view model. Each failure status code gets its own status
 * text and log entry. The window stays disabled while the sequence runs, and ShowBusy reports the
 * opposite of IsWindowEnabled.
 */
using System;
using System.Configuration;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Torrador.Healthcare.CleanTrace.SyncManager.Business;
using Torrador.Healthcare.CleanTrace.SyncManager.Data;
using Torrador.Healthcare.CleanTrace.SyncManager.Enum;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using Torrador.Healthcare.CleanTrace.SyncManager.Services;
using System.ComponentModel;
using System.Windows.Input;
using Torrador.Healthcare.CleanTrace.SyncManager.Resources;
using System.Windows;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.Spark.Common.Logging;

namespace Torrador.Healthcare.CleanTrace.SyncManager.ViewModel
{
    public class LoginUIViewModel : ViewModelBase
    {
        private readonly ILoginUIService _loginUIService;

        private DeviceManage.DeviceInfo _selectDevice;
        private string _displayStatus;

        private ICommand _closeWindowCommand;
        private IDeviceDetectionService _deviceDetectionService;
        private ViewModelLocator _locator;

        private bool _isWindowEnabled;
        /// <summary>
        /// ShowBusy is computed from this value, so both notifications are raised here; ShowBusy
        /// has no setter of its own to raise one.
        /// </summary>
        public bool IsWindowEnabled
        {
            get { return _isWindowEnabled; }
            set
            {
                _isWindowEnabled = value;
                RaisePropertyChanged(() => IsWindowEnabled);
                RaisePropertyChanged(() => ShowBusy);
            }
        }

        public bool ShowBusy
        {
            get { return !_isWindowEnabled; }
        }

        public ICommand AuthenticationCommand { get; set; }
        private string _username = string.Empty;
        private string _password = string.Empty;
        private string _currentLanguage = string.Empty;

        /// <summary>
        /// Both log settings are read once, when the view model is built, and every Authentication
        /// call creates a logger from them.
        /// </summary>
        private string logFileBasePath = ConfigurationManager.AppSettings[Constant.LogFileBasePathKey];
        private string logFileName = ConfigurationManager.AppSettings[Constant.LogFileNameKey];

        /// <summary>
        /// Creates view model.
        /// </summary>
        public LoginUIViewModel(ILoginUIService LoginUIService, IDeviceDetectionService DeviceDetectionService)
        {
            _loginUIService = LoginUIService;
            _deviceDetectionService = DeviceDetectionService;
            _locator = new ViewModelLocator();
            // Device detection begins as soon as the view model is built, before any login
            // attempt.
            _deviceDetectionService.Start();
            AuthenticationCommand = new RelayCommand(Authentication);
            this.DisplayStatus = string.Empty;
            // The field is set directly, so no change notification is raised while the view model
            // is being built.
            _isWindowEnabled = true;
        }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        public string UserName
        {
            get { return _username; }

            set
            {
                Set(() => UserName, ref _username, value);
            }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string Password
        {
            get { return _password; }

            set
            {
                Set(() => Password, ref _password, value);
            }
        }

        public string DisplayStatus
        {
            get { return _displayStatus; }
            set
            {
                Set(() => DisplayStatus, ref _displayStatus, value);
            }
        }
        public DeviceManage.DeviceInfo SelectDevice
        {
            get { return _selectDevice; }
            set { Set(() => SelectDevice, ref _selectDevice, value); }
        }

        /// <summary>
        /// Because the method is async void, callers cannot await it or see its exceptions; every
        /// exception from the awaited calls is handled by the catch block at the end.
        /// </summary>
        private async void Authentication()
        {
            // Disabling the window turns ShowBusy on and keeps the command from being used again
            // while calls are still running.
            IsWindowEnabled = false;
            DisplayStatus = string.Empty;
            UserSession userSession = UserSession.GetInstance();
            // The user name and password go into the session before any service call is made;
            // the authentication reads them from there.
            userSession.UserName = UserName;
            userSession.Password = Password;
            // The session's version information is given fixed serial and version strings before
            // connecting.
            userSession.VersionInformation.strInstSerialNumber = "TKK532";
            userSession.VersionInformation.strSoftwareVersionNumber = "01";


            Logger logManager = new Logger(logFileBasePath, "SyncManager", logFileName);
            logManager.Log(Category.Information, "ESTABLISH_CONNECTION_INITIATED for Username: " + UserName);

            IWebConnectionService wsConnection = new WebServiceConnection();
            // The connection is handed the same user session that now holds the credentials.
            wsConnection.sessionType = userSession;
            try
            {
                Spark.Model.MessageDetail webConnection = await wsConnection.EstablishWebConnection();
                // Only a successful connection leads to authentication; any other status jumps to
                // the connection-failed message below.
                if (webConnection.StatusCode == (short)StatusCode.SUCCESS)
                {
                    logManager.Log(Category.Information, "AUTHENTICATION_STARTED for Username: " + UserName);
                    Spark.Model.MessageDetail authorizationResponse = await _loginUIService.AuthenticationService();

                    if (authorizationResponse.StatusCode == (short)StatusCode.SUCCESS)  // success 200 status code
                    {
                        logManager.Log(Category.Information, "AUTHENTICATION_IS_SUCCESSFUL for Username: " + UserName);
                        logManager.Log(Category.Information, "DOWNLOAD_APPLICATION_DATA_STARTED");
                        Spark.Model.ApplicationData authResponse = await wsConnection.GetApplicationDataService();
                        if (authResponse.MessageDetail.StatusCode == (short)StatusCode.SUCCESS)
                        {
                            logManager.Log(Category.Information, "DOWNLOADED_APPLICATION_DATA_IS_SUCCESSFUL");
                            // The same ApplicationData object is stored in both sessions, so the
                            // user-detail filtering below is visible through each of them.
                            DeviceSession.GetInstance().ResultDataList.WebApplicationData = authResponse;
                            UserSession.GetInstance().ResultDataList.WebApplicationData = authResponse;

                            bool blnUser = false;
                            if (authResponse != null)
                            {
                                // The session's user name is trimmed in place, so an entry such as
                                // " admin " matches a stored "admin".
                                UserSession.GetInstance().UserName = UserSession.GetInstance().UserName.Trim();
                                // Users that need no login are removed from the downloaded list
                                // itself, so only login-required users can match.
                                authResponse.UserDetails.RemoveAll(expression => expression.IsLoginRequired == false);
                                for (int i = 0; i < authResponse.UserDetails.Count; i++)
                                {
                                    // Entries with an empty user name are skipped, and names are
                                    // compared case-insensitively through ToLower; the first match
                                    // wins because of the break.
                                    if (!string.IsNullOrEmpty(authResponse.UserDetails[i].UserName) && UserSession.GetInstance().UserName.ToLower() == authResponse.UserDetails[i].UserName.ToLower())
                                    {
                                        _locator.CleanTraceView.CurrentUserName = authResponse.UserDetails[i].FirstName + "  " + authResponse.UserDetails[i].LastName;
                                        // Only a UserRole of 3 sets IsAdminUser.
                                        _locator.CleanTraceView.IsAdminUser = authResponse.UserDetails[i].UserRole == 3;
                                        UserSession.GetInstance().LoggedInUserId = authResponse.UserDetails[i].UserId;

                                        // Register Device is shown through three steps. It is set
                                        // on when the device reports both a serial number and a
                                        // model number. It is then kept only for admins. Finally
                                        // it is forced off unless the model is "NG3". For example,
                                        // an admin on an NG3 device with a serial number sees it,
                                        // while a non-admin or a different model never does.
                                        if (DeviceSession.GetInstance().VersionInformation != null && !string.IsNullOrEmpty(DeviceSession.GetInstance().VersionInformation.strInstSerialNumber) && !string.IsNullOrEmpty(DeviceSession.GetInstance().VersionInformation.PlatformModelNo))
                                        {
                                            _locator.CleanTraceView.ShowRegisterDevice = true;
                                        }
                                        _locator.CleanTraceView.ShowRegisterDevice = _locator.CleanTraceView.IsAdminUser && _locator.CleanTraceView.ShowRegisterDevice;
                                        // Delete Sample Plan keeps its earlier value for admins
                                        // and is turned off for everyone else.
                                        _locator.CleanTraceView.ShowDeleteSamplePlan = _locator.CleanTraceView.IsAdminUser && _locator.CleanTraceView.ShowDeleteSamplePlan;
                                        if (DeviceSession.GetInstance().VersionInformation == null || DeviceSession.GetInstance().VersionInformation.PlatformModelNo != "NG3")
                                        {
                                            _locator.CleanTraceView.ShowRegisterDevice = false;
                                        }
                                        _currentLanguage = authResponse.UserDetails[i].Language;
                                        blnUser = true;
                                        break;
                                    }
                                }
                            }
                            if (blnUser)
                            {
                                // A CloseWindow notification is sent through the default messenger
                                // only when a matching login-required user was found.
                                Messenger.Default.Send(new NotificationMessage("CloseWindow"));
                                DisplayStatus = string.Empty;
                            }
                            else
                            {
                                // Application data arrived, but no login-required user matched the
                                // entered name.
                                DisplayStatus = Resources.Resources.Status_PreferencesNotSet;
                                logManager.Log(Category.Information, "Unable to login as user preferences not set.");
                            }
                        }
                        else
                        {
                            DisplayStatus = Resources.Resources.Status_FailedAppData;
                            logManager.Log(Category.Information, "DOWNLOADING_APPLICATION_DATA_FAILED");
                        }
                    }
                    else if (authorizationResponse.StatusCode == 605)  // organization not configured
                    {
                        logManager.Log(Category.Exception, "AUTHENTICATION_FAILED : Organization configuration is not completed.");
                        // This branch writes to the DisplayStatus of the locator's
                        // LoginUIViewModel instance rather than this one's, and the 604, 623 and
                        // final fallback branches do the same.
                        _locator.LoginUIViewModel.DisplayStatus = authorizationResponse.StatusCode.ToString() + " : " + Resources.Resources.Status_OrgConfigNotCompleted;
                    }
                    else if (authorizationResponse.StatusCode == (short)StatusCode.INTERNAL_SERVER_ERROR)  // internal server error
                    {
                        // This branch only writes a log entry; no status text is set, so the
                        // status cleared at the start stays empty.
                        logManager.Log(Category.Exception, "AUTHENTICATION_FAILED: because of Internal Server Error : " + authorizationResponse.StatusCode.ToString());
                    }
                    else if (authorizationResponse.StatusCode == 604) // account locked
                    {
                        // For status 604 the server's own error message is shown, not a resource
                        // string.
                        _locator.LoginUIViewModel.DisplayStatus = authorizationResponse.ErrorMessage;
                        logManager.Log(Category.Information, "AUTHENTICATION_FAILED " + authorizationResponse.StatusCode.ToString() + ": Account has been locked for Username: " + UserName);
                    }
                    else if (authorizationResponse.StatusCode == 634)  // failed login attempt warning
                    {
                        DisplayStatus = authorizationResponse.StatusCode.ToString() + ": " + Resources.Resources.FailedLoginAttemptWarning;
                        logManager.Log(Category.Information, authorizationResponse.StatusCode.ToString() + " : AUTHENTICATION_FAILED for Username: " + UserName);
                    }
                    else if (authorizationResponse.StatusCode == 632)// User account locked
                    {
                        DisplayStatus = authorizationResponse.StatusCode.ToString() + ": " + Resources.Resources.UserAccountLocked;
                        logManager.Log(Category.Information, authorizationResponse.StatusCode.ToString() + " : User account locked for user name : " + UserName);
                    }
                    else if (authorizationResponse.StatusCode == 623) // device not registered
                    {
                        _locator.LoginUIViewModel.DisplayStatus = authorizationResponse.StatusCode.ToString() + " : " + Resources.Resources.Status_DeviceNotRegistered + ": " + UserName;
                        logManager.Log(Category.Information, "AUTHENTICATION_FAILED " + authorizationResponse.StatusCode.ToString() + " : Device is Not Registered: " + UserName);
                    }
                    else if (authorizationResponse.StatusCode == 613)// technical support login not allowed
                    {
                        DisplayStatus = authorizationResponse.StatusCode.ToString() + ": " + Resources.Resources.TORRADORTechnicalSupportUserLogin;
                        logManager.Log(Category.Information, authorizationResponse.StatusCode.ToString() + " : ContosoTS user is not allowed to log into sync manager.");
                    }
                    else
                    {
                        _locator.LoginUIViewModel.DisplayStatus = authorizationResponse.StatusCode.ToString() + ": " + Resources.Resources.Status_AuthenticationFailed + UserName;
                        logManager.Log(Category.Information, "AUTHENTICATION_FAILED for Username: " + UserName);
                    }
                }
                else
                {
                    DisplayStatus = Resources.Resources.Status_FailedToEstablishConnection + ": " + UserName;
                    logManager.Log(Category.Information, "ESTABLISH_CONNECTION_FAILEDfor Username:" + UserName);
                }
                // Clear fields only when authentication is initiated.
                UserName = string.Empty;
                Password = string.Empty;
                // Set raises a notification only when the value changes, so this extra raise
                // refreshes the password binding even if the field was already empty.
                RaisePropertyChanged("Password");
                // On every path that returns without an exception, the window is enabled again
                // after the credentials are cleared.
                IsWindowEnabled = true;
            }
            catch (Exception exception)
            {
                // On an exception the credentials are left in place and no status text is set; the
                // window is enabled again so the user can retry.
                ExceptionManager.LogException(exception, "SyncManager", "LoginUIViewModel.Authentication");
                IsWindowEnabled = true;
            }
        }
    }
}
