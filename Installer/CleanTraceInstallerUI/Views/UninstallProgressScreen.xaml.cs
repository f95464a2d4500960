/*
 * Runs one long installer job and shows its progress: a fresh sync-manager install, an uninstall,
 * a repair or an upgrade, chosen from flags on the shared Installer singleton. After the window is
 * first rendered, a BackgroundWorker's DoWork starts a separate background thread that does the
 * real work. Meanwhile the worker loops, raising the progress bar by one on each sleepTime
 * interval until that thread ends. The work thread stores the MSI exit code in Msi_result. The
 * completion handler then reads it to either show the completion step or report an error and close
 * the application. LoadResources, the work thread and the completion handler test the same flag
 * conditions to pick their branch.
 */
using System;
using System.Threading;
using System.Windows;
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using CleanTraceInstallerUI.Resources;
using Constants = Torrador.Healthcare.Spark.Common.Constants;

namespace CleanTraceInstallerUI.Views
{
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Controls;
    /// <summary>
    /// Interaction logic for UninstallProgressScreen.xaml
    /// </summary>
    public partial class UninstallProgressScreen : Window
    {
        /// <summary>
        /// Created in ContentRendered; it runs the polling loop off the UI thread and delivers
        /// ReportProgress calls to worker_ProgressChanged.
        /// </summary>
        BackgroundWorker worker;
        #region variables
        private Step step = new Step();
        private Installer installer = Installer.Instance;
        /// <summary>
        /// Milliseconds between progress ticks. Each branch of the work thread overwrites it, so
        /// the 1000 default applies only until that happens. The bar climbs at most to 90, so at
        /// 700 ms it reaches 90% after about 63 s, at 1800 after about 162 s and at 4200 after
        /// about 378 s.
        /// </summary>
        private int sleepTime = 1000;
        /// <summary>
        /// True only while DriverInstall runs, so the polling loop in worker_DoWork stops advancing
        /// the bar during the driver install.
        /// </summary>
        private bool isDriverInstallProcess = false;
        /// <summary>
        /// Exit code of the MSI step, written by the work thread and read in
        /// worker_RunWorkerCompleted. Zero takes the success path, any other value the error path,
        /// and 1603 gets extra handling in the uninstall branch.
        /// </summary>
        private int Msi_result;
        #endregion

        #region Constructor
        public UninstallProgressScreen()
        {
            InitializeComponent();
            LoadResources();
            // Every attempt to close this window goes through the confirmation dialog below.
            Closing += UninstallProgressScreen_Closing;
        }

        void UninstallProgressScreen_Closing(object sender, CancelEventArgs e)
        {

            try
            {
                CustomMessageBox cm = new CustomMessageBox();
                cm.Owner = this;
                cm.ShowDialog();
                // Once the dialog returns, the close is cancelled however it was dismissed. If
                // creating or showing the dialog throws, the exception is logged, Cancel stays
                // false and the window closes.
                e.Cancel = true;
            }
            catch(Exception ex)
            {
                Utility.SaveLogData("Error Msg : " + ex.Message + "/--/ InnerMessage : " + ex.InnerException);
            }

        }
        #endregion

        #region Methods

        /// <summary>
        /// To load the resources of specified mode.
        /// </summary>
        private void LoadResources()
        {
            Title = Resource.InstallationTitle;
            lblUninstallTime.Content = Resource.UninstallProgressScreen_lblUninstallTime;
            btnDone.Content = Resource.btnDone;
            // Done starts disabled; the completion handler moves to another step or closes the
            // application instead of enabling it.
            btnDone.IsEnabled = false;

            // Fresh sync-manager install: nothing installed yet, software not selected, sync
            // manager selected. This test stands apart from the chain below, so a later matching
            // branch can still overwrite the two labels, while the title set here remains.
            if (!installer.IsInstalled && !installer.IsSoftware && installer.IsSyncManager)
            {
                Title = Resource.InstallationTitleSyncManager;
                lblUninstallingProgress.Content = Resource.InstallationProgressScreen_lblInstallationProgressHeader;
                lbluninstallingsoftware.Content = Resource.UninstallProgressScreen_lblInstallingSyncManager;

            }
            // Uninstall mode needs both IsInstalled and IsUninstalled; otherwise repair is tested
            // before upgrade.
            if (installer.IsInstalled && installer.IsUninstalled)
            {
                lblUninstallingProgress.Content = Resource.UninstallProgressScreen_lblUninstallingProgress;
                lbluninstallingsoftware.Content = Resource.UninstallProgressScreen_lbluninstallingsoftware;
            }
            else if (installer.IsRepair)
            {
                lblUninstallingProgress.Content = Resource.UninstallProgressScreen_lblRepairProgress;
                lbluninstallingsoftware.Content = Resource.UninstallProgressScreen_lblRepairsoftware;
            }
            else if (installer.IsUpgrade)
            { 
                lblUninstallingProgress.Content = Resource.UninstallProgressScreen_lblUpgradeProgress;
                lbluninstallingsoftware.Content = Resource.UninstallProgressScreen_lblUpgradesoftware;
            }
        }
        #endregion

        #region Events
        private void UninstallProgressPage_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                // All three handlers are attached before RunWorkerAsync so that no progress or
                // completion event is missed.
                worker = new BackgroundWorker();
                worker.WorkerReportsProgress = true;
                worker.WorkerSupportsCancellation = true;
                worker.DoWork += worker_DoWork;
                worker.ProgressChanged += worker_ProgressChanged;
                worker.RunWorkerCompleted += worker_RunWorkerCompleted;
                worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
            }
        }

        /// <summary>
        /// This activity is used to run msi file in a thread.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            Utility.SaveLogData("worker_DoWork of UninstallationProgressScreen");
             
            // The actual work runs on its own thread, leaving DoWork free to poll it and report
            // progress. Because the branch conditions are tested in the same order as in
            // LoadResources, the labels match the work being done.
            Thread t = new Thread(() =>
            {
                if (!installer.IsInstalled && !installer.IsSoftware && installer.IsSyncManager)
                {
                    sleepTime = 700;
                    // Checks .NET and reinstalls the driver. It may close the application before
                    // the MSI runs.
                    FreshInstallSyncManager(sender, e);
                    Configure.WriteConfigurationFile();
                    Msi_result = RunMsi.RunInstallerMsi();

                    // The folder grants follow the MSI run whatever Msi_result is: IIS_IUSRS gets
                    // full control, and Authenticated Users and Users get read and execute, all
                    // inherited by subfolders and files.
                    string destFolder = Installer.Instance.DestinationPath;
                    AddDirectorySecurity(destFolder, "IIS_IUSRS", System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
                    AddDirectorySecurity(destFolder, "Authenticated Users", System.Security.AccessControl.FileSystemRights.ReadAndExecute, System.Security.AccessControl.AccessControlType.Allow);
                    AddDirectorySecurity(destFolder, "Users", System.Security.AccessControl.FileSystemRights.ReadAndExecute, System.Security.AccessControl.AccessControlType.Allow);
                    Utility.SaveLogData("Provided acces permission to user account IIS_IUSRS to Clean-Trace folder");
                    Utility.CopyLicenseFile();

                }
                else if (installer.IsInstalled && installer.IsUninstalled)
                {
                    sleepTime = 1800;
                    // Uninstall does only the MSI removal; the 1800 ms tick gives the bar a slower
                    // pace.
                    Msi_result = RunMsi.UninstallMsi();
                }
                else if (installer.IsRepair)
                {
                    sleepTime = 700;

                    // The configuration is rewritten before the repair. When only the sync manager
                    // is present, its processes are killed and the folder removed before RepairMsi
                    // runs.
                    Configure.WriteConfigurationFile();
                    if (!installer.IsSoftware && installer.IsSyncManager)
                    {
                        KillSyncManager(sender, e);
                        Utility.DeleteFolder(); //Calling this method for repair event
                    }
                    Msi_result = RunMsi.RepairMsi();
                }
                else if (installer.IsUpgrade)
                {
                    Utility.SaveLogData("installer.IsUpgrade of UninstallationProgressScreen");
                    sleepTime = 4200;
                    #region validate and install dot net
                    // The && short-circuits, so InstallDotNet45 is called only on Windows 7 when
                    // CheckDotnet45 returned 1. The error box needs the dispatcher because this
                    // code runs on a background thread and the box is owned by this window.
                    if (ValidatingEnvironment.CheckWindowsOS() == (int)Windows.windows7 && ValidatingEnvironment.CheckDotnet45() == 1 && ValidatingEnvironment.InstallDotNet45() == 1)
                    {
                        Application.Current.Dispatcher.Invoke((Action)(() =>
                        {
                            CommonHelper.ErrorMessageBox(Resource.Installing_ErrorInstallingDotNetMessage, this);
                        }));
                        CommonHelper.CloseApplication();
                    }
                    #endregion

                    if (Installer.Instance.IsSoftware)
                    {
                        #region IIS

                        Utility.SaveLogData("IIS enabling started.");
                        ValidatingEnvironment.IIS_Install();
                        Utility.SaveLogData("IIS enabling completed.");
                        Configure.ReadEmailConfigFile();
                        // If the login with the first credential fails and the second succeeds,
                        // ChangeSparkUserPassword is called with the second. When the first
                        // already works, or neither does, nothing is changed.
                        if (!DBSetup.VerifyConnection(installer.DBName, "SparkUser", "<SPARKUSER_NEW_PASSWORD>", SQLAuthentication.ServerAuthentication) && DBSetup.VerifyConnection(installer.DBName, "SparkUser", "<SPARKUSER_OLD_PASSWORD>", SQLAuthentication.ServerAuthentication))
                        {
                            DBSetup.ChangeSparkUserPassword(installer.DBName, "SparkUser", "<SPARKUSER_OLD_PASSWORD>", SQLAuthentication.ServerAuthentication);
                        }
                        #endregion
                    }
                    if (installer.IsSoftware || installer.IsSyncManager)
                    {
                        #region Driver

                        // The driver is removed, then installed again. The flag brackets only
                        // DriverInstall, so the bar holds still during the install but may advance
                        // during the removal.
                        ValidatingEnvironment.DriverUninstall();

                        isDriverInstallProcess = true;

                        ValidatingEnvironment.DriverInstall();

                        isDriverInstallProcess = false;
                        #endregion
                    }
                    if (installer.IsSoftware)
                    {
                        #region Sync Manager
                        // The old SyncManagerExecutable folder is deleted and, after a 3 s pause,
                        // the sync-manager package is built again.
                        DeleteSyncExeFolder();
                        Thread.Sleep(3000);
                        FileUtility.CreateSyncManagerPackage();

                        #endregion
                    }
                   

                    
                    
                    #region write config and ilaunch msi 
                  
                    // The configuration is written again after all the upgrade steps above,
                    // immediately before the installer MSI runs.
                    Configure.WriteConfigurationFile();
                     Msi_result = RunMsi.RunInstallerMsi();
                    #endregion

                    if (Installer.Instance.IsSoftware)
                    {
                        // The email configuration read before the IIS step is written back only
                        // after the MSI has run.
                        Configure.WriteEmailConfigFile();
                    }
                    if (Installer.Instance.IsSoftware && installer.IsLocalDB)
                    {
                        FileUtility.EditLocalDbStartUpFile();
                    }
                    // The same three folder grants as the fresh sync-manager install, applied
                    // whatever the MSI result.
                    string destFolder = Installer.Instance.DestinationPath;
                    AddDirectorySecurity(destFolder, "IIS_IUSRS", System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
                    AddDirectorySecurity(destFolder, "Authenticated Users", System.Security.AccessControl.FileSystemRights.ReadAndExecute, System.Security.AccessControl.AccessControlType.Allow);
                    AddDirectorySecurity(destFolder, "Users", System.Security.AccessControl.FileSystemRights.ReadAndExecute, System.Security.AccessControl.AccessControlType.Allow);
                    Utility.SaveLogData("Provided acces permission to user account IIS_IUSRS to Clean-Trace folder");
                    Utility.CopyLicenseFile();
                }
             

            });
            // As a background thread it does not keep the process alive once the application
            // closes.
            t.IsBackground = true;
            t.Start();
            // The counter starts at 1 and post-increments. Ticks report 1, 2, up to 90, after
            // which the test fails and the bar holds at 90 until the thread ends. For example, in
            // an upgrade at 4200 ms the bar shows 10 after about 42 s. While the driver installs
            // no tick is reported, but the loop still sleeps.
            int progressPercentage = 1;
            while (t.IsAlive)
            {
                if (progressPercentage <= 90 && !isDriverInstallProcess)
                {
                    (sender as BackgroundWorker).ReportProgress(progressPercentage++);
                }
                Thread.Sleep(sleepTime);
            }
            (sender as BackgroundWorker).ReportProgress(100);
            // Gives the full bar half a second on screen before RunWorkerCompleted runs.
            Thread.Sleep(500);

        }

        /// <summary>
        /// To update the progress bar while executing the msi file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // BackgroundWorker raises this on the thread that started it, here the UI thread, so
            // the control can be set directly.
            progressBarUninstall.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Shows the result of the msi run and moves on to the completion step or closes the application.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cancelled and Error describe only DoWork's own code, such as the polling loop; the
            // work thread runs outside it. After either message the branch logic below still runs.
            if (e.Cancelled)
                MessageBox.Show("Canceled!");
            else if (e.Error != null)
                MessageBox.Show("Error: " + e.Error.Message);
            try
            {
                if (!installer.IsInstalled && !installer.IsSoftware && installer.IsSyncManager)
                {
                    // A failed fresh sync-manager install removes the installed folder, shows the
                    // error and closes the application. Success shows the completion step and
                    // hides this window.
                    if (Msi_result != 0)
                    {
                        Utility.DeleteFolder();
                        CommonHelper.ErrorMessageBox(Resource.Installing_ErrorInstallingSyncMessage, this);
                        CommonHelper.CloseApplication();
                    }
                    else
                    {
                        CommonHelper.ShowStep(Constants.UninstallCompleteScreen);
                        Hide();
                    }
                }
                else if (installer.IsInstalled && installer.IsUninstalled)
                {
                    if (Msi_result != 0)
                    {
                        var msgStr = string.Empty;
                        // For exit code 1603 the message comes from the user-level
                        // SparkInstallerError environment variable. It is shown, then cleared to
                        // an empty string, which removes the variable, so a later run does not
                        // show it again.
                        if (Msi_result == 1603)
                        {
                            msgStr = Environment.GetEnvironmentVariable("SparkInstallerError", EnvironmentVariableTarget.User);
                            if (!string.IsNullOrEmpty(msgStr))
                            {
                                CommonHelper.ErrorMessageBox(msgStr, this);

                                Environment.SetEnvironmentVariable("SparkInstallerError", string.Empty, EnvironmentVariableTarget.User);
                            }
                        }
                        // Reached for any other nonzero code, or for 1603 when no stored message
                        // exists. For example, 1603 with the variable unset leaves msgStr null, so
                        // the generic message chosen by IsSoftware is shown.
                        if(string.IsNullOrEmpty(msgStr))
                        {
                            if(installer.IsSoftware)
                            {
                                    CommonHelper.ErrorMessageBox(Resource.Installing_ErrorInUninstallingMessage, this);

                            }
                            else
                            {
                                    CommonHelper.ErrorMessageBox(Resource.Installing_ErrorInUninstallingSyncMessage, this);
                            }
                        }
                        CommonHelper.CloseApplication();
                    }
                    else
                    {
                        CommonHelper.ShowStep(Constants.UninstallCompleteScreen);
                        Hide();
                    }
                }
                else if (installer.IsRepair)
                {
                    if (Msi_result != 0)
                    {
                        if (installer.IsSoftware)
                        {
                            CommonHelper.ErrorMessageBox(Resource.Installing_ErrorInRepairingMessage, this);
                        }
                        else
                        {
                            CommonHelper.ErrorMessageBox(Resource.Installing_ErrorInRepairingSyncMessage, this);
                        }
                        CommonHelper.CloseApplication();
                    
                    }
                    else
                    {
                        CommonHelper.ShowStep(Constants.UninstallCompleteScreen);
                        Hide();
                    }
                }
                else if (installer.IsUpgrade)
                {
                    if (Msi_result != 0)
                    {
                        // The install folder is deleted on failure only when the product was not
                        // installed before the upgrade started.
                        if(!installer.IsInstalled)
                        {
                            Utility.DeleteFolder();
                        }
                        if (installer.IsSoftware)
                        {
                            CommonHelper.ErrorMessageBox(Resource.Installing_ErrorInstallingMessage, this);
                        }
                        else
                        {
                            CommonHelper.ErrorMessageBox(Resource.Installing_ErrorInstallingSyncMessage, this);
                        }
                        CommonHelper.CloseApplication();
                    }
                    else
                    {
                        CommonHelper.ShowStep(Constants.UninstallCompleteScreen);
                        Hide();
                    }
                }
              
                
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
            }
        }
        /// <summary>
        /// Method to grant the given permission on a directory to a user account
        /// </summary>
        /// <param name="folderPath">Path of the DirectoryInfo</param>
        /// <param name="userAccount">User who needs permission</param>
        /// <param name="rights">Permission type like full control, read,write etc</param>
        /// <param name="controlType">Allow or deny</param>
        private void AddDirectorySecurity(string folderPath, string userAccount, System.Security.AccessControl.FileSystemRights rights, System.Security.AccessControl.AccessControlType controlType)
        {
            // Reads the folder's current ACL, adds one rule for the account that is inherited by
            // subfolders and files, and writes the ACL back. With PropagationFlags.None the rule
            // applies to the folder itself too. Any failure, such as a missing folder or an
            // unknown account, is logged and swallowed, so the caller's next grant still runs.
            try
            {
                System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(folderPath);
                System.Security.AccessControl.DirectorySecurity dirSecurity = dirInfo.GetAccessControl();
                dirSecurity.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(userAccount, rights, System.Security.AccessControl.InheritanceFlags.ContainerInherit | System.Security.AccessControl.InheritanceFlags.ObjectInherit, System.Security.AccessControl.PropagationFlags.None, controlType));
                dirInfo.SetAccessControl(dirSecurity);
            }
            catch(Exception ex)
            {
                Utility.SaveLogData(ex);
            }
        }

        #endregion

        #region SyncMgr
        /// <summary>
        /// This activity checks .NET 4.5 and reinstalls the driver for a fresh SyncMgr install.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FreshInstallSyncManager(object sender, DoWorkEventArgs e)
        {
            #region validate and install dot net
            // Same .NET check as in the upgrade branch; a failed install shows the error through
            // the dispatcher and closes the application.
            if (ValidatingEnvironment.CheckWindowsOS() == (int)Windows.windows7 && ValidatingEnvironment.CheckDotnet45() == 1 && ValidatingEnvironment.InstallDotNet45() == 1)
            {
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    CommonHelper.ErrorMessageBox(Resource.Installing_ErrorInstallingDotNetMessage, this);
                }));
                CommonHelper.CloseApplication();
            }
            #endregion
            // The flag pauses the progress ticks only during DriverInstall, not during
            // DriverUninstall.
            Utility.SaveLogData("Driver installation started.");
                            ValidatingEnvironment.DriverUninstall();
                            isDriverInstallProcess = true;
                            ValidatingEnvironment.DriverInstall();
                            isDriverInstallProcess = false;
                            Utility.SaveLogData("Driver installation completed.");
        }

        /// <summary>
        /// This activity is used to kill sync manager exe.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KillSyncManager(object sender, DoWorkEventArgs e)
        {
            try
            {
                string fileName = Constants.SyncManager_FileName;
                // Cuts the text from the last dot, so "Name.exe" becomes "Name", the form
                // GetProcessesByName expects. A file name with no dot makes LastIndexOf return -1,
                // Remove throws, and the exception is logged.
                string procName = fileName.Remove(fileName.LastIndexOf('.'));

                Process[] processName = Process.GetProcessesByName(procName);
                foreach (Process p in processName)
                {
                    p.Kill();
                }
                // Every process named adb is killed as well. Any exception stops the remaining
                // kills: if a sync-manager process cannot be killed, the adb processes are left
                // running.
                Process[] processNameAdb = Process.GetProcessesByName("adb");
                foreach (Process adbProcess in processNameAdb)
                {
                    adbProcess.Kill();
                }
            }
            catch(Exception ex)
            {
                Utility.SaveLogData(ex);
            }
        }


        /// <summary>
        /// This method deletes folder SyncManagerExecutable under Application/*.* to make sure that there is no instance of executable file for SyncManager
        /// </summary>
        private void DeleteSyncExeFolder()
        {
            try
            {
                Utility.SaveLogData("Delete older sync manager versions.");
                // The path is DestinationPath\WebFolderName\Application\SyncManagerExecutable; the
                // folder is deleted recursively only when it exists, and other errors are logged.
                string deleteFolderPath = installer.DestinationPath +@"\"+ Constants.WebFolderName + @"\Application" + @"\SyncManagerExecutable";
                if (System.IO.Directory.Exists(deleteFolderPath))
                    System.IO.Directory.Delete(deleteFolderPath, true);
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
            }
        }
        #endregion
    }
}
