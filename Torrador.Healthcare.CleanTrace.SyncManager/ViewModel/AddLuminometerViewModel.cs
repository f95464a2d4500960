/*
 * Backs the window for adding a luminometer. It starts on the location (plant) child view and
 * holds the name, serial number, plant list and level-one values bound from the UI. When the
 * AddLuminometer command runs, it writes the plant-mapped flag and the entered name into the
 * shared DeviceSession singleton, then hands off to the CleanTrace window view model's
 * RegisterDevice, which reads that session state. GetLevelOnePlant fetches the level-one plant
 * asynchronously from the injected device communication service and logs the outcome.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using InTheHand.Net.Sockets;
using Torrador.Healthcare.CleanTrace.SyncManager.Business;
using Torrador.Healthcare.CleanTrace.SyncManager.Data;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows.Forms;
using System.Windows.Input;
using Torrador.Healthcare.Spark.Common.Logging;

namespace Torrador.Healthcare.CleanTrace.SyncManager.ViewModel
{
    /// <summary>
    /// ViewModelBase supplies the Set and RaisePropertyChanged helpers that the properties below
    /// use for change notification.
    /// </summary>
    public class AddLuminometerViewModel : ViewModelBase
    {
        #region properties

        private string _serialNo;

        private string _luminometername;
        private bool _isPlantMapped;
        private List<int> _plantList;
        private string _luminometerLevelOne;

        #endregion

        #region constructor
        public string CurrentViewName { get; private set; }
        /// <summary>
        /// Marker stored in CurrentViewName to show which child view is current; the constructor
        /// sets this one for the plant view.
        /// </summary>
        public const string LUMINOMETRPLANTVIEW = "P";
        /// <summary>
        /// Child view shown first, taken from a new ViewModelLocator rather than built here.
        /// </summary>
        private LocationViewModel _luminometerPlantView;

        public const string CONNECTIONVIEW = "C";
        /// <summary>
        /// Assigned only when the add command runs, just before registration.
        /// </summary>
        private CleanTraceSimpleWindowViewModel _cleanTraceSimpleWindowView;

        /// <summary>
        /// Read once when the instance is built. AppSettings gives null for a missing key. This
        /// path and the file name below are passed to each Logger that GetLevelOnePlant creates.
        /// </summary>
        private string logFileBasePath = ConfigurationManager.AppSettings[Constant.LogFileBasePathKey];
        private readonly IDeviceCommunicationService iDeviceCommunicationService;
        private string logFileName = ConfigurationManager.AppSettings[Constant.LogFileNameKey];
        #endregion
        private object _currentView;
        /// <summary>
        /// The setter raises a notification on every assignment, even when the same object is
        /// assigned again.
        /// </summary>
        public object CurrentView
        {
            get
            {
                return _currentView;
            }
            set
            {
                _currentView = value;
                RaisePropertyChanged("CurrentView");
            }
        }
        /// <summary>
        /// The constructor writes the backing field directly, so no CurrentView notification is
        /// raised for the initial plant view. The save button starts hidden.
        /// </summary>
        public AddLuminometerViewModel(IDeviceCommunicationService DeviceCommunicationService)
        {
            iDeviceCommunicationService = DeviceCommunicationService;
            _luminometerPlantView = new ViewModelLocator().LocationViewModel;
            _currentView = _luminometerPlantView;
            CurrentViewName = AddLuminometerViewModel.LUMINOMETRPLANTVIEW;
            RaisePropertyChanged("CurrentViewName");
            ShowSaveButton = false;
        }
        public string SerialNo
        {
            get { return _serialNo; }
            set
            {
                _serialNo = value;
                RaisePropertyChanged(() => SerialNo);
            }
        }

        public string Luminometername
        {
            get { return _luminometername; }
            set
            {
                // Set stores the value and notifies only when it differs. The two raises after it
                // fire every time, so bindings refresh even when the name is unchanged.
                Set(() => Luminometername, ref _luminometername, value);
                RaisePropertyChanged(() => Luminometername);
                RaisePropertyChanged("Luminometername");
            }
        }

        public bool IsPlantMapped
        {
            get { return _isPlantMapped; }
            set { _isPlantMapped = value; RaisePropertyChanged(() => IsPlantMapped); }
        }
        #region Propertysetter
        private bool _showSaveButton;

        public bool ShowSaveButton
        {
            get { return _showSaveButton; }
            set
            {
                _showSaveButton = value; RaisePropertyChanged(() => ShowSaveButton);
            }
        }

        public List<int> PlantList
        {
            get
            {
                return _plantList;
            }
            set
            {
                _plantList = value;
                RaisePropertyChanged(() => PlantList);
            }
        }
        #endregion

        #region propertyEvents
        private RelayCommand _addLuminometer;
        public ICommand AddLuminometer
        {
            get
            {
                // Built on first read and reused after that, so every binding shares one command
                // instance.
                if (_addLuminometer == null)
                {
                    _addLuminometer = new RelayCommand(() =>
                    {
                        CallRegisterDevice();
                    },
                                                        () => AlwaysValid()
                                                        );
                }
                return _addLuminometer;
            }
        }
        /// <summary>
        /// Order matters here. The session flag and name are written before RegisterDevice runs, so
        /// registration sees the plant mapping and the name typed in this window.
        /// </summary>
        public void CallRegisterDevice()
        {
            ShowSaveButton = false;
            _cleanTraceSimpleWindowView = new ViewModelLocator().CleanTraceView;
            DeviceSession.GetInstance().IsPlantMapped = true;
            DeviceSession.GetInstance().VersionInformation.LuminometerName = Luminometername;
            _cleanTraceSimpleWindowView.RegisterDevice();
        }

        /// <summary>
        /// CanExecute predicate. Returning true keeps the add command enabled whatever the input,
        /// for example with an empty name.
        /// </summary>
        public bool AlwaysValid()
        { return true; }

        #endregion

        /// <summary>
        /// Items and SelectedItems raise this event and the ViewModelBase one. Properties set through
        /// RaisePropertyChanged or Set raise only the ViewModelBase one.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises this class's own event first and then the base one, so listeners subscribed
        /// through either one get the change.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            RaisePropertyChanged(propertyName);
        }
        #region Properties

        private Dictionary<string, int> _items;

        public Dictionary<string, int> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                NotifyPropertyChanged("Items");
            }
        }

        private Dictionary<string, int> _selectedItems;

        public Dictionary<string, int> SelectedItems
        {
            get { return _selectedItems; }
            set
            {
                _selectedItems = value;
                NotifyPropertyChanged("SelectedItems");
            }
        }

        /// <summary>
        /// SelectedItems must be set before this runs, because foreach over a null dictionary
        /// throws. It shows one message box per key.
        /// </summary>
        private void Submit()
        {
            foreach (var item in SelectedItems)
            {
                MessageBox.Show(item.Key);
            }
        }
        #endregion  
        /// <summary>
        /// Shares the backing field with Items and raises "Items", so setting it refreshes bindings
        /// to Items, not to AvailableLocations.
        /// </summary>
        public Dictionary<string, int> AvailableLocations
        {
            get { return _items; }
            set
            {
                _items = value;
                NotifyPropertyChanged("Items");
            }
        }

        public string LuminometerLevelOne
        {
            get { return _luminometerLevelOne; }
            set
            {
                Set(() => LuminometerLevelOne, ref _luminometerLevelOne, value);
                RaisePropertyChanged(() => LuminometerLevelOne);
                RaisePropertyChanged("LuminometerLevelOne");
            }
        }

        /// <summary>
        /// As async void, this method can't be awaited by callers. Exceptions are caught here and
        /// passed to ExceptionManager, so they never reach the caller. A null or empty result
        /// leaves LuminometerLevelOne unchanged and only logs.
        /// </summary>
        public async void GetLevelOnePlant()
        {

            var LogManager = new Logger(logFileBasePath, "SyncManager", logFileName);
            try
            {
                var levelone = await iDeviceCommunicationService.GetLevelOnePlant();
                if (!string.IsNullOrEmpty(levelone))
                {
                    LuminometerLevelOne = levelone;
                    LogManager.Log(Category.Information, "GETTING_LUMINOMETER_LIST_IS_SUCCESSFUL");
                }
                else
                {
                    LogManager.Log(Category.Information, "GETTING_LEVEL_ONE_IS_SUCCESSFULLevel List are: " + 0 + "Level");
                }

            }
            catch (Exception ex)
            {
                ExceptionManager.LogException(ex, "SyncManager", "LuminometerDetailsViewModel.GetLevelOnePlant");
            }

        }
    }
    /// <summary>
    /// Pairs display text with the command it runs, for one menu entry.
    /// </summary>
    public class MyMenuItems
    {

        public string ItemName { get; set; }

        public ICommand ItemCommand { get; set; }
    }

}
