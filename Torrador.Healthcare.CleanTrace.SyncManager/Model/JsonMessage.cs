/*
 * Runs the JSON conversation between the sync manager and a connected instrument: each step
 * serializes a request, sends it through the ICommunicator, reads the device's reply and, where
 * needed, calls the web services through WebServiceClass or ITestResultService and updates view
 * models. Several steps hand state to later ones through fields, so call order matters:
 * CheckSyncMode stores applicationData and deviceSyncType for SyncApplicationData,
 * UpdateDeviceSyncDetail and OnDeviceDisconnect; RetrieveResultSummaryRequest stores resultSummary
 * for SynchronizeSamplePlanResult; CheckTestPointImageDataRequire stores imageInfo for
 * SendTestPointImageData. GetVersionMessage only sends its request, and GetVersionResponse must
 * follow it to read the answer. Most public methods clear errorStatusCode on entry and set it on
 * failure, and OnDeviceDisconnect reports the last value to the device. The four serial-port style
 * members throw NotSupportedException.
 */
namespace Torrador.Healthcare.CleanTrace.SyncManager.Model
{
    #region using
    using Torrador.Healthcare.CleanTrace.SyncManager.Business;
    using Torrador.Healthcare.CleanTrace.SyncManager.Data;
    using Torrador.Healthcare.CleanTrace.SyncManager.Enum;
    using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
    using Torrador.Healthcare.CleanTrace.SyncManager.Model.Json;
    using Torrador.Healthcare.CleanTrace.SyncManager.Services;
    using Torrador.Healthcare.CleanTrace.SyncManager.ViewModel;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using Torrador.Healthcare.Spark.Web;
    using Torrador.Healthcare.Spark.Web.App_Code;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using Torrador.Healthcare.Spark.Common.Logging;
    using SyncMode = Torrador.Healthcare.Spark.Common.SyncMode;
    using SyncType = Torrador.Healthcare.Spark.Common.SyncType;

    #endregion using

    /// <summary>
    /// Implementing API's used for JSoN based synchronization
    /// </summary>
    public class JsonMessage : IMessage
    {
        /// <summary>
        /// Log file path
        /// </summary>
        private string logFileBasePath = ConfigurationManager.AppSettings[Constant.LogFileBasePathKey];

        /// <summary>
        /// Log file name
        /// </summary>
        private string logFileName = ConfigurationManager.AppSettings[Constant.LogFileNameKey];
        
        /// <summary>
        /// Channel for every device exchange. Requests go out with SendMsgToClient and, where an
        /// answer is expected, the next ReceiveResponseFromClient call reads it. Sends and receives
        /// must therefore stay paired in the order used below.
        /// </summary>
        private Torrador.Healthcare.CleanTrace.SyncManager.Interfaces.ICommunicator communicator = null;
        /// <summary>
        /// Filled by CheckSyncMode from the web service and sent to the device by
        /// SyncApplicationData. CheckSyncMode must run first, otherwise this is still null when
        /// SyncApplicationData wraps it.
        /// </summary>
        private ApplicationData applicationData = null;
        /// <summary>
        /// Device answer stored by CheckTestPointImageDataRequire. SendTestPointImageData walks its
        /// TestPointDetail list, so it is only usable after a successful check.
        /// </summary>
        private DeviceTestPointImageRequest imageInfo = null;
        /// <summary>
        /// Taken from the Destination field of the authentication result in ValidateDevice.
        /// </summary>
        private string workFlowId;
        /// <summary>
        /// Session object from DeviceSession.GetInstance(). It is passed to every WebServiceClass
        /// created here and receives the version data parsed in GetVersionResponse.
        /// </summary>
        private ISessionType currentSession;
        public const string SYNCVIEW = "S";
        /// <summary>
        /// Set by RetrieveResultSummaryRequest. It is read by SynchronizeSamplePlanResult and
        /// returned by resultSummaryInfo, and it is null until that request has run and parsed a
        /// reply.
        /// </summary>
        private ResultSummaryMessage resultSummary = null;
        /// <summary>
        /// Organization SyncType copied by CheckSyncMode. A value of 0 turns manual mode on there
        /// and off again in OnDeviceDisconnect. UpdateDeviceSyncDetail casts it to SyncType, and
        /// SynchronizeSamplePlanResult compares it with ApplicationSync.
        /// </summary>
        private short deviceSyncType;
        /// <summary>
        /// Transport chosen by the caller in the constructor. Usb adds the connection check in
        /// GetVersionMessage and gates device registration and the software upgrade exchange.
        /// </summary>
        private SyncMode syncMode;
        /// <summary>
        /// Last failure code. Most methods reset it to 0 on entry and set it from a device reply,
        /// an auth result, a server error body or DeviceErrorCode.JsonParsingFailed.
        /// OnDeviceDisconnect sends it to the device.
        /// </summary>
        private short errorStatusCode = 0;
        /// <summary>
        /// Shared logger created in the constructor from the configured base path and file name.
        /// </summary>
        Logger logManager = null;
        /// <summary>
        /// Main window view model, which gets this communicator in the constructor.
        /// </summary>
        private CleanTraceSimpleWindowViewModel _cleanTraceSimpleWindowView;


        /// <summary>
        /// Implementing parameterized constructor
        /// </summary>
        /// <param name="comm">reference of ICommunication</param>
        public JsonMessage(ICommunicator comm, SyncMode mode)
        {
            // The view model is resolved before the other fields are set so the communicator can
            // be handed to it at the end of the constructor.
            _cleanTraceSimpleWindowView = new ViewModelLocator().CleanTraceView;
            
            communicator = comm;
            syncMode = mode;
            currentSession = DeviceSession.GetInstance();
            // The field initializers for logFileBasePath and logFileName have already run at this
            // point, so the logger picks up the configured values.
            logManager = new Logger(logFileBasePath, "SyncManager",logFileName);

            // Gives the window view model the same channel, so messages it sends go over the
            // connection this object uses.
            _cleanTraceSimpleWindowView.communicator = comm;
        }

        /// <summary>
        /// To send base rate message
        /// </summary>
        /// <returns></returns>
        public bool SendBaudrateMessage()
        {
            // A local logger that hides the field but writes to the same configured path and file
            // name, so this method still logs if called before other setup.
            Logger logManager = new Logger(logFileBasePath, "SyncManager",logFileName);
            logManager.Log(Category.Information, "SENDING_BAUDRATE_STARTED");
            // The payload is serialized first because the header's DataSize is its string length.
            // For example, a 15-character payload gives DataSize 15, cast to short.
            string baudrateMessage = JsonHelper.JsonSerializer<SetBaudrateMessage>(new SetBaudrateMessage() { BaudRate = 3 });
            // The header uses numeric Destination, Source and Type values, unlike the string-based
            // MessageDetail used by every other request in this class.
            string messageHeader = JsonHelper.JsonSerializer<MessageHeader>(
                        new MessageHeader()
                        {
                            DataSize = (short)baudrateMessage.Length,
                            Destination = 3,
                            Source = 1,
                            Type = 13
                        });
            // The header must reach the device before the payload. If the header send fails, the
            // payload is never sent and false is returned.
            bool status = communicator.SendMsgToClient(messageHeader, true);
            if (status)
            {
                status = communicator.SendMsgToClient(baudrateMessage, true);
            }
            return status;
        }

        /// <summary>
        /// To check, whether the connection is established at device-sync manager level.
        /// </summary>
        /// <returns></returns>
        private bool CheckADBServer()
        {
            // Clears any earlier failure code. GetVersionMessage, the only caller, has already
            // cleared it as well.
            errorStatusCode = 0;
            // Probe message asking the device side whether the app is connected. It carries no
            // payload beyond the routing fields.
            string messageDetail = JsonHelper.JsonSerializer<MessageDetail>(new MessageDetail()
            {
                Destination = "SPARK_INSTRUMENT",
                Source = "SPARK_SM",
                Type = "CONNECTED"
            });

            // Sent with false as the second argument, unlike most requests in this class, which
            // pass true.
            bool isStatus = communicator.SendMsgToClient(messageDetail, false);
            if (isStatus)
            {
                // Only the exact reply text APP_CONNECTED counts as connected. Any other text,
                // including an empty reply, makes the check fail.
                string device = communicator.ReceiveResponseFromClient(false);
                if (device == "APP_CONNECTED")
                {
                    isStatus = true;
                }
                else
                {
                    isStatus = false;
                }
            }
            else
            {
                // A failed send returns false without reading a reply.
                logManager.Log(Category.Information, "Unable to send check request.");
            }
            return isStatus;
        }
        /// <summary>
        /// To send get version message
        /// </summary>
        /// <returns></returns>
        public bool GetVersionMessage()
        {
            errorStatusCode = 0;
            bool status = false;

            // Only USB mode runs the connection probe. In other modes status stays false here but
            // does not stop the request below.
            if (syncMode == SyncMode.Usb)
            {
                status = CheckADBServer();
            }

            // USB mode stops here when the probe fails, so no version request is sent to a device
            // that did not answer APP_CONNECTED.
            if (syncMode == SyncMode.Usb && !status)
            {
                return status;
            }            

            logManager.Log(Category.Information, "GETVERSION_REQUEST_STARTED");
            WebServiceClass webSerivceClass = new WebServiceClass(currentSession);
            // Reads the database id from the web service. The device receives it inside the
            // version request.
            string databaseId = webSerivceClass.GetDatabaseId();
            GetVersionRequest getVersionRequest = new GetVersionRequest();
            getVersionRequest.DatabaseId = databaseId;
            getVersionRequest.Interface = "RNDIS, ADB, BLuetooth";
            getVersionRequest.MessageDetail = new MessageDetail();
            getVersionRequest.MessageDetail.Destination = "SPARK_INSTRUMENT";
            getVersionRequest.MessageDetail.Source = "SPARK_SM";
            getVersionRequest.MessageDetail.Type = "GetVersionRequest";
            // HostName and the two service ports are copied only when the app setting exists. A
            // missing key leaves the property at its default in the serialized request.
            if (ConfigurationManager.AppSettings["HostName"] != null)
            {
                getVersionRequest.HostName = ConfigurationManager.AppSettings["HostName"];
            }
            if (ConfigurationManager.AppSettings["CommonServicePort"] != null)
            {
                getVersionRequest.CommonServicePort = ConfigurationManager.AppSettings["CommonServicePort"];
            }
            if (ConfigurationManager.AppSettings["DeviceServicePort"] != null)
            {
                getVersionRequest.DeviceServicePort = ConfigurationManager.AppSettings["DeviceServicePort"];
            }

            string messageDetail = JsonHelper.JsonSerializer<GetVersionRequest>(getVersionRequest);
            // Only sends the request. The device's answer is read by GetVersionResponse, which
            // must be called next on the same communicator.
            status = communicator.SendMsgToClient(messageDetail, true);
            if (status)
            {
                logManager.Log(Category.Information, "GETVERSION_REQUEST_IS_SUCCESSFUL");
            }
            else
            {
                logManager.Log(Category.Information, "GETVERSION_REQUEST_IS_FAILED");
            }
            return status;
        }

        /// <summary>
        /// To receive get version responce message
        /// </summary>
        /// <returns></returns>
        public Int16 GetVersionResponse()
        {
            errorStatusCode = 0;
            logManager.Log(Category.Information, "GETVERSION_RESPONSE_STARTED");
            // Reads the answer to the request sent by GetVersionMessage.
            string responceMessage = communicator.ReceiveResponseFromClient(true);
            // These defaults keep MessageDetail and Version non-null if deserialization throws,
            // because the status check after the try block still reads
            // messageParsed.MessageDetail.
            GetVersionResponse messageParsed = new GetVersionResponse();
            messageParsed.MessageDetail = new MessageDetail();
            messageParsed.Version = new DevVersionInfo();
            try
            {
                logManager.Log(Category.Information, "Received responce from device. Started response parsing...");
                messageParsed = JsonHelper.JsonDeserialize<GetVersionResponse>(responceMessage);

                logManager.Log(Category.Information, string.Format("MessageDetail.OSType {0}", messageParsed.MessageDetail.OSType));
                // The OS type reported by the device sets a process-wide flag. SyncApplicationData
                // and SyncMasterData read it to decide whether to pass their JSON through
                // DeleteJsonString.
                if (messageParsed.MessageDetail.OSType == "Linux")
                {
                    USB_Interface_global.IsLinuxApp = true;
                }
                else
                {
                    USB_Interface_global.IsLinuxApp = false;
                }

                // This is a plain text search on the raw reply. When the isDBClear key is absent,
                // the parsed default is overridden with true.
                if (!responceMessage.Contains("isDBClear"))
                {
                    messageParsed.Version.isDBClear = true;
                }
                // Keeps the device's own status code as the current error code, even when it
                // reports success.
                errorStatusCode = messageParsed.MessageDetail.StatusCode;
            }
            catch (Exception ex)
            {
                // On a parse failure, messageParsed keeps the pre-built defaults and the error
                // code becomes JsonParsingFailed. The check below then decides the return value
                // from the default status code.
                string errorMessage = ex.Message;
                errorStatusCode = (short)DeviceErrorCode.JsonParsingFailed;
                logManager.Log(Category.Exception, "GETVERSION_RESPONSE_IS_FAILED GetVersionResponse() ");
            }
            // Return value: 0 when the status is neither accepted value, 1 for SUCCESS, and 2 for
            // the other accepted value, 999.
            short returnValue = 0;
            // Both SUCCESS and 999 copy the version data and update the UI. They differ only in
            // how device registration is triggered below.
            if (messageParsed.MessageDetail.StatusCode == (short)StatusCode.SUCCESS || messageParsed.MessageDetail.StatusCode == 999)
            {
                logManager.Log(Category.Information, "GETVERSION_RESPONSE_IS_SUCCESSFUL");
                // The device's version fields are copied into the session, where later steps such
                // as ValidateDevice read them.
                currentSession.VersionInformation.PlatformModelNo = messageParsed.Version.PlatformModelNo;
                currentSession.VersionInformation.strBootCode = messageParsed.Version.strBootCode;
                currentSession.VersionInformation.strDetectorSerialNumber = messageParsed.Version.strDetectorSerialNumber;
                currentSession.VersionInformation.strDigitalSignature = messageParsed.Version.strDigitalSignature;
                currentSession.VersionInformation.strFPGARevision = messageParsed.Version.strFPGARevision;
                currentSession.VersionInformation.strHousekeepingRevision = messageParsed.Version.strHousekeepingRevision;
                currentSession.VersionInformation.strInstHardwareRevision = messageParsed.Version.strInstHardwareRevision;
                currentSession.VersionInformation.strInstSerialNumber = messageParsed.Version.strInstSerialNumber;
                currentSession.VersionInformation.strSoftwareVersionNumber = messageParsed.Version.strSoftwareVersionNumber;
                currentSession.VersionInformation.wifiMacAddress = messageParsed.Version.wifiMacAddress;
                // The session user name is set to the instrument serial number.
                currentSession.UserName = messageParsed.Version.strInstSerialNumber;
                currentSession.VersionInformation.strOS = messageParsed.Version.strOS;
                currentSession.isDBClear = messageParsed.Version.isDBClear;
                currentSession.VersionInformation.strFirmware = messageParsed.Version.strFirmware;
                // Another raw-text test: when strLMFullVersionName is absent from the reply, the
                // plain software version number is stored as the full version name.
                if (!responceMessage.Contains("strLMFullVersionName"))
                {
                    currentSession.VersionInformation.strLMFullVersionName = messageParsed.Version.strSoftwareVersionNumber;
                }
                else
                {
                    currentSession.VersionInformation.strLMFullVersionName = messageParsed.Version.strLMFullVersionName;
                }

                // Defaults the display name to the serial number. It is replaced by the Name of
                // the first luminometer in the session list whose DeviceSerialNumber matches.
                string deviceName = messageParsed.Version.strInstSerialNumber;
                if (DeviceSession.GetInstance().ResultDataList.LuminometerModel != null)
                {
                    LuminometerModel myItem = DeviceSession.GetInstance().ResultDataList.LuminometerModel.FirstOrDefault(expression => expression.DeviceSerialNumber == messageParsed.Version.strInstSerialNumber);
                    if (myItem != null)
                    {
                        deviceName = myItem.Name;
                    }
                }
                // Updates the connection UI: busy and progress flags, detail panels, connected
                // tab, device type, grid heights and visibility switches.
                ViewModelLocator _viewModelLocator = new ViewModelLocator();
                _viewModelLocator.CleanTraceView.IsBusy = true;
                _viewModelLocator.CleanTraceView.ProgressBarPercentage = 10;
                _viewModelLocator.LuminometerDetailsViewModel.Luminometername = deviceName;
                _viewModelLocator.LuminometerDetailsViewModel.SerialNo = messageParsed.Version.strInstSerialNumber;
                _viewModelLocator.LuminometerDetailsViewModel.SoftwareVersion = messageParsed.Version.strSoftwareVersionNumber;
                _viewModelLocator.CleanTraceView.ConnectionTab = Resources.Resources.Connected;
                _viewModelLocator.CleanTraceView.ShowOnConnected = true;
                _viewModelLocator.AddLuminometerViewModel.Luminometername = messageParsed.Version.strInstSerialNumber;
                _viewModelLocator.AddLuminometerViewModel.SerialNo = messageParsed.Version.strInstSerialNumber;
                // NG3 devices get the NG3 label and message. Any other platform model number is
                // shown as LM1.
                if (DeviceSession.GetInstance().VersionInformation.PlatformModelNo == "NG3")
                {
                    _viewModelLocator.CleanTraceView.DeviceTypeConnected = Resources.Resources.NG3Luminometer;
                    _viewModelLocator.CleanTraceView.ShowNg3Message = true;
                }
                else
                {
                    _viewModelLocator.CleanTraceView.DeviceTypeConnected = Resources.Resources.LM1Luminometer;
                    _viewModelLocator.CleanTraceView.ShowNg3Message = false;
                }
                _viewModelLocator.CleanTraceView.ShowOnDisConnected = false;
                new ViewModelLocator().CleanTraceView.IsBusyNG3 = false;
                new ViewModelLocator().CleanTraceView.IsBusy = false;
                LuminometerDetailsViewModel luminometerDetailsView = new ViewModelLocator().LuminometerDetailsViewModel;
                _viewModelLocator.CleanTraceView.CurrentView = luminometerDetailsView;
                _viewModelLocator.LuminometerDetailsViewModel.LmGridHeight = 198.0;
                _viewModelLocator.PairedViewModel.LmGridHeight = 204.9;
                new ViewModelLocator().CleanTraceView.ShowDone = false;
                new ViewModelLocator().CleanTraceView.ShowManageBlutoothDevices = true;
                _viewModelLocator.CleanTraceView.LuminometerName = Resources.Resources.DeviceName + ": " + deviceName;
                _viewModelLocator.CleanTraceView.SerialNumber = Resources.Resources.SerialNo + ": " + messageParsed.Version.strInstSerialNumber;
                // Uses the same raw-text test as above, so the shown version matches the one
                // stored in the session.
                if (responceMessage.Contains("strLMFullVersionName"))
                {
                    _viewModelLocator.CleanTraceView.SoftwareVersionDevice = Resources.Resources.SoftwareVersion1 + ": " + messageParsed.Version.strLMFullVersionName;
                }
                else
                {
                    _viewModelLocator.CleanTraceView.SoftwareVersionDevice = Resources.Resources.SoftwareVersion1 + " : " + messageParsed.Version.strSoftwareVersionNumber;
                }

                // In USB mode the label is ConnectionModeUsb alone. In other modes it is
                // ConnectionMode, a colon and the enum name, for example "Bluetooth".
                _viewModelLocator.CleanTraceView.SyncMode = (syncMode == SyncMode.Usb) ? Resources.Resources.ConnectionModeUsb : Resources.Resources.ConnectionMode + ": " +
                                                                     syncMode.ToString();
                _viewModelLocator.CleanTraceView.ShowRegisterDevice = false;
                _viewModelLocator.CleanTraceView.ShowSyncNow = false;
                _viewModelLocator.CleanTraceView.ShowDeleteSamplePlan = false;
                // On SUCCESS, registration runs only when the web service connection also succeeds
                // and the link is USB.
                if (messageParsed.MessageDetail.StatusCode == (short)StatusCode.SUCCESS)
                {
                    returnValue = 1;
                        WebServiceClass webSerivceClass = new WebServiceClass(currentSession);
                        if (webSerivceClass.EstablishConnection().StatusCode == (short)StatusCode.SUCCESS && syncMode == SyncMode.Usb)
                        {
                            _viewModelLocator.CleanTraceView.DeviceConnected = "Spark";
                                // RegisterDevice runs on a thread-pool thread, and Wait blocks
                                // this method until it finishes, so the return value is only
                                // produced after registration is done.
                                Task.Run(() =>
                                {
                                    _viewModelLocator.CleanTraceView.RegisterDevice();
                                })
                                .Wait();
                            logManager.Log(Category.Information, "Device registered popup through sync");
                        }
                }
                else
                {
                    // Status 999 always triggers RegisterDevice, with no connection or sync-mode
                    // check, and returns 2.
                    returnValue = 2;
                        Task.Run(() =>
                        {
                            _viewModelLocator.CleanTraceView.RegisterDevice();
                        })
                        .Wait();
                    logManager.Log(Category.Information, "Device registered popup through sync");
                }
            }
            else
            {
                // A rejected status is kept as the error code and 0 is returned. The session and
                // UI are left unchanged.
                errorStatusCode = messageParsed.MessageDetail.StatusCode;
                logManager.Log(Category.Information, "GETVERSION_RESPONSE_IS_FAILED");
            }
            return returnValue;
        }

        /// <summary>
        /// To validate the device.
        /// </summary>
        /// <returns></returns>
        public bool ValidateDevice()
        {
            errorStatusCode = 0;
            logManager.Log(Category.Information, "ESTABLISH_CONNECTION_INITIATED");
            // Waits a fixed four seconds before authenticating, which blocks the calling thread.
            Thread.Sleep(4000);

            int userId = 0;
            var proxy = new WebServiceClass(currentSession);
            bool status = false;
            logManager.Log(Category.Information, "AUTHENTICATION_STARTED");

            // The authentication result supplies both the workflow id and the error code,
            // including the success code when it passes.
            var authResults = proxy.Authentication(true);
            workFlowId = authResults.Destination;
            status = (authResults.StatusCode == (short)StatusCode.SUCCESS);
            errorStatusCode = authResults.StatusCode;
            userId = UserSession.GetInstance().LoggedInUserId;

            // Registration of the device is attempted only when authentication failed while a user
            // is logged in, that is, with a user id above 0.
            if ((!status) && (userId > 0))
            {
                int sftVersionCompareResult = -1;
                // Non-NG3 devices must run at least the fixed software version below. NG3 devices
                // are treated as equal, with a result of 0.
                if (currentSession.VersionInformation.PlatformModelNo != "NG3")
                {
                    string hubSoftwareVersion = "1.0.9.15";
                    Version luminometerSoftwareVersion = new Version();
                    // The full version name is preferred, with the plain version number as
                    // fallback. A string that System.Version cannot parse throws out of this
                    // method, because no try block surrounds it.
                    if (string.IsNullOrEmpty(currentSession.VersionInformation.strLMFullVersionName))
                    {
                        luminometerSoftwareVersion = new Version(currentSession.VersionInformation.strSoftwareVersionNumber);
                    }
                    else
                    {
                        luminometerSoftwareVersion = new Version(currentSession.VersionInformation.strLMFullVersionName);
                    }

                    Version hubVersion = new Version(hubSoftwareVersion);
                    sftVersionCompareResult = luminometerSoftwareVersion.CompareTo(hubVersion);

                }
                else
                {
                    sftVersionCompareResult = 0;
                }

                // A result of 0 or more means the device version is at or above the fixed version,
                // so the add-luminometer request is sent.
                if (sftVersionCompareResult > 0 || sftVersionCompareResult == 0)
                {
                    ViewModelLocator _viewModelLocator = new ViewModelLocator();
                    _viewModelLocator.LuminometerDetailsViewModel.Luminometername = "Device not registered";
                    logManager.Log(Category.Information, "AUTHENTICATION_FAILED");
                    string addLuminometerRequest = JsonHelper.JsonSerializer<MessageDetail>(new MessageDetail()
                    {
                        Destination = "SPARK_INSTRUMENT",
                        Source = "SPARK_SM",
                        Type = Constant.AddLuminometerRequest,
                        StatusCode = 0,
                        ErrorMessage = null,
                        SessionType = null
                    });
                    logManager.Log(Category.Information, "Sending Add Luminometer Request to device.");
                    // After the request is sent, one reply is read and its content is not
                    // examined. The method then polls a static flag that other code sets when the
                    // user completes registration.
                    if (communicator.SendMsgToClient(addLuminometerRequest, true))
                    {
                        communicator.ReceiveResponseFromClient(false);
                        System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
                        stopwatch.Start();
                        // Polls every 500 ms for up to 10 minutes, about 1200 checks. When the
                        // flag is found, it is cleared for the next sync and status becomes true.
                        // On timeout, status stays false.
                        while (stopwatch.Elapsed.TotalMinutes < 10)
                        {
                            if (CleanTraceSimpleWindowViewModel.GlobalLMSyncContinue)
                            {
                                CleanTraceSimpleWindowViewModel.GlobalLMSyncContinue = false;
                                status = true;
                                break;
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                        stopwatch.Stop();
                        logManager.Log(Category.Information, "Received response from device. Started parsing the response...");
                    }
                }
                else
                {
                    // Older device software only marks the device as not registered, and false is
                    // returned.
                    ViewModelLocator _viewModelLocator = new ViewModelLocator();
                    _viewModelLocator.LuminometerDetailsViewModel.Luminometername = "Device not registered";
                    logManager.Log(Category.Information, "AUTHENTICATION_FAILED");
                }
            }
            else
            {
                logManager.Log(Category.Information, "AUTHENTICATION_IS_SUCCESSFUL");
            }
            return status;
        }

        /// <summary>
        /// To check sync mode.
        /// </summary>
        /// <returns></returns>
        public short CheckSyncMode()
        {
            // This local hides the syncMode field. It returns -1 when the organization data is
            // missing or an exception occurs, and otherwise returns the organization's SyncType.
            short syncMode = -1;
            errorStatusCode = 0;
            try
            {
                logManager.Log(Category.Information, "Checking for sync mode...");
                logManager.Log(Category.Information, "Retrieving application data...");
                WebServiceClass webSerivceClass = new WebServiceClass(currentSession);
                // The application data is kept in the field, because SyncApplicationData later
                // sends it to the device.
                applicationData = webSerivceClass.GetApplicationData();
                if (applicationData != null && applicationData.OrganizationConfiguration != null)
                {
                    syncMode = applicationData.OrganizationConfiguration.SyncType;
                    deviceSyncType = syncMode;
                    // Sync type 0 switches to manual mode: the connection button is shown and the
                    // USB service is flagged as manual. OnDeviceDisconnect undoes both.
                    if (syncMode == 0)
                    {
                        ViewModelLocator viewModelLocator = new ViewModelLocator();
                        viewModelLocator.ConnectionViewModel.ButtonVisibility = true;
                        USBCommunicationService.GetInstance().IsManualMode = true;
                        viewModelLocator.CleanTraceView.ProgressBarPercentage = 60;
                    }

                    logManager.Log(Category.Information, "Checking sync mode completed.");
                }
                else
                {
                    // Missing data is reported as JsonParsingFailed, and -1 is returned.
                    errorStatusCode = (short)DeviceErrorCode.JsonParsingFailed;
                }
            }
            catch (Exception ex)
            {
                // An exception here is only logged. errorStatusCode stays 0 and the method returns
                // -1, unless the value had already been read before the throw.
                logManager.Log(Category.Exception, ex, "Error occured while checking sync mode.");
            }
            return syncMode;
        }

        /// <summary>
        /// To retrieve result summary.
        /// </summary>
        /// <returns></returns>
        public bool RetrieveResultSummaryRequest()
        {
            bool status = false;
            errorStatusCode = 0;
            try
            {
                ViewModelLocator viewModelLocator = new ViewModelLocator();
                // Both the connection view and the main view show the same in-progress text while
                // the summary is fetched.
                viewModelLocator.ConnectionViewModel.DisplayStatus = "Synchronization is in progress. Please do not disconnect device.";
                viewModelLocator.CleanTraceView.DisplayStatus = "Synchronization is in progress. Please do not disconnect device.";

                logManager.Log(Category.Information, "Retrieving result summary from device.");
                string resultSummaryRequest = JsonHelper.JsonSerializer<MessageDetail>(new MessageDetail()
                {
                    Destination = "SPARK_INSTRUMENT",
                    Source = "SPARK_SM",
                    Type = "RetrieveResultSummaryRequest"
                });
                // Everything after this point, including parsing, runs only when the request
                // reached the device. A failed send returns false.
                status = communicator.SendMsgToClient(resultSummaryRequest, true);
                if (status)
                {
                    string deviceResult = communicator.ReceiveResponseFromClient(true);
                    logManager.Log(Category.Information, "Retrieving result summary completed. Started response parsing...");
                    // The parsed summary is stored in the field whether or not later steps
                    // succeed. SynchronizeSamplePlanResult depends on it.
                    resultSummary = JsonHelper.JsonDeserialize<ResultSummaryMessage>(deviceResult);
                    if (resultSummary != null)
                    {
                        List<SamplePlan> currentSamplePlans = new List<SamplePlan>();
                        foreach (ResultSetInformation resultSet in resultSummary.ResultsSet)
                        {
                            if (!(currentSamplePlans.Exists(expression => expression.SamplePlanID == resultSet.SPId)))
                            {
                                List<ResultSetInformation> result = resultSummary.ResultsSet.FindAll(expression => expression.SPId == resultSet.SPId);
                                if (result != null)
                                {
                                    //Frame new list of sample
                                    SamplePlan samplePlan = new SamplePlan();
                                    samplePlan.SamplePlanID = resultSet.SPId;
                                    samplePlan.ResultSet = result.Count;
                                    samplePlan.SamplePlanName = resultSummary.SPResults.Find(expression => expression.SPId == resultSet.SPId).SPName;
                                    foreach (ResultSetInformation planResultSet in result)
                                    {
                                        int totalResultSetCount = 0;
                                        if (int.TryParse(samplePlan.ActualResultNum, out totalResultSetCount))
                                        {
                                            totalResultSetCount += planResultSet.MeasurementCount;
                                        }
                                        else
                                        {
                                            totalResultSetCount = planResultSet.MeasurementCount;
                                        }

                                        samplePlan.ActualResultNum = totalResultSetCount.ToString();
                                    }
                                    currentSamplePlans.Add(samplePlan);
                                }
                            }
                        }
                    }

                    // A null summary makes the method return false. The field stays null, so a
                    // following SynchronizeSamplePlanResult fails inside its try block.
                    if (resultSummary == null)
                    {
                        status = false;
                        logManager.Log(Category.Information, "Received null result summary.");
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception, whether from communication, parsing or a missing SPResults
                // entry, is reported as JsonParsingFailed.
                status = false;
                errorStatusCode = (short)DeviceErrorCode.JsonParsingFailed;
                logManager.Log(Category.Exception, ex, "Error occured while retrieving result summary.");
            }
            return status;
        }

        /// <summary>
        /// To synchronize the sample plan result
        /// </summary>
        /// <param name="samplePlanId">sample plan id</param>
        /// <returns></returns>
        public bool SynchronizeSamplePlanResult(int samplePlanId)
        {
            bool status = false;
            errorStatusCode = 0;
            try
            {
                logManager.Log(Category.Information, "Start synchronizing sample plan.");
                // Needs resultSummary from RetrieveResultSummaryRequest. If it is null, the
                // resulting exception is caught below as JsonParsingFailed. Zero result sets
                // return true without contacting the device.
                if (resultSummary.TotalResultSets == 0)
                {
                    logManager.Log(Category.Information, "No result set available in result summary.");
                    return true;
                }

                SamplePlanResultRequest sendRequest = new SamplePlanResultRequest();
                sendRequest.MessageDetail = new MessageDetail();
                sendRequest.MessageDetail.Destination = "SPARK_INSTRUMENT";
                sendRequest.MessageDetail.Source = "SPARK_SM";
                string sendMessage = string.Empty;
                WebServiceClass proxy = new WebServiceClass(currentSession);
                List<ResultSetInformation> resultSets = resultSummary.ResultsSet;
                // An id of 0 means every result set. Otherwise only sets with a matching SPId are
                // used, for example id 7 picks two of the sets with SPIds 7, 7 and 9. If none
                // match, the loop does not run and false is returned.
                if (samplePlanId != 0)
                {
                    resultSets = resultSets.FindAll(expression => expression.SPId == samplePlanId);
                }

                // For each result set, the method requests its measurements, uploads them, reports
                // the upload status back to the device and completes the set on the server. The
                // same request object is reused, so Type is reset at the start of each pass.
                foreach (ResultSetInformation item in resultSets)
                {
                    sendRequest.ResultSetId = item.ResultSetId;
                    sendRequest.SPId = item.SPId;
                    sendRequest.ResultSetDate = item.ResultSetDate;
                    sendRequest.MessageDetail.Type = "CollectSamplePlanResultRequest";
                    sendMessage = JsonHelper.JsonSerializer<SamplePlanResultRequest>(sendRequest);
                    logManager.Log(Category.Information, "Sending request to retrieve the measurements for sample plan id : " + item.SPId);
                    status = communicator.SendMsgToClient(sendMessage, true);
                    if (status)
                    {
                        string recieveMessage = communicator.ReceiveResponseFromClient(true);
                        logManager.Log(Category.Information, "Receive response from device for sample plan id : " + item.SPId + ". Started parsing and uploading the result...");
                        // An empty reply throws. The catch below turns it into false with
                        // JsonParsingFailed, and the remaining sets are not processed.
                        if (string.IsNullOrEmpty(recieveMessage))
                        {
                            logManager.Log(Category.Information, "Empty response received from device.");
                            throw new Exception("Empty response received from device.");
                        }

                        SamplePlanResultData result = JsonHelper.JsonDeserialize<SamplePlanResultData>(recieveMessage);
                        // On an upload failure, the device gets MarkResultUploaded carrying the
                        // current error code. That code is the server's code if UploadResult could
                        // read one, otherwise 0. The loop then ends at the break.
                        if (!UploadResult(result))
                        {
                            logManager.Log(Category.Information, "Error occured while uploading, moving to next sample plan result.");
                            status = false;
                            sendRequest.MessageDetail.Type = "MarkResultUploaded";
                            sendRequest.MessageDetail.StatusCode = errorStatusCode;
                            sendMessage = JsonHelper.JsonSerializer<SamplePlanResultRequest>(sendRequest);
                            logManager.Log(Category.Information, "Sending upload status for sample plan id : " + item.SPId);
                            communicator.SendMsgToClient(sendMessage, true);
                            break;
                        }

                        sendRequest.MessageDetail.Type = "MarkResultUploaded";
                        // A successful upload is reported with status 200, and the result of that
                        // send becomes the method's status.
                        sendRequest.MessageDetail.StatusCode = 200;
                        sendMessage = JsonHelper.JsonSerializer<SamplePlanResultRequest>(sendRequest);
                        logManager.Log(Category.Information, "Sending upload status for sample plan id : " + item.SPId);
                        status = communicator.SendMsgToClient(sendMessage, true);
                        logManager.Log(Category.Information, "Calling complete result synchronization.");
                        // The ad-hoc flag comes from the first uploaded result. An empty Results
                        // list throws here and is caught as JsonParsingFailed.
                        proxy.CompleteTestResultSynchronization(item.ResultSetId, result.Results[0].Result.IsAdhoc);
                        logManager.Log(Category.Information, "Complete result synchronization completed.");
                        // Unless the organization uses application sync, the matching session
                        // sample plan is flagged as uploaded. A plan id missing from the session
                        // list throws and is caught below.
                        if (deviceSyncType != (short)SyncType.ApplicationSync)
                        {
                            DeviceSession.GetInstance().SamplePlans.Find(expression => expression.SamplePlanID == item.SPId).IsUploaded = true;
                        }
                    }
                    else
                    {
                        // A failed send skips only this set. The final status reflects the last
                        // set handled.
                        logManager.Log(Category.Information, "Request sending failure due to network issue.");
                    }
                }
            }
            catch (Exception ex)
            {
                status = false;
                errorStatusCode = (short)DeviceErrorCode.JsonParsingFailed;
                logManager.Log(Category.Exception, ex, "Error occured while uploading result.");
            }
            return status;
        }

        /// <summary>
        /// To synchronize the application data to the device
        /// </summary>
        /// <returns></returns>
        public bool SyncApplicationData()
        {
            bool status = false;
            errorStatusCode = 0;
            try
            {
                DeviceApplicationData deviceApplicationData = new DeviceApplicationData();
                // Sends the data stored by CheckSyncMode, so that call must come first.
                deviceApplicationData.ApplicationData = applicationData;
                deviceApplicationData.MessageDetail = new MessageDetail();
                deviceApplicationData.MessageDetail.Destination = "SPARK_INSTRUMENT";
                deviceApplicationData.MessageDetail.Source = "SPARK_SM";
                deviceApplicationData.MessageDetail.Type = "ApplicationDataRequest";
                string messageToSent = JsonHelper.JsonSerializer<DeviceApplicationData>(deviceApplicationData);
                // Devices not flagged as Linux by GetVersionResponse get the serialized text
                // passed through JsonHelper.DeleteJsonString before sending.
                if (!USB_Interface_global.IsLinuxApp)
                {
                    logManager.Log(Category.Information, "Removng null properties from location");
                    messageToSent = JsonHelper.DeleteJsonString(messageToSent);
                    logManager.Log(Category.Information, "After removing extra properties from " + messageToSent);
                }
                logManager.Log(Category.Information, "Sending application data to device.");
                status = communicator.SendMsgToClient(messageToSent, true);
                if (status)
                {
                    logManager.Log(Category.Information, "Waiting for responce from device.");
                    string resultOfSyncApplicationData = communicator.ReceiveResponseFromClient(true);
                    logManager.Log(Category.Information, "Received response from device. Started parsing the response...");
                    MessageDetail result = JsonHelper.JsonDeserialize<MessageDetail>(resultOfSyncApplicationData);
                    // Only a SUCCESS status in the device's reply makes the method return true.
                    if (result.StatusCode == (short)StatusCode.SUCCESS)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }
                }
            }
            catch (Exception ex)
            {
                status = false;
                errorStatusCode = (short)DeviceErrorCode.JsonParsingFailed;
                logManager.Log(Category.Exception, ex, "Error occured while sending application data.");
            }
            return status;
        }

        /// <summary>
        /// To sync master data.
        /// </summary>
        /// <returns></returns>
        public bool SyncMasterData()
        {
            bool status = false;
            errorStatusCode = 0;
            // Created outside the try block so the final progress update at the end also runs
            // after a failure.
            ViewModelLocator viewModelLocator = new ViewModelLocator();
            try
            {
                WebServiceClass webSerivceClass = new WebServiceClass(currentSession);
                DeviceMasterData deviceMasterData = new DeviceMasterData();
                // Progress moves to 60 before the master data download, to 80 after it, and to 90
                // at the end whatever the outcome.
                viewModelLocator.CleanTraceView.ProgressBarPercentage = 60;
                logManager.Log(Category.Information, "Downloading master data from web services.");
                deviceMasterData.MasterData = webSerivceClass.DownloadMasterData();
                viewModelLocator.CleanTraceView.ProgressBarPercentage = 80;
                deviceMasterData.MessageDetail = new MessageDetail();
                deviceMasterData.MessageDetail.Destination = "SPARK_INSTRUMENT";
                deviceMasterData.MessageDetail.Source = "SPARK_SM";
                deviceMasterData.MessageDetail.Type = "MasterDataRequest";
                string messageToSent = JsonHelper.JsonSerializer<DeviceMasterData>(deviceMasterData);

                // Uses the same Linux test as SyncApplicationData. Only non-Linux devices get the
                // DeleteJsonString pass.
                if (!USB_Interface_global.IsLinuxApp)
                {
                    messageToSent = JsonHelper.DeleteJsonString(messageToSent);
                    logManager.Log(Category.Information, "After removing extra properties " + messageToSent);
                }
                logManager.Log(Category.Information, "Sending master data to device.");
                status = communicator.SendMsgToClient(messageToSent, true);
                if (status)
                {
                    logManager.Log(Category.Information, "Waiting for responce from device.");
                    string resultOfSyncMasterData = communicator.ReceiveResponseFromClient(true);
                    logManager.Log(Category.Information, "Received response from device. Started parsing the response...");
                    // An empty reply is treated as failure without parsing. Otherwise only a
                    // SUCCESS status returns true.
                    if (!string.IsNullOrEmpty(resultOfSyncMasterData))
                    {
                        MessageDetail result = JsonHelper.JsonDeserialize<MessageDetail>(resultOfSyncMasterData);
                        if (result.StatusCode == (short)StatusCode.SUCCESS)
                        {
                            status = true;
                        }
                        else
                        {
                            status = false;
                        }
                    }
                    else
                    {
                        status = false;
                    }

                }
            }
            catch (Exception ex)
            {
                status = false;
                errorStatusCode = (short)DeviceErrorCode.JsonParsingFailed;
                logManager.Log(Category.Exception, ex, "Error occured while sending master data.");
            }
            // Runs after the catch block, so the bar reaches 90 on success and failure alike.
            viewModelLocator.CleanTraceView.ProgressBarPercentage = 90;
            return status;
        }

        /// <summary>
        /// To check whether the image is to be sent to device.
        /// </summary>
        /// <returns></returns>
        public short CheckTestPointImageDataRequire()
        {
            // Return value: -1 when the send fails or an error occurs, 0 when the device reports
            // no images, and 1 when it reports any.
            short isImageRequired = -1;
            errorStatusCode = 0;

            try
            {
                string messageToSent = JsonHelper.JsonSerializer<MessageDetail>(new MessageDetail()
                {
                    Destination = "SPARK_INSTRUMENT",
                    Source = "SPARK_SM",
                    Type = "CheckTestPointImageRequireRequest"
                });

                logManager.Log(Category.Information, "Sending request to device for check image require.");
                // A failed send leaves -1 and errorStatusCode at 0, so only exceptions set
                // JsonParsingFailed.
                bool isStatus = communicator.SendMsgToClient(messageToSent, true);
                if (isStatus)
                {
                    logManager.Log(Category.Information, "Waiting for responce from device.");
                    string reciveMessage = communicator.ReceiveResponseFromClient(true);
                    logManager.Log(Category.Information, " received response from device. Started parsing the response...");

                    // The reply is kept in imageInfo, because SendTestPointImageData reads its
                    // TestPointDetail list.
                    imageInfo = JsonHelper.JsonDeserialize<DeviceTestPointImageRequest>(reciveMessage);
                    // Convert.ToInt16 of a bool yields 1 for true and 0 for false. For example,
                    // ImageCount 3 gives 1.
                    isImageRequired = Convert.ToInt16((imageInfo.ImageCount == 0) ? false : true);
                }
            }
            catch (Exception ex)
            {
                isImageRequired = -1;
                errorStatusCode = (short)DeviceErrorCode.JsonParsingFailed;
                logManager.Log(Category.Exception, ex, "Error occured while checking test point image.");
            }

            return isImageRequired;
        }

        /// <summary>
        /// To send test point to device.
        /// </summary>
        /// <returns></returns>
        public bool SendTestPointImageData()
        {
            WebServiceClass proxy = new WebServiceClass(currentSession);
            TestPointImageInfo info = null;
            bool isStatus = false;
            errorStatusCode = 0;
            try
            {
                // Needs imageInfo from CheckTestPointImageDataRequire. If it is null, the
                // exception is caught below. An empty detail list returns false, because isStatus
                // is never set.
                foreach (TestPointImageList detail in imageInfo.TestPointDetail)
                {
                    info = new TestPointImageInfo();
                    info.TestPointId = detail.TestPointId;
                    info.TestPointVersion = detail.TestPointVersion;
                    logManager.Log(Category.Information, "Retrieving test point image from web service for test point id : " + detail.TestPointId);
                    // The request carries only the test point id and version. The object returned
                    // by the server replaces it and then receives the device-directed header.
                    info = proxy.GetTestPointImageData(info);
                    info.MessageDetail = new MessageDetail();
                    info.MessageDetail.Destination = "SPARK_INSTRUMENT";
                    info.MessageDetail.Source = "SPARK_SM";
                    info.MessageDetail.Type = "SetImageRequest";
                    string messageToSent = JsonHelper.JsonSerializer<TestPointImageInfo>(info);
                    logManager.Log(Category.Information, "Sending test point image to device.");
                    // Image messages are sent with false as the second argument. The device's
                    // reply is still read and checked for SUCCESS.
                    isStatus = communicator.SendMsgToClient(messageToSent, false);
                    if (isStatus)
                    {
                        logManager.Log(Category.Information, "Waiting for responce from device.");
                        MessageDetail result = JsonHelper.JsonDeserialize<MessageDetail>(communicator.ReceiveResponseFromClient(true));
                        isStatus = (result.StatusCode == (short)StatusCode.SUCCESS);
                    }

                    // Stops at the first test point whose send or device reply fails, so the
                    // remaining images are not sent.
                    if (!isStatus)
                    {
                        logManager.Log(Category.Information, "Received error code from device hence braking the loop.");
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                isStatus = false;
                errorStatusCode = (short)DeviceErrorCode.JsonParsingFailed;
                logManager.Log(Category.Exception, ex, "Error occured while sending test point image.");
            }
            return isStatus;
        }

        /// <summary>
        /// To update device detail.
        /// </summary>
        /// <param name="communicationMode"></param>
        /// <returns></returns>
        public bool UpdateDeviceSyncDetail(SyncMode communicationMode)
        {

            bool result = false;
            errorStatusCode = 0;
            try
            {
                WebServiceClass webSerivceClass = new WebServiceClass(currentSession);
                // Calls EnableUnkownSources on the web service before the device details are
                // updated.
                webSerivceClass.EnableUnkownSources();
                logManager.Log(Category.Information, "Updating device sync detail.");
                // The organization sync type stored by CheckSyncMode is cast to SyncType here.
                // Without that call, it is still 0.
                result = (webSerivceClass.UpdateDeviceDetails(communicationMode, (SyncType)deviceSyncType).StatusCode == (short)StatusCode.SUCCESS) ? true : false;
                if (result)
                {
                    logManager.Log(Category.Information, "Device synchronization completed.");
                    ViewModelLocator viewModelLocator = new ViewModelLocator();
                    viewModelLocator.LuminometerDetailsViewModel.GetLuminoMeterList();
                    // After a successful update, the luminometer list is refreshed. For Bluetooth,
                    // the connected-device marker is cleared.
                    if (communicationMode == SyncMode.Bluetooth)
                    {
                        viewModelLocator.CleanTraceView.DeviceConnected = string.Empty;
                    }
                }
                else
                {
                    logManager.Log(Category.Information, "Something went wrong while updating device sync detail.");
                }

                // The software upgrade exchange runs only over USB and only after the update
                // succeeded. Each step must succeed before the next starts, and any failure leaves
                // result false.
                if (result && communicationMode == SyncMode.Usb)
                {
                    string messageToSent = JsonHelper.JsonSerializer<MessageDetail>(new MessageDetail()
                    {
                        Destination = "SPARK_INSTRUMENT",
                        Source = "SPARK_SM",
                        Type = "CheckCurrentSoftwareRequest"
                    });
                    logManager.Log(Category.Information, "Sending request to device for checking software version.");
                    result = communicator.SendMsgToClient(messageToSent, true);
                    if (result)
                    {
                        logManager.Log(Category.Information, "Waiting for responce from device.");
                        // The device reports its firmware, application, OS and service versions.
                        // These are passed unchanged to the server's CheckSoftwareUpdate.
                        string receivedMessage = communicator.ReceiveResponseFromClient(true);
                        SoftwareUpgradeInformation messageReceived = JsonHelper.JsonDeserialize<SoftwareUpgradeInformation>(receivedMessage);
                        logManager.Log(Category.Information, "Checking for upgradable software version.");
                        var checkUpdateResult = webSerivceClass.CheckSoftwareUpdate(messageReceived.CurrentFirmwareVersion, messageReceived.CurrentApplicationversion,
                            messageReceived.CurrentOSVersion, messageReceived.CurrentSparkServiceVersion);
                        result = (checkUpdateResult.MessageDetail.StatusCode == (short)StatusCode.SUCCESS);
                        if (result)
                        {
                            logManager.Log(Category.Information, "Completed the checking of upgraded version.");
                            // The server's reply gets a new device-directed header, so the device
                            // receives it as a SoftwareUpgradeRequest.
                            checkUpdateResult.MessageDetail = new MessageDetail();
                            checkUpdateResult.MessageDetail.Destination = "SPARK_INSTRUMENT";
                            checkUpdateResult.MessageDetail.Source = "SPARK_SM";
                            checkUpdateResult.MessageDetail.Type = "SoftwareUpgradeRequest";
                            messageToSent = JsonHelper.JsonSerializer<SoftwareInformationModel>(checkUpdateResult);
                            logManager.Log(Category.Information, "Sending information to device of updataed version.");
                            result = communicator.SendMsgToClient(messageToSent, true);
                            if (result)
                            {
                                logManager.Log(Category.Information, "Waiting for responce from device.");
                                string responceInMessage = communicator.ReceiveResponseFromClient(true);
                                DownloadFileInfomation info = JsonHelper.JsonDeserialize<DownloadFileInfomation>(responceInMessage);
                                // The device answers with a file name to fetch. An empty name ends
                                // the exchange with result still true from the preceding send.
                                if (!string.IsNullOrEmpty(info.FileName))
                                {
                                    logManager.Log(Category.Information, "Started downloading the request file : " + info.FileName);
                                    byte[] fileData = webSerivceClass.DownloadFile(info.FileName);
                                    result = (fileData != null) ? true : false;
                                    if (result)
                                    {
                                        logManager.Log(Category.Information, "Sending file data to device.");
                                        // The downloaded bytes go through the byte-array overload
                                        // of SendMsgToClient. The device then replies with a
                                        // status message that must be SUCCESS.
                                        result = communicator.SendMsgToClient(fileData);
                                        if (result)
                                        {
                                            logManager.Log(Category.Information, "Waiting for responce from device.");
                                            MessageDetail responceMessageInFile = JsonHelper.JsonDeserialize<MessageDetail>(communicator.ReceiveResponseFromClient(true));
                                            result = (responceMessageInFile.StatusCode == (short)StatusCode.SUCCESS);
                                        }
                                    }
                                    else
                                    {
                                        logManager.Log(Category.Information, "Null data received from server.");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                errorStatusCode = (short)DeviceErrorCode.JsonParsingFailed;
                logManager.Log(Category.Exception, ex, "Error occured while updating device sync detail.");
            }
            return result;
        }

        /// <summary>
        /// To upload result
        /// </summary>
        /// <param name="results">sample plan result data</param>
        /// <returns></returns>
        private bool UploadResult(SamplePlanResultData results)
        {
            bool result = false;
            try
            {
                // A null result returns false. Otherwise result is set to true before uploading
                // and is turned back to false only by an exception.
                if (results != null)
                {
                    result = true;
                    // The device's MessageDetail is reused and redirected to the web app with the
                    // session workflow id as source.
                    MessageDetail messageDetail = results.MessageDetail;
                    messageDetail.Source = currentSession.SessionWorkflowID;
                    messageDetail.Destination = "WebApp";
                    messageDetail.Type = "TestResultService";
                    ViewModelLocator viewModelLocator = new ViewModelLocator();
                    viewModelLocator.CleanTraceView.IsBusy = true;
                    viewModelLocator.CleanTraceView.ProgressBarPercentage = 20;

                    ITestResultService proxy = ServiceHelper.GetServiceChannel<ITestResultService>();
                    // This sets the process-wide ServicePointManager callback, which accepts a
                    // server certificate only when SslPolicyErrors is None. It applies to all
                    // later HTTPS calls in the process.
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = ((sender, cert, chain, error) => { return error == System.Net.Security.SslPolicyErrors.None; });
                    viewModelLocator.CleanTraceView.ProgressBarPercentage = 40;

                    ResultModel firstResult = null;
                    // Each sample after the first takes the ResultId returned by the previous
                    // upload. For example, samples 1, 2 and 3 upload with their own id, then the
                    // id returned for 1, then the id returned for 2.
                    foreach (var sampleResult in results.Results)
                    {
                        if (firstResult != null)
                        {
                            sampleResult.Result.ResultId = firstResult.ResultId;
                        }
                        firstResult = proxy.AddTestResult(messageDetail, "en-us", sampleResult.Result, sampleResult.CommentsText, sampleResult.Parameters);
                    }
                    

                }
            }
            catch (Exception ex)
            {
                result = false;
                string errorMessage = string.Empty;
                // Only a ProtocolException wrapping a WebException gets its response body read as
                // a JSON MessageDetail. That supplies the logged message and errorStatusCode,
                // which SynchronizeSamplePlanResult then sends to the device.
                if (ex is System.ServiceModel.ProtocolException)
                {
                    System.ServiceModel.ProtocolException serverEx = ex as System.ServiceModel.ProtocolException;
                    System.Net.WebException webEx = serverEx.InnerException as System.Net.WebException;
                    if (serverEx != null && webEx != null)
                    {
                        errorMessage = new StreamReader(webEx.Response.GetResponseStream()).ReadToEnd();
                        var messageDetail = JsonHelper.JsonDeserialize<MessageDetail>(errorMessage);
                        errorMessage = "An error occured while uploading the result : " + messageDetail.ErrorMessage + " Error Code : " + messageDetail.StatusCode;
                        errorStatusCode = messageDetail.StatusCode;
                    }
                }
                // Other exception types log an empty message and leave errorStatusCode unchanged.
                logManager.Log(Category.Exception, errorMessage);
            }
            return result;
        }

        /// <summary>
        /// To notify device when user clicks disconnect.
        /// </summary>
        /// <returns></returns>
        public bool OnDeviceDisconnect()
        {
            // When no failure was recorded, the device is told 200, the same value used for
            // successful upload marks.
            if (errorStatusCode == 0)
            {
                errorStatusCode = 200;
            }
            string messageToSent = JsonHelper.JsonSerializer<MessageDetail>(new MessageDetail()
            {
                Destination = "SPARK_INSTRUMENT",
                Source = "SPARK_SM",
                Type = "Disconnect",
                StatusCode = errorStatusCode
            });
            logManager.Log(Category.Information, "Sending Disconnect message to device.");
            // The send result is ignored. The UI reset and ADB shutdown below happen whether the
            // message reached the device or not.
            communicator.SendMsgToClient(messageToSent, true);
            ViewModelLocator viewModelLocator = new ViewModelLocator();
            viewModelLocator.LuminometerDetailsViewModel.Luminometername = string.Empty;
            viewModelLocator.LuminometerDetailsViewModel.SoftwareVersion = string.Empty;
            viewModelLocator.LuminometerDetailsViewModel.SerialNo = string.Empty;
            viewModelLocator.CleanTraceView.ConnectionTab = Resources.Resources.NotConnected;
            viewModelLocator.CleanTraceView.ProgressBarPercentage = 100;
            viewModelLocator.CleanTraceView.IsBusy = false;
            // Undoes the manual mode set by CheckSyncMode when the organization sync type is 0.
            if (deviceSyncType == 0)
            {
                viewModelLocator.ConnectionViewModel.ButtonVisibility = false;
                USBCommunicationService.GetInstance().IsManualMode = false;
            }
            // KillADB runs on every disconnect, whatever the transport, and the method always
            // returns true.
            USBCommunicationService.GetInstance().KillADB();
            return true;
        }

        /// <summary>
        /// To get result summary
        /// </summary>
        /// <returns></returns>
        public ResultSummaryMessage resultSummaryInfo()
        {
            // Returns the summary stored by RetrieveResultSummaryRequest. This is null before that
            // call or when the reply parsed to null.
            return resultSummary;
        }

        /// <summary>
        /// This application version control for hardware not used now
        /// </summary>
        /// <param name="strCommand"></param>
        /// <param name="index"></param>
        /// <param name="SP"></param>
        /// <returns></returns>
        public List<string> GetVersion(string strCommand, int index, SerialPort SP)
        {
            // Always throws NotSupportedException, so any caller reaching this member through
            // IMessage gets that exception.
            throw new NotSupportedException();
        }

        /// <summary>
        /// This application version control for hardware not used now
        /// </summary>
        /// <returns></returns>
        public List<SamplePlan> CollectResultSummary()
        {
            // Always throws NotSupportedException. The JSON path gets summaries through
            // RetrieveResultSummaryRequest and resultSummaryInfo instead.
            throw new NotSupportedException();
        }

        /// <summary>
        /// This application version control for hardware not used now
        /// </summary>
        /// <param name="sp"></param>
        /// <returns></returns>
        public SamplePlan CollectSPResult(SamplePlan sp)
        {
            // Always throws NotSupportedException. The JSON path collects sample plan results in
            // SynchronizeSamplePlanResult.
            throw new NotSupportedException();
        }

        /// <summary>
        /// This application version control for hardware not used now
        /// </summary>
        /// <param name="strCommand"></param>
        /// <param name="index"></param>
        /// <param name="SP"></param>
        public void DeleteSP(string strCommand, int index, SerialPort SP)
        {
            // Always throws NotSupportedException for every argument combination.
            throw new NotSupportedException();
        }
    }
}
