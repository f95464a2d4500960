/*
 * A WPF view model built on MvvmLight that runs the main sync window. It takes child view models
 * from ViewModelLocator and swaps them into CurrentView and LuminometerView1, with a one-letter
 * code in CurrentViewName or LuminometerViewName for each screen. Its commands register the device
 * through IDeviceCommunicationService, delete sample plans, switch the UI language and log out.
 * Across these flows it reads and resets the DeviceSession and UserSession singletons and sets the
 * static GlobalLMSyncContinue flag. IsWindowEnabled is turned off during each awaited service call
 * and turned back on afterwards.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using InTheHand.Net.Sockets;
using Torrador.Healthcare.CleanTrace.SyncManager.Business;
using Torrador.Healthcare.CleanTrace.SyncManager.Data;
using Torrador.Healthcare.CleanTrace.SyncManager.Enum;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using Torrador.Healthcare.CleanTrace.SyncManager.Resources;
using Torrador.Healthcare.Spark.Model;
using Stateless;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using Torrador.Healthcare.Spark.Common.Logging;

namespace Torrador.Healthcare.CleanTrace.SyncManager.ViewModel
{
    #region CleanTraceSimpleWindowViewModel
    public class CleanTraceSimpleWindowViewModel : ViewModelBase
    {
        #region Commands

        /// <summary>
        /// Child view models are fetched once in the constructor. The navigation methods swap
        /// CurrentView between these stored references and never fetch new ones.
        /// </summary>
        PairedViewModel _pairedView;
        ConnectionViewModel _connectionView;
        LuminometerDetailsViewModel _luminometerView;
        UpdateLuminometerViewModel _updateLuminometer;
        /// <summary>
        /// These are command instances, built lazily by the command properties. The names don't
        /// match their users: _goToPairedView backs GoToSyncView and _goToLuminometerDetailsView
        /// backs GoToPairView.
        /// </summary>
        RelayCommand _goToPairedView;
        RelayCommand _goToConnectionView;
        RelayCommand _goToLuminometerDetailsView;
        RelayCommand _installDriver;
        #endregion
        /// <summary>
        /// The window starts with CurrentView on the luminometer details view and CurrentViewName
        /// on PAIREDVIEW, the same pairing MoveToPairView sets. The injected service is stored
        /// here, and RegisterDevice and DeleteSP depend on it.
        /// </summary>
        public CleanTraceSimpleWindowViewModel(IDeviceCommunicationService DeviceCommunicationService)
        {
            ShowGridOptions = true;
            _connectionView = new ViewModelLocator().ConnectionViewModel;
            _luminometerView = new ViewModelLocator().LuminometerDetailsViewModel;
            _pairedView = new ViewModelLocator().PairedViewModel;
            _updateLuminometer = new ViewModelLocator().UpdateLuminometerModel;
            _currentView = _luminometerView;
            CurrentViewName = PAIREDVIEW;
            RegisterDeviceCommand = new RelayCommand(this.RegisterDevice);
            DeleteSPCommand = new RelayCommand(this.DeleteSP);
            IsBusyNG3 = false;
            // These are the starting grid heights. LogOut_Click later sets them to 198 and 204.9,
            // and MoveToConnectionView sets the luminometer grid to 150.
            _luminometerView.LmGridHeight = 325;
            _pairedView.LmGridHeight = 344;
            deviceConnectionService = DeviceCommunicationService;
            LogOutCommand = new RelayCommand(LogOut_Click);
            IsWindowEnabled = true;
            // The window starts in the disconnected state, with the disconnected indicators shown
            // and the connected ones hidden.
            DeviceConnected = string.Empty;
            ShowOnDisConnected = true;
            ShowOnConnected = false;
            ShowNg3Message = false;
            // Ng3MessageViewName has a private setter that doesn't notify, so its change is raised
            // here by hand for bindings that may already be attached.
            _nG3MessageView = new ViewModelLocator().NG3MessageModel;
            Ng3MessageView = _nG3MessageView;
            Ng3MessageViewName = NG3MessageView;
            RaisePropertyChanged("Ng3MessageViewName");
        }
        #region Private Variables

        /// <summary>
        /// These settings are read once when the instance is created, and RegisterDevice builds a
        /// new Logger from them on each call. Either value is null if its app setting key is
        /// absent.
        /// </summary>
        string logFileBasePath = ConfigurationManager.AppSettings[Constant.LogFileBasePathKey];
        string logFileName = ConfigurationManager.AppSettings[Constant.LogFileNameKey];

        private string _displayStatus = string.Empty;
        private bool _showManageBlutoothDevices = true;

        #endregion

        /// <summary>
        /// The window is disabled while the "DELALL" delete request is awaited. It is enabled again
        /// before the confirmation box opens, so the box never sits over a disabled window. If the
        /// awaited call throws, the re-enable and the message are skipped. Because the method is
        /// async void, the exception goes to the synchronization context, not to the command.
        /// </summary>
        public async void DeleteSP()
        {
            IsWindowEnabled = false;
            await deviceConnectionService.DeleteResultService("DELALL", 0, null);
            IsWindowEnabled = true;
            MessageBox.Show("Deleted All Sample Plans");
        }

        public ICommunicator communicator { get; set; }

        /// <summary>
        /// Registration is awaited first. The chosen culture is then reapplied, and the method
        /// branches on the returned status code. Code 623 opens the add-luminometer screen, SUCCESS
        /// and ALREADY_REGISTERED move on towards syncing, and 610 does nothing more. Every other
        /// code shows a failure message, unless it is 604 with no workflow id. Each branch ends
        /// with IsWindowEnabled set back to true.
        /// </summary>
        public async void RegisterDevice()
        {
            IsWindowEnabled = false;
            IsBusyNG3 = false;
            // A new Logger is built on every call from the two settings read at construction.
            Logger logManager = new Logger(logFileBasePath, "SyncManager", logFileName);
            logManager.Log(Category.Information, "DEVICE_REGISTRATION_STARTED");
            MessageDetail registerResult = await deviceConnectionService.RegisterDeviceService();
            // The culture is set after the await, so it applies to the thread that continues the
            // method and to the resource strings shown below. SetLanguageDescription is set by
            // ExecuteMyCommand. When it is empty, the culture is left as it is.
            if (!string.IsNullOrEmpty(SetLanguageDescription))
            {
                // CreateSpecificCulture turns a neutral name into a specific one for formatting,
                // for example "fr" into "fr-FR". The UI culture takes the name as given.
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(SetLanguageDescription);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(SetLanguageDescription);
            }

            logManager.Log(Category.Information, "Status Code : " + registerResult.StatusCode.ToString());
            // Status 623 hides the grid options and puts the add-luminometer view model into
            // LuminometerView1 with view code ADDLUMINOMTERVIEW. GetLevelOnePlant is called on it
            // before the name change is raised.
            if (registerResult.StatusCode == 623)
            {
                IsWindowEnabled = true;
                ShowGridOptions = false;
                // The NG3 and non-NG3 branches run the same steps.
                if (DeviceSession.GetInstance().VersionInformation.PlatformModelNo == "NG3")
                {
                    _addLuminometerView = new ViewModelLocator().AddLuminometerViewModel;
                    LuminometerView1 = _addLuminometerView;
                    LuminometerViewName = ADDLUMINOMTERVIEW;
                    _addLuminometerView.GetLevelOnePlant();
                    RaisePropertyChanged("LuminometerViewName");
                }
                else
                {
                    _addLuminometerView = new ViewModelLocator().AddLuminometerViewModel;
                    LuminometerView1 = _addLuminometerView;
                    LuminometerViewName = ADDLUMINOMTERVIEW;
                    _addLuminometerView.GetLevelOnePlant();
                    RaisePropertyChanged("LuminometerViewName");
                }

                // Show Add Luminometer Screen.
            }
            else if (registerResult.StatusCode == (short)StatusCode.SUCCESS)
            {
                // On success the luminometer panel is cleared with empty strings, the same way
                // logout does it, and the connection buttons are shown again.
                IsWindowEnabled = true;
                MessageBox.Show(Resources.Resources.DeviceRegistrationSuccess);
                _connectionView.ButtonVisibility = true;
                ShowGridOptions = true;
                LuminometerView1 = "";
                LuminometerViewName = "";
                RaisePropertyChanged("LuminometerViewName");
                // ShowSaveButton is set on the AddLuminometerViewModel returned by a locator, the
                // same property the 623 branch uses.
                ViewModelLocator saveLocator = new ViewModelLocator();
                saveLocator.AddLuminometerViewModel.ShowSaveButton = true;
                // The plant mapping on the session is reset, so a later add-luminometer flow
                // starts unmapped.
                DeviceSession.GetInstance().IsPlantMapped = false;
                DeviceSession.GetInstance().MappedLocations = null;

                // For NG3 models the method goes straight to the connection view, which starts
                // SyncNow. For other models, a RetrieveResultSummaryRequest message is serialized
                // and GlobalLMSyncContinue is set instead.
                if (DeviceSession.GetInstance().VersionInformation.PlatformModelNo == "NG3")
                {
                    MoveToConnectionView();
                }
                else
                {
                    var RequestMessage = new MessageDetail
                    {
                        Destination = "SPARK_INSTRUMENT",
                        Source = "SPARK_SM",
                        Type = "RetrieveResultSummaryRequest",
                        StatusCode = 0,
                        ErrorMessage = null,
                        SessionType = null
                    };
                    JsonHelper.JsonSerializer(RequestMessage);

                    logManager.Log(Category.Information, "Sending Add Luminometer Request to device.");

                    // New CleanTrace Version
                    if (DeviceSession.GetInstance().VersionInformation.PlatformModelNo != "NG3")
                    { GlobalLMSyncContinue = true; }
                    
                }

                // The luminometer list is refreshed after a successful registration, whatever the
                // model.
                ViewModelLocator locator = new ViewModelLocator();
                locator.LuminometerDetailsViewModel.GetLuminoMeterList();
            }
            else
            {
                // ALREADY_REGISTERED follows the same NG3 split as success. It shows no message
                // and doesn't reset the plant mapping, but it does show the connection buttons
                // again.
                if (registerResult.StatusCode == (short)StatusCode.ALREADY_REGISTERED)
                {
                    if (DeviceSession.GetInstance().VersionInformation.PlatformModelNo == "NG3")
                    {
                        MoveToConnectionView();
                    }
                    else
                    {
                        GlobalLMSyncContinue = true;
                    }
                    _connectionView.ButtonVisibility = true;
                }
                else if (registerResult.StatusCode == 610)
                {
                    // Nothing to be done in case of this message.
                }
                else
                {
                    // The failure message stays silent only when the code is 604 and
                    // SessionWorkflowID is null or empty. For example, 604 with a workflow id
                    // shows the message, and so does 605 with no workflow id. When the message is
                    // shown, the connection buttons are hidden.
                    if (!string.IsNullOrEmpty(UserSession.GetInstance().SessionWorkflowID) || registerResult.StatusCode != 604)
                    {
                        MessageBox.Show(Resources.Resources.DeviceRegistrationFail);
                        _connectionView.ButtonVisibility = false;
                    }

                    // Failure in Registration.
                }

                // This re-enables the window for every outcome that isn't 623 or SUCCESS, since
                // those two branches do it themselves.
                IsWindowEnabled = true;
            }
        }

        /// <summary>
        /// CurrentView is the content hosted in the main area. Its setter raises its own change.
        /// CurrentViewName has a private, non-notifying setter, so each navigation method raises
        /// "CurrentViewName" itself after assigning it.
        /// </summary>
        object _currentView;
        public object CurrentView
        {
            get
            {
                return _currentView;
            }
            set
            {
                _currentView = value;
                this.RaisePropertyChanged("CurrentView");
            }
        }
        public string CurrentViewName { get; private set; }
        public ICommand LogOutCommand { get; private set; }

        public ICommand RegisterDeviceCommand { get; private set; }
        public ICommand DeleteSPCommand { get; private set; }

        #region Properties

        private IDeviceCommunicationService deviceConnectionService;
        private string _DeviceConnected;

        public string DeviceConnected
        {
            get
            {
                return _DeviceConnected;
            }
            set
            {
                _DeviceConnected = value;
                this.RaisePropertyChanged("DeviceConnected");
            }
        }

        private bool _isWindowEnabled = false;

        /// <summary>
        /// Setting IsWindowEnabled also raises ShowBusy, so bindings re-read it. ShowBusy still
        /// returns its own field, which this setter doesn't change.
        /// </summary>
        public bool IsWindowEnabled
        {
            get { return _isWindowEnabled; }
            set
            {
                _isWindowEnabled = value;
                RaisePropertyChanged<bool>(() => IsWindowEnabled);
                RaisePropertyChanged<bool>(() => ShowBusy);
            }
        }

        private bool _showBusy = false;
        public bool ShowBusy
        {
            get { return _showBusy; }
            set
            {
                _showBusy = value;
                RaisePropertyChanged<bool>(() => ShowBusy);
            }
        }

        /// <summary>
        /// A new list is built on every read, with one item per LanguageList name. Each label is
        /// that name's resource string in the current culture, and every item shares
        /// LanguageCommand. ExecuteMyCommand maps the label back to the name, so a label must match
        /// the resource text exactly.
        /// </summary>
        public List<MyMenuItems> AvailableLanguages
        {
            get
            {
                List<MyMenuItems> myMenuItems = new List<MyMenuItems>();

                foreach (var item in System.Enum.GetNames(typeof(LanguageList)))
                {
                    myMenuItems.Add(new MyMenuItems()
                    {
                        ItemName = Resources.Resources.ResourceManager.GetString(item, Thread.CurrentThread.CurrentCulture),
                        ItemCommand = LanguageCommand
                    });
                }
                return myMenuItems;
            }
        }

        private RelayCommand<object> _languageCommand;
        /// <summary>
        /// The command is created on first read and then shared by every language menu item.
        /// </summary>
        public ICommand LanguageCommand
        {
            get
            {
                if (_languageCommand == null)
                {
                    _languageCommand = new RelayCommand<object>(ExecuteMyCommand);
                }

                return _languageCommand;
            }
        }

        private bool _isBusy;

        /// <summary>
        /// IsBusy and IsBusyNG3 raise a change only when the value really changes. Most other
        /// setters in this class raise on every assignment.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (!_isBusy.Equals(value))
                {
                    _isBusy = value;
                    this.RaisePropertyChanged("IsBusy");
                }
            }
        }

        private bool _isBusyNG3;

        public bool IsBusyNG3
        {
            get { return _isBusyNG3; }
            set
            {
                if (!_isBusyNG3.Equals(value))
                {
                    _isBusyNG3 = value;
                    this.RaisePropertyChanged("IsBusyNG3");
                }
            }
        }

        /// <summary>
        /// Set updates the field and raises the change only when the new value differs.
        /// </summary>
        public int _progressBarPercentage = 0;
        public int ProgressBarPercentage
        {
            get { return _progressBarPercentage; }
            set
            {
                Set<int>(() => ProgressBarPercentage, ref _progressBarPercentage, value);
            }
        }

        public string DisplayStatus
        {
            get { return _displayStatus; }
            set
            {
                Set<string>(() => DisplayStatus, ref _displayStatus, value);

                RaisePropertyChanged<string>(() => DisplayStatus);
            }
        }

        /// <summary>
        /// The backing field _userName is declared at the end of the class.
        /// </summary>
        public string CurrentUserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                RaisePropertyChanged("CurrentUserName");
            }
        }

        public bool CanExecuteMyCommand()
        {
            return true;
        }

        public bool IsAdminUser { get; set; }

        /// <summary>
        /// A missing DBServerName or SyncManagerVersion setting yields only the label followed by
        /// ": ".
        /// </summary>
        public string DatabaseDescription { get { return Resources.Resources.DeviceName + ": " + Convert.ToString(ConfigurationManager.AppSettings["DBServerName"]); } }
        public string SyncManagerVersion { get { return Resources.Resources.SoftwareVersion1 + ": " + Convert.ToString(ConfigurationManager.AppSettings["SyncManagerVersion"]); } }

        /// <summary>
        /// SoftwareVersion reads the device version from the session each time. It returns an empty
        /// string until VersionInformation is set.
        /// </summary>
        public string SoftwareVersion
        {
            get
            {
                if (DeviceSession.GetInstance().VersionInformation != null)
                    return Resources.Resources.SoftwareVersion1 + ": " + DeviceSession.GetInstance().VersionInformation.strSoftwareVersionNumber;
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// This is a reverse lookup from a displayed language name to a culture. The first resource
        /// entry in the current culture whose value equals the name gives its key, and that key is
        /// parsed as a LanguageList member. The member's Description is passed to App.ChangeCulture
        /// and kept for RegisterDevice. The lookup uses the current culture, so it must run before
        /// the culture changes. Text that matches no entry, or a key that isn't a LanguageList
        /// name, leaves everything unchanged.
        /// </summary>
        public void ExecuteMyCommand(object commandParameter)
        {
            string selectedLanguage = Convert.ToString(commandParameter);
            var key = new ResourceManager("Torrador.Healthcare.CleanTrace.SyncManager.Resources.Resources", GetType().Assembly).GetResourceSet(Thread.CurrentThread.CurrentCulture, true, true).OfType<DictionaryEntry>().FirstOrDefault(e => e.Value.ToString() == selectedLanguage).Key;
            LanguageList language;
            if (key != null && !string.IsNullOrEmpty(key.ToString()))
            {
                if (System.Enum.TryParse(key.ToString(), out language))
                {
                    var DescriptionAttributes = (DescriptionAttribute[])
                    language.GetType().GetMember(language.ToString())[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                    DescriptionAttribute description = DescriptionAttributes.Length > 0 ? DescriptionAttributes[0] : null;
                    App.ChangeCulture(description.Description);
                    SetLanguageDescription = description.Description;

                }
            }
        }
        /// <summary>
        /// RegisterDevice reads this value to set the culture of the thread that continues after
        /// its await.
        /// </summary>
        public string SetLanguageDescription { get; set; }


        /// <summary>
        /// The simple properties from here to ShowSyncNow store the value and raise a change on
        /// every assignment, even an unchanged one.
        /// </summary>
        private bool _showRegisterDevice;

        public bool ShowRegisterDevice
        {
            get { return _showRegisterDevice; }
            set
            {
                _showRegisterDevice = value;
                RaisePropertyChanged<bool>(() => ShowRegisterDevice);
            }
        }

        private string _luminometerName;

        public string LuminometerName
        {
            get { return _luminometerName; }
            set
            {
                _luminometerName = value;
                RaisePropertyChanged<string>(() => LuminometerName);
            }
        }

        private string _serialNumber;

        public string SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                _serialNumber = value;
                RaisePropertyChanged<string>(() => SerialNumber);
            }
        }

        private string _softwareVersion;

        public string SoftwareVersionDevice
        {
            get { return _softwareVersion; }
            set
            {
                _softwareVersion = value;
                RaisePropertyChanged<string>(() => SoftwareVersionDevice);
            }
        }

        private string _syncMode;

        public string SyncMode
        {
            get { return _syncMode; }
            set
            {
                _syncMode = value;
                RaisePropertyChanged<string>(() => SyncMode);
            }
        }

        private string _deviceTypeConnected;

        public string DeviceTypeConnected
        {
            get { return _deviceTypeConnected; }
            set
            {
                _deviceTypeConnected = value;
                RaisePropertyChanged<string>(() => DeviceTypeConnected);
            }
        }
        private bool _showDeleteSamplePlan;

        public bool ShowDeleteSamplePlan
        {
            get { return _showDeleteSamplePlan; }
            set
            {
                _showDeleteSamplePlan = value;
                RaisePropertyChanged<bool>(() => ShowDeleteSamplePlan);
            }
        }

        private bool _showSyncNow;

        public bool ShowSyncNow
        {
            get { return _showSyncNow; }
            set
            {
                _showSyncNow = value;
                RaisePropertyChanged<bool>(() => ShowSyncNow);
            }
        }


        #endregion

        #region CrossButton

        /// <summary>
        /// These are one-letter view codes. PAIREDVIEW is set by the constructor and
        /// MoveToPairView, CONNECTIONVIEW by both connection methods, SYNCVIEW by MoveToSyncView
        /// and UPDATELUMINOMETERVIEW by GoToUpdateLuminometer. ADDLUMINOMTERVIEW goes into
        /// LuminometerViewName, not CurrentViewName.
        /// </summary>
        public const string PAIREDVIEW = "P";
        public const string CONNECTIONVIEW = "C";
        public const string SYNCVIEW = "S";
        public const string UPDATELUMINOMETERVIEW = "U";
        public const string ADDLUMINOMTERVIEW = "A";

        private string _luminometerDescription;

        public string LuminometerDescription
        {
            get { return _luminometerDescription; }
            set
            {
                _luminometerDescription = value;
                RaisePropertyChanged("LuminometerDescription");
            }
        }
        /// <summary>
        /// The command is built on first read. Its can-execute is AlwaysValid, so it is always
        /// enabled.
        /// </summary>
        public ICommand GoToConnectionView
        {
            get
            {
                if (_goToConnectionView == null)
                {
                    _goToConnectionView = new RelayCommand(() =>
                    {
                        MoveToConnectionView();
                    }, () => AlwaysValid());
                }

                return _goToConnectionView;

            }
        }

        /// <summary>
        /// InstallDriver only switches to the update-luminometer view. It calls nothing on that
        /// view model.
        /// </summary>
        public ICommand InstallDriver
        {
            get
            {
                if (_installDriver == null)
                {
                    _installDriver = new RelayCommand(() =>
                   {
                       GoToUpdateLuminometer();
                   }, () => AlwaysValid());
                }

                return _installDriver;

            }
        }



        /// <summary>
        /// This switch leaves ShowDone and ShowManageBlutoothDevices as they were, unlike the pair
        /// and sync switches.
        /// </summary>
        private void GoToUpdateLuminometer()
        {
            CurrentView = _updateLuminometer;
            CurrentViewName = UPDATELUMINOMETERVIEW;
            this.RaisePropertyChanged("CurrentViewName");
        }

        public ICommand GoToPairView
        {
            get
            {
                if (_goToLuminometerDetailsView == null)
                {
                    _goToLuminometerDetailsView = new RelayCommand(() =>
                    {
                        MoveToPairView();
                    }, () => AlwaysValid());
                }

                return _goToLuminometerDetailsView;

            }
        }


        public ICommand GoToSyncView
        {
            get
            {
                if (_goToPairedView == null)
                {
                    _goToPairedView = new RelayCommand(() =>
                    {
                        MoveToSyncView();
                    }, () => AlwaysValid());
                }

                return _goToPairedView;

            }
        }


        /// <summary>
        /// ShowDone and ShowManageBlutoothDevices are set on the CleanTraceView returned by a
        /// locator, not through this instance's own fields. MoveToSyncView sets the opposite
        /// values.
        /// </summary>
        public void MoveToPairView()
        {
            new ViewModelLocator().CleanTraceView.ShowDone = false;
            new ViewModelLocator().CleanTraceView.ShowManageBlutoothDevices = true;
            CurrentView = _luminometerView;
            CurrentViewName = PAIREDVIEW;
            this.RaisePropertyChanged("CurrentViewName");
        }

        /// <summary>
        /// The view switch is raised before DiscoverDevices is called, so the paired view is
        /// showing while discovery runs.
        /// </summary>
        public void MoveToSyncView()
        {
            new ViewModelLocator().CleanTraceView.ShowDone = true;
            new ViewModelLocator().CleanTraceView.ShowManageBlutoothDevices = false;
            CurrentView = _pairedView;
            CurrentViewName = SYNCVIEW;
            this.RaisePropertyChanged("CurrentViewName");
            _pairedView.DiscoverDevices();
        }

        /// <summary>
        /// This is the lighter way into the connection view. It leaves the register button, the NG3
        /// busy flag and the grid height alone and doesn't start SyncNow.
        /// </summary>
        public void MoveToConnectionViewSP()
        {
            CurrentView = _connectionView;
            CurrentViewName = CONNECTIONVIEW;
            this.RaisePropertyChanged("CurrentViewName");
            ShowToggleButtons = true;
        }
        /// <summary>
        /// The full way into the connection view, used by RegisterDevice for NG3 models. It hides
        /// the register button, clears the NG3 busy flag, shrinks the luminometer grid to 150 and
        /// marks the default state. SyncNow is called last, after the view switch has been raised.
        /// </summary>
        public void MoveToConnectionView()
        {
            CurrentView = _connectionView;
            CurrentViewName = CONNECTIONVIEW;
            this.RaisePropertyChanged("CurrentViewName");
            ShowRegisterDevice = false;
            IsBusyNG3 = false;
            ShowToggleButtons = true;           
            new ViewModelLocator().LuminometerDetailsViewModel.LmGridHeight = 150;
            IsDefault = true;
            _connectionView.SyncNow();
        }

        private bool _IsLuminometerConnected;

        public bool IsLuminometerConnected
        {
            get { return _IsLuminometerConnected; }
            set
            {
                _IsLuminometerConnected = value;
                this.RaisePropertyChanged("IsLuminometerConnected");
            }
        }

        /// <summary>
        /// The add-luminometer view model is assigned in RegisterDevice's 623 branch. The NG3
        /// message view model is assigned in the constructor.
        /// </summary>
        private AddLuminometerViewModel _addLuminometerView;
        private NG3MessageModel _nG3MessageView;

        /// <summary>
        /// All four navigation commands use this as their can-execute predicate.
        /// </summary>
        public bool AlwaysValid()
        {
            return true;
        }
        #endregion

        #region Ng3MessageView

        public string Ng3MessageViewName { get; private set; }

        private object _ng3MessageView = null;
        public object Ng3MessageView
        {
            get
            {
                return _ng3MessageView;
            }

            set
            {
                _ng3MessageView = value;
                this.RaisePropertyChanged("Ng3MessageView");
            }
        }

        /// <summary>
        /// NG3MessageView is the code the constructor gives to Ng3MessageViewName.
        /// </summary>
        public const string NG3MessageView = "N";

        private bool _showNg3Message;
        public bool ShowNg3Message
        {
            get { return _showNg3Message; }
            set
            {
                _showNg3Message = value;
                RaisePropertyChanged<bool>(() => ShowNg3Message);
            }
        }

        /// <summary>
        /// The backing field starts as true in its declaration.
        /// </summary>
        public bool ShowManageBlutoothDevices
        {
            get { return _showManageBlutoothDevices; }
            set
            {
                _showManageBlutoothDevices = value;
                RaisePropertyChanged<bool>(() => ShowManageBlutoothDevices);
            }
        }

        private bool _showDone;
        public bool ShowDone
        {
            get { return _showDone; }
            set
            {
                _showDone = value;
                RaisePropertyChanged<bool>(() => ShowDone);
            }
        }

        private bool _showToggleButtons;
        public bool ShowToggleButtons
        {
            get { return _showToggleButtons; }
            set
            {
                _showToggleButtons = value;
                RaisePropertyChanged<bool>(() => ShowToggleButtons);
            }
        }

        private bool _isDefault;
        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                _isDefault = value;
                RaisePropertyChanged<bool>(() => IsDefault);
            }
        }

        #endregion
        #region Luminometer View

        public string LuminometerViewName { get; private set; }

        private object _luminometerView1;
        public object LuminometerView1
        {
            get
            {
                return _luminometerView1;
            }

            set
            {
                _luminometerView1 = value;
                this.RaisePropertyChanged("LuminometerView1");
            }
        }

        #endregion
        #region ButtonGridOptions

        private bool _showGridOptions;

        public bool ShowGridOptions
        {
            get { return _showGridOptions; }
            set
            {
                _showGridOptions = value;
                RaisePropertyChanged<bool>(() => ShowGridOptions);
            }
        }

        /// <summary>
        /// The flag is static, so every instance shares it. RegisterDevice only ever sets it to
        /// true, for non-NG3 devices on success or when already registered.
        /// </summary>
        public static bool GlobalLMSyncContinue;

        private bool _showConnected;
        private bool _showDisConnected;

        /// <summary>
        /// The constructor starts with ShowOnConnected false and ShowOnDisConnected true. Both
        /// setters raise a change on every assignment.
        /// </summary>
        public bool ShowOnConnected
        {
            get { return _showConnected; }

            set
            {
                _showConnected = value;

                RaisePropertyChanged<bool>(() => ShowOnConnected);
            }
        }

        public bool ShowOnDisConnected
        {
            get { return _showDisConnected; }

            set
            {
                _showDisConnected = value;

                RaisePropertyChanged<bool>(() => ShowOnDisConnected);
            }
        }
        string _connectionTab;
        public string ConnectionTab
        {
            get { return _connectionTab; }
            set
            {
                _connectionTab = value;
                RaisePropertyChanged("ConnectionTab");
            }
        }

        int _luminometerCount;

        public int LuminometerCount
        {
            get { return _luminometerCount; }
            set
            {
                _luminometerCount = value;
                RaisePropertyChanged("LuminometerCount");
            }
        }

        #endregion
        #region - LogOutCommand -
        /// <summary>
        /// Logout clears the luminometer panel, enables the window, shows the grid options and
        /// resets the user id to 0 along with the plant mapping. Next, CleanTraceView is pointed
        /// back at the luminometer view and the grid heights become 198 and 204.9. Only CurrentView
        /// is reset; CurrentViewName keeps its last value. The "LoginWindow" notification is sent
        /// last, after this state has been reset.
        /// </summary>
        private void LogOut_Click()
        {
            LuminometerView1 = "";
            LuminometerViewName = "";
            RaisePropertyChanged("LuminometerViewName");
            IsWindowEnabled = true;
            ShowGridOptions = true;
            // Reset session details.
            UserSession.GetInstance().LoggedInUserId = 0;
            DeviceSession.GetInstance().IsPlantMapped = false;
            DeviceSession.GetInstance().MappedLocations = null;

            LuminometerDetailsViewModel luminometerView = new ViewModelLocator().LuminometerDetailsViewModel;

            ViewModelLocator viewModelLocator = new ViewModelLocator();
            viewModelLocator.CleanTraceView.CurrentView = luminometerView;
            viewModelLocator.LuminometerDetailsViewModel.LmGridHeight = 198;
            viewModelLocator.PairedViewModel.LmGridHeight = 204.9;

            // Redirect back to login screen.
            new ViewModelLocator().CleanTraceView.ShowDone = false;
            new ViewModelLocator().CleanTraceView.ShowManageBlutoothDevices = true;
            Messenger.Default.Send(new NotificationMessage("LoginWindow"));
        }
        #endregion

        /// <summary>
        /// LuminometerPlantLevel holds any object and raises a change on every assignment.
        /// </summary>
        public object LuminometerPlantLevel
        {
            get { return _luminometerPlantLevel; }
            set
            {
                _luminometerPlantLevel = value;
                this.RaisePropertyChanged("LuminometerPlantLevel");
            }
        }
        private object _luminometerPlantLevel;
        /// <summary>
        /// _userName is the backing field for CurrentUserName.
        /// </summary>
        string _userName;
    }
    #endregion
}
