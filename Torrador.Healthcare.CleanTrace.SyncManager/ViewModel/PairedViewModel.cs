/*
 * Manages Bluetooth luminometer pairing for the view. Discovery fills Devices. Pairing takes two
 * steps: PairDevice only opens PIN entry through EnterPin, and PinPairCommand then sends
 * SelectDevice and DevicePin to the Bluetooth service. Removal unpairs SelectDevice, and Data
 * holds the status text shown to the user. While an operation runs, _isBusy makes discovery, pair
 * requests and removal return at once, and both pairing and removal clear it before calling
 * DiscoverDevices so the list refreshes.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using System.Threading.Tasks;
using System.Windows.Input;
using Resources = Torrador.Healthcare.CleanTrace.SyncManager.Resources;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System;

namespace Torrador.Healthcare.CleanTrace.SyncManager.ViewModel
{
    public sealed class PairedViewModel : ViewModelBase
    {
       
        private readonly IBluetoothService _BluetoothService;     
        private bool _isOpen = false;
        /// <summary>
        /// Always reports false.
        /// </summary>
        public bool ButtonVisibility
        {
            get
            {
                return false;
            }
        }
        bool enterPin;

        /// <summary>
        /// True while PIN entry is open; PairDevice sets it, and a PIN attempt or ClosePinWindow
        /// clears it.
        /// </summary>
        public bool EnterPin
        {
            get
            {
                return enterPin;
            }
            set
            {
                if (!enterPin.Equals(value))
                {
                    enterPin = value;
                    RaisePropertyChanged(nameof(EnterPin));
                }
            }
        }

        public ICommand DiscoverCommand { get; private set; }
        public ICommand PairCommand { get; private set; }
        public ICommand PinPairCommand { get; private set; }
        public ICommand PairRequestCommand { get; private set; }
        public ICommand RemoveCommand { get; private set; }
        public ICommand ClosePinWindow { get; set; }

        /// <summary>
        /// Plain auto-property with no change notification, so code that clears it has to raise
        /// PropertyChanged by hand.
        /// </summary>
        public string DevicePin { get; set; }

        private bool _isStarEnabled;
        private Device _selectDevice;
        private string _passcode;
        private string _data;

        public bool IsBusy
        {
            get => _isBusy;
            private set
            {
                if (!_isBusy.Equals(value))
                {
                    _isBusy = value;
                    RaisePropertyChanged(nameof(IsBusy));
                }
            }
        }

        public ICommand PairUnPairDevice { get; private set; }
        private bool _isBusy;
        private double _lmGridHeight;

        public PairedViewModel(IBluetoothService BluetoothService)
        {
            _BluetoothService = BluetoothService;
            IsStarEnabled = true;
            DiscoverCommand = new RelayCommand(DiscoverDevices);
            PairRequestCommand = new RelayCommand(PairDevice);
            Devices = new ObservableCollection<Device>();
            PairCommand = new RelayCommand(PairDevice);
            RemoveCommand = new RelayCommand(RemoveDevice);
            PinPairCommand = new RelayCommand(PairDeviceWithPin);
            ClosePinWindow = new RelayCommand(ClosePairDevicePinWindow);
            // Takes a string argument from the view to choose between pairing and removal.
            PairUnPairDevice = new RelayCommand<string>(PairUnPairDeviceMethod);           
        }

        public bool IsStarEnabled
        {
            get { return _isStarEnabled; }
            set { Set(() => IsStarEnabled, ref _isStarEnabled, value); RaisePropertyChanged(() => IsStarEnabled); }
        }

        public void SetData(string data)
        {
            Data = data;
        }
        public string Data
        {
            get { return _data; }
            set { Set(() => Data, ref _data, value); }
        }
        public double LmGridHeight
        {
            get
            {
                return _lmGridHeight;
            }
            set
            {
                _lmGridHeight = value;
                RaisePropertyChanged(() => LmGridHeight);
            }
        }
        public bool IsOpen
        {
            get { return this._isOpen; }
            set
            {
                if (this._isOpen == value)
                    return;
                this._isOpen = value;
                RaisePropertyChanged("IsOpen");
            }
        }        
        private ObservableCollection<Device> _devices;
        public ObservableCollection<Device> Devices
        {
            get => _devices;
            set
            {
                _devices = value;
                RaisePropertyChanged(nameof(Devices));
            }
        }
        public Device SelectDevice
        {
            get => _selectDevice;
            set { Set(() => SelectDevice, ref _selectDevice, value); }
        }
        public string Passcode
        {
            get { return _passcode; }
            set { Set(() => Passcode, ref _passcode, value); }
        }
        /// <summary>
        /// Discovers the devices.
        /// </summary>
        public async void DiscoverDevices()
        {
            // Replaces Devices with the service's current list, which is cleared only after the
            // service answers. Example: two devices found give "Devices found: 2", and none gives
            // the NoneFound resource.
            if (_isBusy)
            { return; }
            Data = "";
            IsBusy = true;
            Data = "Discovering devices...";
            var devices = await _BluetoothService.GetDevices();
            Devices.Clear();
            var count = devices.Count;
            for (var i = 0; i < count; i++)
            {
                Devices.Add(devices[i]);
            }

            if (count == 0)
            {
                Data = Resources.Resources.NoneFound;
            }
            else
            {
                Data = "Devices found: " + count.ToString();
            }
             IsBusy = false;
        }
        private void ClosePairDevicePinWindow()
        {
            EnterPin = false;
        }
        /// <summary>
        /// Invokes Pair/Remove action 
        /// </summary>
        /// <param name="pairOrUnpair">PairUnPair Action</param>
        void PairUnPairDeviceMethod(string pairOrUnpair)
        {
            // Null or empty arguments do nothing; "U" in either case removes, and any other value
            // opens the PIN prompt.
            if (!string.IsNullOrEmpty(pairOrUnpair))
            {
                if (pairOrUnpair.ToUpper().Equals("U", StringComparison.InvariantCultureIgnoreCase))
                {
                    RemoveDevice();
                }
                else
                {
                    PairDevice();
                }
            }
        }
        private async void PairDeviceWithPin()
        {
            Data = string.Empty;
            // Needs both a selected device and a non-blank PIN; otherwise it only reports failure
            // and clears the PIN.
            if (SelectDevice != null && !string.IsNullOrWhiteSpace(DevicePin))
            {
                IsBusy = true;
                Data = "Pairing device...";
                var pairResult = await _BluetoothService.PairRequest(SelectDevice, DevicePin);
                Task.Delay(500).Wait();
                // A successful pair marks the luminometer as connected on CleanTraceView.
                if (pairResult)
                {
                    Data = "Successful";
                    new ViewModelLocator().CleanTraceView.IsLuminometerConnected = true;
                }
                else
                {
                    Data = "Unsuccessful";
                }
                EnterPin = false;
                // IsBusy is cleared before DiscoverDevices because discovery returns at once while
                // busy.
                IsBusy = false;
                DiscoverDevices();
            }
            else
            {
                Data = "Unsuccessful";
            }
            // The PIN is cleared on every path, so a retry needs a fresh entry.
            DevicePin = string.Empty;
            RaisePropertyChanged(nameof(DevicePin));
        }

        /// <summary>
        /// Pair Bluetooth Device
        /// </summary>
        void PairDevice()
        {
            if (_isBusy)
            { return; }
            // Only opens the PIN prompt; the pairing itself happens in PairDeviceWithPin.
            EnterPin = true;
        }
        /// <summary>
        /// Removes the device.
        /// </summary>
        private async void RemoveDevice()
        {
            if (_isBusy)
            { return; }
            Data = "";
            if (SelectDevice != null)
            {
                IsBusy = true;
                Data = "Unpairing device...";
                await _BluetoothService.RemoveDevice(SelectDevice);
                // Reports success once the removal call completes without throwing.
                Data = "Successful";
                Task.Delay(500).Wait();
                // IsBusy is cleared before the refresh so that DiscoverDevices is not stopped by
                // its own guard.
                IsBusy = false;
                Devices.Clear();
                DiscoverDevices();
            }
            else
            {
                Data = "Unsuccessful";
            }
        }
        /// <summary>
        /// Re-enables the star control when a sender reports a change to WasStarted; any other
        /// property name is ignored.
        /// </summary>
        void ReceiverBluetoothService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "WasStarted")
            {
                IsStarEnabled = true;
            }
        }
    }
}
