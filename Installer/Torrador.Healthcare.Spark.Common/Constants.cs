/*
 * Holds the fixed names the installer shares: identifiers for the wizard and uninstall screens,
 * folder and file names for drivers, packages and helper tools, and text values for sign-in modes,
 * database defaults and confirmation text. Every value is a public static string field read
 * through the class name, so nothing here depends on an instance. These are fields rather than
 * const, so they are read from this class at run time instead of being copied into calling code
 * when it is compiled.
 */
namespace Torrador.Healthcare.Spark.Common
{
    public class Constants
    {
        /// <summary>
        /// All members are static, so an instance created through this empty constructor carries no
        /// data.
        /// </summary>
        public Constants()
        { }
        /// <summary>
        /// Values are screen identifiers, and they do not always repeat the field name:
        /// InstallingScreen holds InstallationProgressPage and FinalScreen holds
        /// InstallationCompletePage.
        /// </summary>
        public static string WelcomeScreen = "WelcomePage";
        public static string ReadinessScreen = "ReadinessPage";
        public static string DatabaseOptionsScreen = "DatabaseOptionsPage";
        public static string AdministratorOptionsScreen = "AdministratorOptionsPage";
        public static string ReviewAndInstallScreen = "ReviewAndInstallPage";
        public static string InstallingScreen = "InstallationProgressPage";
        public static string FinalScreen = "InstallationCompletePage";
        public static string RepairUpgradeScreen = "RepairUpgradePage";
        public static string UninstallDBScreen = "UninstallDBPage";
        public static string UninstallProgressScreen = "UninstallProgressPage";
        public static string UninstallCompleteScreen = "UninstallCompletePage";
        /// <summary>
        /// From here on, the screen values drop the Page suffix, so a comparison needs the exact
        /// value rather than a pattern built from the field name.
        /// </summary>
        public static string LanguageSelectScreen = "LanguageSelect";
        public static string LicenseAgreementScreen = "LicenseAgreement";
        public static string ValidateEnvironScreen = "ValidateEnviron";
        public static string FeatureSelectionScreen = "FeatureSelection";
        public static string ConfigurationScreen = "Configuration";
        public static string SecureLoginModeScreen = "SecureLoginMode";
        public static string OrgInfoScreen = "OrgInfo";
        public static string SSLCertificateInfoScreen = "SSLCertificateInfo";
        public static string SMTPServerInfoScreen = "SMTPServerInfo";
        public static string GlobalUserInfoScreen = "GlobalUserInfo";
        public static string PortInfoScreen = "PortInfo";
        public static string DestinationFolderScreen = "DestinationFolder";
        public static string ReadyToInstallScreen = "ReadyToInstall";
        public static string SyncManagerDetailScreen = "SyncManagerDetails";

        /// <summary>
        /// Folder names for driver packages; USBDriver_FolderName contains a space, so any command
        /// line built from it needs quoting.
        /// </summary>
        public static string DriverInstall_FolderName = "DriverInstall";
        public static string DPINST_FolderName = "dpinst";

        public static string USBDriver_FolderName = "USB Driver";
        public static string SparkUSBDriver_FolderName = "Spark_usb_Driver";
        public static string DriverInstall_SetupFile = "CDM21214_Setup.exe";
        public static string DriverInstall_PDASetupFile = "PdaNetA4180.exe";
        public static string FTDI_FolderName = "FTDI-Driver";
        public static string RNDIS_FolderName = "RNDIS-Driver";
        public static string ADB_FolderName = "ADB-Driver";

        /// <summary>
        /// Driver setup information file names; rndis_inf holds linux.inf, so the file name does
        /// not follow the field name.
        /// </summary>
        public static string ftdibus_inf = "ftdibus.inf";
        public static string ftdiport_inf = "ftdiport.inf";
        public static string adb_inf = "android_winusb.inf";
        public static string rndis_inf = "linux.inf";

        public static string ProductRegistration = "Pass";
        public static string Configfile = "ConfigFile";
        public static string Forms = "Forms";
        public static string LDAP = "LDAP";
        public static string Custom = "Custom";
        public static string Standard = "Standard";
        /// <summary>
        /// The confirmation text pieces are kept separate so the start, end and separator
        /// characters can be placed around and between items independently.
        /// </summary>
        public static string ConfirmInstallPadding = "   "; // 3 spaces
        public static string ConfirmInstallStartChar = "<";
        public static string ConfirmInstallEndChar = ">";
        public static string ConfirmInstallSeperator = ",";
        public static string SyncManager_FolderName = "SyncManager";
        public static string SyncManager_FileName = "Torrador.Healthcare.CleanTrace.SyncManager.exe";
        public static string DefaultDatabaseUser = "CleanTraceUser";
        /// <summary>
        /// SQL Server LocalDB server names begin with this prefix, as in (localdb)\MSSQLLocalDB, so
        /// a server name can be checked against it.
        /// </summary>
        public static string LocalDB = "(localdb)";
        public static string StartLocalDB_FileName = "StartLocalDb.cmd";
        public static string StartLocalDB_FolderName = "LocalDB_StartupFile";
        public static string WebFolderName = "WebFolder";
        public static string Resource_FolderName = "ResourcePackage";
        /// <summary>
        /// The archive name is the folder name plus .zip, the same pattern as ZipFile and
        /// FolderName below.
        /// </summary>
        public static string Resource_ZipFolderName = "ResourcePackage.zip";
        public static string SqlServerDLL_FolderName = "SqlServerDLL";
        public static string EmailConfig_FileName = "Email.config";
        public static string ACE_FileName = "AccessDatabaseEngine.exe";
        /// <summary>
        /// The 64-bit engine installer is kept apart from the 32-bit one so a caller can pick by
        /// platform.
        /// </summary>
        public static string ACE_FileName_64 = "AccessDatabaseEngine_X64.exe";
        public static string OrganizationName = "Global Organization";

        public static string GlobalSuperUser = "PELDERIO Global Super User";

        public static string FolderName = "Spark";
        public static string ZipFile = "Spark.zip";

        public static string ApplicationName = "Clean-Trace";
        public static string DefaultFolder = "PELDERIO Clean-Trace Hygiene Management";
        public static string DefaultSyncFolder = "PELDERIO Clean-Trace Luminometer Sync Manager";
        public static string SyncManagerInstallerFolder = "Installer";
        public static string SyncManagerPackageFolder = "SyncManagerInstaller";
        public static string DotNetFolder = "#DotNetFile";
        public static string DocumentFolder = "Documents";
        public static string HelpManualFolder = "HelpManualFolder";
        public static string SevenZipFolder = "7ZipFolder";
        /// <summary>
        /// The verbatim string keeps the backslash literal, giving the subfolder 64bit inside
        /// SevenZipFolder as a relative path.
        /// </summary>
        public static string SevenZipFolder_x64 = @"7ZipFolder\64bit";

        public static string EncryptionPass = "<encryption-passphrase>";
        /// <summary>
        /// Relative path into a Certificate subfolder; the @ prefix keeps the backslash as a path
        /// separator rather than an escape.
        /// </summary>
        public static string Certificate_FileName = @"Certificate\3M_FSD_Code_Signing_Certificate_05012023.cer";

    }
}
