namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Members take implicit values from 0 (MDS = 0, Spark = 1). Add new ones at the end if these
    /// values are stored or cast.
    /// </summary>
    public enum AnalyzerType
    {
        MDS,
        Spark
    }

    /// <summary>
    /// All is 0, so it is also the value an unset FeatureType holds. A call to EnableIISFeatures
    /// with no argument resolves to this overload and passes All.
    /// </summary>
    public enum FeatureType
    {
        All,
        ApplicationDevelopment,
        Authentication,
        /// <summary>
        /// The OS-specific IIS features. The wizard asks for them as Disabled (the features still
        /// to enable).
        /// </summary>
        IISFeatures,
        Disabled = IISFeatures
    }

    /// <summary>
    /// Every check and every repair reports through ResultStatus, so callers can show both kinds of
    /// step the same way.
    /// </summary>
    public interface IAnalyzer
    {
        // Validate Hard Disk Space
        ResultStatus ValidateHardDiskSpace();

        // Validate USB Port Availability
        ResultStatus ValidateUSBPortAvailability();

        //Validate Physical Memory
        ResultStatus ValidatePhysicalMemory();

        //Validate CPU
        ResultStatus ValidateCPU();

        //Validate Current OS
        ResultStatus ValidateCurrentOS();

        //Validate CurrentOSArchitectureType
        ResultStatus ValidateCurrentOSArchitectureType();

        //Validate DotNet FrameWork
        ResultStatus ValidateDotNetFrameWork();

        //Validate Service Packs 
        ResultStatus ValidateServicePacks();

        //Validate Current User has Admin Privileges 
        ResultStatus IsAdministrator();

        // Validate whether IIS configured in the local machine.
        ResultStatus ValidateIIS();

        // Validate IIS handle application header required windows features availability
        ResultStatus ValidateIISFeatureEnabledStatus(FeatureType featureType);

        // Enable IIS features
        ResultStatus EnableIISFeatures(IISFeature feature);

        // Enable IIS features
        ResultStatus EnableIISFeatures(FeatureType featureType = FeatureType.All);

        // Validate IIS handle to get InternalServerError for Applications
        ResultStatus ValidateIISFeatureForInternalServerError();

        // Enable IIS handle to get InternalServerError for Applications
        ResultStatus EnableIISFeatureForInternalServerError();

        // Validate IIS Authentication Feature
        ResultStatus ValidateIISAuthenticationFeature();

        // Enable IIS Authentication Feature
        ResultStatus EnableIISAuthenticationFeature();

        // Validate IIS port availablity from PortAssignments
        ResultStatus ValidateIISPortAvailability();

        // Validate whether ServiceUnAvailable mode set to app pool in Default Web Site application host
        ResultStatus ValidateServiceUnAvailable();

        // Update service unavailable mode to default
        ResultStatus UpdateApplicationHostForServiceUnAvailable();

        //Validate Hidden Segment Directory file availability
        ResultStatus ValidateHiddenSegmentDirectoryAvailable(string applicationPath);

        //Update Application Host for Hidden Segment Directory
        ResultStatus UpdateApplicationHostForHiddenSegmentDirectory(string applicationPath);

        //Validate Db Provoder Factories
        ResultStatus ValidateDbProvoderFactories();

        //Update Db Provider Factories in Machine Config
        ResultStatus UpdateDbProviderFactoriesInMachineConfig();

        //Validate default browser availability
        ResultStatus ValidateBrowser();

        //Validate default browser availability and settings
        ResultStatus ValidateDefaultBrowser(System.Collections.Generic.List<BrowserData> installedBrowsers);

        //Validate Microsoft Excel is installed or not
        ResultStatus ValidateMicrosoftExcelAvailability();

        //Validate Microsoft Access is installed or not
        ResultStatus ValidateMicrosoftAccessAvailability();

        //Validate SQL Server exist in the system
        ResultStatus ValidateSQLServer();

        //Validate SQL Server instance exist in the system
        ResultStatus ValidateSQLServerInstance();

        //Validate SQL Server NetWork is installed or not
        ResultStatus ValidateSQLServerNetWork();

        //Validate SQL NetWork configuration status
        ResultStatus ValidateSQLServerNetWorkStatus();

        //Validate SQL Server service running status
        ResultStatus ValidateSQLServerServiceRunningStatus();

        //Validate SQL Server browser service running status
        ResultStatus ValidateSQLServerBrowserServiceRunningStatus();

        //Enable SQL Server service
        ResultStatus EnableSQLServerService();

        //Enable SQL Server Browser service
        ResultStatus EnableSQLServerBrowserService();

        //Validate SQL Server user account details
        ResultStatus ValidateSQLServerUserAccountDetails();

        //Validate SQL Server Repair Process Policies
        ResultStatus ValidateSQLServerRepairProcess();

        //Validate Folder Write access permission status
        ResultStatus HasFolderWriteAccessPermission();

        //Validate Folder Access permission and write folder status
        ResultStatus ValidateFolderAccessPermission();

        //Validate CleanTrace Application Exist
        ResultStatus ValidateApplicationExistance();

        //Validate Restart Status of the system
        ResultStatus ValidatePendingRestart();

        //Delete PendingFileRenameOperations Key
        ResultStatus DeletePendingRestartKey();

        //Validate SQL Ports Availability
        ResultStatus ValidateSQLPorts();

        //Re-Set IIS and .NET Framework 
        ResultStatus ReSetIIS();

        //Register IIS to Windows
        ResultStatus RegisterIIS();

        //Enable IIS Service Model Activation feature
        ResultStatus EnableIISServiceModelActivationFeature();

        // Validate Process Privileges Utility within Clean Trace Installer is installed.
        ResultStatus ValidateProcessPrivilegesStatus();
    }

    /// <summary>
    /// Enabled is 0, so default(State) is Enabled. Keep this order if the values are compared or
    /// stored as numbers.
    /// </summary>
    public enum State
    {
        Enabled,
        Disabled
    }

    /// <summary>
    /// Green = 0, Black = 1, Red = 2. An indicator that is never assigned reads as Green, even for
    /// a check that failed or never ran.
    /// </summary>
    public enum SummaryIndicator
    {
        Green,
        Black,
        Red,
        /// <summary>
        /// The names the readiness summary uses: Success, Warning and Error.
        /// </summary>
        Success = Green,
        Warning = Black,
        Error = Red
    }

    /// <summary>
    /// EquipmentVerificationCategory type details
    /// </summary>
    public enum VerificationCategory
    {
        /// <summary>
        /// User is 0 and Database is 3. This order also decides how categories sort when compared
        /// or cast as numbers, so insert new ones at the end.
        /// </summary>
        User,
        Hardware,
        Software,
        Database
    }
}
