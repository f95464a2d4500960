using System.Diagnostics.CodeAnalysis;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Data
{
    /// <summary>
    /// Super Class to hold Constants
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Constant
    {
        /// <summary>
        /// BaudRate for Serial Communication - 57600.
        /// </summary>
        public const int BaudRate = 57600;

        /// <summary>
        /// BaudRate command
        /// </summary>
        public const string baudrateCommand = "<Baud Rate>,";

        /// <summary>
        /// Date Command
        /// </summary>
        public const string dateCommand = "<Date>,";

        /// <summary>
        /// Date Format which
        /// </summary>
        public const string dateFormat = "yy/MM/dd H:mm:ss";

        /// <summary>
        /// DataBits for Serial Communication - 8.
        /// </summary>
        public const int DataBits = 8;

        /// <summary>
        /// ReadBufferSize - 2048 bytes.
        /// </summary>
        public const int ReadBufferSize = 2048;

        /// <summary>
        /// WriteBufferSize - 6144 bytes.
        /// </summary>
        public const int WriteBufferSize = 6144;

        /// <summary>
        /// strSoftwareVersionNumber
        /// </summary>
        public const string strSoftwareVersionNumber = "49";

        /// <summary>
        /// databaseId
        /// </summary>
        public const string databaseId = "";

        public const string ftdi = "FTDI";

        /// <summary>
        /// Address separator
        /// </summary>
        public const string comma = ",";

        /// <summary>
        /// SENDSPREQ
        /// </summary>
        public const string sendsppreq = "SENDSPREQ";

        /// <summary>
        /// SENDSP
        /// </summary>
        public const string sendsp = "SENDSP";

        /// <summary>
        /// ATP
        /// </summary>
        public const string ATP = "ATP";

        /// <summary>
        /// Aqua-Trace Free
        /// </summary>
        public const string ATF = "Aqua-Trace Free";

        /// <summary>
        /// Aqua-Trace Total
        /// </summary>
        public const string ATT = "Aqua-Trace Total";

        /// <summary>
        /// OK
        /// </summary>
        public const string ok = "OK";

        /// <summary>
        /// These values equal their names. Sender and receiver must use the same constant, because
        /// a plain string comparison is case sensitive.
        /// </summary>
        public const string CloseWindow = "CloseWindow";

        public const string NewCleanTraceWindow = "NewCleanTraceWindow";

        public const string Connected = "Connected";

        public const string LoginWindow = "LoginWindow";

        public const string DobuleColon = "";

        /// <summary>
        /// This is static rather than const, so it is read at run time and any code can reassign
        /// it, which would affect every later reader.
        /// </summary>
        public static string AddLuminometerRequest = "AddLuminometerRequest";

        /// <summary>
        ///  DELSPRES
        /// </summary>
        public const string delspres = "DELSPRES";

        /// <summary>
        ///  DELUPRES
        /// </summary>
        public const string delupres = "DELUPRES";

        /// <summary>
        ///  GETVERNO
        /// </summary>
        public const string getversion = "GETVERNO";

        /// <summary>
        ///  COLLUPRES
        /// </summary>
        public const string collupres = "COLLUPRES";

        /// <summary>
        ///  COLLRESSUMM
        /// </summary>
        public const string collressumm = "COLLRESSUMM";

        /// <summary>
        /// Compare sample plan IDs against this constant instead of the literal 1.
        /// </summary>
        public const int UnplannedSamplePlanId = 1;

        /// <summary>
        ///  COLLSPRES
        /// </summary>
        public const string collspres = "COLLSPRES";

        /// <summary>
        ///  DELRES
        /// </summary>
        public const string delres = "DELRES";

        /// <summary>
        ///  DELSP
        /// </summary>
        public const string delsp = "DELSP";

        /// <summary>
        ///  SETBAUDRATE
        /// </summary>
        public const string setbaudrate = "SETBAUDRATE";

        /// <summary>
        ///  SETDATE
        /// </summary>
        public const string setdate = "SETDATE";

        /// <summary>
        ///  COLLSPRESSUMM
        /// </summary>
        public const string collspressumm = "COLLSPRESSUMM";

        /// <summary>
        ///  DELALL
        /// </summary>
        public const string delall = "DELALL";

        /// <summary>
        /// This and the next key are static, not const, so they are read at run time and can be
        /// reassigned.
        /// </summary>
        public static string LogFileBasePathKey = "logFileBasePath";
        public static string LogFileNameKey = "logFileName";

        /// <summary>
        /// ProductType - SPARK_INSTRUMENT
        /// </summary>
        public const string spark_instrument = "SPARK_INSTRUMENT";

        /// <summary>
        /// ProductType - WebApp
        /// </summary>
        public const string webapp = "WebApp";

        /// <summary>
        /// ProductType - SPARK
        /// </summary>
        public const string spark = "SPARK";

        /// <summary>
        /// ProductType - SPARK_SM
        /// </summary>
        public const string spark_sm = "SPARK_SM";

        /// <summary>
        /// Carriage return followed by line feed, which is two characters.
        /// </summary>
        public const string vbcrlf = "\r\n";

        /// <summary>
        /// Separate from webapp ("WebApp"). The two values differ in both case and prefix, so they
        /// never match each other.
        /// </summary>
        public const string spark_webapp = "SPARK_WEBAPP";

        /// <summary>
        /// Driver Install Folder name.
        /// </summary>
        public const string DriverInstall_FolderName = "DriverInstall";

        /// <summary>
        /// Driver Install Folder name.
        /// </summary>
        public const string DPINST_FolderName = "dpinst";

        /// <summary>
        /// Driver Install Driver file folder name.
        /// </summary>
        public const string USBDriver_FolderName = "USB Driver";

        /// <summary>
        /// Driver Install Driver file folder name.
        /// </summary>
        public const string SparkUSBDriver_FolderName = "Spark_usb_driver";

        /// <summary>
        /// Driver Install Setup file name.
        /// </summary>
        public const string DriverInstall_SetupFile = "CDM21214_Setup.exe";

        /// <summary>
        /// Platform driver.using in MainWindowViewModel 
        /// </summary>
        public const string FTDI_FolderName = "FTDI-Driver";

        /// <summary>
        /// Platform driver.using in MainWindowViewModel 
        /// </summary>
        public const string ADB_FolderName = "ADB-Driver";

        /// <summary>
        /// Platform driver.using in MainWindowViewModel 
        /// </summary>
        public const string RNDIS_FolderName = "RNDIS-Driver";

        /// <summary>
        /// These names come in Request/Response pairs, and each value matches its constant name.
        /// </summary>
        public const string AddResultRequest = "AddResultRequest";

        public const string AddResultResponse = "AddResultResponse";

        public const string MasterDataRequest = "MasterDataRequest";

        public const string MasterDataResponse = "MasterDataResponse";

        public const string ApplicationDataRequest = "ApplicationDataRequest";

        public const string ApplicationDataResponse = "ApplicationDataResponse";

        public const string CompleteSyncRequest = "CompleteSyncRequest";

        public const string CompleteSyncResponse = "CompleteSyncResponse";

        public const string SetImageRequest = "SetImageRequest";

        public const string SetImageResponse = "SetImageResponse";

        public const string FirmwareUpgradeRequest = "FirmwareUpgradeRequest";

        public const string FirmwareUpgradeResponse = "FirmwareUpgradeResponse";

        public const string BaudrateRequest = "BaudrateRequest";

        public const string BaudrateResponse = "BaudrateResponse";

        public const string GetVersionRequest = "GetVersionRequest";

        public const string GetVersionResponse = "GetVersionResponse";

        public const string RetrieveResultSummaryRequest = "RetrieveResultSummaryRequest";

        public const string RetrieveResultSummaryResponse = "RetrieveResultSummaryResponse";

        /// <summary>
        /// This has no Response counterpart here, and MarkResultUploaded below has no pair at all.
        /// </summary>
        public const string CollectSamplePlanResultRequest = "CollectSamplePlanResultRequest";

        public const string MarkResultUploaded = "MarkResultUploaded";

        /// <summary>
        /// AddTestResult
        /// </summary>
        public const string AddTestResult = "AddTestResult";

        /// <summary>
        /// CheckTestPointImageRequireRequest
        /// </summary>
        public const string CheckImageRequireRequest = "CheckTestPointImageRequireRequest";

        /// <summary>
        /// CheckTestPointImageRequireResponse
        /// </summary>
        public const string CheckImageRequireResponse = "CheckTestPointImageRequireResponse";

        /// <summary>
        /// UpdateDeviceSyncDetail
        /// </summary>
        public const string UpdateDeviceSyncDetail = "UpdateDeviceSyncDetail";

        /// <summary>
        /// Disconnect
        /// </summary>
        public const string Disconnect = "Disconnect";

        /// <summary>
        /// Manual Mode Disconnect
        /// </summary>
        public const string ManualModeDisconnect = "ManualModeDisconnect";

        /// <summary>
        /// Establish Connection
        /// </summary>
        public const string EstablishConnection = "EstablishConnection";

        /// <summary>
        /// Date Format - "yyyy/MM/dd H:mm:ss"
        /// </summary>
        public const string DateFormat = "yyyy/MM/dd H:mm:ss";

        /// <summary>
        /// Parallel to spark_instrument and spark: an _INSTRUMENT value and a bare value.
        /// </summary>
        public const string FSD_INSTRUMENT = "FSD_INSTRUMENT";
        public const string FSD = "FSD";

        /// <summary>
        /// Check CurrentSoftware Request/Response
        /// </summary>
        public const string CheckCurrentSoftwareRequest = "CheckCurrentSoftwareRequest";
        /// <summary>
        /// Pairs with CheckCurrentSoftwareRequest above.
        /// </summary>
        public const string CheckCurrentSoftwareResponse = "CheckCurrentSoftwareResponse";

        /// <summary>
        /// Software Upgrade  Request/Response
        /// </summary>
        public const string SoftwareUpgradeRequest = "SoftwareUpgradeRequest";
        /// <summary>
        /// The constant name uses different casing, but its value "SoftwareUpgradeResponse" matches
        /// the request value's prefix. Refer to it by the name exactly as spelled.
        /// </summary>
        public const string SOftwareUpgradeResponse = "SoftwareUpgradeResponse";

        /// <summary>
        /// For Integration purpose MasterData will be fetched.
        /// </summary>
        public const string GetMasterData = "GetMasterData";

        /// <summary>
        /// For Integration purpose Authentication will be done.
        /// </summary>
        public const string Authentication = "Authentication";

        /// <summary>
        /// For Integration purpose ApplicationData will be fetched.
        /// </summary>
        public const string GetApplicationData = "GetApplicationData";

        /// <summary>
        /// For Integration purpose Device will be Registered.
        /// </summary>
        public const string RegisterDevice = "RegisterDevice";

        #region Keys

        /// <summary>
        /// This value and the values of resultSet, samplePlanID and samplePlanName equal the names
        /// of SamplePlan properties. If they are used to bind to those properties, renaming either
        /// side breaks the link.
        /// </summary>
        public const string actualResultNum = "ActualResultNum";

        public const string TestPointImageData = "TestPointImageData";

        /// <summary>
        /// From here on, most keys are the constant name with its first letter upper-cased; for
        /// example, oKButton gives "OKButton" and delete gives "Delete".
        /// </summary>
        public const string authenticatedText = "AuthenticatedText";

        /// <summary>
        /// Contains spaces, so it does not equal the SamplePlanModel.TotalNumberofResults property
        /// name and cannot be used to look up that property.
        /// </summary>
        public const string TotalNumberofResults = "Total Number of Results";

        public const string authenticationButton = "AuthenticationButton";

        public const string cancelButton = "CancelButton";

        public const string cleanTraceSyncText = "CleanTraceSyncText";

        public const string connectionStatusInfo = "ConnectionStatusInfo";

        public const string connectionTab = "ConnectionTab";

        public const string connectionText = "ConnectionText";

        public const string deviceNameText = "DeviceNameText";

        public const string discoverButton = "DiscoverButton";

        public const string downloadSPButton = "DownloadSPButton";

        public const string labelUserName = "LabelUserName";

        public const string listBoxVersionInfo = "ListBoxVersionInfo";

        public const string oKButton = "OKButton";

        public const string pairButton = "PairButton";

        public const string pairedTab = "PairedTab";

        public const string registerDeviceButton = "RegisterDeviceButton";

        public const string rememberedText = "RememberedText";

        public const string removeButton = "RemoveButton";

        public const string resultSet = "ResultSet";

        public const string retrieveResultsButton = "RetrieveResultsButton";

        public const string samplePlanID = "SamplePlanID";

        public const string samplePlanName = "SamplePlanName";

        public const string delete = "Delete";

        public const string BlueToothTab = "BlueToothTab";

        public const string uploadResultButton = "UploadResultButton";

        /// <summary>
        /// All upper case, whereas SparkPlatform below is mixed case, so a case-sensitive
        /// comparison must use each value as written.
        /// </summary>
        public const string ng3Platform = "NG3";

        public const string SparkPlatform = "Spark";

        public const string SyncManager = "SyncManager";

        /// <summary>
        /// Kept as text so the leading zero survives; int.Parse gives 1. Ordinal string comparison
        /// with strSoftwareVersionNumber ("49") works here only because both have two digits.
        /// </summary>
        public const string DefaultSoftwareVersion = "01";

        /// <summary>
        /// Pairs with HideBusy; each show should be followed by a hide.
        /// </summary>
        public const string ShowBusy = "ShowBusy";

        public const string HideBusy = "HideBusy";

        public const string ServiceUserName = "defaultuser";

        public const string ServicePassword = "<service-password>";

        #endregion
    }
}
