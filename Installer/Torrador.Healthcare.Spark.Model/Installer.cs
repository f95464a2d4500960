/*
 * Holds the installer's choices and detected machine facts as one process-wide settings object,
 * plus a small record naming an installer step and its neighbours. Installer is a lazily created
 * singleton: the first read of Instance builds it and sets a few defaults, and every later read
 * returns that same object. Any value one part of the program writes is therefore seen by every
 * other reader. Step is a plain data holder that links steps only by their names as strings.
 */
namespace Torrador.Healthcare.Spark.Model
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Only the Instance property can create this class, and it keeps just one object, so all
    /// properties act as shared state for the whole installer run.
    /// </summary>
    public class Installer
    {
        /// <summary>
        /// Stays null until Instance is first read. After that it keeps the one object for the rest
        /// of the process.
        /// </summary>
        private static Installer instance;

        /// <summary>
        /// The constructor is private so that code outside the class cannot make a second, separate
        /// set of settings.
        /// </summary>
        private Installer()
        {
        }

        public static Installer Instance
        {
            get
            {
                // This branch runs only on the first read, so the defaults below are applied once.
                // Values set later are not reset by reading Instance again.
                if (instance == null)
                {
                    instance = new Installer();
                    // Software, Document and SyncManager start as selected, and the readiness page
                    // starts as not shown. Every other bool starts false, strings start null, ints
                    // start at 0 and enums start at their default value until something assigns
                    // them.
                    instance.IsSoftware = true;
                    instance.IsDocument = true;
                    instance.IsSyncManager = true;
                    instance.IsReadinessPageDisplayed = false;
                }

                return instance;
            }
        }

        public DBFeatureType DBFeature { get; set; }

        public DatabaseType DBSelectionType { get; set; }

        public LoginMode LoginMode { get; set; }

        public bool IsSQlPresent { get; set; }

        public bool IsReadinessPageDisplayed { get; set; }

        public string CurrentStep { get; set; }

        public bool IsInstallTypeChanged { get; set; }

        public string OrganizationName { get; set; }

        public string DomainName { get; set; }

        public string CompanyName { get; set; }

        public bool IsDesktop { get; set; }

        public bool IsQuickLaunch { get; set; }

        public bool IsTaskbar { get; set; }

        public string DestinationPath { get; set; }

        public bool isExecuteDropDb { get; set; }

        public string DBName { get; set; }

        /// <summary>
        /// Getting or setting the name of the database.
        /// </summary>
        public string DatabaseName { get; set; }

        public string UserName { get; set; }

        public string DBUserName { get; set; }

        public string Password { get; set; }

        public string DBPassword { get; set; }

        public string DbEncryptPassword { get; set; }

        public string ServerInstanceName { get; set; }

        public string LogFileDirectory { get; set; }

        public string LogFileName { get; set; }

        public bool IsSoftware { get; set; }

        public bool IsSyncManager { get; set; }

        public bool IsDocument { get; set; }

        public bool IsLoginModeChanged { get; set; }

        public SQLAuthentication SQLAuthetication { get; set; }

        public bool IsDotNet45Present { get; set; }

        public bool IsWindows7 { get; set; }

        public bool Is64bit { get; set; }

        public string HostName { get; set; }

        /// <summary>
        /// Both port numbers are ints and stay 0 until set. The web ports further down are kept as
        /// strings instead.
        /// </summary>
        public int CommonServicePortNo { get; set; }

        public int DeviceServicePortNo { get; set; }

        /// <summary>
        /// Gets or sets version.
        /// </summary>
        public string version { get; set; }

        public string ProductVersion { get; set; }

        public string InstallerType { get; set; }

        public string MSI_ProductID { get; set; }

        public bool IsRepair { get; set; }

        public bool IsUpgrade { get; set; }

        public bool IsDowngrade { get; set; }

        public bool IsInstalled { get; set; }

        public bool IsUninstalled { get; set; }

        public string PreferedLocale { get; set; }

        public string PreferedLanguage { get; set; }

        public bool IsLocalDB { get; set; }

        public bool CheckLocalDBExists { get; set; }

        public string UserStartupFolder { get; set; }

        public string LocalDb_InstanceName { get; set; }

        public string StartLocalDb_SourcePath { get; set; }

        public string LocalDbFilePath { get; set; }

        /// <summary>
        /// Getting or setting the ip address.
        /// </summary>
        public string IP_Address { get; set; }

        /// <summary>
        /// This flag and IsSecureMailServer are strings, not bools, so they are null until assigned
        /// and hold whatever text is written to them.
        /// </summary>
        public string IsEmailNotificationEnabled { get; set; }

        public string ApplicationURL { get; set; }

        public string EmailUserId { get; set; }

        public string EmailPassword { get; set; }

        public string FromEmail { get; set; }

        public string SMTPServerName { get; set; }

        public string EmailPortNumber { get; set; }

        public string EmailDomain { get; set; }

        public string IsSecureMailServer { get; set; }

        /// <summary>
        /// Like every member here, this is a plain auto-property. Setting it only stores the value
        /// and starts no action.
        /// </summary>
        public bool IsExit { get; set; }

        public string Title { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string LoginName { get; set; }

        public string LoginPassword { get; set; }

        public string DecryptLoginPassword { get; set; }

        public string EmailAddress { get; set; }

        public string PhoneNumber { get; set; }

        public string Notes { get; set; }

        public string FeedbackEmailAddress { get; set; }

        public string WebAppPort { get; set; }

        public string WebServicePort { get; set; }

        public string WebLuminoPort { get; set; }

        public string GlobalWebPort { get; set; }

        public string GlobalServicePort { get; set; }

        public string CertificateFilePath { get; set; }

        public string CertificatePassword { get; set; }

        public string CertificateName { get; set; }

        public string CertificateThumbprint { get; set; }

        public bool isFromReviewInstall { get; set; }

        public bool IsDeleteDB { get; set; }

        public bool IsDeleteArcDB { get; set; }

        public string TypeOfInstall { get; set; }
    }

    /// <summary>
    /// Records a step's own name together with the names of the steps before and after it. It holds
    /// no references to other Step objects, so any ordering comes only from these strings.
    /// </summary>
    public class Step
    {
        public string StepName { get; set; }

        public string PreviousStep { get; set; }

        public string NextStep { get; set; }
    }
}
