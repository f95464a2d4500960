/*
 * Drives the installer's progress window: once loaded, it runs the chosen install, upgrade, repair
 * or uninstall work on a background thread while a BackgroundWorker polls that thread every two
 * seconds and turns its latest status text into progress-bar updates. The work thread and the
 * polling loop share the installerStatus, isDriverInstallProcess and isInstallSuccess fields. The
 * work thread writes these fields and the loop and the completion handler read them. The work is
 * ordered: prerequisites such as .NET, IIS and SQL, then drivers, the database and the MSI, then
 * folder permissions. Each failing step shows an error box on the UI dispatcher and calls
 * CommonHelper.CloseApplication. On completion the window either moves on to the next screen or
 * shows an error layout with a link to the log file.
 */
using CleanTraceInstallerUI.Resources;
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using System;
using System.ComponentModel;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Constants = Torrador.Healthcare.Spark.Common.Constants;

namespace CleanTraceInstallerUI.Views
{
    /// <summary>
    /// Interaction logic for InstallationProgressScreen.xaml
    /// </summary>
    public partial class InstallationProgressScreen : Window
    {
        // Variables
        #region Variable

        private BackgroundWorker installationWorker = null;
        /// <summary>
        /// Holds the step to show after a successful run; the constructor sets it to the final
        /// screen and the completion handler passes it to CommonHelper.ShowStep.
        /// </summary>
        private Step step = new Step();
        /// <summary>
        /// Shared installer singleton whose flags and paths (IsInstalled, IsUpgrade, IsRepair,
        /// IsUninstalled, DBName, LogFileDirectory and so on) choose the branches in
        /// InstallationInProgress.
        /// </summary>
        private Installer installer = Installer.Instance;
        /// <summary>
        /// Set to true only as the last statement of InstallationInProgress, and read by
        /// worker_RunWorkerCompleted to choose between the next screen and the error layout.
        /// </summary>
        bool isInstallSuccess = false;
        /// <summary>
        /// Target SQL server name used by every database call in the fresh-install path and by the
        /// LocalDB scripts; it is filled in during FreshInstallApplication before those calls.
        /// </summary>
        private string ServerName = string.Empty;
        /// <summary>
        /// Latest localized status text, written by the install thread at each step and sent to the
        /// UI by the polling loop in worker_DoWork as the progress user state.
        /// </summary>
        private string installerStatus = string.Empty;
        /// <summary>
        /// True only while DriverInstall runs, so that the polling loop stops moving the progress
        /// bar during driver installation.
        /// </summary>
        private bool isDriverInstallProcess = false;
        /// <summary>
        /// Exit code of the most recent installer-package run (install or uninstall); zero means
        /// success and any other value is handled as a failure.
        /// </summary>
        private int extractOutput;

        #endregion

        // Constructor(s)
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallationProgressScreen" /> class.
        /// </summary>
        public InstallationProgressScreen()
        {
            // Sets the resources and window title
            InitializeComponent();
            // Setting the stepper next step
            this.step.NextStep = Constants.FinalScreen;
            // Resources are loaded before the status label and animation are hidden, so the window
            // first shows only the header and stepper until progress starts arriving.
            this.LoadResources();
            this.lblInstallingStepStatus.Visibility = System.Windows.Visibility.Hidden;
            this.gifImage.Visibility = System.Windows.Visibility.Hidden;
            // Routes every close attempt, including the title-bar close button, through the
            // confirmation dialog in InstallationProgressScreen_Closing.
            this.Closing += InstallationProgressScreen_Closing;
        }

        // Method to handle screen closing event

        private void InstallationProgressScreen_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Shows the custom message box modally and then always cancels this close, so this
            // window never closes through its own Closing event. If showing the dialog throws,
            // e.Cancel stays false and the exception is only logged, so the close goes ahead.
            try
            {
                CustomMessageBox messageBox = new CustomMessageBox();
                messageBox.Owner = this;
                messageBox.ShowDialog();
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                Utility.SaveLogData("Error Msg : " + ex.Message + "/--/ InnerMessage : " + ex.InnerException?.ToString());
            }
        }
        #endregion

        #region Private Method(s)

        /// <summary>
        /// Sets the resources.
        /// </summary>
        private void LoadResources()
        {
            // Sets the title & page header
            this.Title = Resource.InstallationTitle;
            // The header and status labels get their localized text here; the header is later
            // replaced with the incomplete text when the run fails.
            this.lblInstallationProgressHeader.Content = Resource.InstallationProgressScreen_lblInstallationProgressHeader;
            this.lblInstallingStepStatus.Content = Resource.InstallationProgressScreen_lblInstalling;

            // Sets the buttons
            this.lberroralert1.Content = Resource.InstallationProgressScreen_lberroralert1;
            this.lberroralert2.Content = Resource.InstallationProgressScreen_lberroralert2;
            this.lberrorlog.Content = Resource.InstallationProgressScreen_lberrorlog;
            this.btnCancel.Content = Resource.Cancel_Button;

            //Set stepper control tooltip
            tbsystemcheckNAV.Text = Resource.Stepper_tbsystemcheckNAV;
            // Stepper tooltips are set so the navigation bar shows the earlier wizard steps in the
            // selected language.
            tbdbOptionsNAV.Text = Resource.Stepper_tbdbOptionsNAV;
            tbadminOptionsNAV.Text = Resource.Stepper_tbadminOptionsNAV;
            tbreviewInstallNAV.Text = Resource.Stepper_tbreviewInstallNAV;
        }

        #region Initialize the Installation

        /// <summary>
        /// Handles the Loaded event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A new worker is created each time the window loads; it reports progress but does not
            // support cancellation, so the run always continues to its end once started.
            installationWorker = new BackgroundWorker();
            installationWorker.WorkerReportsProgress = true;
            installationWorker.DoWork += new DoWorkEventHandler(worker_DoWork);
            installationWorker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            installationWorker.RunWorkerCompleted += worker_RunWorkerCompleted;
            // Starts worker_DoWork on a thread-pool thread; ProgressChanged and RunWorkerCompleted
            // are raised back on the UI thread that called RunWorkerAsync.
            installationWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Handles the RunWorkerCompleted event of the installationWorker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs" /> instance containing the event data.</param>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after worker_DoWork has seen the install thread finish and
            // reported 100 percent.
            this.gifImage.Visibility = System.Windows.Visibility.Hidden;
            if (isInstallSuccess)
            {
                CommonHelper.ShowStep(this.step.NextStep);
                // The window is hidden rather than closed, so the Closing handler, which cancels
                // every close, is not triggered.
                this.Hide();
            }
            else
            {
                // Failure layout: shows the alert icon, both alert lines, the clickable log link
                // and the Cancel button, swaps the header to the incomplete text and re-enables
                // the window so these controls accept input.
                this.gridmessage.Visibility = System.Windows.Visibility.Visible;
                alertimg.Visibility = Visibility.Visible;
                this.lberroralert1.Content = CleanTraceInstallerUI.Resources.Resource.InstallationProgressScreen_lberroralert1;
                this.lberroralert1.Visibility = Visibility.Visible;
                this.lberroralert2.Content = CleanTraceInstallerUI.Resources.Resource.InstallationProgressScreen_lberroralert2;
                this.lberroralert2.Visibility = Visibility.Visible;
                this.lberrorlog.Visibility = Visibility.Visible;
                this.IsEnabled = true;
                this.lblInstallationProgressHeader.Content = Resource.InstallationProgressScreen_lblInstallationIncompleteHeader;
                this.btnCancel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Handles the ProgressChanged event of the installationWorker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ProgressChangedEventArgs" /> instance containing the event data.</param>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // UserState is null when progress was reported without a status string (such as the
            // final 100 percent), so the label is cleared in that case.
            string userState = e.UserState as string;
            this.lblInstallingStepStatus.Content = userState;
            this.pgbarinstallcomplete.Value = e.ProgressPercentage;

            this.lblInstallingStepStatus.Visibility = Visibility.Visible;

            // The busy animation is shown only while there is a status message; for example
            // ReportProgress(100) with no state hides it and leaves "100%" on screen.
            if (!string.IsNullOrEmpty(userState))
            {
                this.gifImage.Visibility = Visibility.Visible;
            }
            else
            {
                this.gifImage.Visibility = Visibility.Hidden;
            }

            this.lbstatus.Visibility = Visibility.Visible;
            // Displays the bar's value with a percent sign, for example a report of 37 shows
            // "37%".
            this.lbstatus.Content = this.pgbarinstallcomplete.Value.ToString() + "%";
        }

        /// <summary>
        /// Handles the DoWork event of the worker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DoWorkEventArgs" /> instance containing the event data.</param>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the BackgroundWorker thread; the actual installation runs on a second thread
            // so this loop can keep reporting progress while the installation steps block.
            Utility.SaveLogData("worker_DoWork of InstallationProgressScreen");
            bool isInstallationdone = false;
            // The install thread runs InstallationInProgress with the worker as sender and the
            // same DoWork arguments.
            Thread worker = new Thread(() =>
            {
                isInstallationdone = InstallationInProgress(sender, e);
            });
            // As a background thread it does not keep the process alive on its own if the
            // application shuts down.
            worker.IsBackground = true;
            worker.Start();

            // Simulated progress: one point every two seconds, starting at 1 and stopping at 89,
            // so the bar reaches 89 percent after about 178 seconds and then waits there until the
            // install thread ends. Progress is capped below 90 so it never looks finished before
            // the work is.
            int i = 1;
            while (worker.IsAlive)
            {
                // While isDriverInstallProcess is true nothing is reported and i does not advance,
                // so the bar pauses during driver installation and resumes from the same value
                // afterwards.
                if (i < 90 && !isDriverInstallProcess)
                {
                    // The latest status text travels as the user state so the UI label follows the
                    // install thread's current step.
                    if (!string.IsNullOrEmpty(installerStatus))
                    {
                        (sender as BackgroundWorker).ReportProgress(i++, installerStatus);
                    }
                    else
                    {
                        (sender as BackgroundWorker).ReportProgress(i++);
                    }
                }

                // The polling interval sets both how often the status text refreshes and the pace
                // of the simulated progress.
                Thread.Sleep(2000);
            }

            (sender as BackgroundWorker).ReportProgress(100);
            // Short pause after the final 100 percent report so the full bar is visible before
            // RunWorkerCompleted switches screens or layouts.
            Thread.Sleep(550);
        }

        #endregion

        #region Part 2 - Application Installation

        /// <summary>
        /// Application Instalation 
        /// </summary>
        private bool InstallationInProgress(object sender, DoWorkEventArgs e)
        {
            // To show the User Interface with selected language  
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(installer.PreferedLocale);
            // The install thread is created fresh, so it is given the user's preferred locale
            // here, for both UI and formatting culture. This makes the resource strings assigned
            // to installerStatus and shown in error boxes use the chosen language.
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(installer.PreferedLocale);

            // The four checks below are separate if statements, so the installer flags decide
            // which of fresh install, upgrade, repair and uninstall run. Uninstall requires
            // IsInstalled, so it never runs together with the fresh-install branch.
            if (installer.IsInstalled == false)
            {
                // Re-install Or Fresh Install
                FreshInstallApplication(sender, e);
                // Copy Clean-Trace Software Package

                Utility.SaveLogData("Going to call msi");
                CallMsi(sender, e);
                Utility.SaveLogData("Call msi Done.");

                // LocalDB scripts run only when the software is selected, a SQL server is present
                // and LocalDB is used. A result of 1 from the scripts is only logged, and the
                // startup file is still edited.
                if (Installer.Instance.IsSoftware == true && Installer.Instance.IsSQlPresent == true && Installer.Instance.IsLocalDB == true)
                {
                    installerStatus = Resource.Installing_LocalDbScriptsMessage;
                    int res = DBSetup.Scripts_LocalDb(ServerName, Installer.Instance.SQLAuthetication);
                    if (res == 1)
                    {
                        Utility.SaveLogData(Resource.Installing_ErrorLocalDbScriptsMessage);
                    }
                    FileUtility.EditLocalDbStartUpFile();
                }

                string destinationFolder = Installer.Instance.DestinationPath;
                // Gives IIS_IUSRS full control of the install folder, and Authenticated Users and
                // Users read-and-execute. The two groups are resolved from their well-known SIDs
                // so localized Windows group names are handled.
                AddDirectorySecurity(destinationFolder, "IIS_IUSRS", FileSystemRights.FullControl, AccessControlType.Allow);
                AddDirectorySecurity(destinationFolder, GetLocalUserGroupName("S-1-5-11"), FileSystemRights.ReadAndExecute, AccessControlType.Allow); //authenticated users
                AddDirectorySecurity(destinationFolder, GetLocalUserGroupName("S-1-5-32-545"), FileSystemRights.ReadAndExecute, AccessControlType.Allow); //Users
                Utility.SaveLogData("Provided acces permission to user account IIS_IUSRS to Clean-Trace folder");
                Utility.CopyLicenseFile();
                installerStatus = Resource.Installing_CompletedInstallingMessage;
            }
            // Upgrade path: on Windows 7 it ensures .NET 4.5 is present, then reinstalls drivers
            // when the software or sync manager is selected. It then runs the installer package
            // and reapplies LocalDB startup settings and folder permissions.
            if (installer.IsUpgrade)
            {
                Utility.SaveLogData("Inside of installer.Isupgrade of InstallationInProgress");
                // Validate For Dot Net Framework 4.5
                if (ValidatingEnvironment.CheckWindowsOS() == (int)Windows.windows7)
                {
                    installerStatus = Resource.Installing_ChkDotNetMessage;
                    int isDotNetInstalled = ValidatingEnvironment.CheckDotnet45();
                    if (isDotNetInstalled == 1)
                    {
                        installerStatus = Resource.Installing_InstallingDotNetMessage;
                        int isDotNetInstalledSuccess = ValidatingEnvironment.InstallDotNet45();
                        if (isDotNetInstalledSuccess == 1)
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() => CommonHelper.ErrorMessageBox(Resource.Installing_ErrorInstallingDotNetMessage, this)));
                            CommonHelper.CloseApplication();
                        }
                        else
                        {
                            installerStatus = Resource.Installing_CompletedInstallingDotNetMessage;
                        }
                    }
                }
                // Drivers are removed and then installed again so the upgrade ends with the
                // current driver set; isDriverInstallProcess is not set here, so the progress bar
                // keeps moving.
                if(Installer.Instance.IsSoftware == true || Installer.Instance.IsSyncManager == true)
                {
                    Utility.SaveLogData("Inside of installer.Isupgrade of InstallationInProgress DriverUnistallInstall");
                    // Validate For Driver
                    installerStatus = Resource.ValidateEnviron_InstallingDriversStatus;
                    ValidatingEnvironment.DriverUninstall();
                    ValidatingEnvironment.DriverInstall();
                }
                
                // Email settings are read before the package replaces the configuration file and
                // written back after it, so the user's email configuration survives the upgrade;
                // the read and the write must stay on either side of CallMsi.
                if (installer.IsSoftware)
                {
                    //Read the config file to keep the email configuration details to update them back after upgrade.
                    Configure.ReadEmailConfigFile();
                }

                // Upgrade the current installation
                CallMsi(sender, e);
                if (installer.IsSoftware)
                {
                    //Update the config file with the email configuration settings after upgrade.
                    Configure.WriteEmailConfigFile();
                }

                if (installer.IsLocalDB)
                {
                    Utility.SaveLogData("Inside of installer.Isupgrade of InstallationInProgress EditLocalDbStartUpFile");
                    FileUtility.EditLocalDbStartUpFile();
                }

                // The upgrade path grants IIS_IUSRS and Authenticated Users only; the Users group
                // grant from the fresh-install path is not applied here.
                string destinationFolder = Installer.Instance.DestinationPath;
                AddDirectorySecurity(destinationFolder, "IIS_IUSRS", FileSystemRights.FullControl, AccessControlType.Allow);
                AddDirectorySecurity(destinationFolder, GetLocalUserGroupName("S-1-5-11"), FileSystemRights.ReadAndExecute, AccessControlType.Allow);
                Utility.SaveLogData("Provided acces permission to user account IIS_IUSRS to Clean-Trace folder");
                installerStatus = Resource.Installing_CompletedInstallingMessage;
            }

            // The configuration file is written before the repair so the repaired installation
            // picks up the current settings; any nonzero repair result is treated as failure.
            if (installer.IsRepair)
            {
                //Before repairing the application first writing the config file setting with existing values.               
                Configure.WriteConfigurationFile();
                //This will repair the software and sync manager
                //Repairs the entire application.
                installerStatus = Resource.Installing_RepairingMessage;
                if (RunMsi.RepairMsi() != 0)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => CommonHelper.ErrorMessageBox(Resource.Installing_ErrorInRepairingMessage, this)));
                    CommonHelper.CloseApplication();
                }
                installerStatus = Resource.Installing_CompletedRepairingMessage;
            }
            // Uninstall is only attempted when the product is both installed and marked for
            // removal.
            if (installer.IsInstalled && installer.IsUninstalled)
            {
                // UnInstallation
                installerStatus = Resource.Installing_UninstallingMessage;
                extractOutput = RunMsi.UninstallMsi();
                if (extractOutput != 0)
                {
                    string uninstallErrorMsg = string.Empty;
                    // For exit code 1603, a message left in the user-level environment variable
                    // SparkInstallerError is shown instead of the generic text.
                    if (extractOutput == 1603)
                    {
                        uninstallErrorMsg = System.Environment.GetEnvironmentVariable("SparkInstallerError", EnvironmentVariableTarget.User);

                        if (!string.IsNullOrEmpty(uninstallErrorMsg))
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() => CommonHelper.ErrorMessageBox(uninstallErrorMsg, this)));
                            // The variable is cleared after use so a later run does not show a
                            // stale message.
                            System.Environment.SetEnvironmentVariable("SparkInstallerError", string.Empty, System.EnvironmentVariableTarget.User);
                        }
                    }

                    // Covers every other nonzero exit code and a 1603 without a stored message: in
                    // both cases uninstallErrorMsg is still empty and the generic uninstall error
                    // is shown.
                    if (string.IsNullOrEmpty(uninstallErrorMsg))
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() => CommonHelper.ErrorMessageBox(Resource.Installing_ErrorInUninstallingMessage, this)));
                    }
                    CommonHelper.CloseApplication();
                }
                
                installerStatus = Resource.Installing_CompletedUninstallingMessage;
            }
            //Installation Progress Layout and Status
            isInstallSuccess = true;
            // Reaching this point marks the run as successful for the completion handler; there is
            // no path that returns false.
            return true;
        }

        /// <summary>
        /// Adds one access rule to a folder's ACL. The rule inherits to subfolders and files, and
        /// with PropagationFlags.None it also applies to the folder itself and to all levels below
        /// it. It works by reading the current ACL, adding the rule and writing it back. Any error,
        /// such as a missing folder or an account name that cannot be resolved, is logged and
        /// swallowed, so permissions never stop the installation.
        /// </summary>
        private void AddDirectorySecurity(string folderPath, string userAccount, FileSystemRights rights, AccessControlType controlType)
        {
            try
            {
                DirectoryInfo dInfo = new DirectoryInfo(folderPath);
                DirectorySecurity dSecurity = dInfo.GetAccessControl();
                // AddAccessRule merges with existing rules rather than replacing them, so calling
                // it again on an upgrade adds to what is already there.
                dSecurity.AddAccessRule(new FileSystemAccessRule(userAccount, rights, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, controlType));
                dInfo.SetAccessControl(dSecurity);
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
            }
        }

        /// <summary>
        /// Fresh Install
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FreshInstallApplication(object sender, DoWorkEventArgs e)
        {
            // Validate For Dot Net Framework 4.5
            if (ValidatingEnvironment.CheckWindowsOS() == (int)Windows.windows7)
            {
                // Fresh install order: .NET 4.5 (Windows 7 only), IIS, host details, SQL Express
                // if chosen, server name resolution, drivers, Access connectivity engine, database
                // connection, database and objects, organization data, and finally the sync
                // manager package.
                installerStatus = Resource.Installing_ChkDotNetMessage;
                int isDotNetInstalled = ValidatingEnvironment.CheckDotnet45();
                // A result of 1 from CheckDotnet45 triggers installation, and a result of 1 from
                // InstallDotNet45 is treated as failure; any other value counts as success.
                if (isDotNetInstalled == 1)
                {
                    installerStatus = Resource.Installing_InstallingDotNetMessage;
                    int isDotNetInstalledSuccess = ValidatingEnvironment.InstallDotNet45();
                    if (isDotNetInstalledSuccess == 1)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() => CommonHelper.ErrorMessageBox(Resource.Installing_ErrorInstallingDotNetMessage, this)));
                        CommonHelper.CloseApplication();
                    }
                    else
                    {
                        installerStatus = Resource.Installing_CompletedInstallingDotNetMessage;
                    }
                }
            }

            // Validate For IIS Components
            installerStatus = Resource.Installing_EnablingIIS;
            Utility.SaveLogData("IIS enabling started.");
            // IIS_Install returning false is a hard failure; if it succeeds but IIS is not yet
            // reported as enabled, the code waits 30 seconds and checks once more before failing.
            bool isIISInstalled = ValidatingEnvironment.IIS_Install();
            Utility.SaveLogData("IIS enabling completed.");
            if (isIISInstalled)
            {
                bool isIISEnabled = ValidatingEnvironment.isIIS_Enabled();
                if (!isIISEnabled)
                {
                    Thread.Sleep(30000);
                    isIISEnabled = ValidatingEnvironment.isIIS_Enabled();
                }
                if (!isIISEnabled)
                {
                    // The IIS error text includes the admin-contact note and the log folder path,
                    // so the user can find the log after the installer closes.
                    Application.Current.Dispatcher.Invoke(new Action(() => CommonHelper.ErrorMessageBox(Resource.Installing_IISErrorMsg + Resource.Installing_SysAdminContactMsg + Environment.NewLine + Resource.Installing_LogPathMsg + " " + installer.LogFileDirectory + Environment.NewLine + Environment.NewLine + Resource.Installing_ErrorExitMsg, this)));
                    CommonHelper.CloseApplication();
                }
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() => CommonHelper.ErrorMessageBox(Resource.Installing_IISErrorMsg + Resource.Installing_SysAdminContactMsg + Environment.NewLine + Resource.Installing_LogPathMsg + " " + installer.LogFileDirectory + Environment.NewLine + Environment.NewLine + Resource.Installing_ErrorExitMsg, this)));
                CommonHelper.CloseApplication();
            }
            //HostName
            Installer.Instance.HostName = System.Environment.MachineName;
            //IP Address
            Installer.Instance.IP_Address = Utility.GetIpAddress();

            // Install SQL
            Utility.SaveLogData("Above checking db feature Type");
            // Only the SQL Express option installs a server here; the other database options use
            // the server name the user already supplied in DBName.
            if (Installer.Instance.DBFeature == DBFeatureType.SQLExpressDB)
            {
                installerStatus = Resource.Installing_InstallingSQLExpressMessage;
                Utility.SaveLogData("SQL Server 2012 installation started.");
                int status = DBSetup.InstallSQL();
                Utility.SaveLogData("SQL Server 2012 installation completed.");
                if (status == 1)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => CommonHelper.ErrorMessageBox(Resource.Installing_ErrorInstallingSQLExpressMessage, this)));
                    CommonHelper.CloseApplication();
                }
                else
                {
                    Utility.SaveLogData("Inside of Installer.Instance.DBFeature with FullDB");
                    string strComputerName = System.Environment.MachineName;
                    // Builds the named-instance address from the machine name and instance name,
                    // for example machine HOST and instance INST give "HOST\INST". DBName then
                    // holds this address and later steps read it back.
                    ServerName = strComputerName + "\\" + Installer.Instance.ServerInstanceName;
                    Installer.Instance.DBName = ServerName;
                    Installer.Instance.SQLAuthetication = SQLAuthentication.Windows;
                    // Windows authentication is used for the newly installed instance, and
                    // isExecuteDropDb makes the create-database scripts run further down.
                    Installer.Instance.isExecuteDropDb = true;

                    installerStatus = Resource.Installing_CompletedInstallingSQLExpressMessage;
                }
            }

            // To create startlocal file for sync manager connection string
            Utility.SaveLogData("Above checking IsSoftware & IsSQlPresent");
            // Only for the software with SQL present: resolves ServerName (checking that LocalDB
            // answers over its named pipe when LocalDB is used) and records the user startup
            // folder and the source path of the LocalDB startup files.
            if (Installer.Instance.IsSoftware == true && Installer.Instance.IsSQlPresent == true)
            {
                Utility.SaveLogData("Inside  IsSoftware & IsSQlPresent true");
                if (Installer.Instance.IsLocalDB)
                {
                    Utility.SaveLogData("Inside  IsLocalDB true");
                    bool connectionStatus = DBSetup.GetExistingLocalDb_NamedPipe(Installer.Instance.DBName);
                    if (connectionStatus)
                    {
                        ServerName = Installer.Instance.DBName;
                    }
                    else
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() => CommonHelper.ErrorMessageBox("LocalDb could not be started", this)));
                        CommonHelper.CloseApplication();
                    }
                }
                else
                {
                    Utility.SaveLogData("IsLocalDB false");
                    ServerName = Installer.Instance.DBName;
                    Utility.SaveLogDataWihValues("IsLocalDB false. Server Name:-", Convert.ToString(ServerName));
                }

                installer.UserStartupFolder = FileUtility.GetUserStartUpFolder();
                // The source path is the application folder plus the LocalDB startup folder name,
                // joined with a backslash.
                installer.StartLocalDb_SourcePath = FileUtility.GetAppPath() + "\\" + Constants.StartLocalDB_FolderName;
            }

            // Install Driver
            installerStatus = Resource.ValidateEnviron_InstallingDriversStatus;
            Utility.SaveLogData("Driver installation started.");
            // Drivers are uninstalled first, then installed. The flag is true only around
            // DriverInstall, so only that call pauses the progress bar.
            ValidatingEnvironment.DriverUninstall();
            isDriverInstallProcess = true;
            ValidatingEnvironment.DriverInstall();
            isDriverInstallProcess = false;
            Utility.SaveLogData("Driver installation completed.");
            //Server Name
            ServerName = Installer.Instance.DBName;
            //Write Access Connectivity Engine Location
            installerStatus = Resource.DBServerInfo_Verifying;
            // ServerName has just been reset from DBName, so every database step below targets the
            // server the installer recorded, whichever branch above set it.
            InstallACE.InstallAccessConnectivityEngine();

            // To create a Database
            bool isConnected;
            installerStatus = Resource.Installing_CreatingDatabaseMessage;
            // The server is given one more chance after a 30 second wait, because a freshly
            // installed or starting instance may not accept connections yet.
            isConnected = DBSetup.IsServerConnected(ServerName, Installer.Instance.SQLAuthetication);
            if (!(isConnected))
            {
                Thread.Sleep(30000);
                isConnected = DBSetup.IsServerConnected(ServerName, Installer.Instance.SQLAuthetication);
                if (!(isConnected))
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => CommonHelper.ErrorMessageBox(Resource.Installing_SQLTimeOutMsg + " " + Resource.SyncManagerDetails_lblDBName + " " + ServerName + " " + Resource.Installing_SysAdminContactMsg + Environment.NewLine + Resource.Installing_LogPathMsg + " " + installer.LogFileDirectory + Environment.NewLine + Environment.NewLine + Resource.Installing_ErrorExitMsg, this)));
                    Utility.SaveLogData("Error in making connection with the SQL Server " + ServerName + Environment.NewLine + Resource.Installing_ErrorCreatingDatabaseMessage);

                    CommonHelper.CloseApplication();
                }
            }
            // Success is logged only when a connection was made.
            if (isConnected)
            {
                Utility.SaveLogData("Connection to the SQL Server " + ServerName + " established successfully.");
            }
            Utility.SaveLogDataWihValues("Get value for installer.isExecuteDropDb:-", Convert.ToString(installer.isExecuteDropDb));
            // Database creation scripts run only when isExecuteDropDb is set, which the SQL
            // Express branch does; other paths may have set it earlier in the wizard.
            if (installer.isExecuteDropDb)
            {
                installerStatus = Resource.Installing_CreatingDatabaseMessage;
                int status = DBSetup.Scripts_CreateDatabase(ServerName, Installer.Instance.SQLAuthetication);
                if (status == 1)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => CommonHelper.ErrorMessageBox(Resource.Installing_ErrorCreatingDatabaseMessage, this)));
                    CommonHelper.CloseApplication();
                }
            }
           
            // Checks whether the SparkUser login works with the current credential. If it does not
            // but the legacy credential works, the password is changed so later connections can
            // use the current one.
            bool isUserExist = DBSetup.VerifyConnection(ServerName, "SparkUser", "<SPARK_USER_PASSWORD>", SQLAuthentication.SQL);
            Utility.SaveLogDataWihValues("Check valid connection with DB user: SparkUser", Convert.ToString(isUserExist));
            if (!isUserExist)
            {
                // Check old SQL user
                isUserExist = DBSetup.VerifyConnection(ServerName, "SparkUser", "<SPARK_USER_LEGACY_PASSWORD>", SQLAuthentication.SQL);
                if (isUserExist)
                {
                    //if valid then update the password for user : SparkUser

                    DBSetup.ChangeSparkUserPassword(ServerName, "SparkUser", "<SPARK_USER_LEGACY_PASSWORD>", SQLAuthentication.SQL);
                }
            }

            // To create a Database Objects
            installerStatus = Resource.Installing_CreatingDatabaseObjectsMessage;
            // Database objects and organization data are created in the database named "Spark" on
            // ServerName; a status of 1 or a false result is treated as failure.
            int databaseObjectsStatus = DBSetup.Scripts_CreateDatabaseObjects(ServerName, "Spark");
            if (databaseObjectsStatus == 1)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => CommonHelper.ErrorMessageBox(Resource.Installing_ErrorCreatingDatabaseObjectsMessage, this)));
                CommonHelper.CloseApplication();
            }

            // To Create Org Data
            installerStatus = Resource.Installing_AddingOrgMessage;
            bool isOrganizationDataCreated = DBSetup.CreateOrganizationData(ServerName, "Spark");
            if (!isOrganizationDataCreated)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => CommonHelper.ErrorMessageBox(Resource.Installing_ErrorAddingOrgData, this)));
                CommonHelper.CloseApplication();
            }

            // The sync manager package is created last, after the database is ready.
            installerStatus = Resource.Installing_InstallingStatusMessage;

            // Create Sync Package
            FileUtility.CreateSyncManagerPackage();
        }

        #endregion

        #region Invoke Msi

        // Call Windows Installer

        private void CallMsi(object sender, DoWorkEventArgs e)
        {
            // Generate Configuration File
            Configure.WriteConfigurationFile();

            installerStatus = Resource.Installing_InstallingStatusMessage;
            // CallMsi writes the configuration file before running the installer package, and both
            // the fresh and upgrade paths rely on this order.
            extractOutput = RunMsi.RunInstallerMsi();
            if (extractOutput != 0)
            {
                // The install folder is deleted only when the product was not installed before, so
                // a failed upgrade keeps the existing installation's files.
                if (!installer.IsInstalled)
                {
                    Utility.DeleteFolder();
                }
                Application.Current.Dispatcher.Invoke(new Action(() => CommonHelper.ErrorMessageBox(Resource.Installing_ErrorInstallingMessage, this)));
                CommonHelper.CloseApplication();
            }
            else
            {
                installerStatus = Resource.Installing_CompletedInstallingMessage;
            }
        }

        #endregion

        #endregion

        #region DataGrid

        /// <summary>
        /// Opens the installer log when the error-log link is clicked, by passing the joined folder
        /// and file name to Process.Start; any failure to open it is only logged.
        /// </summary>
        private void lberrorlog_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(installer.LogFileDirectory + @"\" + installer.LogFileName);
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
            }
        }

        /// <summary>
        /// Turns a SID string into the local account or group name without its domain prefix. It
        /// translates the SID to an NTAccount and cuts everything up to the first backslash. For
        /// example "NT AUTHORITY\Authenticated Users" becomes "Authenticated Users", and a name
        /// with no backslash is returned as is. On any error it logs and returns whatever was
        /// resolved so far, which is empty when the SID cannot be parsed or translated.
        /// </summary>
        private string GetLocalUserGroupName(string securityIdentifier)
        {
            string localUsersGroup = string.Empty;
            try
            {
                SecurityIdentifier si = new SecurityIdentifier(securityIdentifier);
                // Translation gives the name in the system's language, which is why the callers
                // pass SIDs instead of literal group names.
                localUsersGroup = si.Translate(typeof(NTAccount)).Value;
                string localUsersGroupDetails = string.Format("UserName = {0} , securityIdentifier = {1}", localUsersGroup, si);
                Utility.SaveLogData("GetLocalUserGroupName:: " + localUsersGroupDetails);

                if (localUsersGroup.Contains("\\"))
                {
                    int index = localUsersGroup.IndexOf(@"\");
                    index = index + 1;
                    return localUsersGroup.Substring(index);
                }
                else
                {
                    return localUsersGroup;
                }
            }
            catch (Exception ex)
            {
                Utility.SaveLogData("GetLocalUserGroupName:: Exception " + ex?.ToString());
            }
            return localUsersGroup;
        }
        #endregion
    }
}
