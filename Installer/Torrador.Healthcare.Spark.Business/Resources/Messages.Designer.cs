namespace Torrador.Healthcare.Spark.Business.Resources
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The analyzers' result texts, read from Messages.resx for the thread's UI culture.
    /// </summary>
    internal class Messages
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        /// <summary>
        /// Gets the cached ResourceManager of this class.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Torrador.Healthcare.Spark.Business.Resources.Messages", typeof(Messages).Assembly);
                }

                return resourceMan;
            }
        }

        /// <summary>
        /// Gets or sets the culture used instead of the thread's UI culture.
        /// </summary>
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        /// Looks up a localized string similar to: The process holds none of the backup, debug and security privileges.
        /// </summary>
        internal static string Database_ErrorMessage_Privileges_Not_Found
        {
            get { return ResourceManager.GetString("Database_ErrorMessage_Privileges_Not_Found", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: SQL Server port 1433 or 1434 is in use.
        /// </summary>
        internal static string Database_ErrorMessages_SQLPort
        {
            get { return ResourceManager.GetString("Database_ErrorMessages_SQLPort", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The required SQL Server version is not installed.
        /// </summary>
        internal static string Database_ErrorMessages_SQLServer2012
        {
            get { return ResourceManager.GetString("Database_ErrorMessages_SQLServer2012", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The database user account was not found.
        /// </summary>
        internal static string Database_ErrorMessages_UserAccount
        {
            get { return ResourceManager.GetString("Database_ErrorMessages_UserAccount", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: SQL Server Browser service is {0}.
        /// </summary>
        internal static string Database_Messages_SQLBrowserServiceStatus
        {
            get { return ResourceManager.GetString("Database_Messages_SQLBrowserServiceStatus", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: SQL Server Browser service is not running.
        /// </summary>
        internal static string Database_Messages_SQLBrowserServiceStoppedStatus
        {
            get { return ResourceManager.GetString("Database_Messages_SQLBrowserServiceStoppedStatus", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: Process privileges: {0}
        /// </summary>
        internal static string Database_Messages_SQLPrivilegesStatus
        {
            get { return ResourceManager.GetString("Database_Messages_SQLPrivilegesStatus", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: SQL Server service is {0}.
        /// </summary>
        internal static string Database_Messages_SQLServiceStatus
        {
            get { return ResourceManager.GetString("Database_Messages_SQLServiceStatus", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: SQL Server service is not running.
        /// </summary>
        internal static string Database_Messages_SQLServiceStoppedStatus
        {
            get { return ResourceManager.GetString("Database_Messages_SQLServiceStoppedStatus", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: SQL Server ports 1433 and 1434 are available.
        /// </summary>
        internal static string Database_SuccessMessages_SQLPort
        {
            get { return ResourceManager.GetString("Database_SuccessMessages_SQLPort", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The required SQL Server version is installed.
        /// </summary>
        internal static string Database_SuccessMessages_SQLServer2012
        {
            get { return ResourceManager.GetString("Database_SuccessMessages_SQLServer2012", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The database user account is available.
        /// </summary>
        internal static string Database_SuccessMessages_UserAccount
        {
            get { return ResourceManager.GetString("Database_SuccessMessages_UserAccount", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The application is not installed on this machine.
        /// </summary>
        internal static string ErrorMessages_Application_Existance
        {
            get { return ResourceManager.GetString("ErrorMessages_Application_Existance", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: No supported browser is installed.
        /// </summary>
        internal static string ErrorMessages_Browser_Not_Installed
        {
            get { return ResourceManager.GetString("ErrorMessages_Browser_Not_Installed", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: {0} version {1} is installed; version {2} or later is required
        /// </summary>
        internal static string ErrorMessages_Browser_Version_Error
        {
            get { return ResourceManager.GetString("ErrorMessages_Browser_Version_Error", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: IIS is not available.
        /// </summary>
        internal static string ErrorMessages_IIS_Not_Available
        {
            get { return ResourceManager.GetString("ErrorMessages_IIS_Not_Available", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The logged-in user {0} is not an administrator.
        /// </summary>
        internal static string ErrorMessages_LoggedInUser_Not_Admin
        {
            get { return ResourceManager.GetString("ErrorMessages_LoggedInUser_Not_Admin", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The SQL Server network protocols are not enabled.
        /// </summary>
        internal static string ErrorMessages_SQLServer_Network_Not_Enabled
        {
            get { return ResourceManager.GetString("ErrorMessages_SQLServer_Network_Not_Enabled", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: Unable to connect to SQL Server.
        /// </summary>
        internal static string ErrorMessages_SQLServer_Unable_To_Connect
        {
            get { return ResourceManager.GetString("ErrorMessages_SQLServer_Unable_To_Connect", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The SQL Server service is not available.
        /// </summary>
        internal static string ErrorMessages_SQLService_Not_Available
        {
            get { return ResourceManager.GetString("ErrorMessages_SQLService_Not_Available", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The SQL Server instance {0} is not installed.
        /// </summary>
        internal static string ErrorMessages_SQL_Instance
        {
            get { return ResourceManager.GetString("ErrorMessages_SQL_Instance", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The IIS site is not available.
        /// </summary>
        internal static string ErrorMessages_SiteName_Not_Available
        {
            get { return ResourceManager.GetString("ErrorMessages_SiteName_Not_Available", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The operating system architecture could not be read.
        /// </summary>
        internal static string Hardware_ErrorMessage_OSArchitecture
        {
            get { return ResourceManager.GetString("Hardware_ErrorMessage_OSArchitecture", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The processor speed is below the required {0} GHz.
        /// </summary>
        internal static string Hardware_ErrorMessages_CPU
        {
            get { return ResourceManager.GetString("Hardware_ErrorMessages_CPU", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: Drive {0} has {1} GB free, which is not enough.
        /// </summary>
        internal static string Hardware_ErrorMessages_HDD
        {
            get { return ResourceManager.GetString("Hardware_ErrorMessages_HDD", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The operating system is not supported.
        /// </summary>
        internal static string Hardware_ErrorMessages_OS
        {
            get { return ResourceManager.GetString("Hardware_ErrorMessages_OS", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: A restart of the computer is pending.
        /// </summary>
        internal static string Hardware_ErrorMessages_PendingRestart
        {
            get { return ResourceManager.GetString("Hardware_ErrorMessages_PendingRestart", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: {0} GB of physical memory is free, which is not enough.
        /// </summary>
        internal static string Hardware_ErrorMessages_RAM
        {
            get { return ResourceManager.GetString("Hardware_ErrorMessages_RAM", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: No USB port is available.
        /// </summary>
        internal static string Hardware_ErrorMessages_USB
        {
            get { return ResourceManager.GetString("Hardware_ErrorMessages_USB", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The operating system is {0}.
        /// </summary>
        internal static string Hardware_SuccessMessage_OSArchitecture
        {
            get { return ResourceManager.GetString("Hardware_SuccessMessage_OSArchitecture", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: Processor: {0}.
        /// </summary>
        internal static string Hardware_SuccessMessages_CPU
        {
            get { return ResourceManager.GetString("Hardware_SuccessMessages_CPU", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: Drive {0} has {1} GB free.
        /// </summary>
        internal static string Hardware_SuccessMessages_HDD
        {
            get { return ResourceManager.GetString("Hardware_SuccessMessages_HDD", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The operating system is supported.
        /// </summary>
        internal static string Hardware_SuccessMessages_OS
        {
            get { return ResourceManager.GetString("Hardware_SuccessMessages_OS", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: No restart of the computer is pending.
        /// </summary>
        internal static string Hardware_SuccessMessages_PendingRestart
        {
            get { return ResourceManager.GetString("Hardware_SuccessMessages_PendingRestart", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The pending restart entry was removed.
        /// </summary>
        internal static string Hardware_SuccessMessages_PendingRestart_Removed
        {
            get { return ResourceManager.GetString("Hardware_SuccessMessages_PendingRestart_Removed", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: {0} GB of physical memory is free.
        /// </summary>
        internal static string Hardware_SuccessMessages_RAM
        {
            get { return ResourceManager.GetString("Hardware_SuccessMessages_RAM", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: A USB port is available.
        /// </summary>
        internal static string Hardware_SuccessMessages_USB
        {
            get { return ResourceManager.GetString("Hardware_SuccessMessages_USB", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: running
        /// </summary>
        internal static string Service_Running
        {
            get { return ResourceManager.GetString("Service_Running", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: changing state
        /// </summary>
        internal static string Service_Status_Changing
        {
            get { return ResourceManager.GetString("Service_Status_Changing", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The default browser {0} is not supported.
        /// </summary>
        internal static string Software_ErrorMessage_DefaultBrowserNotValid
        {
            get { return ResourceManager.GetString("Software_ErrorMessage_DefaultBrowserNotValid", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: machine.config holds more than one DbProviderFactories element.
        /// </summary>
        internal static string Software_ErrorMessages_DbProvider
        {
            get { return ResourceManager.GetString("Software_ErrorMessages_DbProvider", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The required .NET Framework is not installed.
        /// </summary>
        internal static string Software_ErrorMessages_DotNetFramework
        {
            get { return ResourceManager.GetString("Software_ErrorMessages_DotNetFramework", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The required .NET Framework 3.5 service pack is not installed.
        /// </summary>
        internal static string Software_ErrorMessages_DotNetFramework35
        {
            get { return ResourceManager.GetString("Software_ErrorMessages_DotNetFramework35", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The application folder is a hidden segment in IIS.
        /// </summary>
        internal static string Software_ErrorMessages_HiddenSegment
        {
            get { return ResourceManager.GetString("Software_ErrorMessages_HiddenSegment", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: IIS is not installed.
        /// </summary>
        internal static string Software_ErrorMessages_IIS
        {
            get { return ResourceManager.GetString("Software_ErrorMessages_IIS", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: An IIS port is in use.
        /// </summary>
        internal static string Software_ErrorMessages_IISPort
        {
            get { return ResourceManager.GetString("Software_ErrorMessages_IISPort", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: Required IIS features are not enabled.
        /// </summary>
        internal static string Software_ErrorMessages_IIS_Feature
        {
            get { return ResourceManager.GetString("Software_ErrorMessages_IIS_Feature", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: Port {0} is blocked.
        /// </summary>
        internal static string Software_ErrorMessages_IIS_Port_Blocked
        {
            get { return ResourceManager.GetString("Software_ErrorMessages_IIS_Port_Blocked", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: {0} is not supported.
        /// </summary>
        internal static string Software_ErrorMessages_Incompatible_MSAccess
        {
            get { return ResourceManager.GetString("Software_ErrorMessages_Incompatible_MSAccess", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: {0} is not supported.
        /// </summary>
        internal static string Software_ErrorMessages_Incompatible_MSExcel
        {
            get { return ResourceManager.GetString("Software_ErrorMessages_Incompatible_MSExcel", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: Microsoft Access is not installed.
        /// </summary>
        internal static string Software_ErrorMessages_MSAccess
        {
            get { return ResourceManager.GetString("Software_ErrorMessages_MSAccess", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: Microsoft Excel is not installed.
        /// </summary>
        internal static string Software_ErrorMessages_MSExcel
        {
            get { return ResourceManager.GetString("Software_ErrorMessages_MSExcel", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The MfeEngine module is registered in IIS.
        /// </summary>
        internal static string Software_ErrorMessages_MfeEngine
        {
            get { return ResourceManager.GetString("Software_ErrorMessages_MfeEngine", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The IIS user does not have full control of the application folder.
        /// </summary>
        internal static string Software_ErrorMessages_User_Has_Write_Access
        {
            get { return ResourceManager.GetString("Software_ErrorMessages_User_Has_Write_Access", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: No default browser is set.
        /// </summary>
        internal static string Software_SuccessMessage_DefaultBrowserNotSet
        {
            get { return ResourceManager.GetString("Software_SuccessMessage_DefaultBrowserNotSet", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The default browser is supported.
        /// </summary>
        internal static string Software_SuccessMessage_DefaultBrowserValid
        {
            get { return ResourceManager.GetString("Software_SuccessMessage_DefaultBrowserValid", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: IIS was reset.
        /// </summary>
        internal static string Software_SuccessMessage_IISReset
        {
            get { return ResourceManager.GetString("Software_SuccessMessage_IISReset", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The application is already installed on this machine.
        /// </summary>
        internal static string Software_SuccessMessages_Application_Existence
        {
            get { return ResourceManager.GetString("Software_SuccessMessages_Application_Existence", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: machine.config holds no duplicate DbProviderFactories element.
        /// </summary>
        internal static string Software_SuccessMessages_DbProvider
        {
            get { return ResourceManager.GetString("Software_SuccessMessages_DbProvider", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The duplicate DbProviderFactories element was removed.
        /// </summary>
        internal static string Software_SuccessMessages_DbProvider_Removed
        {
            get { return ResourceManager.GetString("Software_SuccessMessages_DbProvider_Removed", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The required .NET Framework is installed.
        /// </summary>
        internal static string Software_SuccessMessages_DotNetFramework
        {
            get { return ResourceManager.GetString("Software_SuccessMessages_DotNetFramework", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The required .NET Framework 3.5 service pack is installed.
        /// </summary>
        internal static string Software_SuccessMessages_DotNetFramework35
        {
            get { return ResourceManager.GetString("Software_SuccessMessages_DotNetFramework35", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The application folder is not a hidden segment in IIS.
        /// </summary>
        internal static string Software_SuccessMessages_HiddenSegment
        {
            get { return ResourceManager.GetString("Software_SuccessMessages_HiddenSegment", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The hidden segment entry was removed.
        /// </summary>
        internal static string Software_SuccessMessages_HiddenSegment_Removed
        {
            get { return ResourceManager.GetString("Software_SuccessMessages_HiddenSegment_Removed", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: IIS is installed.
        /// </summary>
        internal static string Software_SuccessMessages_IIS
        {
            get { return ResourceManager.GetString("Software_SuccessMessages_IIS", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The IIS ports are available.
        /// </summary>
        internal static string Software_SuccessMessages_IISPort
        {
            get { return ResourceManager.GetString("Software_SuccessMessages_IISPort", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The IIS features were enabled.
        /// </summary>
        internal static string Software_SuccessMessages_IIS_Feature
        {
            get { return ResourceManager.GetString("Software_SuccessMessages_IIS_Feature", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: A supported Microsoft Access is installed.
        /// </summary>
        internal static string Software_SuccessMessages_MSAccess
        {
            get { return ResourceManager.GetString("Software_SuccessMessages_MSAccess", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: A supported Microsoft Excel is installed.
        /// </summary>
        internal static string Software_SuccessMessages_MSExcel
        {
            get { return ResourceManager.GetString("Software_SuccessMessages_MSExcel", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The MfeEngine module is not registered in IIS.
        /// </summary>
        internal static string Software_SuccessMessages_MfeEngine
        {
            get { return ResourceManager.GetString("Software_SuccessMessages_MfeEngine", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The MfeEngine module was removed from IIS.
        /// </summary>
        internal static string Software_SuccessMessages_MfeEngine_Removed
        {
            get { return ResourceManager.GetString("Software_SuccessMessages_MfeEngine_Removed", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: WCF HTTP activation is enabled.
        /// </summary>
        internal static string Software_SuccessMessages_ServiceModelActivation
        {
            get { return ResourceManager.GetString("Software_SuccessMessages_ServiceModelActivation", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The IIS user has full control of the application folder.
        /// </summary>
        internal static string Software_SuccessMessages_User_Has_Write_Access
        {
            get { return ResourceManager.GetString("Software_SuccessMessages_User_Has_Write_Access", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: {0} version {1} is installed
        /// </summary>
        internal static string SuccessMessages_Browser_Installed
        {
            get { return ResourceManager.GetString("SuccessMessages_Browser_Installed", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The required features are enabled.
        /// </summary>
        internal static string SuccessMessages_Feature_Enabled
        {
            get { return ResourceManager.GetString("SuccessMessages_Feature_Enabled", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: Full control of {0} was granted.
        /// </summary>
        internal static string SuccessMessages_FullControlAccess_Available
        {
            get { return ResourceManager.GetString("SuccessMessages_FullControlAccess_Available", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The required IIS features are enabled.
        /// </summary>
        internal static string SuccessMessages_IIS_Features_Enabled
        {
            get { return ResourceManager.GetString("SuccessMessages_IIS_Features_Enabled", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The logged-in user {0} is an administrator.
        /// </summary>
        internal static string SuccessMessages_LoggedInUser_Admin
        {
            get { return ResourceManager.GetString("SuccessMessages_LoggedInUser_Admin", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: {0} is installed.
        /// </summary>
        internal static string SuccessMessages_SQLServer_Installed
        {
            get { return ResourceManager.GetString("SuccessMessages_SQLServer_Installed", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: The SQL Server network protocols are enabled.
        /// </summary>
        internal static string SuccessMessages_SQLServer_Network_Enabled
        {
            get { return ResourceManager.GetString("SuccessMessages_SQLServer_Network_Enabled", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to: Removed the leftovers of: {0}
        /// </summary>
        internal static string SuccessMessages_SQLServer_Removed
        {
            get { return ResourceManager.GetString("SuccessMessages_SQLServer_Removed", resourceCulture); }
        }
    }
}
