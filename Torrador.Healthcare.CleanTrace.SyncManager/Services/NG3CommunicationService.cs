using Torrador.Healthcare.CleanTrace.SyncManager.Business;
using Torrador.Healthcare.CleanTrace.SyncManager.Data;
using Torrador.Healthcare.CleanTrace.SyncManager.Enum;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using Torrador.Healthcare.CleanTrace.SyncManager.Model.Json;
using Torrador.Healthcare.CleanTrace.SyncManager.Resources;
using Torrador.Healthcare.CleanTrace.SyncManager.ViewModel;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using Torrador.Healthcare.Spark.Common.Logging;
using SyncMode = Torrador.Healthcare.Spark.Common.SyncMode;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Services
{
    /// <summary>
    /// Implementation for NG3 device communication like Comm port communication using serial port
    /// </summary>
    public class NG3CommunicationService : IMessage
    {
        /// <summary>
        /// A Single Instance to call NG3CommunicationService.
        /// </summary>
        private static NG3CommunicationService _instance;

        /// <summary>
        /// An Instance to call ViewModelLocator
        /// </summary>
        private ViewModelLocator _locator;

        /// <summary>
        /// An Instance to call serial communication class
        /// </summary>
        private SerialComm scomm;

        /// <summary>
        /// Single In here to store Log File path.
        /// </summary>
        private string logFileBasePath = ConfigurationManager.AppSettings[Constant.LogFileBasePathKey];

        /// <summary>
        /// Single In here to store Log File Name.
        /// </summary>
        private string logFileName = ConfigurationManager.AppSettings[Constant.LogFileNameKey];

        /// <summary>
        /// Initializes a new instance of the <see cref="NG3CommunicationService"/> class.
        /// </summary>
        private NG3CommunicationService()
        {
            scomm = new SerialComm();
            _locator = new ViewModelLocator();
        }

        /// <summary>
        /// the create instance for the Class NG3
        /// </summary>
        /// <returns>the single instance of class NG3CommunicationService</returns>
        public static NG3CommunicationService GetInstance()
        {
            // Created lazily on first call. Every caller shares the same SerialComm and locator.
            if (_instance == null)
            {
                _instance = new NG3CommunicationService();
            }

            return _instance;
        }

        /// <summary>
        /// This function used to collect the sample plan summary
        /// </summary>
        /// <returns>Sample plan Summary</returns>
        public List<SamplePlan> CollectResultSummary()
        {
            List<SamplePlan> samplePlanSummaryList = new List<SamplePlan>();
            RetrieveSamplePlan retrive = new RetrieveSamplePlan();
            return retrive.SamplePlanSummary();
        }

        /// <summary>
        /// Marks the given plan as uploaded or not and returns the same instance. A null plan is
        /// returned unchanged.
        /// </summary>
        public SamplePlan CollectSPResult(SamplePlan samplePlan)
        {
            if (samplePlan != null)
            {
                RetrieveSamplePlan retrive = new RetrieveSamplePlan();
                SamplePlan sp = null;
                // The plan named "Unplanned" is collected by a separate path. Any other name is
                // collected as a regular plan, and that plan's upload flag is copied back.
                if (samplePlan.SamplePlanName == "Unplanned")
                {
                    samplePlan.IsUploaded = retrive.CollectUnPlanned(samplePlan);
                }
                else
                {
                    sp = retrive.CollectPlan(samplePlan);
                    samplePlan.IsUploaded = sp.IsUploaded;
                }
            }

            return samplePlan;
        }

        /// <summary>
        /// Connect to Device
        /// </summary> 
        /// <returns>The result is success or not</returns>
        public async Task<short> ConnectToDevice()
        {
            // The result starts as Error and becomes Success only after the device answers and
            // both web calls return 200.
            short result = (short)Result.Error;
            Logger logManager = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);

            try
            {
                SerialPort sp = new SerialPort();
                logManager.Log(Category.Information, "GETTING_DEVICE_VERSIONINFO ");
                // CommPortName is set by device detection before this call. If it is empty nothing
                // is sent and Error is returned.
                if (!string.IsNullOrEmpty(DeviceSession.GetInstance().CommPortName))
                {
                    sp = this.scomm.InitialiseCommSettings();
                    // An empty reply from GETVERNO counts as no device. The screen then shows not
                    // connected.
                    if (this.GetVersion("GETVERNO", 0, sp).Count != 0)
                    {
                        WebServiceConnection service = new WebServiceConnection();
                        service.sessionType = DeviceSession.GetInstance();
                        DevVersionInfo versionInfo = DeviceSession.GetInstance().VersionInformation;
                        string deviceName = versionInfo.strInstSerialNumber;
                        // The display name comes from the known luminometer whose serial matches.
                        // If there is none, the serial number is shown instead.
                        if (DeviceSession.GetInstance().ResultDataList.LuminometerModel != null)
                        {
                            LuminometerModel devicemodel = DeviceSession.GetInstance().ResultDataList.LuminometerModel.FirstOrDefault(expression => expression.DeviceSerialNumber == versionInfo.strInstSerialNumber);
                            if (devicemodel != null)
                            {
                                deviceName = devicemodel.Name;
                            }
                        }

                        this._locator.LuminometerDetailsViewModel.Luminometername = deviceName;
                        this._locator.LuminometerDetailsViewModel.SerialNo = versionInfo.strInstSerialNumber;
                        this._locator.LuminometerDetailsViewModel.SoftwareVersion = versionInfo.strSoftwareVersionNumber;
                        this._locator.CleanTraceView.ConnectionTab = Resources.Resources.Connected;
                        this._locator.CleanTraceView.ShowOnConnected = true;
                        this._locator.AddLuminometerViewModel.Luminometername = versionInfo.strInstSerialNumber;
                        this._locator.AddLuminometerViewModel.SerialNo = versionInfo.strInstSerialNumber;

                        // When called from device detection, PlatformModelNo is already "NG3"
                        // here.
                        if (DeviceSession.GetInstance().VersionInformation.PlatformModelNo == "NG3")
                        {
                            this._locator.CleanTraceView.ShowNg3Message = true;
                            this._locator.CleanTraceView.DeviceTypeConnected = Resources.Resources.NG3Luminometer;
                        }
                        else
                        {
                            this._locator.CleanTraceView.ShowNg3Message = false;
                            this._locator.CleanTraceView.DeviceTypeConnected = Resources.Resources.LM1Luminometer;
                        }

                        ViewModelLocator locator = new ViewModelLocator();
                        locator.CleanTraceView.IsBusyNG3 = false;
                        locator.CleanTraceView.IsBusy = false;
                        // These heights give the grid layout for the connected state. The detach
                        // handler restores 315 and 334.
                        this._locator.LuminometerDetailsViewModel.LmGridHeight = 188;
                        this._locator.PairedViewModel.LmGridHeight = 194.9;
                        this._locator.CleanTraceView.ShowOnDisConnected = false;
                        this._locator.CleanTraceView.LuminometerName = Resources.Resources.DeviceName + ": " + deviceName;
                        this._locator.CleanTraceView.SerialNumber = Resources.Resources.SerialNo + ": " + versionInfo.strInstSerialNumber;
                        this._locator.CleanTraceView.SoftwareVersionDevice = Resources.Resources.SoftwareVersion1 + ": " + versionInfo.strSoftwareVersionNumber;

                        // A syncMode of 0 shows the USB label, and any other mode shows the label
                        // followed by the mode name.
                        this._locator.CleanTraceView.SyncMode = DeviceSession.GetInstance().syncMode == SyncMode.Usb ? Resources.Resources.ConnectionModeUsb : Resources.Resources.ConnectionMode + ": " + DeviceSession.GetInstance().syncMode.ToString();

                        DeviceSession.GetInstance().VersionInformation.ConnectionStatus = "Connected";
                        // Cached sample plans are cleared on every successful version read of a
                        // device.
                        DeviceSession.GetInstance().SamplePlans = null;
                        logManager.Log(Category.Information, "CONNECTED_DEVICE Serial No. is: " + versionInfo.strInstSerialNumber);
                        logManager.Log(Category.Information, "ESTABLISH_CONNECTION_INITIATED for Device Serial No.: " + versionInfo.strInstSerialNumber);
                        // Authentication is attempted only if the web connection returns 200. If
                        // it does not, DeviceAuthentication is left unchanged and the result stays
                        // Error.
                        MessageDetail responses = await service.EstablishWebConnection();
                        if (responses.StatusCode == (short)StatusCode.SUCCESS)
                        {
                            logManager.Log(Category.Information, "AUTHENTICATION_STARTED for Device Serial No.: " + versionInfo.strInstSerialNumber);
                            MessageDetail authResponses = await service.AuthenticationService();
                            if (authResponses.StatusCode == (short)StatusCode.SUCCESS)
                            {
                                // if response is successful, device is authenticated
                                this._locator.ConnectionViewModel.ButtonVisibility = true;
                                logManager.Log(Category.Information, "AUTHENTICATION_IS_SUCCESSFUL for Device Serial No.: " + versionInfo.strInstSerialNumber);
                                result = (short)Result.Success;
                                DeviceSession.GetInstance().VersionInformation.DeviceAuthentication = true;
                            }
                            else
                            {
                                logManager.Log(Category.Information, "AUTHENTICATION_FAILEDfor Device Serial No.: " + versionInfo.strInstSerialNumber);
                                DeviceSession.GetInstance().VersionInformation.DeviceAuthentication = false;
                                this._locator.ConnectionViewModel.ButtonVisibility = false;
                            }
                        }
                        else
                        {
                            logManager.Log(Category.Information, "ESTABLISH_CONNECTION_FAILEDfor Device Serial No.: " + versionInfo.strInstSerialNumber);
                        }
                    }
                    else
                    {
                        logManager.Log(Category.Information, "GETTING_DEVICE_VERSIONINFO_FAILED");
                        this._locator.CleanTraceView.ConnectionTab = Resources.Resources.NotConnected;
                        DeviceSession.GetInstance().VersionInformation.ConnectionStatus = Resources.Resources.NotConnected;
                    }
                }
                else
                {
                    logManager.Log(Category.Information, "DEVICE_CONNECTION_FAILEDUSB device is not connected or Device driver isn't properly installed");
                }
            }
            catch (Exception e)
            {
                ExceptionManager.LogException(e, "SyncManager", "NG3CommunicationService.ConnectToDevice");
                // A failure before Success reports InvalidConfig. Once authentication has
                // succeeded, a later exception keeps the Success result.
                if (result == (short)Result.Error)
                {
                    result = (short)Result.InvalidConfig;
                }
            }

            return result;
        }

        public void DeleteSP(string strCommand, int index, SerialPort SP)
        {
            ViewModelLocator locator = new ViewModelLocator();
            // The progress bar is set to 70 before any delete command is sent.
            locator.CleanTraceView.ProgressBarPercentage = 70;
            SP = new SerialPort();
            SP = this.scomm.InitialiseCommSettings();
            // DELALL sends DELRES first and then DELALL. Any command other than DELALL or DELSPRES
            // sends DELSPRES and then DELSP, so results are always deleted before the plan.
            if (strCommand == "DELALL")
            {
                this.scomm.CommandNGL("DELRES", index, SP);
                this.scomm.CommandNGL(strCommand, index, SP);
            }
            else if (strCommand == "DELSPRES")
            {
                this.scomm.CommandNGL("DELSPRES", index, SP);
            }
            else
            {
                this.scomm.CommandNGL("DELSPRES", index, SP);
                this.scomm.CommandNGL("DELSP", index, SP);
            }
        }

        /// <summary>
        /// This function used to get the version of the device
        /// </summary>
        /// <param name="strCommand">Set of n Command which we send to the Device</param>
        /// <returns>The Command which we will get from the Device</returns>
        public List<string> GetVersion(string strCommand, int index, SerialPort SP)
        {
            // SETBAUDRATE is sent before every request, and only then is the version command
            // issued on the same port.
            this.scomm.CommandNGL("SETBAUDRATE", index, SP);
            this.scomm.CommandNGL(strCommand, index, SP);
            // The reply is read from SerialComm after both commands have been sent. An empty list
            // means the device did not answer.
            return this.scomm.GetVerInfo();
        }

        /// <summary>
        /// Send the Sample Plan to device
        /// </summary>
        public void SendSamplePlanToDevice()
        {
            // The sample plan is downloaded first, and only then are the device sync details sent
            // to the web service.
            DownloadSamplePlan downloadSP = new DownloadSamplePlan();
            downloadSP.SPDownLoad();
            IWebConnectionService service = new WebServiceConnection();
            service.sessionType = DeviceSession.GetInstance();
            service.UpdateDeviceSyncDetailsService();
        }

        /// <summary>
        /// A step of the Spark JSON sync, not used for NG3 (NG3 is synced over the serial port).
        /// </summary>
        public ResultSummaryMessage resultSummaryInfo()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A step of the Spark JSON sync, not used for NG3 (NG3 is synced over the serial port).
        /// </summary>
        public bool SendBaudrateMessage()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A step of the Spark JSON sync, not used for NG3 (NG3 is synced over the serial port).
        /// </summary>
        public bool GetVersionMessage()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A step of the Spark JSON sync, not used for NG3 (NG3 is synced over the serial port).
        /// </summary>
        public short GetVersionResponse()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A step of the Spark JSON sync, not used for NG3 (NG3 is synced over the serial port).
        /// </summary>
        public bool ValidateDevice()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A step of the Spark JSON sync, not used for NG3 (NG3 is synced over the serial port).
        /// </summary>
        public short CheckSyncMode()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A step of the Spark JSON sync, not used for NG3 (NG3 is synced over the serial port).
        /// </summary>
        public bool RetrieveResultSummaryRequest()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A step of the Spark JSON sync, not used for NG3 (NG3 is synced over the serial port).
        /// </summary>
        public bool SynchronizeSamplePlanResult(int samplePlanId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A step of the Spark JSON sync, not used for NG3 (NG3 is synced over the serial port).
        /// </summary>
        public bool SyncApplicationData()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A step of the Spark JSON sync, not used for NG3 (NG3 is synced over the serial port).
        /// </summary>
        public bool SyncMasterData()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A step of the Spark JSON sync, not used for NG3 (NG3 is synced over the serial port).
        /// </summary>
        public short CheckTestPointImageDataRequire()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A step of the Spark JSON sync, not used for NG3 (NG3 is synced over the serial port).
        /// </summary>
        public bool SendTestPointImageData()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A step of the Spark JSON sync, not used for NG3 (NG3 is synced over the serial port).
        /// </summary>
        public bool UpdateDeviceSyncDetail(SyncMode communicationMode)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A step of the Spark JSON sync, not used for NG3 (NG3 is synced over the serial port).
        /// </summary>
        public bool OnDeviceDisconnect()
        {
            throw new NotSupportedException();
        }
    }
}
