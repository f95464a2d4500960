namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Class which holds the constant values for installer
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Constant value for Fetching USB port status from Win32_PnpEntity
        /// </summary>
        public const string USB_PORT_WM_FETCH_QUERY = "SELECT Caption FROM Win32_PnPEntity where DeviceID Like 'USB%'";

        /// <summary>
        /// Constant value for Fetching Processor details from Win32_Processor
        /// </summary>
        public const string CPU_WM_FETCH_QUERY = "SELECT * FROM Win32_Processor";

        /// <summary>
        /// Constant value for Fetching physical memory details from Win32_OperatingSystem
        /// </summary>
        public const string PHYSICAL_MEMORY_WM_FETCH_QUERY = "SELECT FreePhysicalMemory,TotalVisibleMemorySize from Win32_OperatingSystem";

        /// <summary>
        /// Constant value for SQL server machine registry fetch path
        /// </summary>
        public const string SQL_SERVER_REGISTRY_KEY = @"SOFTWARE\Microsoft\Microsoft SQL Server";

        /// <summary>
        /// Constant value for SQL server instances names
        /// </summary>
        public const string SQL_SERVER_INSTANCES_KEY = "InstalledInstances";

        /// <summary>
        /// Constant value for replacing connection string for connecting SQL server
        /// </summary>
        public const string CONNECTION_STRING_DATASOURCE_KEY = "[DATASOURCE]";

        /// <summary>
        /// Constant value for fetching IIS version key MajorVersion
        /// </summary>
        public const string IIS_MAX_VERSION_KEY = "MajorVersion";

        /// <summary>
        /// Constant value for fetching IIS minor version key
        /// </summary>
        public const string IIS_MIN_VERSION_KEY = "MinorVersion";

        /// <summary>
        /// Constant value for reading display name from regitry path. display has most of the values. We can fetch .Net framework versions from display name (v4.0.30319, v3.5.30729)
        /// </summary>
        public const string REG_KEY_DISPLAY_NAME = "DisplayName";

        /// <summary>
        /// Constant value for free physical memory property of Win32_OperatingSystem
        /// </summary>
        public const string FREE_PHYSICAL_MEMORY = "FreePhysicalMemory";

        /// <summary>
        /// Constant value for running IIS enable command
        /// </summary>
        public const string IIS_FEATURES_ENABLE_COMMAND = "/NoRestart /Online /Enable-Feature {0}";

        /// <summary>
        /// Constant value for test - running DISM command to get IIS feature details from Windows
        /// </summary>
        public const string DISM_COMMAND = "DISM";

        /// <summary>
        /// Constant value for test - running DISM command to get IIS feature details from Windows
        /// </summary>
        public const string IIS_FEATURE_NAME = "/FeatureName:{0}";

        /// <summary>
        /// Constant value for test - running DISM command to get IIS feature details from Windows
        /// </summary>
        public const string DISM_GET_FEATURE_NAME = "/Online /Get-FeatureInfo /FeatureName:{0}";

        /// <summary>
        /// Constant values for getting response from DISM command output - Feature Name key
        /// </summary>
        public const string DISM_RESULT_KEY_FEATURE_NAME = "Feature Name :";

        /// <summary>
        /// Constant values for getting response from DISM command output - State key
        /// </summary>
        public const string DISM_RESULT_KEY_STATE = "State :";

        /// <summary>
        /// Constant value for fetching the Access details from registry
        /// </summary>
        public const string MSACCESS_NAME_KEY = "Access.Application.";

        /// <summary>
        /// Constant value for fetching the excel details from registry
        /// </summary>
        public const string MSEXCEL_NAME_KEY = "Excel.Application.";

        /// <summary>
        /// Constant value for fetching the OS service pack details from registry
        /// </summary>
        public const string SERVICE_PACK_KEY = "SP";

        /// <summary>
        /// Constant value for the Name property key
        /// </summary>
        public const string NAME = "Name";

        /// <summary>
        /// Constant value for the processor maximum clock speed property key
        /// </summary>
        public const string MAX_CLOCK_SPEED = "MaxClockSpeed";

        /// <summary>
        /// Constant value for common usage
        /// </summary>
        public const string FRAMEWORK_VERSION_STARTS = "v";

        /// <summary>
        /// Constant value for running SQL server express database service
        /// </summary>
        public const string SQL_SERVICE_COMMAND = "MSSQL$SQLEXPRESS";

        /// <summary>
        /// Constant value for running IIS service
        /// </summary>
        public const string IIS_SERVICE_COMMAND = "IISADMIN";

        /// <summary>
        /// Constant value for SQL service name format
        /// </summary>
        public const string SQL_SERVICE_NAME_FORMAT = "MSSQL${0}";

        /// <summary>
        /// Constant value for the default SQL server service name
        /// </summary>
        public const string SQL_DEFAULT_SERVICE = "MSSQLSERVER";

        /// <summary>
        /// Constant value for matching characters which are not letters, digits or spaces
        /// </summary>
        public const string REGEX_CHARS_NUMERIC_ALINE = "[^A-Za-z0-9 ]";

        /// <summary>
        /// Constant value for services running status
        /// </summary>
        public const string SERVICE_RUNNING_STATUS = "Running";

        /// <summary>
        /// Constant value for services stopped status
        /// </summary>
        public const string SERVICE_STOPPED_STATUS = "Stopped";

        /// <summary>
        /// Constant value for IIS user access to the application folder
        /// </summary>
        public const string NTACCOUNT_FOR_IIS_USER = "IIS_IUSRS";

        /// <summary>
        /// Constant value for global data
        /// </summary>
        public const int DECIMAL_PLACE = 1;

        /// <summary>
        /// Constant value for IIS directory browse feature key, which needs to be enabled
        /// </summary>
        public const string IIS_DIRECTORY_BROWSE_FEATURUE_KEY = "DirectoryBrowsing";

        /// <summary>
        /// Constant value for IIS directory browse feature key, which needs to be enabled in ini file
        /// </summary>
        public const string IIS_DIRECTORY_BROWSE_REGISTRY_KEY = "DirectoryBrowse";

        /// <summary>
        /// Constant value for IIS application initalization feature key, which needs to be enabled
        /// </summary>
        public const string IIS_APPLICATION_INIT_FEATURE_KEY = "ApplicationInit";

        /// <summary>
        /// Constant value for IIS application initalization feature key, which needs to be enabled
        /// </summary>
        public const string IIS_APPLICATION_INIT_REGISTRY_KEY = "AppWarmUp";

        /// <summary>
        /// Constant value for IIS asp server side inlcude feature key, which needs to be enabled
        /// </summary>
        public const string IIS_SERVERSIDE_INCLUDE_FEATURE_KEY = "ServerSideIncludes";

        /// <summary>
        /// Constant value for IIS asp server side inlcude feature key, which needs to be enabled
        /// </summary>
        public const string IIS_SERVERSIDE_INCLUDE_REGISTRY_KEY = "ServerSideInclude";

        /// <summary>
        /// Constant value for IIS WCF service model feature  
        /// </summary>
        public const string HTTP_ACTIVATION_FEATURE = "WCF-HTTP-Activation";

        /// <summary>
        /// Constant value for IIS WCF service model feature 
        /// </summary>
        public const string HTTP_ACTIVATION45_FEATURE = "WCF-HTTP-Activation45";

        /// <summary>
        /// Constant value for IIS machine config file settings
        /// </summary>
        public const string ATTRIBUTE_KEY_NAME = "name";

        /// <summary>
        /// Constant value for IIS machine config file settings
        /// </summary>
        public const string SYSTEM_DATA_CONFIG_KEY = "system.data";

        /// <summary>
        /// Constant value for IIS machine config file settings
        /// </summary>
        public const string DB_PROVIDER_FACTORY_NAME = "DbProviderFactories";

        /// <summary>
        /// Constant value for IIS hidden segment file settings
        /// </summary>
        public const string SEGMENT_KEY_NAME = "segment";

        /// <summary>
        /// Constant value for .Net 3.5 framework registry path. Most of the keys are available in this registry path
        /// </summary>
        public const string DOTNET35_REGISTRY_PATH = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v3.5";

        /// <summary>
        /// Constant value for .Net 3.5 framework service pack registry key
        /// </summary>
        public const string DOTNET35_SP_KEY = "SP";

        /// <summary>
        /// Constant value for .Net 4 framework registry path. Most of the keys are available in this registry path
        /// </summary>
        public const string DOT_NET4_FRAMEWORK_REGISTRY_PATH = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Client";

        /// <summary>
        /// Constant value for .Net framework registry installation path
        /// </summary>
        public const string INSTALL_PATH = "InstallPath";

        /// <summary>
        /// Constant value for machine config file path
        /// </summary>
        public const string MACHINE_CONFIG_PATH = @"Config\machine.config";

        /// <summary>
        /// Constant value for operating system with 64 bit architecture
        /// </summary>
        public const string DOTNET_FRAMEWORK64 = @"Framework64";

        /// <summary>
        /// Constant value for operating system with 32 bit architecture
        /// </summary>
        public const string DOTNET_FRAMEWORK = @"Framework";

        /// <summary>
        /// Constant value for IIS authentication code
        /// </summary>
        public const string AUTHENTICATION_CODE = "Authentication";

        /// <summary>
        /// Constant value for IIS application development code
        /// </summary>
        public const string APP_DEVELOPMENT_CODE = "ApplicationDevelopment";

        /// <summary>
        /// Constant value for report format
        /// </summary>
        public const string REPORT_HEADER = "Computer Name: {0} \t\t\t\t {1}";

        /// <summary>
        /// Constant key to search in registry to know whether OS restart is pending
        /// </summary>
        public const string RESTART_PENDING_FILE_OPERATIONS = "PendingFileRenameOperations";

        /// <summary>
        /// Constant value for IIS reset command
        /// </summary>
        public const string IIS_RESET_COMMAND = "iisreset";

        /// <summary>
        /// Constant value for IIS registration
        /// </summary>
        public const string IIS_REGISTRATION_COMMAND = @"aspnet_regiis.exe -iru";

        /// <summary>
        /// Constant Value for SQL Server Privilages
        /// </summary>
        public const string SQL_PRIVILEGE = @"Se{0}Privilege";

        /// <summary>
        /// Subclass which contains all application level constants
        /// </summary>
        public class Applications
        {
            /// <summary>
            /// Constant value for display name
            /// </summary>
            public const string MDS = "MDS";

            /// <summary>
            /// Constant value for display name
            /// </summary>
            public const string SPARK = "Spark";

            /// <summary>
            /// Constant value for global module
            /// </summary>
            public const string GLOBAL_MODULE_SECTION = @"system.webServer/globalModules";

            /// <summary>
            /// Constant value for module section in ini file
            /// </summary>
            public const string MODULE_SECTION = @"system.webServer/modules";

            /// <summary>
            /// Constant value for module mfe engine
            /// </summary>
            public const string COMPONENT_MFE_ENGINE_NAME = "MfeEngine";

            /// <summary>
            /// Constant value for hidden segments key
            /// </summary>
            public const string HIDDEN_SEGMENTS = "hiddenSegments";

            /// <summary>
            /// Constant value for hidden segments section in ini file
            /// </summary>
            public const string HIDDEN_SEGMENT_SECTION = "system.webServer/security/requestFiltering/hiddenSegments";

            /// <summary>
            /// Constant value for Application Host Config file path
            /// </summary>
            public const string APPLICATION_HOST_CONFIG_PATH = @"\inetsrv\config\applicationHost.config";

            /// <summary>
            /// Constant value for backup folder name
            /// </summary>
            public const string BACKUP_FOLDER_NAME = "BackUp";

            /// <summary>
            /// Constant value for datetime format to backup file
            /// </summary>
            public const string DATETIME_FORMAT_STRING = "yyyyMMdd_hhmmss";

            /// <summary>
            /// Constant value for machine config file name
            /// </summary>
            public const string MACHINE_CONFIG_FILE_FORMAT = "machine_{0}.config";

            /// <summary>
            /// Constant value for microsoft access
            /// </summary>
            public const string MICROSOFT_ACCESS_NAME = "Microsoft Access";

            /// <summary>
            /// Constant value for microsoft excel
            /// </summary>
            public const string MICROSOFT_EXCEL_NAME = "Microsoft Excel";

            /// <summary>
            /// Constant value for ReadMe.pdf file
            /// </summary>
            public const string README_FILE = "ReadMe.pdf";

            /// <summary>
            /// Constant value for the string replacement - replaced with msi installation path
            /// </summary>
            public const string DOWNLOAD_REFERENCE = "[Download]";

            /// <summary>
            /// Constant value for the string replacement - replaced with microsoft msi installation path
            /// </summary>
            public const string DOWNLOAD_MS_REFERENCE = "[DownloadMS]";

            /// <summary>
            /// Constant value for the anchor tag
            /// </summary>
            public const string ANCHOR_TAG_REFERENCE = "<a href='{0}' target='_blank'>{1} </a>";

            /// <summary>
            /// Constant value for the trademark
            /// </summary>
            public const string TRADE_MARK = "™";

            /// <summary>
            /// Constant Value for the Html Trademark
            /// </summary>
            public const string TRADE_MARK_HTML = "&trade;";

            /// <summary>
            /// Constant value for the Registered trademark
            /// </summary>
            public const string REGISTERED_TRADE_MARK = "®";

            /// <summary>
            /// Constant value for the Html Registered trademark
            /// </summary>
            public const string REGISTERED_TRADE_MARK_HTML = "&reg;";
        }

        /// <summary>
        /// Sub class which contains all the keys, which needs to fetch from ini file
        /// </summary>
        public class AppSettingsKey
        {
            /// <summary>
            /// Constant value for application name
            /// </summary>
            public const string APPLICATION_NAME = "ApplicationName";

            /// <summary>
            /// Constant value for Spark
            /// </summary>
            public const string SPARK = "Spark";

            /// <summary>
            /// Constant value for database connection string
            /// </summary>
            public const string DATABASE_CONNECTION_STRING = "DatabaseConnection";

            /// <summary>
            /// Constant value for application database
            /// </summary>
            public const string DEFAULT_DATABASE_NAME = "DefaultDatabaseName";

            /// <summary>
            /// Constant value for application Display Name
            /// </summary>
            public const string APP_DISPLAY_NAME = "ApplicationDisplayName";

            /// <summary>
            /// Constant value for IE browser location
            /// </summary>
            public const string IE_BROWSER_PATH = "IEBrowserPath";

            /// <summary>
            /// Constant value for logging file path
            /// </summary>
            public const string LOG_PATH = "LogPath";

            /// <summary>
            /// Constant value for logging file name
            /// </summary>
            public const string LOG_FILE_NAME = "LogFileName";

            /// <summary>
            /// Constant value for installer route path
            /// </summary>
            public const string DOCUMENT_PATH = "DocumentPath";

            /// <summary>
            /// Constant value for Microsoft Excel and Access installer path
            /// </summary>
            public const string MICROSOFT_SUITE_PATH = "MicrosoftSuitePath";

            /// <summary>
            /// Constant value for Product Version
            /// </summary>
            public const string PRODUCT_VERSION = "ProductVersion";

            /// <summary>
            /// Constant value for Chaning Installer Type
            /// </summary>
            public const string INSTALLERTYPE = "InstallerType";

            /// <summary>
            /// Constant Value for Database type of Insatll
            /// </summary>
            public const string TYPEOFINSTALL = "TypeOfInstall";

            /// <summary>
            /// Constant Value for Total File Count
            /// </summary>
            public const string TOTALFILECOUNT = "TotalFileCount";

            /// <summary>
            /// Constant Value for Synced Files Count
            /// </summary>
            public const string TOTALSYNCFILECOUNT = "TotalSyncFileCount";

            /// <summary>
            /// Constant Value for Database Server
            /// </summary>
            public const string DATABASESERVER = "DatabaseServer";
        }

        /// <summary>
        /// Subclass which contains all Common constants
        /// </summary>
        public class Delimeter
        {
            /// <summary>
            /// Constant value for comma
            /// </summary>
            public const string COMMA = ",";

            /// <summary>
            /// Constant value for semi-colan
            /// </summary>
            public const string SEMI_COLAN = "; ";

            /// <summary>
            /// Constant value for space
            /// </summary>
            public const string SPACE = " ";

            /// <summary>
            /// Constant value for backslash
            /// </summary>
            public const char BACK_SLASH = '\\';

            /// <summary>
            /// Constant value for new line
            /// </summary>
            public const char NEW_LINE = '\n';

            /// <summary>
            /// Constant value for carriage return
            /// </summary>
            public const char NEW_TAB = '\r';

            /// <summary>
            /// Constant value for DISM commands
            /// </summary>
            public const string FEATURE_NAME = "/FeatureName:";

            /// <summary>
            /// Constant value for backslash string
            /// </summary>
            public const string BACK_SLASH_STRING = @"\";
        }

        /// <summary>
        /// Subclass of constants which has all operating system value
        /// </summary>
        public class OperatingSystems
        {
            /// <summary>
            /// Constant value for windows seven OS
            /// </summary>
            public const string WINDOWS_SEVEN = "Windows 7";

            /// <summary>
            /// Constant value for Server 2008
            /// </summary>
            public const string WINDOWS_SERVER_2008 = "Server 2008";

            /// <summary>
            /// Constant value for Server 2012
            /// </summary>
            public const string WINDOWS_SERVER_2012 = "Server 2012";

            /// <summary>
            /// Constant value for Windows Server 2016 Avaliable
            /// </summary>
            public const string WINDOWS_SERVER_2016 = "Server 2016";

            /// <summary>
            /// Constant value for Windows Server 2019 Avaliable
            /// </summary>
            public const string WINDOWS_SERVER_2019 = "Server 2019";

            /// <summary>
            /// Constant value for windows Eight OS
            /// </summary>
            public const string WINDOWS_EIGHT = "Windows 8";

            /// <summary>
            /// Constant value for 32 bit OS architecture
            /// </summary>
            public const string BIT_32 = "32 Bit";

            /// <summary>
            /// Constant value for 64 bit OS architecture
            /// </summary>
            public const string BIT_64 = "64 Bit";

            /// <summary>
            /// Constant value for OS registry path
            /// </summary>
            public const string OS_REGISTRY_PATH = @"Software\Microsoft\Windows NT\CurrentVersion";

            /// <summary>
            /// Constant value for OS registry key to fetch OS and OS architecture details
            /// </summary>
            public const string OS_KEY = "productName";
        }

        /// <summary>
        /// Subclass which has constant values for SQL server versions
        /// </summary>
        public class SQLServerName
        {
            /// <summary>
            /// Constant value for SQL Server 2012
            /// </summary>
            public const string SQL_SERVER_2012 = "SQL Server 2012";

            /// <summary>
            /// Constant value for the error text of a SQL server network failure
            /// </summary>
            public const string SQL_SERVER_NETWORK_ERROR_CONTAINS = "network-related or instance-specific error occurred";
        }

        /// <summary>
        /// Subclass contains browser details
        /// </summary>
        public class BrowserDetail
        {
            /// <summary>
            /// Constant value for IE default browser registry path code
            /// </summary>
            public const string DEFAULT_BROWSER_IE_REGISTRY_CODE = "IE.HTTP";

            /// <summary>
            /// Constant value for Google chrome default browser registry path code
            /// </summary>
            public const string DEFAULT_BROWSER_CHROME_REGISTRY_CODE = "CHROMEHTML";

            /// <summary>
            /// Constant value for Firefox default browser registry path code
            /// </summary>
            public const string DEFAULT_BROWSER_FIREFOX_REGISTRY_CODE = "FIREFOXURL";

            /// <summary>
            /// Constant value for Microsoft edge default browser registry path code
            /// </summary>
            public const string DEFAULT_BROWSER_EDGE_REGISTRY_CODE = "APPXQ0FEVZME2PYS62N3E0FBQA7PEAPYKR8V";

            /// <summary>
            /// Constant value for browser name - Internet explorer
            /// </summary>
            public const string IE_BROWSER_NAME = "Internet Explorer";

            /// <summary>
            /// Constant value for browser name - Google chrome
            /// </summary>
            public const string CHROME_BROWSER_NAME = "Google Chrome";

            /// <summary>
            /// Constant value for browser name - Firefox
            /// </summary>
            public const string FIREFOX_BROWSER_NAME = "Firefox";

            /// <summary>
            /// Constant value for browser name - Microsoft edge
            /// </summary>
            public const string EDGE_BROWSER_NAME = "Microsoft Edge";
        }

        /// <summary>
        /// Content for the XML file Name
        /// </summary>
        public class Xml
        {
            /// <summary>
            /// Content for MDS.xml filename
            /// </summary>
            public const string XML_MDS_FILE_PATH = @"MDS.xml";

            /// <summary>
            /// Content for Spark.xml filename
            /// </summary>
            public const string XML_SPARK_FILE_PATH = @"Spark.xml";
        }

        /// <summary>
        /// Subclass contains all validation code for checking
        /// </summary>
        public class VerificationCodes
        {
            /// <summary>
            /// Constant value for user role - returning response Admin or User according to user role
            /// </summary>
            public const string USER = "USER_01";

            /// <summary>
            /// Constant value for minimum operating system needs to check - returning response OK or NOK
            /// </summary>
            public const string OPERATING_SYSTEM = "HARDWARE_01";

            /// <summary>
            /// Constant value for minimum operating system architecture needs to check - returning response OK or NOK
            /// </summary>
            public const string OS_ARCHITECTURE = "HARDWARE_02";

            /// <summary>
            /// Constant value to check minimum processor speed to proceed with installation - returning response OK or NOK
            /// </summary>
            public const string PROCESSOR_SPEED = "HARDWARE_03";

            /// <summary>
            /// Constant value to check minimum physical memory free to proceed with installation - returning response OK or NOK
            /// </summary>
            public const string RAM = "HARDWARE_04";

            /// <summary>
            /// Constant value to check minimum hard disk space free to proceed with installation - returning response OK or NOK
            /// </summary>
            public const string HARD_DRIVE = "HARDWARE_05";

            /// <summary>
            /// Constant value to check USB port enabled to proceed with installation - returning response OK or NOK
            /// </summary>
            public const string USB = "HARDWARE_06";

            /// <summary>
            /// Constant value computer restart is pending - returning response OK or NOK
            /// </summary>
            public const string COMPUTER_RESTART = "HARDWARE_07";

            /// <summary>
            /// Constant value to check IIS is installed on machine or not - returning response OK or NOK
            /// </summary>
            public const string IIS_INSTALLED = "SOFTWARE_01";

            /// <summary>
            /// Constant value for IIS feature is enabled to proceed with installation - returning response OK or NOK,NA
            /// </summary>
            public const string IIS_FEATURE_ENABLED = "SOFTWARE_02";

            /// <summary>
            /// Constant value to check IIS features is enabled to proceed with installation - returning response OK or NOK,NA
            /// </summary>
            public const string IIS_APPLICATION_FEATURE_ENABLED = "SOFTWARE_03";

            /// <summary>
            /// Constant value to check IIS windows authentication feature is enabled - returning response OK or NOK
            /// </summary>
            public const string IIS_WINDOWS_FEATURE_ENABLED = "SOFTWARE_04";

            /// <summary>
            /// Constant value to check IIS port port 80 is blocked to proceed with installation. For old versions of application - returning response OK or NOK
            /// </summary>
            public const string IIS_PORT_BLOCKED = "SOFTWARE_05";

            /// <summary>
            /// Constant value for Ms Office excel installed or not - returning response OK or NOK,NA
            /// </summary>
            public const string MS_EXCEL = "SOFTWARE_06";

            /// <summary>
            /// Constant value for Ms Office access installed or not - returning response OK or NOK,NA
            /// </summary>
            public const string MS_ACCESS = "SOFTWARE_07";

            /// <summary>
            /// Constant value to check if MFE engine is installed for old versions of application - returning response OK or NOK,NA
            /// </summary>
            public const string MFE_ENGINE = "SOFTWARE_08";

            /// <summary>
            /// Constant value to check if Application DB connection is installed to IIS server - returning response OK or NOK,NA
            /// </summary>
            public const string EXTRA_DB_PROVIDER = "SOFTWARE_09";

            /// <summary>
            /// Constant value to check if hidden segment in machine config - returning response OK or NOK,NA
            /// </summary>
            public const string HIDDEN_SEGMENT = "SOFTWARE_10";

            /// <summary>
            /// Constant value to check the browser - returning response OK or NOK,NA
            /// </summary>
            public const string BROWSER = "SOFTWARE_11";

            /// <summary>
            /// Constant value to check if existing application is available in the location provided - returning response OK or NOK
            /// </summary>
            public const string APPLICATION_EXISTENCE = "SOFTWARE_12";

            /// <summary>
            /// Constant value to check if application folder sub folder has access. Needed for windows upgradation - returning response OK or NOK
            /// </summary>
            public const string APPLICATION_FOLDER_ACCESS = "SOFTWARE_13";

            /// <summary>
            /// Constant value to check if .Net 3.5 is installed or not - returning response OK or NOK
            /// </summary>
            public const string DOT_NET_FRAMEWORK_35 = "SOFTWARE_14";

            /// <summary>
            /// Constant value to check if .Net 4.5 is installed or not - returning response OK or NOK
            /// </summary>
            public const string DOT_NET_FRAMEWORK = "SOFTWARE_15";

            /// <summary>
            /// Constant value to check if IIS port is 80 which application installed we want to validate against - returning response OK or NOK
            /// </summary>
            public const string IIS_PORT = "SOFTWARE_16";

            /// <summary>
            /// Constant value to check if IIS wcf service model is installed or not - returning response OK or NOK
            /// </summary>
            public const string IIS_SERVICE_MODEL_ACTIVATION = "SOFTWARE_17";

            /// <summary>
            /// Constant value to check the default browser - returning response OK or NOK
            /// </summary>
            public const string DEFAULT_BROWSER = "SOFTWARE_18";

            /// <summary>
            /// Constant value to check if Sql server 2012 express version is installed - returning response OK or NOK
            /// </summary>
            public const string SQL_2012_INSTALLED = "DATABASE_01";

            /// <summary>
            /// Constant value to check if Sql server 2012 express version service is running - returning response OK or NOK
            /// </summary>
            public const string SQL_2012_SERVICE = "DATABASE_02";

            /// <summary>
            /// Constant value to check if Sql server 2012 browser service is running - returning response Y or N
            /// </summary>
            public const string SQL_2012_BROWSER_SERVICE = "DATABASE_03";

            /// <summary>
            /// Constant value to check if Sql server 2012 running as sytem account or a domain account - returning response OK or NOK
            /// </summary>
            public const string SQL_2012_USER_ACCOUNT = "DATABASE_04";

            /// <summary>
            /// Constant value to check if Sql server 2012 server netweork is accessible - returning response Y or N
            /// </summary>
            public const string SQL_2012_SERVER_NETWORK = "DATABASE_05";

            /// <summary>
            /// Constant value to check if Sql server 2012 port 1433 is Free - returning response OK or NOK
            /// </summary>
            public const string SQL_PORT = "DATABASE_06";

            /// <summary>
            /// Constant String for SQL SErver privileges
            /// </summary>
            public const string SQL_PRIVILEGES = "DATABASE_07";
        }

        /// <summary>
        /// Constant values for shwoing progress in UI - time to complete each action
        /// </summary>
        public class ProgerssTimer
        {
            /// <summary>
            /// Constant value progress time - total execution time is from 0 to 100
            /// </summary>
            public const int HARDWARE_TOTAL_EXECUTION_TIME = 90;

            /// <summary>
            /// Constant value Progress time for hardware validation since there is some action for user we need to track when the action is over
            /// </summary>
            public const int HARDWARE_NON_VERICATION_EXECUTION_TIME = 70;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int OS_EXECUTION_TIME = 20;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int OS_ARCHITECH_EXECUTION_TIME = 30;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int CPU_EXECUTION_TIME = 50;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int RAM_EXECUTION_TIME = 60;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int HARDDISK_EXECUTION_TIME = 70;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int USB_EXECUTION_TIME = 80;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int RESTART_EXECUTION_TIME = 100;

            /// <summary>
            /// Constant value progress time - total execution time is from 0 to 100
            /// </summary>
            public const int SOFTWARE_TOTAL_EXECUTION_TIME = 720;

            /// <summary>
            /// Constant value progress time for software validation since there is some action for user we need to track when the action is over
            /// </summary>
            public const int SOFTWARE_NON_VERICATION_EXECUTION_TIME = 100;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int IIS_FEATURE_EXECUTION_TIME = 40;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int IIS_APP_DEV_EXECUTION_TIME = 60;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int IIS_WINDOWS_AUTHENTICATION_EXECUTION_TIME = 80;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int IIS_PORT_EXECUTION_TIME = 82;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int MSEXCEL_EXECUTION_TIME = 84;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int MSACCESS_EXECUTION_TIME = 86;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int APP_EXISTENCE_EXECUTION_TIME = 88;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int APP_PERMISSION_EXECUTION_TIME = 90;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int MFE_EXECUTION_TIME = 92;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int DBPROVIDER_EXECUTION_TIME = 94;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int HIDDEN_SEGMENT_EXECUTION_TIME = 96;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int BROWSER_EXECUTION_TIME = 98;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int FRAMEWORK_EXECUTION_TIME = 99;

            /// <summary>
            /// Constant value for IIS reset at the end
            /// </summary>
            public const int IISRESET_EXECUTION_TIME = 100;

            /// <summary>
            /// Constant value progress time - total execution time is from 0 to 100
            /// </summary>
            public const int DATABASE_TOTAL_EXECUTION_TIME = 70;

            /// <summary>
            /// Constant value Progress time for database validation since there is some action for user we need to track when the action is over
            /// </summary>
            public const int DATABASE_NON_VERICATION_EXECUTION_TIME = 28;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int SQL_SERVER_EXECUTION_TIME = 20;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int SQL_SERVER_SERVICE_TIME = 40;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int SQL_SERVER_BROWSER_TIME = 60;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int SQL_SERVER_USER_ACCOUNT_TIME = 70;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int SQL_SERVER_NETWORK_TIME = 90;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int SQL_PORT_TIME = 95;

            /// <summary>
            /// Constant value progress time - time to complete each action
            /// </summary>
            public const int SQL_PRIVILEGES_TIME = 100;
        }

        /// <summary>
        /// Constant values for logging data
        /// </summary>
        public class LogData
        {
            /// <summary>
            /// Constant value for separator for log file formatting
            /// </summary>
            public const char LINE_PLACE_HOLDER = '*';

            /// <summary>
            /// Constant value for line length for log file formatting
            /// </summary>
            public const int LINE_LENGTH = 100;

            /// <summary>
            /// Constant values for logging generally for verifying user - start 
            /// </summary>
            public const string VERIFYING_USER_START = "Start: Verifying User in CheckUser() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying user - end
            /// </summary>
            public const string VERIFYING_USER_END = "End :Verifying User in CheckUser() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying user - exception
            /// </summary>
            public const string VERIFYING_USER_EXCEPTION = "Exception in CheckUser() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying OS - start 
            /// </summary>
            public const string VERIFYING_HARDWARE_OS_START = "Start: Verifying OS in ValidateCurrentOS() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying OS - end
            /// </summary>
            public const string VERIFYING_HARDWARE_OS_END = "End: Verifying OS in ValidateCurrentOS() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying OS - exception
            /// </summary>
            public const string VERIFYING_HARDWARE_OS_EXCEPTION = "Exception in ValidateCurrentOS() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying OS architecture - start 
            /// </summary>
            public const string VERIFYING_HARDWARE_OSARCHITEC_START = "Start: Verifying OS Architecture in ValidateCurrentOSArchitectureType() Method ";

            /// <summary>
            /// Constant values for logging generally for OS Architecture - end
            /// </summary>
            public const string VERIFYING_HARDWARE_OSARCHITEC_END = "End: Verifying OS Architecture in ValidateCurrentOSArchitectureType() Method ";

            /// <summary>
            /// Constant values for logging generally for OS Architecture - exception
            /// </summary>
            public const string VERIFYING_HARDWARE_OSARCHITEC_EXCEPTION = "Exception in ValidateCurrentOSArchitectureType() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying CPU - start 
            /// </summary>
            public const string VERIFYING_HARDWARE_CPU_START = "Start: Verifying Processor in ValidateCPU() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying CPU - end
            /// </summary>
            public const string VERIFYING_HARDWARE_CPU_END = "End: Verifying Processor in ValidateCPU() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying CPU - exception
            /// </summary>
            public const string VERIFYING_HARDWARE_CPU_EXCEPTION = "Exception in ValidateCPU() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying RAM - start 
            /// </summary>
            public const string VERIFYING_HARDWARE_RAM_START = "Start: Verifying free RAM size in ValidatePhysicalMemory() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying RAM - end
            /// </summary>
            public const string VERIFYING_HARDWARE_RAM_END = "End: Verifying free RAM size in ValidatePhysicalMemory() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying RAM - exception
            /// </summary>
            public const string VERIFYING_HARDWARE_RAM_EXCEPTION = "Exception in ValidatePhysicalMemory() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying HDD - start 
            /// </summary>
            public const string VERIFYING_HARDWARE_HDD_START = "Start: Verifying Hard Disk Space in ValidateHardDiskSpace() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying HDD - end
            /// </summary>
            public const string VERIFYING_HARDWARE_HDD_END = "End: Verifying Hard Disk Space in ValidateHardDiskSpace() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying HDD - exception
            /// </summary>
            public const string VERIFYING_HARDWARE_HDD_EXCEPTION = "Exception in ValidateHardDiskSpace() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying USB - start 
            /// </summary>
            public const string VERIFYING_HARDWARE_USB_START = "Start: Verifying USB in ValidateUSBPortAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying USB - end
            /// </summary>
            public const string VERIFYING_HARDWARE_USB_END = "End: Verifying USB in ValidateUSBPortAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying USB - exception
            /// </summary>
            public const string VERIFYING_HARDWARE_USB_EXCEPTION = "Exception in ValidateUSBPortAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying restart - start 
            /// </summary>
            public const string VERIFYING_HARDWARE_RESTART_START = "Start: Verifying System restart in ValidatePendingRestart() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying restart - end
            /// </summary>
            public const string VERIFYING_HARDWARE_RESTART_END = "End: Verifying System restart in ValidatePendingRestart() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying restart - Exception
            /// </summary>
            public const string VERIFYING_HARDWARE_RESTART_EXCEPTION = "Exception in ValidatePendingRestart() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_IIS_START = "Start: Verifying IIS Server in ValidateIIS() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS - end
            /// </summary>
            public const string VERIFYING_SOFTWARE_IIS_END = "End: Verifying IIS Server in ValidateIIS() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS - exception
            /// </summary>
            public const string VERIFYING_SOFTWARE_IIS_EXCEPTION = "Exception in ValidateIIS() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS feature - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_IIS_FEATURE_START = "Start: Verifying IIS Feature in ValidateIISFeatureEnabledStatus() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS feature - end
            /// </summary>
            public const string VERIFYING_SOFTWARE_IIS_FEATURE_END = "End: Verifying IIS Feature in ValidateIISFeatureEnabledStatus() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS feature - exception
            /// </summary>
            public const string VERIFYING_SOFTWARE_IIS_FEATURE_EXCEPTION = "Exception in ValidateIISFeatureEnabledStatus() Method ";

            /// <summary>
            /// Constant values for logging generally for IIS enabling - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_IIS_ENABLE_START = "Start: Verifying IIS Enabling in EnableIISFeatures() Method ";

            /// <summary>
            /// Constant values for logging generally for IIS enabling - end
            /// </summary>
            public const string VERIFYING_SOFTWARE_IIS_ENABLE_END = "End: Verifying IIS Enabling in EnableIISFeatures() Method ";

            /// <summary>
            /// Constant values for logging generally for IIS enabling - exception
            /// </summary>
            public const string VERIFYING_SOFTWARE_IIS_ENABLE_EXCEPTION = "Exception in EnableIISFeatures() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS apllication developement - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_IIS_APP_FEATURE_START = "Start: Verifying IIS Application Development in ValidateIISApplicationDevelopment() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS apllication developement - end
            /// </summary>
            public const string VERIFYING_SOFTWARE_IIS_APP_FEATURE_END = "End: Verifying IIS Application Development in ValidateIISApplicationDevelopment() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS apllication developement - exception
            /// </summary>
            public const string VERIFYING_SOFTWARE_IIS_APP_FEATURE_EXCEPTION = "Exception in ValidateIISApplicationDevelopment() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS windows authentication - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_IIS_WINDOWS_FEATURE_START = "Start: Verifying IIS Windows Authenitcation in ValidateIISWindowsAuthentication() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS windows authentication - end
            /// </summary>
            public const string VERIFYING_SOFTWARE_IIS_WINDOWS_FEATURE_END = "End: Verifying IIS Windows Authenitcation in ValidateIISWindowsAuthentication() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS windows authentication - exception
            /// </summary>
            public const string VERIFYING_SOFTWARE_IIS_WINDOWS_FEATURE_EXCEPTION = "Exception in ValidateIISWindowsAuthentication() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS port - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_IIS_PORT_START = "Start: Verifying IIS Port in ValidateIISPortAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS port - end
            /// </summary>
            public const string VERIFYING_SOFTWARE_IIS_PORT_END = "End: Verifying IIS Port in ValidateIISPortAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS port - exception
            /// </summary>
            public const string VERIFYING_SOFTWARE_IIS_PORT_EXCEPTION = "Exception in ValidateIISPortAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying MSEXCEl - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_MSEXCEL_START = "Start: Verifying MS Excel in ValidateMicrosoftExcelAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying MSEXCEL - end
            /// </summary>
            public const string VERIFYING_SOFTWARE_MSEXCEL_END = "End: Verifying MS Excel in ValidateMicrosoftExcelAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying MSEXCEL - exception
            /// </summary>
            public const string VERIFYING_SOFTWARE_MSEXCEL_EXCEPTION = "Exception in ValidateMicrosoftExcelAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying MSACCESS - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_MSACCESS_START = "Start: Verifying MS Access in ValidateMicrosoftAccessAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying MSACCESS - end
            /// </summary>
            public const string VERIFYING_SOFTWARE_MSACCESS_END = "End: Verifying MS Access in ValidateMicrosoftAccessAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying MSACCESS - exception
            /// </summary>
            public const string VERIFYING_SOFTWARE_MSACCESS_EXCEPTION = "Exception in ValidateMicrosoftAccessAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying Application existence - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_APP_EXISTENCE_START = "Start: Verifying Application Existence in ValidateApplicationExistance() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying Application existence - end
            /// </summary>
            public const string VERIFYING_SOFTWARE_APP_EXISTENCE_END = "End: Verifying Application Existence in ValidateApplicationExistance() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying Application existence - exception
            /// </summary>
            public const string VERIFYING_SOFTWARE_APP_EXISTENCE_EXCEPTION = "Exception in ValidateApplicationExistance() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying Exe folder permission - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_FOLDER_PERMISSION_START = "Start: Verifying Exe Folder permission in HasFolderWriteAccessPermission() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying Exe folder permission - end
            /// </summary>
            public const string VERIFYING_SOFTWARE_FOLDER_PERMISSION_END = "End: Verifying Exe Folder permission in HasFolderWriteAccessPermission() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying Exe folder permission - exception
            /// </summary>
            public const string VERIFYING_SOFTWARE_FOLDER_PERMISSION_EXCEPTION = "Exception in HasFolderWriteAccessPermission() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying MFEENGINE - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_MFEENGINE_START = "Start: Verifying MfeEngine in ValidateMfeEngineServiceAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying MFEENGINE - end
            /// </summary>
            public const string VERIFYING_SOFTWARE_MFEENGINE_END = "End: Verifying MfeEngine in ValidateMfeEngineServiceAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying MFEENGINE - exception
            /// </summary>
            public const string VERIFYING_SOFTWARE_MFEENGINE_EXCEPTION = "Exception in ValidateMfeEngineServiceAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying DBprovider - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_DB_PROVIDER_START = "Start: Verifying Extra Db Provider in ValidateDbProviderFactoryAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying DBprovider - end
            /// </summary>
            public const string VERIFYING_SOFTWARE_DB_PROVIDER_END = "End: Verifying Extra Db Provider in ValidateDbProviderFactoryAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying DBprovider - exception
            /// </summary>
            public const string VERIFYING_SOFTWARE_DB_PROVIDER_EXCEPTION = "Exception in ValidateDbProviderFactoryAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying hidden segment - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_HIDDEN_SEGMENT_START = "Start: Verifying Hidden Segment data in ValidateHiddenSegmentAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying hidden segment - end
            /// </summary>
            public const string VERIFYING_SOFTWARE_HIDDEN_SEGMENT_END = "End: Verifying Hidden Segment data in ValidateHiddenSegmentAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying hidden segment - exception
            /// </summary>
            public const string VERIFYING_SOFTWARE_HIDDEN_SEGMENT_EXCEPTION = "Exception in ValidateHiddenSegmentAvailability() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying browser - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_BROWSER_START = "Start: Verifying browser in ValidateBrowser() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying browser - end
            /// </summary>
            public const string VERIFYING_SOFTWARE_BROWSER_END = "End: Verifying browser in ValidateBrowser() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying browser - exception
            /// </summary>
            public const string VERIFYING_SOFTWARE_BROWSER_EXCEPTION = "Exception in ValidateBrowser() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying default browser - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_DEFAULT_BROWSER_START = "Start: Verifying browser in ValidateDefaultBrowser() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying default browser - end
            /// </summary>
            public const string VERIFYING_SOFTWARE_DEFAULT_BROWSER_END = "End: Verifying browser in ValidateDefaultBrowser() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying default browser - exception
            /// </summary>
            public const string VERIFYING_SOFTWARE_DEFAULT_BROWSER_EXCEPTION = "Exception in ValidateDefaultBrowser() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying framework - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_FRAMEWORK_START = "Start: Verifying .NET framework in ValidateDotNetFrameWork() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying framework - end
            /// </summary>
            public const string VERIFYING_SOFTWARE_FRAMEWORK_END = "End: Verifying .NET framework in ValidateDotNetFrameWork() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying framework - exception
            /// </summary>
            public const string VERIFYING_SOFTWARE_FRAMEWORK_EXCEPTION = "Exception in ValidateDotNetFrameWork() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying framework service pack - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_FRAMEWORK_SP_START = "Start: Verifying .NET framework 3.5 service pack 1 in ValidateServicePacks() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS reset - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_IISRESET_START = "Start: Resetting IIS in ReSetIIS() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS reset - end
            /// </summary>
            public const string VERIFYING_SOFTWARE_IISRESET_END = "End: Resetting IIS in ReSetIIS() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS reset - exception
            /// </summary>
            public const string VERIFYING_SOFTWARE_IISRESET_EXCEPTION = "Exception in ReSetIIS() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS register - start 
            /// </summary>
            public const string VERIFYING_SOFTWARE_REGISTER_IIS_START = "Start: Resetting IIS in RegisterIIS() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS register - end
            /// </summary>
            public const string VERIFYING_SOFTWARE_REGISTER_IIS_END = "End: Resetting IIS in RegisterIIS() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying IIS register - exception
            /// </summary>
            public const string VERIFYING_SOFTWARE_REGISTER_IIS_EXCEPTION = "Exception in RegisterIIS() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server - start 
            /// </summary>
            public const string VERIFYING_DATABASE_SQLINSTALLED_START = "Start: Verifying SQL Server 2012 in ValidateSQLServer() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server - end
            /// </summary>
            public const string VERIFYING_DATABASE_SQLINSTALLED_END = "End: Verifying SQL Server 2012 in ValidateSQLServer() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server - exception
            /// </summary>
            public const string VERIFYING_DATABASE_SQLINSTALLED_EXCEPTION = "Exception in ValidateSQLServer() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server instance - start 
            /// </summary>
            public const string VERIFYING_DATABASE_SQLINSTANCE_START = "Start: Verifying SQL Server Application Instance in ValidateSQLServerInstance() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server instance - end
            /// </summary>
            public const string VERIFYING_DATABASE_SQLINSTANCE_END = "End: Verifying SQL Server Application Instance in ValidateSQLServerInstance() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server instance - exception
            /// </summary>
            public const string VERIFYING_DATABASE_SQLINSTANCE_EXCEPTION = "Exception in ValidateSQLServerInstance() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server running status - start 
            /// </summary>
            public const string VERIFYING_DATABASE_SQLSERVICE_RUNNING_START = "Start: Verifying SQL Server Sevice Status in ValidateSQLServerServiceRunningStatus() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server running status - end
            /// </summary>
            public const string VERIFYING_DATABASE_SQLSERVICE_RUNNING_END = "End: Verifying SQL Server Sevice Status in ValidateSQLServerServiceRunningStatus() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server running status - exception
            /// </summary>
            public const string VERIFYING_DATABASE_SQLSERVICE_RUNNING_EXCEPTION = "Exception in ValidateSQLServerServiceRunningStatus() Method ";

            /// <summary>
            /// Constant values for logging generally for enabling SQL Server service - start 
            /// </summary>
            public const string VERIFYING_DATABASE_SQLSERVICE_ENABLE_START = "Start: Enabling SQL Server Sevice in EnableSQLServerService() Method ";

            /// <summary>
            /// Constant values for logging generally for enabling SQL Server service - end
            /// </summary>
            public const string VERIFYING_DATABASE_SQLSERVICE_ENABLE_END = "End: Enabling SQL Server Sevice in EnableSQLServerService() Method ";

            /// <summary>
            /// Constant values for logging generally for enabling SQL Server service - exception
            /// </summary>
            public const string VERIFYING_DATABASE_SQLSERVICE_ENABLE_EXCEPTION = "Exception in EnableSQLServerService() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server broswer running status - start 
            /// </summary>
            public const string VERIFYING_DATABASE_SQLBROWSER_RUNNING_START = "Start: Verifying SQL Server Browser Sevice Status in ValidateSQLServerBrowserServiceRunningStatus() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server broswer running status - end
            /// </summary>
            public const string VERIFYING_DATABASE_SQLBROWSER_RUNNING_END = "End: Verifying SQL Server Browser Sevice Status in ValidateSQLServerBrowserServiceRunningStatus() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server broswer running status - exception
            /// </summary>
            public const string VERIFYING_DATABASE_SQLBROWSER_RUNNING_EXCEPTION = "Exception in ValidateSQLServerBrowserServiceRunningStatus() Method ";

            /// <summary>
            /// Constant values for logging generally for enabling SQL Server browser service - start 
            /// </summary>
            public const string VERIFYING_DATABASE_SQLBROWSER_ENABLE_START = "Start: Enabling SQL Server Browser Sevice in EnableSQLServerBrowserService() Method ";

            /// <summary>
            /// Constant values for logging generally for enabling SQL Server browser service - end
            /// </summary>
            public const string VERIFYING_DATABASE_SQLBROWSER_ENABLE_END = "End: Enabling SQL Server Browser Sevice in EnableSQLServerBrowserService() Method ";

            /// <summary>
            /// Constant values for logging generally for enabling SQL Server browser service - exception
            /// </summary>
            public const string VERIFYING_DATABASE_SQLBROWSER_ENABLE_EXCEPTION = "Exception in EnableSQLServerBrowserService() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server user account - start 
            /// </summary>
            public const string VERIFYING_DATABASE_SQLUSER_START = "Start: Verifying SQL Server User Account in ValidateSQLServerUserAccountDetails() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server user account - end
            /// </summary>
            public const string VERIFYING_DATABASE_SQLUSER_END = "End: Verifying SQL Server User Account in ValidateSQLServerUserAccountDetails() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server user account - exception
            /// </summary>
            public const string VERIFYING_DATABASE_SQLUSER_EXCEPTION = "Exception in ValidateSQLServerUserAccountDetails() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server network - start 
            /// </summary>
            public const string VERIFYING_DATABASE_SQLNETWORK_START = "Start: Verifying SQL Server Network in ValidateSQLServerNetWorkStatus() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server network - end
            /// </summary>
            public const string VERIFYING_DATABASE_SQLNETWORK_END = "End: Verifying SQL Server Network in ValidateSQLServerNetWorkStatus() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server network - exception
            /// </summary>
            public const string VERIFYING_DATABASE_SQLNETWORK_EXCEPTION = "Exception in ValidateSQLServerNetWorkStatus() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server network - start 
            /// </summary>
            public const string VERIFYING_DATABASE_SQLNETWORK_ENABLE_START = "Start: Verifying SQL Server Network in ValidateSQLServerNetWork() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server network - end
            /// </summary>
            public const string VERIFYING_DATABASE_SQLNETWORK_ENABLE_END = "End: Verifying SQL Server Network in ValidateSQLServerNetWork() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server network - exception
            /// </summary>
            public const string VERIFYING_DATABASE_SQLNETWORK_ENABLE_EXCEPTION = "Exception in ValidateSQLServerNetWork() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server port - start 
            /// </summary>
            public const string VERIFYING_DATABASE_SQLPORT_START = "Start: Verifying SQL Server Port in ValidateSQLPorts() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server port - end
            /// </summary>
            public const string VERIFYING_DATABASE_SQLPORT_END = "End: Verifying SQL Server Port in ValidateSQLPorts() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server port - exception
            /// </summary>
            public const string VERIFYING_DATABASE_SQLPORT_EXCEPTION = "Exception in ValidateSQLPorts() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server privilage - start 
            /// </summary>
            public const string VERIFYING_DATABASE_SQLPRIVILEGE_START = "Start: Verifying SQL Server Process Privileges in ValidateProcessPrivilegesStatus() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server privilage - end
            /// </summary>
            public const string VERIFYING_DATABASE_SQLPRIVILEGE_END = "End: Verifying SQL Server Process Privileges in ValidateProcessPrivilegesStatus() Method ";

            /// <summary>
            /// Constant values for logging generally for verifying SQL Server privilage - exception
            /// </summary>
            public const string VERIFYING_DATABASE_SQLPRIVILEGE_EXCEPTION = "Exception in ValidateProcessPrivilegesStatus() Method ";
        }
    }
}
