/*
 * Acts as the sync manager's client for the remote web application's WCF services: the connection
 * handshake, device registration, authentication, sync status updates, software update checks,
 * file, master data and application data downloads, and test result completion. Each public method
 * builds a MessageDetail request header, gets a typed channel from ServiceHelper, sets the
 * process-wide certificate callback, makes one service call and turns exceptions from that call
 * into logged errors, status codes or default return values. For a ProtocolException, the HTTP
 * error body is read from the inner WebException and parsed as a JSON MessageDetail.
 * EstablishConnection stores the workflow ID in the session, and later requests send it as their
 * Source.
 */
using Torrador.Healthcare.CleanTrace.SyncManager.Data;
using Torrador.Healthcare.CleanTrace.SyncManager.Enum;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using Torrador.Healthcare.CleanTrace.SyncManager.ViewModel;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using EncryptionHelper = Torrador.Healthcare.Spark.Common.EncryptionHelper;
using Torrador.Healthcare.Spark.Common.Logging;
using SyncMode = Torrador.Healthcare.Spark.Common.SyncMode;
using SyncType = Torrador.Healthcare.Spark.Common.SyncType;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Business
{
    /// <summary>
    /// Each method asks ServiceHelper for its own channel and builds its own Logger. The only state
    /// shared between calls is the session object passed to the constructor, plus _locator.
    /// </summary>
    public class WebServiceClass
    {
        /// <summary>
        /// Supplies instrument version data, credentials, the session type and SessionWorkflowID.
        /// EstablishConnection writes that ID, and the other request builders copy it into Source
        /// when they run.
        /// </summary>
        private ISessionType sessionInformation;
        /// <summary>
        /// Replaced by a fresh ViewModelLocator on every Authentication call.
        /// </summary>
        private ViewModelLocator _locator;
        /// <summary>
        /// Read from app settings once per instance. Together with logFileName, it goes to every
        /// Logger the methods create under the "SyncManager" name.
        /// </summary>
        private string logFileBasePath = ConfigurationManager.AppSettings.Get(Data.Constant.LogFileBasePathKey);
        private string logFileName = ConfigurationManager.AppSettings.Get(Data.Constant.LogFileNameKey);

        /// <summary>
        /// The session is stored as given. Every method reads it while building its request, so it
        /// has to be a populated object.
        /// </summary>
        public WebServiceClass(ISessionType type)
        {
            this.sessionInformation = type;
        }

        /// <summary>
        /// Performs the handshake. It sends a fixed client version 0001.0000.0000.0000 and platform
        /// data taken from the session, then returns the server's reply or an error detail. In
        /// either case it stores the reply's Destination as the session workflow ID that later
        /// requests use as Source.
        /// </summary>
        public MessageDetail EstablishConnection()
        {
            Logger logger;
            logger = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);
            // The channel is obtained before the try block, so an exception raised while creating
            // it reaches the caller instead of being logged here.
            IEstablishConnection estConnectionChannel = ServiceHelper.GetServiceChannel<IEstablishConnection>();
            MessageDetail messageDetail = new MessageDetail();
            string errorMessage = string.Empty;
            // Unlike most other requests, Source here is the fixed "SPARK_SM". The session
            // workflow ID is assigned only after this call returns.
            messageDetail.Type = "EstablishConnection";
            messageDetail.Source = "SPARK_SM";
            messageDetail.Destination = "SPARK_WEBAPP";
            messageDetail.SessionType = "SPARK";
            messageDetail.StatusCode = 0;
            messageDetail.ErrorMessage = "";
            // This client version is hard-coded. The instrument's own software version travels
            // separately in platformInformation.VersionInfo.
            SoftwareVersion versionInformation = new SoftwareVersion();
            versionInformation.Major = "0001";
            versionInformation.Minor = "0000";
            versionInformation.Build = "0000";
            versionInformation.Release = "0000";
            PlatformInformation platformInformation = new PlatformInformation();
            platformInformation.HostName = System.Net.Dns.GetHostName();
            platformInformation.VersionInfo = new SoftwareVersion();
            platformInformation.ProductInfo = new Spark.Model.ProductInformation();
            // The session's version number gets a "00" prefix. For example, "12" becomes "0012".
            // Nothing pads or trims it, so a three-character value gives five characters.
            platformInformation.VersionInfo.Major = "00" + sessionInformation.VersionInformation.strSoftwareVersionNumber;
            platformInformation.VersionInfo.Minor = "0000";
            platformInformation.VersionInfo.Build = "0000";
            platformInformation.VersionInfo.Release = "0000";
            platformInformation.ProductInfo.ModelNo = sessionInformation.VersionInformation.PlatformModelNo;
            platformInformation.ProductInfo.PlatformCategory = "FSD_INSTRUMENT";
            platformInformation.RootEvent = "FSD";
            // Uses local time. In a custom format, "/" is replaced by the current culture's date
            // separator, and "H" prints the 0-23 hour without a leading zero.
            platformInformation.ConnectionTime = DateTime.Now.ToString("yyyy/MM/dd H:mm:ss");
            platformInformation.ProductInfo.MacId = "";
            platformInformation.ProductInfo.SerialNo = sessionInformation.VersionInformation.strInstSerialNumber;
            // ServicePointManager's callback is static, so it applies to every HTTPS connection in
            // the process, not only this channel. It accepts a certificate only when
            // SslPolicyErrors is None, so any name mismatch, chain error or missing certificate
            // fails the call. Every service method reassigns the same callback before its request.
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
            {
                return error == SslPolicyErrors.None;
            };
            try
            {
                
                // On success, the server's reply replaces the request header entirely, including
                // StatusCode and Destination.
                messageDetail = estConnectionChannel.EstablishConnection(messageDetail, versionInformation, platformInformation);
            }
            catch (Exception exception)
            {
                errorMessage = string.Empty;

                // To handle WebServiceExceptions.
                if (exception is ProtocolException)
                {
                    // The error body from the HTTP response is parsed as a MessageDetail, so the
                    // caller sees the server's own status code and message. If the
                    // ProtocolException has no inner WebException, messageDetail stays as the
                    // request header with StatusCode 0.
                    ProtocolException pEx = exception as ProtocolException;
                    WebException webEx = pEx.InnerException as WebException;
                    if (pEx != null && webEx != null)
                    {
                        messageDetail = JsonHelper.JsonDeserialize<MessageDetail>(new StreamReader(webEx.Response.GetResponseStream()).ReadToEnd());
                    }

                    // Only INTERNAL_SERVER_ERROR is logged on this path. Any other server status
                    // goes back to the caller without a log entry.
                    if (messageDetail.StatusCode == (Int16)StatusCode.INTERNAL_SERVER_ERROR)
                    {
                        
                        logger.Log(Category.Exception, "INTERNAL_SERVER_ERROR while performing EstablishConnection");
                        
                    }
                }
                else
                {
                    
                    // Any non-protocol exception is logged with its details and reported to the
                    // caller as INTERNAL_SERVER_ERROR, set on the request header built above.
                    logger.Log(Category.Exception, "INTERNAL_SERVER_ERROR while performing EstablishConnection");
                    logger.Log(Category.Exception, exception);
                    messageDetail.StatusCode = (Int16)StatusCode.INTERNAL_SERVER_ERROR;
                }
            }

            // Runs after both success and failure. When the catch did not replace messageDetail
            // with a server reply, the request is still in place, so its Destination
            // "SPARK_WEBAPP" becomes the workflow ID.
            sessionInformation.SessionWorkflowID = messageDetail.Destination;
            return messageDetail;
        }

        /// <summary>
        /// This function GetLuminoMeterInfo to get the Device informations
        /// </summary>
        /// <returns></returns>
        public List<LuminometerModel> GetLuminoMeterInfo()
        {
            // This list is what the caller gets back on any failure: an empty list, not null. The
            // status codes set in the catch stay on the local header.
            List<LuminometerModel> LuminoList = new List<LuminometerModel>();
            var logger = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);
            MessageDetail messageDetail = new MessageDetail();
            // The header reuses the "EstablishConnection" type but carries the workflow ID as
            // Source, which EstablishConnection sets.
            messageDetail.Type = "EstablishConnection";
            messageDetail.Source = sessionInformation.SessionWorkflowID;
            messageDetail.Destination = "SPARK_WEBAPP";
            messageDetail.SessionType = "SPARK";
            messageDetail.StatusCode = 0;
            messageDetail.ErrorMessage = "";
            logger.Log(Category.Information, "GETTING_LUMINOMETER_LIST_STARTED");
            IDeviceService deviceService = ServiceHelper.GetServiceChannel<IDeviceService>();

            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
            {
                return error == SslPolicyErrors.None;
            };

            var culture = CultureInfo.CurrentCulture;
            try
            {
                // The time zone name is read through a chain of session objects inside the try
                // block. A null link there raises NullReferenceException, which the generic branch
                // logs as INTERNAL_SERVER_ERROR, and the empty list is returned.
                LuminoList = deviceService.GetLuminometerDetails(messageDetail, culture.Name, sessionInformation.ResultDataList.WebApplicationData.OrganizationConfiguration.TimezoneName);
            }
            catch (Exception ex)
            {
                string errorMessage = string.Empty;
                // To handle WebServiceExceptions.
                if (ex is ProtocolException)
                {
                    ProtocolException pEx = ex as ProtocolException;
                    WebException webEx = pEx.InnerException as WebException;
                    if (pEx != null && webEx != null)
                    {
                        messageDetail = JsonHelper.JsonDeserialize<MessageDetail>(new StreamReader(webEx.Response.GetResponseStream()).ReadToEnd());
                    }

                    // Protocol failures with any status other than INTERNAL_SERVER_ERROR are also
                    // passed to ExceptionManager under "Luminometer List".
                    if (messageDetail.StatusCode == (Int16)StatusCode.INTERNAL_SERVER_ERROR)
                    {
                        logger.Log(Category.Exception, "INTERNAL_SERVER_ERROR while Collecting Last Sync Luminomters List");
                    }
                    else
                    {
                        logger.Log(Category.Exception, "GETTING_LUMINOMETER_LIST_FAILED");
                        ExceptionManager.LogException(ex, "Luminometer List", "SyncManager");
                    }
                }
                else
                {
                    logger.Log(Category.Exception, "INTERNAL_SERVER_ERROR while Collecting Last Sync Luminomters List");
                    logger.Log(Category.Exception, ex);
                    messageDetail.StatusCode = (Int16)StatusCode.INTERNAL_SERVER_ERROR;
                }
            }

            return LuminoList;
        }

        /// <summary>
        /// Registers this instrument with the server, then repeats the handshake and authenticates
        /// as a device. Each of the three steps returns its detail at once when its StatusCode is
        /// not SUCCESS. Otherwise the authentication reply is returned.
        /// </summary>
        public MessageDetail RegisterDevice()
        {
            var logger = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);
            SerialComm SerialComm = new SerialComm();
            var messageDetail = new MessageDetail();
            messageDetail.Type = "RegisterDevice";
            messageDetail.Source = sessionInformation.SessionWorkflowID;
            messageDetail.Destination = "SPARK_WEBAPP";
            messageDetail.SessionType = "SPARK";
            messageDetail.StatusCode = 0;
            messageDetail.ErrorMessage = "";
            var culture = CultureInfo.CurrentCulture.Name;

            IDeviceService deviceService = ServiceHelper.GetServiceChannel<IDeviceService>();
            LuminometerModel luminometerModel = new LuminometerModel();
            // The serial number is also used as the default Name. The plant-mapping block below
            // replaces it only when plants are mapped.
            luminometerModel.DeviceSerialNumber = sessionInformation.VersionInformation.strInstSerialNumber;

            // NG3 instruments report firmware as the software version plus ".0.0", for example
            // "12" becomes "12.0.0". Other models send the full luminometer version name. Each
            // branch also sets busy flags on the CleanTraceView of a newly created
            // ViewModelLocator: NG3 clears IsBusy, and the others clear IsBusyNG3 and set IsBusy.
            if (sessionInformation.VersionInformation.PlatformModelNo == "NG3")
            {
                luminometerModel.FirmwareVersion = sessionInformation.VersionInformation.strSoftwareVersionNumber + ".0.0";
                var instance = new ViewModelLocator();
                instance.CleanTraceView.IsBusy = false;
            }
            else
            {
                luminometerModel.FirmwareVersion = sessionInformation.VersionInformation.strLMFullVersionName;
                var instance = new ViewModelLocator();
                instance.CleanTraceView.IsBusyNG3 = false;
                instance.CleanTraceView.IsBusy = true;

            }
            // The hardware revision gets ".0" appended, so "3" is sent as "3.0".
            luminometerModel.HardwareVersion = sessionInformation.VersionInformation.strInstHardwareRevision + ".0";
            luminometerModel.MacId = sessionInformation.VersionInformation.wifiMacAddress;
            luminometerModel.Name = sessionInformation.VersionInformation.strInstSerialNumber;
            luminometerModel.OSVersion = sessionInformation.VersionInformation.strOS;
            luminometerModel.FirmwareVersion2 = sessionInformation.VersionInformation.strFirmware;
            // The registration moment, in UTC, is what goes out as the calibration date.
            luminometerModel.CalibrationDate = DateTime.UtcNow; //Convert to UTC Date time when the device registers
            luminometerModel.BuildVersion = "1.0.0";

            //Load plant mapping information
            if (DeviceSession.GetInstance().IsPlantMapped == true)
            {
                luminometerModel.IsPlantMapped = DeviceSession.GetInstance().IsPlantMapped;
                luminometerModel.MappedPlants = DeviceSession.GetInstance().MappedLocations;
                luminometerModel.Name = DeviceSession.GetInstance().VersionInformation.LuminometerName;
            }
            else
            {
                luminometerModel.IsPlantMapped = DeviceSession.GetInstance().IsPlantMapped;
                luminometerModel.MappedPlants = DeviceSession.GetInstance().MappedLocations;
            }

            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
            {
                return error == SslPolicyErrors.None;
            };

            // WCF call, To handle WebServiceExceptions.
            try
            {
                // Registration is the first step. A non-SUCCESS reply, including a status returned
                // without an exception, ends the method with that reply.
                messageDetail = deviceService.RegisterDevice(messageDetail, luminometerModel, culture);

                if (messageDetail.StatusCode != (Int16)StatusCode.SUCCESS)
                {
                    return messageDetail;
                }

                // This order matters. EstablishConnection rewrites
                // sessionInformation.SessionWorkflowID, and Authentication then reads it as its
                // Source, so the device authenticates with the workflow ID from the new handshake.
                messageDetail = this.EstablishConnection();
                if (messageDetail.StatusCode != (Int16)StatusCode.SUCCESS)
                {
                    return messageDetail;
                }
                // Passing true makes Authentication log in with the instrument serial number and
                // no password.
                messageDetail = this.Authentication(true);

                if (messageDetail.StatusCode != (Int16)StatusCode.SUCCESS)
                {
                    return messageDetail;
                }

                logger.Log(Category.Information, "DEVICE_REGISTRATION_IS_SUCCESSFUL" + "for Device Serial No.:" + sessionInformation.VersionInformation.strInstSerialNumber);
                // The authentication reply's Destination is stored on the DeviceSession singleton,
                // a separate holder from the sessionInformation field used by this class.
                DeviceSession.GetInstance().SessionWorkflowID = messageDetail.Destination;
                return messageDetail;
            }
            catch (Exception ex)
            {
                string errorMessage = string.Empty;
                // Exceptions from all three steps end up here. EstablishConnection and
                // Authentication catch failures of their own service calls and report them through
                // StatusCode, so this mainly handles the RegisterDevice call itself.
                if (ex is ProtocolException)
                {
                    ProtocolException pEx = ex as ProtocolException;
                    WebException webEx = pEx.InnerException as WebException;
                    if (pEx != null && webEx != null)
                    {
                        messageDetail = JsonHelper.JsonDeserialize<MessageDetail>(new StreamReader(webEx.Response.GetResponseStream()).ReadToEnd());
                    }

                    if (messageDetail.StatusCode == (Int16)StatusCode.INTERNAL_SERVER_ERROR)
                    {
                        logger.Log(Category.Exception, "INTERNAL_SERVER_ERRORwhile Registering Device");
                    }
                    else if (messageDetail.StatusCode == (Int16)StatusCode.ALREADY_REGISTERED)
                    {
                        logger.Log(Category.Information, "DEVICE_IS_ALREADY_REGISTEREDfor device serial no.: " + sessionInformation.VersionInformation.strInstSerialNumber);
                    }
                    else
                    {
                        logger.Log(Category.Information, "DEVICE_REGISTRATION_FAILEDfor Device Serial No.: " + sessionInformation.VersionInformation.strInstSerialNumber);
                    }
                }
                else
                {
                    logger.Log(Category.Exception, "INTERNAL_SERVER_ERROR in RegisterDevice");
                    logger.Log(Category.Exception, ex);
                    messageDetail.StatusCode = (Int16)StatusCode.INTERNAL_SERVER_ERROR;
                }

                // These two lines run for every caught exception, after the branch-specific
                // message, including the ALREADY_REGISTERED case.
                logger.Log(Category.Exception, "INTERNAL_SERVER_ERROR while device registration.");
                logger.Log(Category.Exception, ex);
                return messageDetail;
            }
        }

        /// <summary>
        /// Requests the named file from the device service and returns its bytes. On any exception
        /// inside the try, including failure to obtain the channel, it returns null.
        /// </summary>
        public byte[] DownloadFile(string fileName)
        {
            byte[] byteFile = null;
            var logger = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);
            try
            {
                // Only the routing fields are set. StatusCode and ErrorMessage keep
                // MessageDetail's defaults.
                var messageDetail = new MessageDetail()
                {
                    Type = "UpdateDeviceSyncDetail",
                    Source = sessionInformation.SessionWorkflowID,
                    Destination = "SPARK_WEBAPP",
                    SessionType = "SPARK",
                };

                string culture = CultureInfo.CurrentCulture.Name;

                IDeviceService deviceService = ServiceHelper.GetServiceChannel<IDeviceService>();

                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
                {
                    return error == SslPolicyErrors.None;
                };

                // To handle WebServiceExceptions.
                logger.Log(Category.Information, "Downloading the file.");
                byteFile = deviceService.DownloadFile(messageDetail, fileName, culture);
                logger.Log(Category.Information, "Get response from web service for download file.");
            }
            catch (Exception ex)
            {
                string errorMessage = string.Empty;
                // To handle WebServiceExceptions.
                if (ex is ProtocolException)
                {
                    ProtocolException pEx = ex as ProtocolException;
                    WebException webEx = pEx.InnerException as WebException;
                    if (pEx != null && webEx != null)
                    {
                        // The error body is kept as raw text and logged, not parsed. For
                        // non-protocol exceptions, the final log call writes an empty string after
                        // the detailed entries.
                        errorMessage = new StreamReader(webEx.Response.GetResponseStream()).ReadToEnd();
                    }
                }
                else
                {
                    logger.Log(Category.Exception, "INTERNAL_SERVER_ERROR while downloading version file.");
                    logger.Log(Category.Exception, ex);
                }

                logger.Log(Category.Exception, errorMessage);
            }

            return byteFile;
        }

        /// <summary>
        /// Sends the instrument's four current version strings and the culture name, and returns
        /// the server's update information. The model is created up front with its own
        /// MessageDetail, so even after a failure the caller gets a non-null MessageDetail to
        /// inspect.
        /// </summary>
        public SoftwareInformationModel CheckSoftwareUpdate(string currentFirmwareVersion, string currentApplicationVersion, string currentOSVersion, string currentSoftwareServiceVersion)
        {
            var softwareInformation = new SoftwareInformationModel();
            softwareInformation.MessageDetail = new MessageDetail();

            var logger = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);
            // To handle WebServiceExceptions.
            try
            {
                var messageDetail = new MessageDetail()
                {
                    Type = "UpdateDeviceSyncDetail",
                    Source = sessionInformation.SessionWorkflowID,
                    Destination = "SPARK_WEBAPP",
                    SessionType = "SPARK",

                };
                // The platform flag comes from USB_Interface_global.IsLinuxApp and is logged
                // before the call.
                messageDetail.IsLinuxOS = USB_Interface_global.IsLinuxApp; // Check OS_Version
                // Log message to file
                logger.Log(Category.Information, string.Format("messagedetail.IsLinuxOS {0}", messageDetail.IsLinuxOS));
                var culture = CultureInfo.CurrentCulture.Name;

                IDeviceService deviceService = ServiceHelper.GetServiceChannel<IDeviceService>();

                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
                {
                    return error == SslPolicyErrors.None;
                };

                // To handle WebServiceExceptions.

                logger.Log(Category.Information, "Checking for new version availability.");
                // A successful call replaces the whole model, including the pre-created
                // MessageDetail.
                softwareInformation = deviceService.CheckSoftwareUpdate(messageDetail, currentFirmwareVersion, currentApplicationVersion, currentOSVersion, currentSoftwareServiceVersion, culture);
                logger.Log(Category.Information, "Successfully checked the version availability.");
            }
            catch (Exception ex)
            {
                string errorMessage = string.Empty;
                // To handle WebServiceExceptions.
                if (ex is ProtocolException)
                {
                    ProtocolException pEx = ex as ProtocolException;
                    WebException webEx = pEx.InnerException as WebException;
                    if (pEx != null && webEx != null)
                    {
                        errorMessage = new StreamReader(webEx.Response.GetResponseStream()).ReadToEnd();
                        // After a protocol error, only MessageDetail takes the server's status and
                        // message. The rest of the model keeps its defaults. For other exceptions,
                        // MessageDetail stays default-constructed.
                        softwareInformation.MessageDetail = JsonHelper.JsonDeserialize<MessageDetail>(errorMessage);
                    }
                }
                else
                {
                    logger.Log(Category.Exception, "INTERNAL_SERVER_ERROR while checking update for the software.");
                    logger.Log(Category.Exception, ex);
                }
                

                logger.Log(Category.Exception, errorMessage);
            }            

            return softwareInformation;
        }

        /// <summary>
        /// Runs an adb shell command that sets the global install_non_market_apps setting to 1 on
        /// the connected device. Every exception inside the try is logged as a warning and none is
        /// rethrown.
        /// </summary>
        public void EnableUnkownSources()
        {
            var logger = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);
            try
            {
                string strCmdText;
                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();

                strCmdText = "shell settings put global install_non_market_apps 1";

                // adb.exe is expected in the application's base directory.
                startInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + @"\adb.exe";
                startInfo.Arguments = strCmdText;
                startInfo.CreateNoWindow = true;
                startInfo.RedirectStandardOutput = false;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // UseShellExecute must be false for CreateNoWindow to take effect, so no console
                // window appears.
                startInfo.UseShellExecute = false;

                Process[] procs;
                //Execute the command only when adb process is running
                procs = System.Diagnostics.Process.GetProcessesByName("adb");
                if (procs.Length > 0)
                {
                    if (procs[0].ProcessName == "adb")
                    {
                        // The start info goes to the first Process object found, which is then
                        // started. Close and Dispose release the handle right away, and nothing
                        // waits for the command or reads its output.
                        procs[0].StartInfo = startInfo;
                        procs[0].Start();
                        procs[0].Close();
                        procs[0].Dispose();
                        procs = null;
                       logger.Log(Category.Information, "Enabled option Security --> Unknown Sources for Device Serial No.:" + sessionInformation.VersionInformation.strInstSerialNumber);
                    }
                }
            }
            catch (Exception)
            {
                logger.Log(Category.Warning, "Unable to enable option Security --> Unknown Sources in LM1 Luminometer device");
            }
        }
        
        /// <summary>
        /// Reports a sync to the server with the sync mode as Int16, the host name and a user ID.
        /// On success it enables unknown sources on the device and returns the server's reply. On
        /// failure it returns the separate messageDetailOut.
        /// </summary>
        public MessageDetail UpdateDeviceDetails(SyncMode synchronizationMode, SyncType synchronizationType)
        {
            Int16 statusCode = 0;
            var logger = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);
            SerialComm SerialComm = new SerialComm();
            var messageDetail = new MessageDetail();
            var messageDetailOut = new MessageDetail();
            messageDetail.Type = "UpdateDeviceSyncDetail";
            messageDetail.Source = sessionInformation.SessionWorkflowID;
            messageDetail.Destination = "SPARK_WEBAPP";
            messageDetail.SessionType = "SPARK";
            messageDetail.StatusCode = 0;
            messageDetail.ErrorMessage = "";
            var culture = CultureInfo.CurrentCulture.Name;
            // To get host name of system
            var hostName = System.Net.Dns.GetHostName();
            // The user ID stays 0 for every sync type except AutoDownload, which sends the
            // logged-in user from the UserSession singleton.
            var currentUserId = 0;
            if (synchronizationType == SyncType.AutoDownload)
            {
                currentUserId = UserSession.GetInstance().LoggedInUserId;
            }

            IDeviceService deviceService = ServiceHelper.GetServiceChannel<IDeviceService>();

            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
            {
                return error == SslPolicyErrors.None;
            };

            // To handle WebServiceExceptions.

            try
            {
                messageDetail = deviceService.UpdateDeviceSyncDetail(messageDetail, culture, (Int16)synchronizationMode, hostName, currentUserId);
                logger.Log(Category.Information, "Updated Device Synch details for Device Serial No.:" + sessionInformation.VersionInformation.strInstSerialNumber);
                // Runs only after a successful update. It catches failures from launching adb
                // itself, so those do not turn this result into a failure.
                this.EnableUnkownSources();
                return messageDetail;
            }
            catch (Exception ex)
            {
                string errorMessage = string.Empty;
                               
                if (ex is ProtocolException)
                {
                    ProtocolException pEx = ex as ProtocolException;
                    WebException webEx = pEx.InnerException as WebException;
                    if (pEx != null && webEx != null)
                    {
                        // The server's status code from the deserialized detail is passed to the
                        // caller. When that status is 0, the caller receives ALREADY_REGISTERED.
                        // The same detail also chooses the log message.
                        messageDetail = JsonHelper.JsonDeserialize<MessageDetail>(new StreamReader(webEx.Response.GetResponseStream()).ReadToEnd());
                        statusCode = messageDetail.StatusCode;
                        messageDetailOut.StatusCode = statusCode == 0 ? (Int16)StatusCode.ALREADY_REGISTERED : statusCode;
                    }

                    // The log message is chosen from the deserialized server detail. If none was
                    // read, the request header is checked, and its StatusCode is 0.
                    if (messageDetail.StatusCode == (Int16)StatusCode.INTERNAL_SERVER_ERROR)
                    {
                        logger.Log(Category.Exception, "Internal Server Error while Updating Device Sync Details");
                    }
                    else
                    {
                        logger.Log(Category.Exception, "Failed to update device sync details for Device Serial No.:" + sessionInformation.VersionInformation.strInstSerialNumber);
                    }
                }
                else
                {
                    logger.Log(Category.Exception, "Internal Server Error while Updating Device Sync Details");
                    logger.Log(Category.Exception, ex);
                    messageDetailOut.StatusCode = (Int16)StatusCode.INTERNAL_SERVER_ERROR;
                }
                
                            
            }

            // This is reached only on failure. The result is the server's status (or
            // ALREADY_REGISTERED when it is 0) or INTERNAL_SERVER_ERROR as set above, or a
            // default detail when a ProtocolException carries no WebException.
            return messageDetailOut;
        }

        /// <summary>
        /// Logs in either as the device (true: the instrument serial number with a null password)
        /// or as the session user (false: user name plus the password encrypted by
        /// EncryptionHelper). It returns the server's reply, the parsed error detail, or the
        /// unchanged request header.
        /// </summary>
        public MessageDetail Authentication(bool deviceAuthentication)
        {
            var logger = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);
            this._locator = new ViewModelLocator();
            string errorMessage = string.Empty;
            IUserAuthentication authChannel = ServiceHelper.GetServiceChannel<IUserAuthentication>();
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
            {
                return error == SslPolicyErrors.None;
            };
            MessageDetail messageDetail = new MessageDetail();
            messageDetail.Type = "Authentication";
            messageDetail.Source = sessionInformation.SessionWorkflowID;
            messageDetail.Destination = "SPARK_WEBAPP";
            messageDetail.SessionType = "SPARK";
            messageDetail.StatusCode = 0;
            messageDetail.ErrorMessage = string.Empty;
            var culture = CultureInfo.CurrentCulture.Name;
            LoginUserModel loginUser = new LoginUserModel();
            if (deviceAuthentication)
            {
                loginUser.UserName = sessionInformation.VersionInformation.strInstSerialNumber;
                loginUser.Password = null;
            }
            else
            {
                loginUser.UserName = sessionInformation.UserName;
                loginUser.Password = EncryptionHelper.Encrypt(sessionInformation.Password);
            }

            // The login request type is the session's SessionType, not the fixed "SPARK" used in
            // the header.
            loginUser.RequestType = sessionInformation.SessionType;
            try
            {
                // On success, the caller reads StatusCode from this reply. RegisterDevice, for
                // example, continues only on SUCCESS.
                messageDetail = authChannel.AuthenticateUser(messageDetail, loginUser, culture);
            }
            catch (Exception ex)
            {
                logger.Log(Category.Exception, "Error occured while performing authentication.");


                if (ex is ProtocolException)
                {
                    ProtocolException pEx = ex as ProtocolException;
                    WebException webEx = pEx.InnerException as WebException;
                    if (pEx != null && webEx != null)
                    {
                        errorMessage = new StreamReader(webEx.Response.GetResponseStream()).ReadToEnd();
                        messageDetail = JsonHelper.JsonDeserialize<MessageDetail>(errorMessage);
                        // After parsing, the log text becomes "status : message". For example, a
                        // body with StatusCode 5 and ErrorMessage "x" is logged as "5 : x".
                        errorMessage = messageDetail.StatusCode + " : " + messageDetail.ErrorMessage;
                    }
                }
                else
                {
                    logger.Log(Category.Exception, "Error occured while performing authentication.");

                    logger.Log(Category.Exception, ex);
                }

                logger.Log(Category.Exception, errorMessage);
            }
            
            return messageDetail;
        }

        /// <summary>
        /// Builds the header for adding a test result without making any service call. Source is
        /// copied when this runs, so calling it after EstablishConnection gives the current
        /// workflow ID.
        /// </summary>
        public MessageDetail InitializeResult()
        {
            return new MessageDetail()
            {
                Type = "AddTestResult",
                Source = sessionInformation.SessionWorkflowID,
                Destination = "SPARK_WEBAPP",
                SessionType = "SPARK",
                StatusCode = 0,
                ErrorMessage = string.Empty,
            };
        }

        /// <summary>
        /// Tells the test result service that synchronization of resultId has finished, passing
        /// isAdhoc through. It returns the server's reply, or after a failure the parsed error
        /// detail or the request header.
        /// </summary>
        public MessageDetail CompleteTestResultSynchronization(long resultId, bool isAdhoc)
        {
            MessageDetail messageDetailOut = new MessageDetail();
            Logger logger = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);
            // The header type reads "GetApplicationData" even though the call completes a test
            // result sync.
            messageDetailOut.Type = "GetApplicationData";
            messageDetailOut.Destination = "SPARK_WEBAPP";
            messageDetailOut.SessionType = "SPARK";
            messageDetailOut.StatusCode = 0;
            messageDetailOut.ErrorMessage = "";
            messageDetailOut.Source = sessionInformation.SessionWorkflowID;
            var culture = CultureInfo.CurrentCulture.Name;
            
            ITestResultService testResultServiceChannel = ServiceHelper.GetServiceChannel<ITestResultService>();
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
            {
                return error == SslPolicyErrors.None;
            };

            // To handle WebServiceExceptions.
            try
            {
                messageDetailOut = testResultServiceChannel.CompleteTestResultSynchronization(messageDetailOut, culture, resultId, isAdhoc);
            }
            catch (Exception ex)
            {
                logger.Log(Category.Exception, "Error occured while performing complete result synchronization.");
                string errorMessage = string.Empty;

                // Only a ProtocolException with an inner WebException replaces the returned header
                // with the server's detail. Any other exception leaves the request header with
                // StatusCode 0 and logs an empty message after the generic line.
                if (ex is ProtocolException)
                {
                    ProtocolException pEx = ex as ProtocolException;
                    WebException webEx = pEx.InnerException as WebException;
                    if (pEx != null && webEx != null)
                    {
                        errorMessage = new StreamReader(webEx.Response.GetResponseStream()).ReadToEnd();
                        messageDetailOut = JsonHelper.JsonDeserialize<MessageDetail>(errorMessage);
                        errorMessage = messageDetailOut.StatusCode + " : " + messageDetailOut.ErrorMessage;
                    }
                }
                logger.Log(Category.Exception, errorMessage);
            }

     
            return messageDetailOut;
        }

        /// <summary>
        /// Sends imageInfo to the master data service and returns the server's version of it. On
        /// any exception the argument comes back as it was passed, and the server's error detail is
        /// only logged.
        /// </summary>
        public TestPointImageInfo GetTestPointImageData(TestPointImageInfo imageInfo)
        {
            MessageDetail messageDetailOut = new MessageDetail();
            Logger logger = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);
            messageDetailOut.Type = "TestPointImageData";
            messageDetailOut.Destination = "SPARK_WEBAPP";
            messageDetailOut.SessionType = "SPARK";
            messageDetailOut.StatusCode = 0;
            messageDetailOut.ErrorMessage = "";
            messageDetailOut.Source = sessionInformation.SessionWorkflowID; 
            var culture = CultureInfo.CurrentCulture.Name;

            IMasterDataService masterDataServiceChannel = ServiceHelper.GetServiceChannel<IMasterDataService>();
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
            {
                return error == SslPolicyErrors.None;
            };

            // To handle WebServiceExceptions.
            try
            {
                imageInfo = masterDataServiceChannel.GetTestPointImageData(messageDetailOut, culture, imageInfo);
            }
            catch (Exception ex)
            {
                logger.Log(Category.Exception, "Error occured while retrieving test point image data.");
                string errorMessage = string.Empty;

                if (ex is ProtocolException)
                {
                    ProtocolException pEx = ex as ProtocolException;
                    WebException webEx = pEx.InnerException as WebException;
                    if (pEx != null && webEx != null)
                    {
                        errorMessage = new StreamReader(webEx.Response.GetResponseStream()).ReadToEnd();
                        messageDetailOut = JsonHelper.JsonDeserialize<MessageDetail>(errorMessage);
                        errorMessage = messageDetailOut.StatusCode + " : " + messageDetailOut.ErrorMessage;
                    }
                }
                else
                {
                    logger.Log(Category.Exception, ex);
                }

                logger.Log(Category.Exception, errorMessage);
            }

            return imageInfo;
        }

        public ApplicationData GetApplicationData()
        {
            string errorMessage = string.Empty;
            var logger = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);
            ApplicationData applicationData = new ApplicationData();

            MessageDetail messageDetail = new MessageDetail();
            messageDetail.Type = "GetApplicationData";
            messageDetail.Source = "SPARK_SM";
            messageDetail.Destination = "SPARK_WEBAPP";
            messageDetail.SessionType = "SPARK";
            messageDetail.StatusCode = 0;
            messageDetail.ErrorMessage = "";
            // This second assignment replaces the "SPARK_SM" set above, so the request carries the
            // session workflow ID.
            messageDetail.Source = sessionInformation.SessionWorkflowID;
            var culture = CultureInfo.CurrentCulture.Name;
            IApplicationDataService applicationDataService = ServiceHelper.GetServiceChannel<IApplicationDataService>();
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
            {
                return error == SslPolicyErrors.None;
            };

            // To handle WebServiceExceptions.
            try
            {
                applicationData = applicationDataService.GetApplicationData(messageDetail, true, culture);
            }
            catch (Exception ex)
            {
                logger.Log(Category.Exception, "INTERNAL_SERVER_ERROR while feteching ApplicationData" + ex.StackTrace);
                if (ex is ProtocolException)
                {
                    ProtocolException pEx = ex as ProtocolException;
                    WebException webEx = pEx.InnerException as WebException;
                    if (pEx != null && webEx != null)
                    {
                        errorMessage = new StreamReader(webEx.Response.GetResponseStream()).ReadToEnd();
                        messageDetail = JsonHelper.JsonDeserialize<MessageDetail>(errorMessage);
                    }

                    // Any status other than SUCCESS, not only INTERNAL_SERVER_ERROR, gets the
                    // extra log line.
                    if (messageDetail.StatusCode != (Int16)StatusCode.SUCCESS)
                    {
                        logger.Log(Category.Exception, "INTERNAL_SERVER_ERROR while feteching ApplicationData");
                    }
                }
                else
                {
                    logger.Log(Category.Exception, ex);
                }

                // Every failure, protocol or not, is also recorded through ExceptionManager under
                // "GetApplicationData".
                ExceptionManager.LogException(ex, "SyncManager", "GetApplicationData");
            }

            // A new, empty ApplicationData is returned when the call fails.
            return applicationData;
        }
        /// <summary>
        /// Fetches the database ID using only the culture name, with no request header. It sets no
        /// certificate callback, so whatever callback was last assigned in the process applies. If
        /// none was assigned, default validation applies. Returns an empty string on failure.
        /// </summary>
        public string GetDatabaseId()
        {
            string errorMessage = string.Empty;
            string output = string.Empty;
            Logger logger = null;
            try
            {
                logger = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);
                IDeviceService deviceService = ServiceHelper.GetServiceChannel<IDeviceService>();
               
                var culture = CultureInfo.CurrentCulture.Name;
                output= deviceService.GetDatabaseId(culture);
                
            }
            catch (Exception ex)
            {
                if (ex is ProtocolException)
                {
                    ProtocolException pEx = ex as ProtocolException;
                    WebException webEx = pEx.InnerException as WebException;
                    MessageDetail messageDetail = new MessageDetail();
                    if (pEx != null && webEx != null)
                    {
                        messageDetail = JsonHelper.JsonDeserialize<MessageDetail>(new StreamReader(webEx.Response.GetResponseStream()).ReadToEnd());
                    }

                    // A parsed server status other than SUCCESS is logged with the same text used
                    // for master data failures. The local detail is then discarded.
                    if (messageDetail.StatusCode != (Int16)StatusCode.SUCCESS)
                    {
                        logger.Log(Category.Exception, "INTERNAL_SERVER_ERROR while feteching Master data.");
                    }
                }
                else
                {
                    logger.Log(Category.Exception, ex);
                }
            }

            return output;
        }
        /// <summary>
        /// Downloads the organization's master data and returns it. On failure it returns an empty
        /// MasterDataModel after logging and recording the exception.
        /// </summary>
        public MasterDataModel DownloadMasterData()
        {
            string errorMessage = string.Empty;
            var logger = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);

            IMasterDataService masterDataService = ServiceHelper.GetServiceChannel<IMasterDataService>();

            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
            {
                return error == SslPolicyErrors.None;
            };

            // To handle WebServiceExceptions.
            SerialComm SerialComm = new SerialComm();
            MessageDetail messageDetail = new MessageDetail();
            MasterDataModel masterData = new MasterDataModel();
            var session = UserSession.GetInstance();
            // For NG3 instruments with a user session, the logged-in user ID is appended to the
            // type after a "|". For example, user 42 gives "GetMasterData|42". Other models, or a
            // null session, send plain "GetMasterData".
            if (session != null && DeviceSession.GetInstance().VersionInformation.PlatformModelNo == "NG3")
            {
                messageDetail.Type = "GetMasterData|" + session.LoggedInUserId.ToString();
            }
            else
            {
                messageDetail.Type = "GetMasterData";
            }
            messageDetail.Source = "SPARK_SM";
            messageDetail.Destination = "SPARK_WEBAPP";
            messageDetail.SessionType = "SPARK";
            messageDetail.StatusCode = 0;
            messageDetail.ErrorMessage = string.Empty;
            // Overrides the "SPARK_SM" above, so Source is the session workflow ID.
            messageDetail.Source = sessionInformation.SessionWorkflowID;
            var culture = CultureInfo.CurrentCulture.Name;

            // The session's isDBClear flag is forwarded to the server with the request.
            messageDetail.isDBClear = sessionInformation.isDBClear;
            try
            {
                masterData = masterDataService.GetOrganizationMasterData(messageDetail, culture);
            }
            catch (Exception ex)
            {
                logger.Log(Category.Exception, "INTERNAL_SERVER_ERROR while feteching Master data.");

                if (ex is ProtocolException)
                {
                    ProtocolException pEx = ex as ProtocolException;
                    WebException webEx = pEx.InnerException as WebException;
                    if (pEx != null && webEx != null)
                    {
                        messageDetail = JsonHelper.JsonDeserialize<MessageDetail>(new StreamReader(webEx.Response.GetResponseStream()).ReadToEnd());
                    }

                    if (messageDetail.StatusCode != (Int16)StatusCode.SUCCESS)
                    {
                        logger.Log(Category.Exception, "INTERNAL_SERVER_ERROR while feteching Master data.");
                    }
                }
                else
                {
                    logger.Log(Category.Exception, ex);
                }

                // Every failure is also recorded through ExceptionManager under "GetMasterData",
                // after the category-specific logging.
                ExceptionManager.LogException(ex, "SyncManager", "GetMasterData");
            }

            return masterData;
        }

        /// <summary>
        /// Asks the device service for the level-one plant name and returns it. Any failure leaves
        /// the empty string. Like GetLuminoMeterInfo, the header reuses the "EstablishConnection"
        /// type.
        /// </summary>
        public string GetLevelOnePlant()
        {
            string output = string.Empty; ;
            var logger = new Logger(this.logFileBasePath, "SyncManager", this.logFileName);
            MessageDetail messageDetail = new MessageDetail();
            messageDetail.Type = "EstablishConnection";
            messageDetail.Source = sessionInformation.SessionWorkflowID;
            messageDetail.Destination = "SPARK_WEBAPP";
            messageDetail.SessionType = "SPARK";
            messageDetail.StatusCode = 0;
            messageDetail.ErrorMessage = "";
            logger.Log(Category.Information, "GETTING_LEVEL_ONE_STARTED");
            IDeviceService deviceService = ServiceHelper.GetServiceChannel<IDeviceService>();

            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) =>
            {
                return error == SslPolicyErrors.None;
            };

            var culture = CultureInfo.CurrentCulture;
            try
            {
                output = deviceService.GetLevelOneName(messageDetail, culture.Name);
            }
            catch (Exception ex)
            {
                string errorMessage = string.Empty;
                // To handle WebServiceExceptions.
                if (ex is ProtocolException)
                {
                    ProtocolException pEx = ex as ProtocolException;
                    WebException webEx = pEx.InnerException as WebException;
                    if (pEx != null && webEx != null)
                    {
                        messageDetail = JsonHelper.JsonDeserialize<MessageDetail>(new StreamReader(webEx.Response.GetResponseStream()).ReadToEnd());
                    }

                    // An internal server error gets its own log text. Every other protocol failure
                    // is logged as GETTING_LEVEL_ONE_FAILED and recorded through ExceptionManager.
                    if (messageDetail.StatusCode == (Int16)StatusCode.INTERNAL_SERVER_ERROR)
                    {
                        logger.Log(Category.Exception, "INTERNAL_SERVER_ERROR while Collecting Level One Plant");
                    }
                    else
                    {
                        logger.Log(Category.Exception, "GETTING_LEVEL_ONE_FAILED");
                        ExceptionManager.LogException(ex, "Level One Plant", "SyncManager");
                    }
                }
                else
                {
                    logger.Log(Category.Exception, "INTERNAL_SERVER_ERROR while Collecting Level One Plant");
                    logger.Log(Category.Exception, ex);
                    // The status is set only on the local header. The caller receives just the
                    // empty output string.
                    messageDetail.StatusCode = (Int16)StatusCode.INTERNAL_SERVER_ERROR;
                }
            }

            return output;
        }
    }
}
