/*
 * Detects a supported luminometer on USB and pushes the result into the shared DeviceSession and
 * UserSession singletons and into view models reached through a ViewModelLocator. Start runs on
 * the thread pool. It starts the Bluetooth service, then scans USB. Only the first detected device
 * is used: an NG3 is connected over the serial service, and a Spark starts the USB service. The
 * attach and detach handlers rescan through InitializeUSBDevice. When a detach leaves no supported
 * device, the handler resets the connection state, stops USB, kills adb processes, re-enables
 * Bluetooth and calls Start again.
 */
using GalaSoft.MvvmLight;
using Torrador.Healthcare.CleanTrace.SyncManager.Business;
using Torrador.Healthcare.CleanTrace.SyncManager.Business.USBClass;
using Torrador.Healthcare.CleanTrace.SyncManager.Data;
using Torrador.Healthcare.CleanTrace.SyncManager.Enum;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using Torrador.Healthcare.CleanTrace.SyncManager.Resources;
using Torrador.Healthcare.CleanTrace.SyncManager.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using Torrador.Healthcare.Spark.Common.Logging;
using SyncMode = Torrador.Healthcare.Spark.Common.SyncMode;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Services
{
    /// <summary>
    /// Implementation of Device detection service which detects luminometer device connection
    /// </summary>
    public class DeviceDetectionService : ObservableObject, IDeviceDetectionService
    {
        /// <summary>
        /// Interface to Communicate with device through Bluetooth
        /// </summary>
        private IBluetoothCommunicationService _ireceiverService;

        /// <summary>
        /// Interface to Communicate with device through USB
        /// </summary>
        private IUSBCommunicationService _iusbService;

        /// <summary>
        /// The locator view model
        /// </summary>
        private ViewModelLocator _locator;

        /// <summary>
        /// Single In here to store Log File path.
        /// </summary>
        private string logFileBasePath = ConfigurationManager.AppSettings[Constant.LogFileBasePathKey];

        /// <summary>
        /// Single In here to store Log File Name.
        /// </summary>
        private string logFileName = ConfigurationManager.AppSettings[Constant.LogFileNameKey];

        /// <summary>
        /// Constructor to initialize the object
        /// </summary>
        public DeviceDetectionService(IBluetoothCommunicationService bluetoothService, IUSBCommunicationService usbService)
        {
            // The injected services are only held until Start runs, because Start overwrites both
            // fields with the singletons.
            _locator = new ViewModelLocator();
            this._ireceiverService = bluetoothService;
            this._iusbService = usbService;
        }

        /// <summary>
        /// Gets or sets a value indicating whether a device is connected.
        /// </summary>
        /// <value>
        /// <c>true</c> if a device is connected; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeviceConnected { get; set; }

        /// <summary>
        /// Start the Device detection Service
        /// </summary>
        public void Start()
        {
            // Runs on the thread pool so the caller is never blocked by the Bluetooth start or the
            // USB scan. Exceptions thrown here end up in the returned task, and that task is not
            // observed. DetectConnectedUSBDevice is async void, so it catches the NG3 connect's
            // exceptions itself.
            Task.Run(() =>
            {
                // Replaces the constructor-supplied Bluetooth service with the singleton instance
                // before starting it.
                this._ireceiverService = BluetoothCommunicationService.GetInstance();
                this._ireceiverService.Start();

                // Must be assigned before DetectConnectedUSBDevice, whose Spark branch calls
                // _iusbService.Start.
                this._iusbService = USBCommunicationService.GetInstance();
                // Because DetectConnectedUSBDevice is async void, this delegate returns at that
                // method's first await and does not wait for the NG3 connection to finish.
                this.DetectConnectedUSBDevice();
            });
        }

        /// <summary>
        /// This function gets called when new USB device is attached.
        /// </summary>
        public async void USBDeviceAttached()
        {
            Logger logManager = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);
            try
            {
                // The returned device list is ignored here; InitializeUSBDevice both connects the
                // device and updates the view state.
                await this.InitializeUSBDevice();
            }
            catch (Exception e)
            {
                // Catches exceptions from InitializeUSBDevice, including those from the NG3
                // ConnectToDevice call that InitializeUSBDevice does not catch itself.
                logManager.Log(Category.Exception, e);
            }
        }

        /// <summary>
        /// This function gets called when USB device is detached
        /// </summary>
        public async void USBDeviceDetached()
        {
            Logger logManager = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);
            try
            {
                // A detach rescans first. If another supported device is still present,
                // InitializeUSBDevice reconnects it and none of the reset below runs.
                var deviceList = await this.InitializeUSBDevice();
                // The full reset happens only when no supported device remains.
                if (deviceList.Count == 0)
                {
                    // Clearing CommPortName makes a later NG3 ConnectToDevice skip the serial
                    // handshake, since it checks for an empty port name.
                    DeviceSession deviceSession = DeviceSession.GetInstance();
                    deviceSession.CommPortName = string.Empty;
                    deviceSession.VersionInformation.PlatformModelNo = string.Empty;

                    this._locator.LuminometerDetailsViewModel.Luminometername = string.Empty;
                    this._locator.LuminometerDetailsViewModel.SerialNo = string.Empty;
                    this._locator.LuminometerDetailsViewModel.SoftwareVersion = string.Empty;
                    this._locator.ConnectionViewModel.ButtonVisibility = false;

                    this._locator.CleanTraceView.ConnectionTab = Resources.Resources.NotConnected;
                    this._locator.CleanTraceView.ShowRegisterDevice = false;
                    this._locator.CleanTraceView.LuminometerDescription = string.Empty;
                    this._locator.CleanTraceView.LuminometerName = string.Empty;
                    this._locator.CleanTraceView.SerialNumber = string.Empty;
                    this._locator.CleanTraceView.SoftwareVersionDevice = string.Empty;
                    this._locator.CleanTraceView.SyncMode = string.Empty;
                    this._locator.CleanTraceView.ShowOnConnected = false;
                    this._locator.CleanTraceView.ShowOnDisConnected = true;
                    // Restores the disconnected grid heights, 315 and 334. ConnectToDevice sets
                    // them to 188 and 194.9 on a successful NG3 read.
                    this._locator.LuminometerDetailsViewModel.LmGridHeight = 315;
                    this._locator.PairedViewModel.LmGridHeight = 334;

                    // Stops the USB service before the connected flag is cleared and mirrored to
                    // the view.
                    this._iusbService.Stop();
                    this.IsDeviceConnected = false;
                    this._locator.CleanTraceView.IsLuminometerConnected = this.IsDeviceConnected;
                    this._locator.CleanTraceView.DeviceConnected = string.Empty;
                    this._locator.CleanTraceView.ShowSyncNow = false;
                    this._locator.CleanTraceView.ShowDeleteSamplePlan = false;
                    this._locator.AddLuminometerViewModel.Luminometername = string.Empty;
                    this._locator.AddLuminometerViewModel.SerialNo = string.Empty;

                    // Matches by process name alone, so every running process named adb is killed,
                    // whether or not this application started it.
                    var processAdb = Process.GetProcessesByName("adb");
                    foreach (var anAdb in processAdb)
                    {
                        anAdb.Kill();
                    }

                    // Order matters: switch to the pair view, re-enable the Bluetooth
                    // communication that the connect path cancelled, then Start fetches the
                    // singletons and scans USB again.
                    this._locator.CleanTraceView.MoveToPairView();
                    DeviceSession.GetInstance().EnableBluetoothCommunication();
                    this.Start();
                }
            }
            catch (Exception e)
            {
                // All exceptions of the reset are logged and swallowed, so a failure part-way
                // leaves the remaining fields unchanged.
                logManager.Log(Category.Exception, e);
            }
        }

        /// <summary>
        /// The invoke function that gets called as device is being connected
        /// </summary>
        private async void DetectConnectedUSBDevice()
        {
            // Unlike InitializeUSBDevice, this start-up scan has no 5-second wait before reading
            // the port.
            DeviceManage deviceManagement = new DeviceManage();
            List<DeviceProperties> deviceList = new List<DeviceProperties>();
            deviceList = deviceManagement.DetectSupportedUSBDevice();

            Logger logManager = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);

            // With several supported devices, only deviceList[0] is selected and connected.
            if (deviceList.Count > 0)
            {
                this._locator.ConnectionViewModel.SelectDevice = deviceList[0];

                DeviceSession.GetInstance().CommPortName = deviceList[0].COMPort;

                // The model check is an exact string match. A model other than "NG3" or "Spark"
                // leaves IsDeviceConnected at its previous value, which the check below then uses.
                if (deviceList[0].DeviceHardwareModel == "NG3")
                {
                    DeviceSession.GetInstance().VersionInformation.PlatformModelNo = "NG3";

                    NG3CommunicationService ng3Service = NG3CommunicationService.GetInstance();
                    short connectResult;
                    try
                    {
                        // On an exception the error is logged and the method returns, so no view
                        // state below is touched and IsDeviceConnected keeps its previous value.
                        connectResult = await ng3Service.ConnectToDevice();
                    }
                    catch (Exception e)
                    {
                        logManager.Log(Category.Exception, e);
                        return;
                    }

                    // Set from the admin flag before the connect result is known. The block below
                    // narrows it again when connected.
                    this._locator.CleanTraceView.ShowRegisterDevice = this._locator.CleanTraceView.IsAdminUser;
                    // Only Result.Success counts as connected. Both the Error and InvalidConfig
                    // results from ConnectToDevice give false.
                    this.IsDeviceConnected = connectResult == (short)Result.Success;

                    this._locator.CleanTraceView.DeviceConnected = "NG3";

                    if (this.IsDeviceConnected)
                    {
                        this._locator.CleanTraceView.ShowDeleteSamplePlan = true;
                    }
                }
                else if (deviceList[0].DeviceHardwareModel == "Spark")
                {
                    // A Spark is flagged connected without any handshake: the USB service is
                    // started and IsDeviceConnected is set to true directly.
                    this._locator.CleanTraceView.ConnectionTab = Resources.Resources.NotConnected;

                    this._iusbService.Start();
                    this.IsDeviceConnected = true;
                    // The chained assignment writes "Spark" to both the session model number and
                    // the view's DeviceConnected.
                    DeviceSession.GetInstance().VersionInformation.PlatformModelNo = this._locator.CleanTraceView.DeviceConnected = "Spark";
                    this._locator.CleanTraceView.ShowDeleteSamplePlan = false;
                    this._locator.CleanTraceView.ShowSyncNow = false;
                }

                if (this.IsDeviceConnected)
                {
                    // Both flags are shown only to admins. For example, an admin with a connected
                    // NG3 keeps ShowRegisterDevice true and a non-admin gets false. A Spark always
                    // gets false from the check just below.
                    this._locator.CleanTraceView.ShowRegisterDevice = this._locator.CleanTraceView.IsAdminUser && this._locator.CleanTraceView.ShowRegisterDevice;
                    this._locator.CleanTraceView.ShowDeleteSamplePlan = this._locator.CleanTraceView.IsAdminUser && this._locator.CleanTraceView.ShowDeleteSamplePlan;
                    if (deviceList[0].DeviceHardwareModel == "Spark")
                    {
                        this._locator.CleanTraceView.ShowRegisterDevice = false;
                    }

                    // Overwrites the model number with the detected model string, so it matches
                    // the device even where it was set earlier.
                    DeviceSession.GetInstance().VersionInformation.PlatformModelNo = deviceList[0].DeviceHardwareModel;
                    DeviceSession.GetInstance().syncMode = SyncMode.Usb;

                    // USB becomes the sync mode and Bluetooth communication is cancelled.
                    // USBDeviceDetached re-enables it.
                    DeviceSession.GetInstance().CancelBluetoothCommunication();
                    this._locator.CleanTraceView.IsLuminometerConnected = this.IsDeviceConnected;
                }
            }
            else
            {
                this._locator.CleanTraceView.ConnectionTab = Resources.Resources.NotConnected;
                this._locator.ConnectionViewModel.ButtonVisibility = false;

                UserSession.GetInstance().VersionInformation.ConnectionStatus = Resources.Resources.NotConnected;

                // With no device found, DeviceAuthentication is still set to true, while both
                // status texts show NotConnected.
                DeviceSession.GetInstance().VersionInformation.DeviceAuthentication = true;
            }
        }

        /// <summary>
        /// This method sets IP address 
        /// </summary>
        /// <param name="adapterName">Adaptor Name ethernet</param>
        private void changeIP(string adapterName)
        {
            string netshPath = @"C:\Windows\System32\netsh.exe";
            string safeName = (adapterName ?? string.Empty).Replace("\"", string.Empty);
            string arguments = "interface ip set address name=\"" + safeName + "\" static 192.168.100.100 255.255.255.0 192.168.100.0";
            try
            {
                Process cmd = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo(netshPath, arguments);
                cmd.StartInfo = startInfo;
                startInfo.UseShellExecute = false;
                cmd.Start();
            }
            catch (Exception e)
            {
                Logger logManager = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);
                logManager.Log(Category.Exception, e);
            }
        }

        /// <summary>
        /// Initialize USB Device with its attributes
        /// </summary>
        /// <returns>List of USB device name and its com port</returns>
        private async Task<List<DeviceProperties>> InitializeUSBDevice()
        {
            List<DeviceProperties> deviceList = new List<DeviceProperties>();
            DeviceManage deviceManagement = new DeviceManage();
            deviceList = deviceManagement.DetectSupportedUSBDevice();

            if (deviceList.Count > 0)
            {
                // This pause of 5000 ms comes before the first await, so it holds the thread that
                // called USBDeviceAttached or USBDeviceDetached for the whole wait.
                Thread.Sleep(5000);
                DeviceSession.GetInstance().CommPortName = deviceList[0].COMPort;
                if (deviceList[0].DeviceHardwareModel == "NG3")
                {
                    DeviceSession.GetInstance().VersionInformation.PlatformModelNo = "NG3";

                    NG3CommunicationService ng3Service = NG3CommunicationService.GetInstance();
                    // Not wrapped in a try here, so a connect exception propagates to the calling
                    // handler's catch and skips the rest of this method.
                    var connectResult = await ng3Service.ConnectToDevice();

                    this._locator.CleanTraceView.ShowRegisterDevice = this._locator.CleanTraceView.IsAdminUser;
                    this.IsDeviceConnected = connectResult == (short)Result.Success;

                    this._locator.CleanTraceView.DeviceConnected = "NG3";

                    if (this.IsDeviceConnected)
                    {
                        this._locator.CleanTraceView.ShowDeleteSamplePlan = true;
                    }
                }
                else if (deviceList[0].DeviceHardwareModel == "Spark")
                {
                    // Unlike the start-up scan, the Spark path here also switches the view to its
                    // connected panel.
                    this._iusbService.Start();
                    this.IsDeviceConnected = true;
                    this._locator.CleanTraceView.ShowDeleteSamplePlan = false;
                    this._locator.CleanTraceView.ShowSyncNow = false;
                    this._locator.CleanTraceView.DeviceConnected = "Spark";
                    this._locator.CleanTraceView.ShowOnDisConnected = false;
                    this._locator.CleanTraceView.ShowOnConnected = true;
                }

                if (this.IsDeviceConnected)
                {
                    this._locator.CleanTraceView.ShowRegisterDevice = this._locator.CleanTraceView.IsAdminUser && this._locator.CleanTraceView.ShowRegisterDevice;
                    this._locator.CleanTraceView.ShowDeleteSamplePlan = this._locator.CleanTraceView.IsAdminUser && this._locator.CleanTraceView.ShowDeleteSamplePlan;
                    if (deviceList[0].DeviceHardwareModel == "Spark")
                    {
                        this._locator.CleanTraceView.ShowRegisterDevice = false;
                    }

                    DeviceSession.GetInstance().VersionInformation.PlatformModelNo = deviceList[0].DeviceHardwareModel;
                    DeviceSession.GetInstance().syncMode = SyncMode.Usb;

                    DeviceSession.GetInstance().CancelBluetoothCommunication();
                    this._locator.CleanTraceView.IsLuminometerConnected = this.IsDeviceConnected;
                }
                else
                {
                    // An NG3 whose connect did not succeed still shows the connected panel. Any
                    // model other than NG3 or Spark shows the disconnected panel.
                    if (deviceList[0].DeviceHardwareModel == "NG3")
                    {
                        this._locator.CleanTraceView.ShowOnDisConnected = false;
                        this._locator.CleanTraceView.ShowOnConnected = true;
                    }
                    else
                    {
                        this._locator.CleanTraceView.ShowOnDisConnected = true;
                        this._locator.CleanTraceView.ShowOnConnected = false;
                    }
                }
            }
            else
            {
                // An empty scan always shows the disconnected panel. The caller receives the empty
                // list and decides whether to reset.
                this._locator.CleanTraceView.ShowOnDisConnected = true;
                this._locator.CleanTraceView.ShowOnConnected = false;
            }

            // USBDeviceDetached uses the count of this list to decide whether to run the full
            // disconnect reset.
            return deviceList;
        }
    }
}
