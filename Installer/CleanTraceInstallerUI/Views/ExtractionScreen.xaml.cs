/*
 * Runs the first installer window, which extracts the product zip and then routes to the next
 * screen. The constructor reads app settings into the shared Installer singleton and sets how many
 * extracted files to expect. Once the window has rendered, a BackgroundWorker starts the
 * extraction on its own thread and moves the progress bar on a timer. When the worker completes,
 * the file count under the app path decides between an error exit and going on. On success it
 * copies the SQL Server DLL, checks versions, rejects an installer type that differs from a
 * previous install, and shows the next step. The close and cancel handlers reset a
 * ManualResetEvent while their dialog is open, and the worker waits on that event before it
 * starts.
 */
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Model;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using CleanTraceInstallerUI.Resources;
using System.Data.SqlClient;
using Torrador.Healthcare.Spark.Common;
using System.Configuration;
using System.Windows.Threading;
using System.Net.Sockets;
using System.Windows.Input;
using Constants = Torrador.Healthcare.Spark.Common.Constants;

namespace CleanTraceInstallerUI.Views
{
    /// <summary>
    /// This window is used for extraction of application binaries from zip file to Temp directory
    /// </summary>
    public partial class ExtractionScreen
    {
        /// <summary>
        /// Starts signaled, so the worker is not held. The close and cancel handlers reset it only
        /// while their dialog is open. worker_DoWork waits on it once, before launching extraction,
        /// so it can delay the start but not pause an extraction already running.
        /// </summary>
        private readonly ManualResetEvent _suspendEvent = new ManualResetEvent(true);

        /// <summary>
        /// Final target step of extraction windows
        /// </summary>
        private Step step;

        /// <summary>
        /// Store installation values in installer 
        /// singleton class, Use this instance to provide
        /// installation value accross all windows/pages
        /// </summary>
        private Installer installer;
        /// <summary>
        /// Created and started in Window_ContentRendered; its three handlers form the extraction
        /// pipeline.
        /// </summary>
        private BackgroundWorker worker;
        /// <summary>
        /// Receives the return value of FileUtility.ExtractFiles and is written from the extraction
        /// thread.
        /// </summary>
        private int extractOutput;
        /// <summary>
        /// Minimum number of files expected under the app path after a standard install. It is
        /// replaced by the TotalFileCount setting when that setting is non-empty.
        /// </summary>
        private int totalFiles = 1450;
        /// <summary>
        /// Fallback expected count for a custom install when TotalSyncFileCount is missing or
        /// empty.
        /// </summary>
        private int totalSyncFiles = 100;
        /// <summary>
        /// Set to true only when TypeOfInstall equals Constants.Custom. It selects the window title
        /// and drives the installer-type mismatch checks after extraction.
        /// </summary>
        private bool isSyncManager = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public ExtractionScreen()
        {
            InitializeComponent();

            // Get Log from app config application data table
            string logPath = FileUtility.GetLogPath();

            // Get Log from app config application data table
            string logFileName = FileUtility.GetLogfile();

            // Create Log File
            Utility.CheckAndCreateLogFile(logPath, logFileName);

            #region Next Step/Screen
            // Initial screen is welcome screen 
            step = new Step { NextStep = Constants.WelcomeScreen };
            #endregion


            // Values stored on this singleton are read by the later screens and by Reinstall and
            // FileUtility.
            installer = Installer.Instance;
            #region Default Installation Value Setting
            installer.LogFileDirectory = logPath;
            installer.LogFileName = logFileName;

            //Check if windows is 64 b system
            installer.Is64bit = Utility.Is64BitOperatingSystem();

            installer.ProductVersion = ConfigurationManager.AppSettings["ProductVersion"];
            installer.InstallerType = ConfigurationManager.AppSettings["InstallerType"];
            installer.TypeOfInstall = ConfigurationManager.AppSettings["TypeOfInstall"];
            // Read before the branch, so the standard path can fall back to the 1450 default when
            // the setting is absent.
            string count = ConfigurationManager.AppSettings["TotalFileCount"];
            
            #region Custom and Standard Installation

            if (installer.TypeOfInstall == Constants.Custom)
            {
                isSyncManager = true;

                // Software only in false 
                installer.IsSoftware = false;

                if (isSyncManager)
                {
                    installer.IsSyncManager = true;
                    installer.IsDocument = true;
                    installer.DBName = ConfigurationManager.AppSettings["DatabaseServer"];

                    count = ConfigurationManager.AppSettings["TotalSyncFileCount"];
                    // For example, a TotalSyncFileCount of "250" gives 250, and a missing or empty
                    // value gives 100. A non-numeric value makes Convert.ToInt32 throw here in the
                    // constructor.
                    totalFiles = string.IsNullOrEmpty(count) ? totalSyncFiles : Convert.ToInt32(count);
                }
            }
            else
            {
                isSyncManager = false;
                // For example, a TotalFileCount of "1600" gives 1600, and an empty value keeps
                // 1450.
                totalFiles = string.IsNullOrEmpty(count) ? totalFiles : Convert.ToInt32(count);
            }

            #endregion //Custom and Standard Installation
            #endregion //Default Installation Value Setting
        }

        /// <summary>
        /// Using window loaded to show content in page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Load Language based on culture info
            SetLanguage();

            //load all resources
            LoadResources();

            //check instance avaibility of setup.exe
            if (Process.GetProcessesByName("CleanTraceInstallerUI").Length > 1)
            {
                // The count includes this process, so more than one means another copy is already
                // running. The user is told and the application closes.
                CommonHelper.ErrorMessageBox(Resource.ExtractionScreen_SingleInstanceError, this);

                CommonHelper.CloseApplication();
            }

            // Subscribed only after loading, so the confirmation dialog guards closes from this
            // point on.
            Closing += ExtractionScreen_Closing;
        }

        /// <summary>
        /// Action when close button is pressed to show custom msgbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExtractionScreen_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Holds back a worker that has not yet started while the confirmation dialog is
                // open.
                _suspendEvent.Reset();
                var window = new CustomMessageBox();
                window.Owner = this;
                window.ShowDialog();
                // The close request is cancelled whatever the dialog returns, so this handler
                // never lets the window close itself.
                e.Cancel = true;
                // Releases the worker once the dialog has been dismissed.
                _suspendEvent.Set();
            }
            catch (Exception ex)
            {
                Utility.SaveLogData("Error Msg : " + ex.Message + "/--/ InnerMessage : " + ex.InnerException);
            }
        }

        /// <summary>
        /// Content render performed after Window Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Extraction starts on ContentRendered rather than Loaded, so the window is visible
            // before work begins.
            try
            {
                //Focus to application for user
                Focus();

                #region Background Worker
                //start extraction in background thread
                worker = new BackgroundWorker();
                // Must be true, or the ReportProgress calls in worker_DoWork throw
                // InvalidOperationException.
                worker.WorkerReportsProgress = true;
                worker.WorkerSupportsCancellation = true;
                worker.DoWork += worker_DoWork;
                worker.ProgressChanged += worker_ProgressChanged;
                worker.RunWorkerCompleted += worker_RunWorkerCompleted;
                worker.RunWorkerAsync();
                #endregion

            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
            }
        }

        /// <summary>
        /// Copies the resource subfolder next to the executable into the executable's own folder,
        /// passing true as the third argument. Any failure is logged and not rethrown.
        /// </summary>
        private void CopyResourceFolder()
        {
            try
            {
                Utility.SaveLogData("Copy Resouce files");
                // Get current directory path
                var destDirectory = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

                // Copy Resource files to Temp directory
                FileUtility.DirectoryCopy(destDirectory + "\\" + Constants.Resource_FolderName, destDirectory, true);
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
            }
        }

        /// <summary>
        /// isSyncManager has been set by the constructor before this runs from Window_Loaded, so
        /// the title matches the install type.
        /// </summary>
        private void LoadResources()
        {
            if (isSyncManager)
                Title = Resource.InstallationTitleSyncManager;
            else
                Title = Resource.InstallationTitle;

            lblExtracting.Content = Resource.ExtractionScreen_lblExtraction;
            lblExtractingTime.Content = Resource.ExtractionScreen_lblExtractionTime;
            lblextractingpackage.Content = Resource.ExtractionScreen_BelowProgressBarText;
        }

        /// <summary>
        /// Language set based on culture info
        /// </summary>
        private static void SetLanguage()
        {
            // Falls back to en-US unless the current culture name is a key in the supported list.
            // For example, "fr-FR" is used if listed, and an unlisted "fr-CA" gives en-US. The UI
            // culture drives resource lookup, and the specific culture drives formatting, both on
            // the current thread only.
            var currentLanguageCode = "en-US";
            var cultureInfo = CultureInfo.CurrentCulture;
            var currentLanguagePreference = cultureInfo.Name;
            var supportedLanguages = Utility.GetEnumLanguagePreference();
            if (supportedLanguages.Any(i => i.Key == currentLanguagePreference))
                currentLanguageCode = currentLanguagePreference;

            Thread.CurrentThread.CurrentUICulture = new CultureInfo(currentLanguageCode);
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(currentLanguageCode);
        }


        /// <summary>
        /// DragMove lets the user move the window by pressing the left button anywhere on it.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.OnMouseLeftButtonDown(e);
            DragMove();
        }

        private void btnminimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        #region BackgroundWorker
        /// <summary>
        /// Worker processor start
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Blocks with no timeout until no confirmation dialog holds the event reset.
            _suspendEvent.WaitOne(Timeout.Infinite);
            //thread to extract files
            Thread myThread = new Thread(() =>
            {
                // ExtractFiles is a blocking call, so it runs on its own thread while this worker
                // thread polls it and reports progress.
                extractOutput = FileUtility.ExtractFiles(Constants.ZipFile);
            });
            myThread.IsBackground = true;

            //start thread
            myThread.Start();

            //do progress after thread is running
            int percentange = 1;
            // Progress is simulated, not measured: it rises by 1 every 700 ms up to 90. After 90
            // reports, about 63 seconds, the bar stays at 90 until extraction ends. It then jumps
            // to 100.
            while (myThread.IsAlive)
            {
                if (percentange <= 90)
                    (sender as BackgroundWorker).ReportProgress(percentange++);

                Thread.Sleep(700);
            }

            //Progress to 100
            (sender as BackgroundWorker).ReportProgress(100);

            //delay for message box complete
            Thread.Sleep(500);
        }

        /// <summary>
        /// start worker on current progress 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the thread that created the worker, the UI thread, so the control can be
            // updated directly.
            progressBar.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Stop progress and close window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                MessageBox.Show("Canceled!");
            }
            else if (e.Error != null)
            {
                MessageBox.Show("Error: " + e.Error.Message);
            }

            if (e.Cancelled)
                lblExtracting.Content = Resource.ExtractingFiles_TaskCancelled;

            try
            {
                // The success check is by file count, searched recursively, and it runs even when
                // e.Error is set. For example, with 1450 expected and 1200 found, an error box is
                // shown and the application closes.
                if (Directory.GetFiles(FileUtility.GetAppPath(), "*.*", SearchOption.AllDirectories).Length < totalFiles)
                {
                    CommonHelper.ErrorMessageBox(Resource.ExtractingScreen_ErrorMessage, this);
                    CommonHelper.CloseApplication();
                }
                else
                {
                    if (e.Error != null)
                    {
                        lblExtracting.Content = Resource.ExtractingScreen_ErrorMessage;
                        CommonHelper.CloseApplication();
                    }
                    else
                    {
                        // After a good extraction the SQL Server DLL is copied first. VersionCheck
                        // is then called before installer.IsInstalled is read below.
                        lblExtracting.Content = Resource.ExtractingFiles_Completed;
                        // Hide this window, and then decide to show based on installed/not installed condition
                        
                        //Copy SQL DLL
                        FileUtility.CopySQLServerDLL();
                        
                        //Version check
                        Reinstall.VersionCheck();

                        #region Previous Version Installed

                        if (installer.IsInstalled)
                        {
                            //previous installation details
                            Reinstall.CheckPreviousInstalled();

                            // A previous install with IsSoftware false, run against a standard
                            // installer, is a mismatch: an info box is shown and the application
                            // closes. A previous install with IsSoftware true, run against the
                            // custom installer, offers to start the sync manager on OK and then
                            // closes.
                            if(!installer.IsSoftware && !isSyncManager)
                            {
                                Utility.SaveLogData("Previous Installer Type : Sync Manager Custom -- Current Installer Type : Complete Install Standard  \r" +
                            		"\r Mismatch error !");
                                CommonHelper.InfoMessageBox(isSyncManager, this);
                                CommonHelper.CloseApplication();
                            }
                            else if (installer.IsSoftware && isSyncManager)
                            {
                                Utility.SaveLogData("Previous Installer Type : Complete Install Standard -- Current Installer Type : Sync Manager Custom  \r" +
                            		"\r Mismatch error !");
                                if (CommonHelper.InfoMessageBox(isSyncManager, this) == MessageBoxResult.OK)
                                    LaunchSyncManager();
                                CommonHelper.CloseApplication();
                            }

                            // When a previous install exists, the repair/upgrade screen replaces
                            // the default welcome screen.
                            step.NextStep = Constants.RepairUpgradeScreen;
                        }
                        #endregion

                        // Hide is used instead of Close, because Close would go through
                        // ExtractionScreen_Closing. That handler shows the confirmation box and
                        // cancels the close.
                        CommonHelper.ShowStep(step.NextStep);
                        Hide();
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception in the routing logic is logged, reported to the user, and ends the
                // application.
                Utility.SaveLogData(ex);
                CommonHelper.ErrorMessageBox(Resource.ExtractingScreen_ErrorMessage, this);
                CommonHelper.CloseApplication();
            }
        }
        #endregion

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shows the same confirmation dialog as the close handler, holding back the worker
                // while the dialog is open.
                _suspendEvent.Reset();
                var window = new CustomMessageBox();
                window.Owner = this;
                window.ShowDialog();
                _suspendEvent.Set();
            }
            catch (Exception ex)
            {
                Utility.SaveLogData("Error Msg : " + ex.Message + "/--/ InnerMessage : " + ex.InnerException);
            }
        }

        private void progressBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        private void LaunchSyncManager()
        {
            try
            {
                string syncManagerFilename = string.Empty;
                string masterInstaller = Installer.Instance.DestinationPath;

                syncManagerFilename = Constants.SyncManager_FileName;

                // Searches DestinationPath and all its subfolders for the sync manager file and
                // starts the first match. When nothing is found, Process.Start gets null and
                // throws, and the catch logs it.
                Process.Start(Directory.GetFiles(masterInstaller, syncManagerFilename, System.IO.SearchOption.AllDirectories).FirstOrDefault());
                // Pauses one second before returning to the caller, which then closes the
                // application.
                Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
            }
        }
    }
}
