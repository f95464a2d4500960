/*
 * Runs the installer's readiness checks as a chain of background workers and shows the outcome per
 * area on this window. The user worker checks administrator rights; on success its completion
 * handler starts a pre-scan that stores raw results and time weights in
 * VerificationForDataUpdates, and each completion handler then starts the next worker: hardware,
 * software, database. The later checks mostly read the pre-scan entries by category and code and
 * apply fixes where the user is an administrator. They append final records to
 * VerificationResults, which feed the error panels, the summary status and the HTML report. Shared
 * fields such as resultStatus, IsAdministrator, IsIISAvailable and SiteVirtualDirectoryPath carry
 * values between steps, so the call order matters.
 */
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Timers;
using System.Security.Principal;
using System.Windows.Navigation;
using Torrador.Healthcare.Spark.UI;
using System.ComponentModel;
using Constants = Torrador.Healthcare.Spark.Common.Constants;

namespace CleanTraceInstallerUI.Views
{    
    /// <summary>
    /// Interaction logic for Readiness.xaml
    /// </summary>
    public partial class Readinesss : Window
    {
        
        /// <summary>
        /// Created in the user worker from the factory and the ApplicationName app setting; every
        /// check after the user check calls into it, so nothing can use it before that worker has
        /// run.
        /// </summary>
        private IAnalyzer analyzer;        
        private AnalyzerFactory factory;       
        /// <summary>
        /// Static, so its value is shared by every instance of this window.
        /// </summary>
        private static string ReportTitle = string.Empty;
        /// <summary>
        /// Set from the user check's result; it decides whether the software and database steps
        /// attempt automatic fixes or just record the failure.
        /// </summary>
        private bool IsAdministrator { get; set; }
        /// <summary>
        /// True once the pre-scan or the software step sees IIS present or enabled; the IIS
        /// feature, service, hidden segment and application development helpers return early while
        /// it is false.
        /// </summary>
        private bool IsIISAvailable { get; set; }
        /// <summary>
        /// Folder path taken from the folder-permission result's Data; the hidden segment check and
        /// its fix receive it as an argument, so the folder check has to run first.
        /// </summary>
        private string SiteVirtualDirectoryPath { get; set; }
        /// <summary>
        /// Operating system name from the OS check's Data; GetIISFeaturesByOSName matches
        /// substrings in it to pick the IIS enable command.
        /// </summary>
        private string CurrentOSName { get; set; }
        /// <summary>
        /// Filled in CheckDatabase only when the SQL Server result carries a non-empty server list;
        /// otherwise it keeps its previous value.
        /// </summary>
        private IList<SQLServer> InstalledSqlServers { get; set; }

        /// <summary>
        /// Shared result slot written by most steps on worker threads; the user worker's completion
        /// handler reads it, so the user check's result must be the last value written before that
        /// handler runs. Several helpers declare a local with the same name that hides this field.
        /// </summary>
        private ResultStatus resultStatus { get; set; }
        /// <summary>
        /// Final per-check records that every area's completion handler, ShowError, the summary and
        /// the report read. AddVerificationResultData appends without checking for an existing
        /// code, so filters here use category and code.
        /// </summary>
        private List<VerificationResultData> VerificationResults = new List<VerificationResultData>();
        /// <summary>
        /// Pre-scan results keyed by category string and code, each with a weight in seconds; later
        /// checks read them through GetVerificationResultStatus instead of asking the analyzer
        /// again, and successful weights are subtracted from the time estimates.
        /// </summary>
        private List<VerificationUpdateFeatureData> VerificationForDataUpdates = new List<VerificationUpdateFeatureData>();            
        /// <summary>
        /// Interval of 1000 ms, that is one tick per second.
        /// </summary>
        private System.Timers.Timer ApplicationTimer = new System.Timers.Timer(1000);
        
        /// <summary>
        /// Passed as the fixed flag of the pending-restart record; true only when deleting the
        /// pending-file key succeeded and no other restart key remained.
        /// </summary>
        private bool IsPendingRestartFixed { get; set; }
        /// <summary>
        /// Reset to zero at the start of the hardware, software and database check groups.
        /// </summary>
        private int ProcessedMinutes { get; set; }
        private double ApplicationTargetTime { get; set; }
        /// <summary>
        /// Process-wide installer state; this window uses its first-display flag and its preferred
        /// locale.
        /// </summary>
        private Installer installer = Installer.Instance;
        /// <summary>
        /// Pass flag of the area currently being checked; each completion handler recomputes it
        /// from VerificationResults and uses it to choose between the done image and a warning or
        /// error image.
        /// </summary>
        private bool progressRunningStatusflag = true;
        /// <summary>
        /// Overall result across areas; completion handlers overwrite it only while it is still
        /// true, so once any area fails it stays false.
        /// </summary>
        private bool overAllProgressStatus = true;
        private string ReportFilePath{get;set;}
        /// <summary>
        /// Set when the user check fails; together with errorPresenthardware it is the only thing
        /// that keeps Next disabled when the database step finishes.
        /// </summary>
        private bool errorPresentUser { get; set; }
        /// <summary>
        /// Set only when the operating system check fails; that failure shows the hardware area as
        /// an error rather than a warning and keeps Next disabled.
        /// </summary>
        private bool errorPresenthardware { get; set; }
       
        /// <summary>
        /// The five workers run strictly one after another: user, pre-scan, hardware, software,
        /// database, each started from the previous one's completion handler.
        /// </summary>
        BackgroundWorker bgWorkerUpdateVerifier;
        BackgroundWorker bgWorkerUser;
        BackgroundWorker bgWorkerHardware;
        BackgroundWorker bgWorkerSoftware;
        BackgroundWorker bgWorkerDatabase;


        private int linesprinted = default(int);
        string[] lines;
        /// <summary>
        /// Set by ValidatePendingRestart as soon as the pre-scan reports any pending-restart key,
        /// whether or not the key could be removed.
        /// </summary>
        private bool _isRestartRequired;
        private bool flagShow;

        /// <summary>
        /// Platform call into the Windows user32 library that hides the text caret of the given
        /// window handle.
        /// </summary>
        [DllImport("user32.dll")]
        static extern Int64 HideCaret(IntPtr hwnd);

        /// <summary>
        /// InitializeComponent must run first because the two following calls touch named controls
        /// it creates; InitializeControls then puts the controls into their before-check state.
        /// </summary>
        public Readinesss()
        {
            InitializeComponent();
            InitializeControls();
            LoadResources();
            this.Closing += Readinesss_Closing;
        }

        /// <summary>
        /// Every close request is turned into the custom confirmation dialog and then cancelled, so
        /// this window never closes itself from the title bar; exit has to come from elsewhere. If
        /// showing the dialog throws, Cancel is left unset and the close goes ahead after the error
        /// is logged.
        /// </summary>
        private void Readinesss_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                CustomMessageBox customMessageBox = new CustomMessageBox();
                customMessageBox.Owner = this;
                customMessageBox.ShowDialog();
                e.Cancel = true;
            }
            catch (Exception ex)
            { Utility.SaveLogData("Error Msg : " + ex.Message + "/--/ InnerMessage : " + ex.InnerException); }
        }

        /// <summary>
        /// Re-reads every localized string for titles, area labels, footer buttons, report link and
        /// stepper texts; it is called again on each visibility change, so the texts follow
        /// whatever culture the resource lookup uses at that moment.
        /// </summary>
        private void LoadResources()
        {
            //Page Resources
            Title = CleanTraceInstallerUI.Resources.Resource.InstallationTitle;
            lblSystemChek.Content = CleanTraceInstallerUI.Resources.Resource.ReadinessScreen_Title;
            lblSystemContent.Content = CleanTraceInstallerUI.Resources.Resource.ReadinessScreen_BelowTitleText;

            //Admin
            adminLabel.Content = CleanTraceInstallerUI.Resources.Resource.ReadinessScreen_AdminRights;
         

            //Hardware
            hardwareLabel.Content = CleanTraceInstallerUI.Resources.Resource.ReadinessScreen_Hardware;

            //Software
            softwareLabel.Content = CleanTraceInstallerUI.Resources.Resource.ReadinessScreen_Software;

            //Database
            databaseLabel.Content = CleanTraceInstallerUI.Resources.Resource.ReadinessScreen_Database;

            //Footer Resource
            btnPrevious.Content = CleanTraceInstallerUI.Resources.Resource.Previous_Button;
            btnCancel.Content = CleanTraceInstallerUI.Resources.Resource.Cancel_Button;
            btnNext.Content = CleanTraceInstallerUI.Resources.Resource.Next_Button;
            
            linkreportText.Text = CleanTraceInstallerUI.Resources.Resource.ReadinessScreen_ViewFullReport;
            tbsystemcheckNAV.Text = CleanTraceInstallerUI.Resources.Resource.Stepper_tbsystemcheckNAV;
            tbdbOptionsNAV.Text = CleanTraceInstallerUI.Resources.Resource.Stepper_tbdbOptionsNAV;
            tbadminOptionsNAV.Text = CleanTraceInstallerUI.Resources.Resource.Stepper_tbadminOptionsNAV;
            tbreviewInstallNAV.Text = CleanTraceInstallerUI.Resources.Resource.Stepper_tbreviewInstallNAV;
        }

        /// <summary>
        /// Next stays disabled until the database step decides otherwise. Error panels are Hidden
        /// rather than Collapsed, so they keep their layout space and the rows do not shift when an
        /// error appears; the report link is Collapsed and takes no space until the checks end.
        /// </summary>
        private void InitializeControls()
        {
            btnNext.IsEnabled = false;
            showReport.Visibility = Visibility.Collapsed;
            showReport.IsEnabled = false;
            adminError.Visibility = Visibility.Hidden;
            databaseError.Visibility = Visibility.Hidden;
            hardwareError.Visibility = Visibility.Hidden;
            softwareError.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Ends the application.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Instance containing the event data.</param>
        private void btnClose_Click_1(object sender, RoutedEventArgs e)
        {

            // Closes the whole installer through the shared helper rather than just this window.
            CommonHelper.CloseApplication();
        }

        /// <summary>
        /// Shows the same confirmation dialog as the window's Closing handler, owned by this window
        /// so it stays on top of it; failures are only logged.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
            {
            try
            {

                CustomMessageBox customMessageBox = new CustomMessageBox();

                customMessageBox.Owner = this;
                customMessageBox.ShowDialog();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Moves on to the database options step and hides this window instead of closing it, so
        /// the collected results stay in memory and the checks are not repeated on return.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            CommonHelper.ShowStep(Constants.DatabaseOptionsScreen);
            this.Hide();
        }

        /// <summary>
        /// Sets up the verification workers and starts the checks on first display.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Instance containing the event data.</param>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // The shared installer flag makes the checks run only the first time this window
            // loads; later Loaded events leave workers and results as they are. Handlers are
            // attached before the first RunWorkerAsync so no event is missed.
            if (!installer.IsReadinessPageDisplayed)
            {
                bgWorkerUpdateVerifier = new BackgroundWorker();
                bgWorkerUpdateVerifier.DoWork += bgWorkerUpdateVerifier_DoWork;
                bgWorkerUpdateVerifier.ProgressChanged += bgWorkerUpdateVerifier_ProgressChanged;
                bgWorkerUpdateVerifier.RunWorkerCompleted += bgWorkerUpdateVerifier_RunWorkerCompleted;
                bgWorkerUpdateVerifier.WorkerReportsProgress = true;
                bgWorkerUpdateVerifier.WorkerSupportsCancellation = true;

                bgWorkerUser = new BackgroundWorker();
                bgWorkerUser.DoWork += bgWorkerUser_DoWork;
                bgWorkerUser.ProgressChanged += bgWorkerUser_ProgressChanged;
                bgWorkerUser.RunWorkerCompleted += bgWorkerUser_RunWorkerCompleted;
                bgWorkerUser.WorkerReportsProgress = true;
                bgWorkerUser.WorkerSupportsCancellation = true;

                bgWorkerHardware = new BackgroundWorker();
                bgWorkerHardware.DoWork += bgWorkerHardware_DoWork;
                bgWorkerHardware.ProgressChanged += bgWorkerHardware_ProgressChanged;
                bgWorkerHardware.RunWorkerCompleted += bgWorkerHardware_RunWorkerCompleted;
                bgWorkerHardware.WorkerReportsProgress = true;
                bgWorkerHardware.WorkerSupportsCancellation = true;

                bgWorkerSoftware = new BackgroundWorker();
                bgWorkerSoftware.DoWork += bgWorkerSoftware_DoWork;
                bgWorkerSoftware.ProgressChanged += bgWorkerSoftware_ProgressChanged;
                bgWorkerSoftware.RunWorkerCompleted += bgWorkerSoftware_RunWorkerCompleted;
                bgWorkerSoftware.WorkerReportsProgress = true;
                bgWorkerSoftware.WorkerSupportsCancellation = true;

                bgWorkerDatabase = new BackgroundWorker();
                bgWorkerDatabase.DoWork += bgWorkerDatabase_DoWork;
                bgWorkerDatabase.ProgressChanged += bgWorkerDatabase_ProgressChanged;
                bgWorkerDatabase.RunWorkerCompleted += bgWorkerDatabase_RunWorkerCompleted;
                bgWorkerDatabase.WorkerReportsProgress = true;
                bgWorkerDatabase.WorkerSupportsCancellation = true;
                // Only the user worker is started here; the rest of the chain is started from
                // completion handlers, one per finished stage.
                bgWorkerUser.RunWorkerAsync();
                installer.IsReadinessPageDisplayed = true;
            }
        }

        private void showReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                
                // Builds the HTML report from the current VerificationResults each time the link
                // is clicked and opens it with the shell's default handler when the file exists;
                // any failure is logged and nothing is shown.
                ReportFilePath = ReportGenerator.createHTMLLogFile(VerificationResults,"MDS","MDS");
                if (System.IO.File.Exists(ReportFilePath))
                {
                    System.Diagnostics.Process.Start(ReportFilePath);
                }               
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Runs on a pool thread. The preferred culture is set on this thread first so that
        /// resource strings read here come out in the chosen language.
        /// </summary>
        private void bgWorkerUser_DoWork(object sender, DoWorkEventArgs e)
        {
            GetDefaultCulture();
            try
            {
                // Labels belong to the UI thread, so the text change is queued through the
                // dispatcher instead of being set directly.
                Dispatcher.BeginInvoke(new ThreadStart(()=>{
                progress.Content =CleanTraceInstallerUI.Resources.Resource.ReadinessScreen_ChekAdminRights;
                }));
                bgWorkerUser.ReportProgress(4);
                // On Windows 7 and Server 2008 the installer requires .NET Framework 3.5 with a
                // service pack; without it the user sees an error box and the application is
                // closed before the analyzer is even created.
                if (IsWindows7AndServer())
                {
                    if(!IsDotNetFramework35Available())
                    {
                        MessageBox.Show(CleanTraceInstallerUI.Resources.Messages.DotNetFramework35_Installation_Description, CleanTraceInstallerUI.Resources.Messages.DotNetFramework35_Installation_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                        CommonHelper.CloseApplication();
                        return;
                    }
                }
                factory = new AnalyzerFactory();
                bgWorkerUser.ReportProgress(4);
                // The ApplicationName app setting selects the analyzer type; an unknown or missing
                // value falls back to the default in GetAnalyserTypeByText.
                string applicationName = System.Configuration.ConfigurationManager.AppSettings["ApplicationName"];
                analyzer = factory.CreateAnalyzer(GetAnalyserTypeByText(applicationName));
                
                progressRunningStatusflag = true;
                // The returned status is also stored in the shared field, which the completion
                // handler reads to decide whether the chain continues.
                resultStatus = CheckUser();
                bgWorkerUser.ReportProgress(4);
                IsAdministrator = resultStatus.IsSuccess;
                if (!resultStatus.IsSuccess)
                {
                    errorPresentUser = true;
                }
                // Mirrors the check result for the completion handler; if the result is null the
                // handler keeps this value.
                progressRunningStatusflag = resultStatus.IsSuccess;
            }
            catch (Exception ex)
            {
                // Any exception in this worker, including one from reading a missing result, is
                // recorded as a failed administrator check so the completion handler shows the
                // user error and stops the chain.
                progressRunningStatusflag = false;
                overAllProgressStatus = false;
                string VerificationData_Administrator = string.Format(CleanTraceInstallerUI.Resources.Messages.VerificationData_Administrator, Environment.UserName);
                resultStatus = new ResultStatus();
                resultStatus.IsSuccess = false;
                resultStatus.ErrorMessage = string.Format(CleanTraceInstallerUI.Resources.Messages.ErrorMessages_LoggedInUserNotAdmin, Environment.UserName);
                AddVerificationResultData(VerificationCategory.User, "USER_01", VerificationData_Administrator, resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_User);
                LogVerificationResultInfo(resultStatus);
                Logger.Error(ex.Message);
            }            
        }

        private void bgWorkerUser_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Raised on the UI thread, so the bar is set directly; the user worker always reports
            // 4, so the bar shows 4 rather than a running sum.
            progressBar.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Runs on the UI thread after the user worker. On success it starts the pre-scan worker;
        /// on failure it shows the error image and the first user error, fills and hides the
        /// progress bar and starts nothing else, so Next stays disabled.
        /// </summary>
        private void bgWorkerUser_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                Dispatcher.BeginInvoke(new ThreadStart(() =>
                {
                progress.Content = string.Empty;
                }));
                if (resultStatus != null)
                {
                    // Recomputes both the stage flag and IsAdministrator from the stored result; a
                    // null result leaves the values set by the worker.
                    progressRunningStatusflag = IsAdministrator = resultStatus.IsSuccess;
                }
                if (progressRunningStatusflag)
                {
                    adminDoneImage.Visibility = Visibility.Visible;
                    bgWorkerUpdateVerifier.RunWorkerAsync();
                    // Blocks the UI thread for 300 ms before dimming the image; the pre-scan
                    // worker has already started and keeps running meanwhile.
                    System.Threading.Thread.Sleep(300);
                    adminDoneImage.Opacity =.7;
                }
                else
                {
                    adminDoneImage.Visibility = Visibility.Visible;
                    // The relative URI is resolved against the application's resources, so the
                    // image must be part of the build output under that path.
                    adminDoneImage.Source = new BitmapImage(new Uri(@"\Images\Error Med2.png", UriKind.Relative));
                    overAllProgressStatus = false;
                    adminError.Visibility = Visibility.Visible;
                    adminError.Document = ShowError("User");
                    System.Threading.Thread.Sleep(300);
                    adminDoneImage.Opacity =.7;
                    progressBar.Value = 100;
                    progress.Content = string.Empty;
                    progressBar.Visibility = Visibility.Hidden;
                    gifImage.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }

        }

        /// <summary>
        /// Opens the clicked link in the system's default handler and marks the event handled so
        /// the hosting control does not also try to navigate.
        /// </summary>
        public void link_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        /// <summary>
        /// Builds the text for one area's error panel. It selects the records whose Category equals
        /// the given name, keeps only the failures and shows just the first one, followed by its
        /// summary fix and a line saying how many more failures exist. Example: three failed
        /// hardware records give the first message, its fix, then "2 more" plus the hardware label
        /// and the issues text.
        /// </summary>
        public FlowDocument ShowError(string category)
        {
            List<string> lines = new List<string>();
            FlowDocument document = new FlowDocument();
            var errorDayResult = new StringBuilder();
            Paragraph para = new Paragraph();
            para.Margin = new Thickness(0);
            string errorType = string.Empty;             

            // Only the four names handled here get a label; any other name leaves errorType empty,
            // and the count line then has an empty area name.
            switch (category)
            {
                case "Hardware":
                    {
                        errorType = CleanTraceInstallerUI.Resources.Resource.hardwareText;
                        break;
                    }
                case "Software":
                    {
                        errorType = CleanTraceInstallerUI.Resources.Resource.softwareText;
                        break;
                    }
                case "Database":
                    {
                        errorType = CleanTraceInstallerUI.Resources.Resource.databaseText;
                        break;
                    }
                case "User":
                    {
                        errorType = CleanTraceInstallerUI.Resources.Resource.User_text;
                        break;
                    }
            }
           
                // Category holds the enum name as text, so the names passed in must match the enum
                // member names exactly.
                var olderrors = from exp in VerificationResults where exp.Category == category select exp;

                if (olderrors != null && olderrors.Count() > 0)
                {
                    var errorList = olderrors.Where(x => !x.IsSuccess).ToList();
                    // Number of failures beyond the one shown; zero means the count line is left
                    // out.
                    var Iscount = errorList.Count - 1;
                    if (errorList.Count > 0)
                    {
                        // Only the first failure is rendered, so the loop body runs at most once.
                        errorList = errorList.Take(1).ToList();
                        int linesprinted = 1;
                        foreach (VerificationResultData data in errorList)
                        {
                            string message = FormatErrorMessageText(data.ErrorMessage);
                            // The first argument is the message and the second a newline, so a
                            // message "Low disk" becomes "Low disk. " then a line break; no number
                            // is printed.
                            para = new Paragraph(new Run(string.Format("{0}. {1} ", message, "\n")));
                            // A record with no summary fix never has its paragraph added, so the
                            // panel stays empty for it.
                            if (!string.IsNullOrEmpty(data.RecommendedSolutionInSummary))
                            {
                                string html = GetWebServerConfigurationReference(data.RecommendedSolutionInSummary);
                                // The download marker is replaced by a clickable link, but only
                                // when the MicrosoftSuitePath app setting has a value; with the
                                // setting empty the paragraph is not added at all.
                                if (data.RecommendedSolutionInSummary.Contains("[DownloadMS]"))
                                {
                                    if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings["MicrosoftSuitePath"]))
                                    {
                                        Hyperlink link = new Hyperlink();
                                        link.IsEnabled = true;
                                        link.Inlines.Add("https://www.microsoft.com/en-us/download/");
                                        link.NavigateUri = new Uri("https://www.microsoft.com/en-us/download/");
                                        // The link opens through the shell with the URI it was
                                        // given; this handler is needed because hyperlinks in a
                                        // plain document do not navigate on their own.
                                        link.RequestNavigate += (sender, args) =>
                                        {
                                            Process.Start(args.Uri.ToString());
                                        };
                                        string str = data.RecommendedSolutionInSummary.Replace("[DownloadMS]", string.Empty);
                                        para.Inlines.Add(string.Format("\t- {0}", str));
                                        para.Inlines.Add("\n");
                                        para.Inlines.Add(link);
                                        if (Iscount != 0)
                                        {
                                            para.Inlines.Add("\n");
                                            para.Inlines.Add("\n");
                                            para.Inlines.Add(Iscount + " " + CleanTraceInstallerUI.Resources.Resource.more_text + " " + errorType + " " + CleanTraceInstallerUI.Resources.Resource.IssuesFound_Text);
                                        }
                                        document.Blocks.Add(para);
                                    }
                                }
                                else
                                {
                                    // The summary fix has been passed through
                                    // GetWebServerConfigurationReference, so line-break tags
                                    // become tabs and escaped angle brackets become real ones.
                                    para.Inlines.Add(string.Format("\t- {0}", html));
                                    if (Iscount != 0)
                                    {
                                        para.Inlines.Add("\n");
                                        para.Inlines.Add("\n");
                                        para.Inlines.Add(Iscount + " " + CleanTraceInstallerUI.Resources.Resource.more_text + " " + errorType + " " + CleanTraceInstallerUI.Resources.Resource.IssuesFound_Text);
                                    }
                                    document.Blocks.Add(para);
                                }

                            }
                            lines.Add(string.Empty);
                            linesprinted++;
                        }
                    }
                }
            
            return document;
        }


        /// <summary>
        /// Replaces the trademark and registered signs with their HTML entity names and leaves
        /// everything else unchanged; null or empty input is returned as it came. Example: "Name™
        /// Kit®" becomes "Name&amp;trade; Kit&amp;reg;".
        /// </summary>
        static string GetHTMLEncodedString(string recommendedFix)
        {
            string recommendedFixEncoded = recommendedFix;
            if (!string.IsNullOrEmpty(recommendedFixEncoded) && recommendedFixEncoded.Contains("™"))
            {
                recommendedFixEncoded = recommendedFixEncoded.Replace("™", "&trade;");
            }
            if (!string.IsNullOrEmpty(recommendedFixEncoded) && recommendedFixEncoded.Contains("®"))
            {
                recommendedFixEncoded = recommendedFixEncoded.Replace("®", "&reg;");
            }
            return recommendedFixEncoded;
        }
        #region Hardware - BackgroundWorker

        /// <summary>
        /// Runs the hardware checks on a pool thread; CheckHardware catches its own exceptions, so
        /// the catch here only sees failures outside it.
        /// </summary>
        private void bgWorkerHardware_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                progressRunningStatusflag = true;
                CheckHardware();
            }
            catch (Exception)
            {
                progressRunningStatusflag = false; overAllProgressStatus = false;
            }
        }

        /// <summary>
        /// Adds the reported amount to the bar instead of setting it; the hardware checks report 4
        /// six times, so starting from 25 the bar climbs to about 49 before the completion handler
        /// sets 50.
        /// </summary>
        private void bgWorkerHardware_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var minFromSeconds = e.ProgressPercentage;
            this.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                progressBar.Value = progressBar.Value +minFromSeconds;
                }));
        }

        /// <summary>
        /// Runs on the UI thread. Any failed hardware record marks the area as not passing; an
        /// operating system failure shows the error image, other failures show a warning image and
        /// warning colour. In all cases the bar is set to 50 and the software worker is started, so
        /// a hardware problem does not stop the chain.
        /// </summary>
        private void bgWorkerHardware_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                var hardware = VerificationResults.Where(x => x.Category == VerificationCategory.Hardware.ToString() && !x.IsSuccess).ToList();
                progressRunningStatusflag = hardware.Count == 0;
                if (overAllProgressStatus)
                {
                    overAllProgressStatus = hardware.Count == 0;
                }
                if (progressRunningStatusflag)
                {
                    hardwareDoneImage.Visibility = Visibility.Visible;
                    System.Threading.Thread.Sleep(300);
                    hardwareDoneImage.Opacity = .7;
                }
                else if (errorPresenthardware)
                {
                    hardwareDoneImage.Source = new BitmapImage(new Uri(@"\Images\Error Med2.png", UriKind.Relative));
                    hardwareDoneImage.Visibility = Visibility.Visible;
                    hardwareError.Visibility = Visibility.Visible;                    
                    hardwareError.Document = ShowError("Hardware");
                    System.Threading.Thread.Sleep(300);
                    hardwareDoneImage.Opacity = .7;
                }
                else
                {
                    hardwareDoneImage.Source = new BitmapImage(new Uri(@"\Images\Warning Med2.png", UriKind.Relative));
                    hardwareDoneImage.Visibility = Visibility.Visible;
                    hardwareError.Visibility = Visibility.Visible;
                    hardwareError.Visibility = Visibility.Visible;
                    hardwareDoneImage.Height = 21;
                    hardwareDoneImage.Width = 23;
                    // The same brush values are used for every warning panel, giving the warning
                    // text one consistent colour.
                    hardwareError.Foreground = new SolidColorBrush(Color.FromRgb(205, 133, 0));
                    hardwareError.Document = ShowError("Hardware");
                    System.Threading.Thread.Sleep(300);
                    hardwareDoneImage.Opacity = .7;
                }
                
                
                // Fixed milestone marking the end of hardware, overriding whatever the incremental
                // updates reached.
                progressBar.Value = 50;
                bgWorkerSoftware.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }
        #endregion

        #region Software - BackgroundWorker

        /// <summary>
        /// Estimates minutes left: 720 seconds minus the weights of the software pre-scan entries
        /// that succeeded, divided by 60 and rounded to even. Example: successful entries weighing
        /// 0, 480, 60 and 30 seconds give 720 - 570 = 150 s, 2.5 minutes, rounded to 2.
        /// </summary>
        private void bgWorkerSoftware_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                double totalExecutionTime = (720 - GetRequiredExecutionTime(VerificationCategory.Software));
                totalExecutionTime = Math.Round((double)totalExecutionTime / 60);
                Dispatcher.BeginInvoke(new ThreadStart(() =>
                {
                    progress.Content = CleanTraceInstallerUI.Resources.Resource.ReadinessScreen_CommonCheckString + " " + totalExecutionTime.ToString() + CleanTraceInstallerUI.Resources.Resource.ReadinessScreen_LoadingSoftware;
                }));
                progressRunningStatusflag = true;
                CheckSoftware();
            }
            catch (Exception ex)
            {
                progressRunningStatusflag = false; overAllProgressStatus = false;
                Logger.Error(ex.Message);
            }
            
        }

        /// <summary>
        /// Adds to the current value; the software checks report 2 twelve times, taking the bar
        /// from 50 to about 74 before completion sets 75.
        /// </summary>
        private void bgWorkerSoftware_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var minFromSeconds = e.ProgressPercentage;
            this.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                progressBar.Value =progressBar.Value+ minFromSeconds;
            }));
        }

        /// <summary>
        /// Runs on the UI thread. Software failures are only ever shown as a warning, never as an
        /// error, and never block Next; the bar is set to 75 and the database worker is started
        /// either way.
        /// </summary>
        private void bgWorkerSoftware_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                var software = VerificationResults.Where(x => x.Category == VerificationCategory.Software.ToString() && !x.IsSuccess).ToList();
                progressRunningStatusflag = software.Count == 0;
                if (overAllProgressStatus)
                {
                    overAllProgressStatus = software.Count == 0;
                }
                if (progressRunningStatusflag)
                {
                    softwareDoneImage.Visibility = Visibility.Visible;
                    System.Threading.Thread.Sleep(300);
                    softwareDoneImage.Opacity = .7;
                }
                else
                {

                    softwareDoneImage.Source = new BitmapImage(new Uri(@"\Images\Warning Med2.png", UriKind.Relative));
                    softwareDoneImage.Visibility = Visibility.Visible;
                    softwareDoneImage.Height = 21;
                    softwareDoneImage.Width = 23;
                    softwareError.Visibility = Visibility.Visible;
                    softwareError.Foreground = new SolidColorBrush(Color.FromRgb(205, 133, 0));
                    softwareError.Document = ShowError("Software");
                    System.Threading.Thread.Sleep(300);
                    softwareDoneImage.Opacity = .7;
                }

                
                progressBar.Value = 75;
                bgWorkerDatabase.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }
        #endregion Software - BackgroundWorker

        #region User
        /// <summary>
        /// Asks the analyzer whether the current user is an administrator and appends the USER_01
        /// record when a result came back. If the analyzer throws, the freshly created status is
        /// returned instead and no record is added.
        /// </summary>
        private ResultStatus CheckUser()
        {
            ResultStatus resultStatus = new ResultStatus();

            try
            {
                Logger.Info("Start: Verifying User in CheckUser() Method ", true, false);
                //Gets Is current user administrator
                resultStatus = analyzer.IsAdministrator();
                if (resultStatus != null)
                {
                    string verificationData = string.Format(CleanTraceInstallerUI.Resources.Messages.VerificationData_Administrator, Environment.UserName);
                    AddVerificationResultData(VerificationCategory.User, "USER_01", verificationData, resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_User);
                    LogVerificationResultInfo(resultStatus);
                }
                Logger.Info("End :Verifying User in CheckUser() Method ", false, true);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in CheckUser() Method " + ex.Message);
            }
            return resultStatus;
        }
        #endregion

        #region Hardware
        /// <summary>
        /// Checks the hardware prerequisites.
        /// </summary>
        private void CheckHardware()
        {
            try
            {
                ProcessedMinutes = 0;
                //Gets Operating System
                Logger.Info("Start: Verifying OS in ValidateCurrentOS() Method ", true, false);
                resultStatus = analyzer.ValidateCurrentOS();
                if (resultStatus != null)
                {
                    // Only a string payload is kept as the OS name; anything else leaves
                    // CurrentOSName as it was, which GetIISFeaturesByOSName later depends on.
                    if (resultStatus.Data is string)
                    {
                        CurrentOSName = resultStatus.Data as string;
                    }
                    AddVerificationResultData(VerificationCategory.Hardware, "HARDWARE_01", CleanTraceInstallerUI.Resources.Messages.VerificationData_OS, resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_OS);
                    LogVerificationResultInfo(resultStatus);
                    // Only the operating system failure counts as a hardware error; failures of
                    // the other hardware checks appear as warnings.
                    if (!resultStatus.IsSuccess)
                    {
                        errorPresenthardware = true;
                    }
                }
                Logger.Info("End: Verifying OS in ValidateCurrentOS() Method ", false, false);
                bgWorkerHardware.ReportProgress(4);

                //Gets Operating System Type
                Logger.Info("Start: Verifying OS Architecture in ValidateCurrentOSArchitectureType() Method ", true, false);
                resultStatus = analyzer.ValidateCurrentOSArchitectureType();
                if (resultStatus != null)
                {
                    // Passes an empty fix, so the summary fix falls back to that empty text and
                    // ShowError adds no paragraph for this record.
                    AddVerificationResultData(VerificationCategory.Hardware, "HARDWARE_02", CleanTraceInstallerUI.Resources.Messages.VerificationData_OSArchitecture, resultStatus, "");
                    LogVerificationResultInfo(resultStatus);
                }
                Logger.Info("End: Verifying OS Architecture in ValidateCurrentOSArchitectureType() Method ", false, false);
                bgWorkerHardware.ReportProgress(4);

                //Gets Current Processor
                Logger.Info("Start: Verifying Processor in ValidateCPU() Method ", true, false);
                resultStatus = analyzer.ValidateCPU();
                if (resultStatus != null)
                {
                    string verificationData = resultStatus.Data != null
                                ? string.Format(CleanTraceInstallerUI.Resources.Messages.VerificationData_CPU, resultStatus.Data as string) : "";
                    AddVerificationResultData(VerificationCategory.Hardware, "HARDWARE_03", verificationData, resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_ProcessorSpeed);
                    LogVerificationResultInfo(resultStatus);
                }
                Logger.Info("End: Verifying Processor in ValidateCPU() Method ", false, false);
                bgWorkerHardware.ReportProgress(4);

                //Gets Physical Memory - Ram
                Logger.Info("Start: Verifying free RAM size in ValidatePhysicalMemory() Method ", true, false);
                resultStatus = analyzer.ValidatePhysicalMemory();
                if (resultStatus != null)
                {
                    // The payload is converted to decimal before formatting; a payload that cannot
                    // be converted throws, which skips the remaining hardware checks.
                    string verificationData = resultStatus.Data != null
                                ? string.Format(CleanTraceInstallerUI.Resources.Messages.VerificationData_PhysicalMemory
                                    , Convert.ToDecimal(resultStatus.Data)) : "";
                    AddVerificationResultData(VerificationCategory.Hardware, "HARDWARE_04", verificationData, resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_RAM);
                    LogVerificationResultInfo(resultStatus);
                }
                Logger.Info("End: Verifying free RAM size in ValidatePhysicalMemory() Method ", false, false);
                bgWorkerHardware.ReportProgress(4);

                //Gets Hard Disk Space 
                Logger.Info("Start: Verifying Hard Disk Space in ValidateHardDiskSpace() Method ", true, false);
                resultStatus = analyzer.ValidateHardDiskSpace();
                if (resultStatus != null)
                {
                    string verificationData = resultStatus.Data != null
                                ? string.Format(CleanTraceInstallerUI.Resources.Messages.VerificationData_HardDisk
                                    , Convert.ToDecimal(resultStatus.Data)) : "";
                    AddVerificationResultData(VerificationCategory.Hardware, "HARDWARE_05", verificationData, resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_HardDrive);
                    LogVerificationResultInfo(resultStatus);
                }
                Logger.Info("End: Verifying Hard Disk Space in ValidateHardDiskSpace() Method ", false, false);
                bgWorkerHardware.ReportProgress(4);

                //Gets USB port
                Logger.Info("Start: Verifying USB in ValidateUSBPortAvailability() Method ", true, false);
                resultStatus = analyzer.ValidateUSBPortAvailability();
                if (resultStatus != null)
                {
                    AddVerificationResultData(VerificationCategory.Hardware, "HARDWARE_06", CleanTraceInstallerUI.Resources.Messages.VerificationData_USBPort, resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_USB);
                    LogVerificationResultInfo(resultStatus);
                }
                Logger.Info("End: Verifying USB in ValidateUSBPortAvailability() Method ", false, false);
                bgWorkerHardware.ReportProgress(4);

                //Gets System Restart
                Logger.Info("Start: Verifying System restart in ValidatePendingRestart() Method ", true, false);
                // Uses the pre-scan result, deleting the pending-file key where possible, instead
                // of asking the analyzer afresh.
                resultStatus = ValidatePendingRestart();
                if (resultStatus != null)
                {
                    AddVerificationResultData(VerificationCategory.Hardware, "HARDWARE_07", CleanTraceInstallerUI.Resources.Messages.VerificationData_Pending_Restart, resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommededFix_Computer_Restart, this.IsPendingRestartFixed, CleanTraceInstallerUI.Resources.Messages.RecommededFix_Summary_Computer_Restart);
                    LogVerificationResultInfo(resultStatus);
                }
                Logger.Info("End: Verifying System restart in ValidatePendingRestart() Method ", false, false);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }

        }
        #endregion

        #region Software
        /// <summary>
        /// Checks the software prerequisites and enables missing features where possible.
        /// </summary>
        private void CheckSoftware()
        {
            try
            {
                CultureInfo defaultCulture = GetDefaultCulture();
                ProcessedMinutes = 0;
                
                //Gets IIS server
                Logger.Info("Start: Verifying IIS Server in ValidateIIS() Method ", true, false);
                // Reads the pre-scan result for IIS itself; null means the pre-scan stored nothing
                // for this code and the whole IIS block is skipped.
                resultStatus = GetVerificationResultStatus(VerificationCategory.Software, "SOFTWARE_01");
                List<BrowserData> browsers = null;
                if (resultStatus != null)
                {
                    AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_01", CleanTraceInstallerUI.Resources.Messages.VerificationData_IISServer, resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_IIS, false, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_IIS);
                    Logger.Info("End: Verifying IIS Server in ValidateIIS() Method ", false, false);
                    if (resultStatus.IsSuccess)
                    {
                        IsIISAvailable = resultStatus.IsSuccess;
                        //Gets IIS server feature
                        ResultStatus resultStatusFeature = GetVerificationResultStatus(VerificationCategory.Software, "SOFTWARE_02");
                        // Only a failing feature status carrying a non-empty list of disabled
                        // features triggers enabling; a failure without a list records nothing for
                        // SOFTWARE_02.
                        if (resultStatusFeature != null && !resultStatusFeature.IsSuccess)
                        {
                            List<Feature> features = resultStatusFeature.Data as List<Feature>;
                            if (features != null && features.Count > 0)
                            {
                                Logger.Info(CleanTraceInstallerUI.Resources.Messages.Confirmation_EnableIIS + '\n' + string.Join('\n'.ToString(), features.Select(x => x.Name).ToArray()), false, false);
                                resultStatus = EnableIISFeature(features);
                                if (resultStatus != null)
                                {
                                    IsIISAvailable = resultStatus.IsSuccess;
                                    AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_02", CleanTraceInstallerUI.Resources.Messages.VerificationData_IISFeature_Enable, resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_IIS, resultStatus.IsSuccess, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_IIS);
                                    LogVerificationResultInfo(resultStatus);
                                }
                            }
                        }
                        else
                        {
                            AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_02", CleanTraceInstallerUI.Resources.Messages.VerificationData_IISFeature_Enable, resultStatusFeature, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_IIS, false, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_IIS);
                        }
                    }
                    else if (IsAdministrator)
                    {
                        //Enables IIS Server feature based on the Operating System
                        Logger.Info("Start: Verifying IIS Enabling in EnableIISFeatures() Method ", false, false);
                        // A null list makes EnableIISFeature pick the features by operating system
                        // name.
                        resultStatus = EnableIISFeature(null);
                        if (resultStatus != null)
                        {
                            IsIISAvailable = resultStatus.IsSuccess;
                            ResultStatus iisResult = new ResultStatus();
                            iisResult.IsSuccess = resultStatus.IsSuccess;
                            iisResult.Message = CleanTraceInstallerUI.Resources.Messages.VerificationData_IISServer;
                            iisResult.ErrorMessage = resultStatus.ErrorMessage;
                            UpdateVerificationResultData(VerificationCategory.Software, "SOFTWARE_01", CleanTraceInstallerUI.Resources.Messages.VerificationData_IISServer, iisResult, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_IIS, iisResult.IsSuccess, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_IIS);

                            AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_02", CleanTraceInstallerUI.Resources.Messages.VerificationData_IISFeature_Enable, resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_IIS, resultStatus.IsSuccess, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_IIS);
                            LogVerificationResultInfo(resultStatus);
                        }
                        Logger.Info("End: Verifying IIS Enabling in EnableIISFeatures() Method ", false, false);
                    }
                }
                bgWorkerSoftware.ReportProgress(2);

                //Gets IIS server Application Development
                ValidateIISApplicationDevelopment();
                bgWorkerSoftware.ReportProgress(2);

                //Gets IIS Server Windows Authentication
                ValidateIISWindowsAuthentication();
                bgWorkerSoftware.ReportProgress(2);

                //Gets IIS Server Port
                Logger.Info("Start: Verifying IIS Port in ValidateIISPortAvailability() Method ", true, false);
                // The wrapper turns a failed port check into success when the application is
                // already present.
                resultStatus = ValidateIISPortAvailability();
                if (resultStatus != null)
                {
                    AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_16", CleanTraceInstallerUI.Resources.Messages.VerificationData_IISPort, resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_IISPort, false, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_IISPort);
                    LogVerificationResultInfo(resultStatus);
                }
                Logger.Info("End: Verifying IIS Port in ValidateIISPortAvailability() Method ", false, false);
                bgWorkerSoftware.ReportProgress(2);

                //Gets MS Excel
                Logger.Info("Start: Verifying MS Excel in ValidateMicrosoftExcelAvailability() Method ", true, false);
                // Excel and Access failures (SOFTWARE_06 and SOFTWARE_07) are the ones
                // GetSummaryStatus downgrades to warnings.
                resultStatus = analyzer.ValidateMicrosoftExcelAvailability();
                if (resultStatus != null)
                {
                    AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_06", CleanTraceInstallerUI.Resources.Messages.VerificationData_MSExcel, resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_MSExcel, false, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_MSExcel);
                    LogVerificationResultInfo(resultStatus);
                }
                Logger.Info("End: Verifying MS Excel in ValidateMicrosoftExcelAvailability() Method ", false, false);
                bgWorkerSoftware.ReportProgress(2);

                //Gets MS Access
                Logger.Info("Start: Verifying MS Access in ValidateMicrosoftAccessAvailability() Method ", true, false);
                resultStatus = analyzer.ValidateMicrosoftAccessAvailability();
                if (resultStatus != null)
                {
                    AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_07", CleanTraceInstallerUI.Resources.Messages.VerificationData_MSAccess, resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_MSAccess, false, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_MSAccess);
                    LogVerificationResultInfo(resultStatus);
                }
                Logger.Info("End: Verifying MS Access in ValidateMicrosoftAccessAvailability() Method ", false, false);
                bgWorkerSoftware.ReportProgress(2);

                //Gets Application existance
                Logger.Info("Start: Verifying Application Existence in ValidateApplicationExistance() Method ", true, false);
                resultStatus = analyzer.ValidateApplicationExistance();
                if (resultStatus != null)
                {
                    AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_12", CleanTraceInstallerUI.Resources.Messages.VerificationData_Application_Existence, resultStatus, "");
                    LogVerificationResultInfo(resultStatus);
                }
                Logger.Info("End: Verifying Application Existence in ValidateApplicationExistance() Method ", false, false);
                bgWorkerSoftware.ReportProgress(2);

                //Gets Exe folder Permission
                EnableApplicationFolderPermission();
                bgWorkerSoftware.ReportProgress(2);

                //Gets Mfe Engine
                ValidateMfeEngineServiceAvailability();
                bgWorkerSoftware.ReportProgress(2);

                //Gets Provider Factories
                ValidateDbProviderFactoryAvailability();
                bgWorkerSoftware.ReportProgress(2);

                //Gets Hidden Segment
                ValidateHiddenSegmentAvailability();
                Logger.Info("Start: Verifying browser in ValidateBrowser() Method ", true, false);
                resultStatus = analyzer.ValidateBrowser();
                // Reset so the default-browser check gets null when the browser check returns
                // nothing or a payload that is not a browser list.
                browsers = null;
                if (resultStatus != null)
                {
                    browsers = resultStatus.Data as List<BrowserData>;
                    AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_11", CleanTraceInstallerUI.Resources.Messages.VerificationData_Browser, resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Browsers, false, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_Browsers);
                    LogVerificationResultInfo(resultStatus);
                }
                Logger.Info("End: Verifying browser in ValidateBrowser() Method ", false, false);
                bgWorkerSoftware.ReportProgress(2);

                Logger.Info("Start: Verifying browser in ValidateDefaultBrowser() Method ", true, false);
                resultStatus = analyzer.ValidateDefaultBrowser(browsers);
                if (resultStatus != null)
                {
                    AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_18", CleanTraceInstallerUI.Resources.Messages.VerificationData_DefaultBrowser, resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_DefaultBrowser, false, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_DefaultBrowser);
                    LogVerificationResultInfo(resultStatus);
                }
                Logger.Info("End: Verifying browser in ValidateDefaultBrowser() Method ", false, false);
                Logger.Info("Start: Resetting IIS in RegisterIIS() Method ", true, false);
                // Windows 7 and Server 2008 re-register IIS; other systems enable the service
                // model activation feature instead. Either outcome is recorded as SOFTWARE_17 with
                // its success as the fixed flag.
                if (IsWindows7AndServer())
                {
                    resultStatus = analyzer.RegisterIIS();
                }
                else
                {
                    resultStatus = analyzer.EnableIISServiceModelActivationFeature();
                }
                if (resultStatus != null)
                {
                    AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_17", CleanTraceInstallerUI.Resources.Messages.VerificationData_IISServiceModel, resultStatus, "", resultStatus.IsSuccess, "");
                    LogVerificationResultInfo(resultStatus);
                }
                Logger.Info("End: Resetting IIS in RegisterIIS() Method ", false, false);
                bgWorkerSoftware.ReportProgress(2);

            }
            catch (Exception exp)
            {
                Logger.Error(exp.Message, "CheckSoftware");
            }
        }

        /// <summary>
        /// Records SOFTWARE_10 from the pre-scan. A failure is fixed by updating the IIS host
        /// configuration for the site folder when the user is an administrator, otherwise recorded
        /// as it was. The check is skipped entirely, with no record and no end log, when IIS is not
        /// available.
        /// </summary>
        private void ValidateHiddenSegmentAvailability()
        {
            try
            {
                if (!IsIISAvailable)
                {
                    return;
                }
                ResultStatus resultStatus = new ResultStatus();
                Logger.Info("Start: Verifying Hidden Segment data in ValidateHiddenSegmentAvailability() Method ", true, false);
                resultStatus = GetVerificationResultStatus(VerificationCategory.Software, "SOFTWARE_10");
                if (resultStatus != null)
                {
                    if (!resultStatus.IsSuccess)
                    {
                        if (IsAdministrator)
                        {
                            resultStatus = analyzer.UpdateApplicationHostForHiddenSegmentDirectory(SiteVirtualDirectoryPath);
                            if (resultStatus != null)
                            {
                                AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_10",
                                CleanTraceInstallerUI.Resources.Messages.VerificationData_HiddenSegment, resultStatus,
                                CleanTraceInstallerUI.Resources.Messages.RecommendedFix_HiddenSegment, resultStatus.IsSuccess, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_HiddenSegment);
                                LogVerificationResultInfo(resultStatus);
                            }
                        }
                        else
                        {
                            AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_10",
                                CleanTraceInstallerUI.Resources.Messages.VerificationData_HiddenSegment, resultStatus,
                                CleanTraceInstallerUI.Resources.Messages.RecommendedFix_HiddenSegment, false, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_HiddenSegment);
                        }
                    }
                    else
                    {
                        AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_10",
                               CleanTraceInstallerUI.Resources.Messages.VerificationData_HiddenSegment, resultStatus,
                               CleanTraceInstallerUI.Resources.Messages.RecommendedFix_HiddenSegment, false, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_HiddenSegment);
                        LogVerificationResultInfo(resultStatus);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, "Exception in ValidateHiddenSegmentAvailability() Method ");
            }
            Logger.Info("End: Verifying Hidden Segment data in ValidateHiddenSegmentAvailability() Method ", false, false);
        }

        /// <summary>
        /// Same pattern as the hidden segment check for SOFTWARE_09, but not gated on IIS: an
        /// administrator gets the provider factories added to the machine configuration, a
        /// non-administrator gets the failure recorded with an access-denied message.
        /// </summary>
        private void ValidateDbProviderFactoryAvailability()
        {
            try
            {
                Logger.Info("Start: Verifying Extra Db Provider in ValidateDbProviderFactoryAvailability() Method ", true, false);
                ResultStatus resultStatus = new ResultStatus();
                resultStatus = GetVerificationResultStatus(VerificationCategory.Software, "SOFTWARE_09");
                if (resultStatus != null)
                {
                    if (!resultStatus.IsSuccess)
                    {
                        if (IsAdministrator)
                        {
                            resultStatus = analyzer.UpdateDbProviderFactoriesInMachineConfig();
                            if (resultStatus != null)
                            {
                                AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_09",
                                 CleanTraceInstallerUI.Resources.Messages.VerificationData_DbProviderFactory, resultStatus,
                                 CleanTraceInstallerUI.Resources.Messages.RecommendedFix_DbProvider, resultStatus.IsSuccess, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_DbProvider);
                                LogVerificationResultInfo(resultStatus);
                            }
                        }
                        else
                        {
                            // Rewrites the status object returned from the pre-scan lookup before
                            // recording it, so the record shows the access-denied text rather than
                            // the pre-scan error.
                            resultStatus.IsSuccess = false;
                            resultStatus.ErrorMessage = CleanTraceInstallerUI.Resources.Messages.ErrorMessages_Access_Denied;
                            AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_09",
                                 CleanTraceInstallerUI.Resources.Messages.VerificationData_DbProviderFactory, resultStatus,
                                 CleanTraceInstallerUI.Resources.Messages.RecommendedFix_DbProvider, false, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_DbProvider);
                        }
                    }
                    else
                    {
                        AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_09",
                                 CleanTraceInstallerUI.Resources.Messages.VerificationData_DbProviderFactory, resultStatus,
                                 CleanTraceInstallerUI.Resources.Messages.RecommendedFix_DbProvider, false, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_DbProvider);
                        LogVerificationResultInfo(resultStatus);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, "Exception in ValidateDbProviderFactoryAvailability() Method ");
            }
            Logger.Info("End: Verifying Extra Db Provider in ValidateDbProviderFactoryAvailability() Method ", false, false);
        }

        /// <summary>
        /// Handles SOFTWARE_08 like the other fix-on-failure checks: skipped without IIS, fixed
        /// through the IIS host configuration for an administrator, recorded as failed otherwise.
        /// </summary>
        private void ValidateMfeEngineServiceAvailability()
        {
            try
            {
                if (!IsIISAvailable)
                {
                    return;
                }
                ResultStatus resultStatus = new ResultStatus();
                Logger.Info("Start: Verifying MfeEngine in ValidateMfeEngineServiceAvailability() Method ", true, false);
                resultStatus = GetVerificationResultStatus(VerificationCategory.Software, "SOFTWARE_08");
                if (resultStatus != null)
                {
                    if (!resultStatus.IsSuccess)
                    {
                        if (IsAdministrator)
                        {
                            resultStatus = analyzer.UpdateApplicationHostForServiceUnAvailable();
                            if (resultStatus != null)
                            {
                                AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_08",
                                 CleanTraceInstallerUI.Resources.Messages.VerificationData_ServiceAvailability, resultStatus,
                                 CleanTraceInstallerUI.Resources.Messages.RecommendedFix_MfeEngine, resultStatus.IsSuccess, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_MfeEngine);
                                LogVerificationResultInfo(resultStatus);
                            }
                        }
                        else
                        {
                            resultStatus.IsSuccess = false;
                            AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_08",
                                 CleanTraceInstallerUI.Resources.Messages.VerificationData_ServiceAvailability, resultStatus,
                                 CleanTraceInstallerUI.Resources.Messages.RecommendedFix_MfeEngine, false, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_MfeEngine);
                        }
                    }
                    else
                    {
                        AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_08",
                                 CleanTraceInstallerUI.Resources.Messages.VerificationData_ServiceAvailability, resultStatus,
                                 CleanTraceInstallerUI.Resources.Messages.RecommendedFix_MfeEngine, false, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_MfeEngine);
                        LogVerificationResultInfo(resultStatus);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, "Exception in ValidateMfeEngineServiceAvailability() Method ");
            }
            Logger.Info("End: Verifying MfeEngine in ValidateMfeEngineServiceAvailability() Method ", false, false);
        }

        /// <summary>
        /// Turns the pre-scan folder-permission result into SOFTWARE_13. A failure that still names
        /// a folder is checked again through the analyzer and that new result is recorded; a
        /// failure without a folder, or a pass, is recorded as it came. In every branch the folder
        /// path from the pre-scan payload is stored in SiteVirtualDirectoryPath.
        /// </summary>
        private void EnableApplicationFolderPermission()
        {
            try
            {
                Logger.Info("Start: Verifying Exe Folder permission in HasFolderWriteAccessPermission() Method ", true, false);
                ResultStatus resultStatus = new ResultStatus();
                resultStatus = GetVerificationResultStatus(VerificationCategory.Software, "SOFTWARE_13");
                if (resultStatus != null)
                {
                    if (!resultStatus.IsSuccess)
                    {
                        string applicationFolderPath = resultStatus.Data as string;
                        // Stored before the emptiness test, so a missing path also clears any
                        // earlier value.
                        SiteVirtualDirectoryPath = applicationFolderPath;
                        if (!string.IsNullOrEmpty(applicationFolderPath))
                        {
                            resultStatus = analyzer.ValidateFolderAccessPermission();
                            AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_13",
                                 CleanTraceInstallerUI.Resources.Messages.VerificationData_ExeFolderAccess, resultStatus,
                                 "", resultStatus.IsSuccess, "");
                            LogVerificationResultInfo(resultStatus);
                        }
                        else
                        {
                            AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_13",
                                 CleanTraceInstallerUI.Resources.Messages.VerificationData_ExeFolderAccess, resultStatus,
                                 "", false, "");
                        }
                    }
                    else
                    {
                        SiteVirtualDirectoryPath = resultStatus.Data as string;
                        AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_13",
                                 CleanTraceInstallerUI.Resources.Messages.VerificationData_ExeFolderAccess, resultStatus,
                                 "", false, "");
                        LogVerificationResultInfo(resultStatus);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, "EnableApplicationFolderPermission");
            }
            Logger.Info("End: Verifying Exe Folder permission in HasFolderWriteAccessPermission() Method ", false, false);
        }

        /// <summary>
        /// Accepts a failed port check when the application-existence check succeeds, replacing the
        /// message with the port success text. Example: port check fails, application found, result
        /// becomes success; both fail, the port failure is returned unchanged.
        /// </summary>
        private ResultStatus ValidateIISPortAvailability()
        {
            var applicationAvailableResult = analyzer.ValidateApplicationExistance();
            ResultStatus resultStatus = analyzer.ValidateIISPortAvailability();
            if (resultStatus != null && !resultStatus.IsSuccess && applicationAvailableResult != null && applicationAvailableResult.IsSuccess)
            {
                resultStatus.IsSuccess = true;
                resultStatus.Message = CleanTraceInstallerUI.Resources.Messages.Software_SuccessMessage_IISPort;
            }
            return resultStatus;
        }

        /// <summary>
        /// Overwrites the first record with the same category and code with the new outcome, fixes
        /// and fixed flag; when no such record exists nothing happens. It keeps the same field
        /// rules as AddVerificationResultData, including the summary fallback.
        /// </summary>
        private void UpdateVerificationResultData(VerificationCategory category, string code, string description, ResultStatus resultStatus, string recommendedSolution, bool isFixed = false, string recommendedSolutionSummary = "")
        {
            try
            {
                var verificationResultData = VerificationResults.Where(x => x.Category == category.ToString() && x.Code == code).FirstOrDefault();
                if (verificationResultData != null)
                {
                    verificationResultData.Code = code;
                    verificationResultData.Category = category.ToString();
                    verificationResultData.Description = resultStatus.IsSuccess ? resultStatus.Message : resultStatus.ErrorMessage;
                    verificationResultData.IsSuccess = resultStatus.IsSuccess;
                    verificationResultData.Message = resultStatus.Message;
                    verificationResultData.ErrorMessage = resultStatus.ErrorMessage;
                    verificationResultData.RecommendedSolutionInSummary = string.IsNullOrEmpty(recommendedSolutionSummary) ? recommendedSolution : recommendedSolutionSummary;
                    verificationResultData.RecommendedSolution = recommendedSolution;
                    verificationResultData.IsFixed = isFixed;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }
        #endregion

        #region Get Verificaion Result with Automation Info
        /// <summary>
        /// Starts from the pre-scan restart result, whose payload lists the pending-restart keys
        /// found. When the configured pending-file key is among them, the analyzer deletes it; if
        /// it was the only key, success depends on that deletion, otherwise the result is forced to
        /// fail with a restart-required message and the remaining keys. Example: keys [A, P] with P
        /// the pending-file key gives a failure listing [A].
        /// </summary>
        private ResultStatus ValidatePendingRestart()
        {
            PendingRestart pendingRestart = XmlUtility.Instance.ConfigurationData.PendingRestart;
            resultStatus = GetVerificationResultStatus(VerificationCategory.Hardware, "HARDWARE_07");
            if (resultStatus != null)
            {
                List<string> keys = resultStatus.Data as List<string>;
                if (keys != null && keys.Count > 0)
                {
                    _isRestartRequired = true;
                    if (keys.Contains(pendingRestart.PendingFileProperty))
                    {
                        resultStatus = analyzer.DeletePendingRestartKey();
                        // The deletion call returns its own status, so the key list is copied back
                        // onto it for the report.
                        resultStatus.Data = keys;
                        IsPendingRestartFixed = resultStatus.IsSuccess;
                        if (keys.Count > 1)
                        {
                            keys.Remove(pendingRestart.PendingFileProperty);
                            resultStatus.IsSuccess = false;
                            resultStatus.ErrorMessage = CleanTraceInstallerUI.Resources.Messages.ErrorMessages_Restart_Required;
                            resultStatus.Data = keys;
                            IsPendingRestartFixed = false;
                        }
                    }
                }
            }
            // Also writes the shared resultStatus field, which CheckHardware reads right after.
            return resultStatus;
        }

        /// <summary>
        /// Sums the weights, in seconds, of the pre-scan entries of one category whose result
        /// succeeded; a category with no successful entry gives 0. Example: only a successful
        /// restart entry of 20 s gives 20, so the hardware estimate is 90 - 20 = 70 s, rounded to 1
        /// minute.
        /// </summary>
        private int GetRequiredExecutionTime(VerificationCategory category)
        {
            int requiredExecutionTime = 0;
            var verificationInfo = VerificationForDataUpdates.Where(x => x.Category == category.ToString() && x.ResultStatus.IsSuccess);
            if (verificationInfo != null)
            {
                requiredExecutionTime = verificationInfo.Sum(x => x.ExecutionTime);
            }
            return requiredExecutionTime;
        }

        /// <summary>
        /// Returns the stored status of the first pre-scan entry with this category and code, or
        /// null when the pre-scan never added one; callers treat null as "skip this check".
        /// </summary>
        private ResultStatus GetVerificationResultStatus(VerificationCategory category, string code)
        {
            ResultStatus resultStatus = null;

            var verificationInfo = VerificationForDataUpdates.FirstOrDefault(x => x.Category == category.ToString() && x.Code == code);

            if (verificationInfo != null)
            {
                resultStatus = verificationInfo.ResultStatus;
            }

            return resultStatus;
        }

        /// <summary>
        /// Runs the database checks. SQL Server presence (DATABASE_01) comes from the analyzer;
        /// only when it and the instance check pass are the service, browser service and account
        /// checks run. The network fix depends on the service outcome, and the port check
        /// (DATABASE_06) runs even when SQL Server is missing.
        /// </summary>
        private void CheckDatabase()
        {
            try
            {
                ProcessedMinutes = 0;

                //Gets SQL Server instance
                Logger.Info("Start: Verifying SQL Server 2012 in ValidateSQLServer() Method ", true, false);
                resultStatus = analyzer.ValidateSQLServer();
                bgWorkerDatabase.ReportProgress(4);
                if (resultStatus != null)
                {
                    LogVerificationResultInfo(resultStatus);
                    // Holds the server result, replaced by the instance result when the instance
                    // check fails, so later tests see whichever failed first.
                    ResultStatus sqlServerResult = resultStatus;
                    string message = string.Empty;
                    if (resultStatus.IsSuccess)
                    {
                        AddVerificationResultData(VerificationCategory.Database, "DATABASE_01", CleanTraceInstallerUI.Resources.Messages.VerificationData_SQLServer, resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_SQLServer);
                        //Gets SQL Server Instance
                        Logger.Info("Start: Verifying SQL Server Application Instance in ValidateSQLServerInstance() Method ", false, false);
                        resultStatus = analyzer.ValidateSQLServerInstance();
                        if (!resultStatus.IsSuccess)
                        {
                            sqlServerResult = resultStatus;
                        }
                        Logger.Info("End: Verifying SQL Server Application Instance in ValidateSQLServerInstance() Method ", false, false);
                    }
                    else
                    {
                        AddVerificationResultData(VerificationCategory.Database, "DATABASE_01", CleanTraceInstallerUI.Resources.Messages.VerificationData_SQLServer, resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_SQLServer);
                    }
                    bgWorkerDatabase.ReportProgress(4);
                    // Starts as the latest server or instance result and is replaced by the
                    // service start result when a start was attempted; the network fix below runs
                    // only when it ended as success.
                    ResultStatus serverStatus = resultStatus;
                    ResultStatus resultSqlServerIns = resultStatus;
                    if (sqlServerResult.IsSuccess)
                    {
                        Logger.Info("Start: Verifying SQL Server Sevice Status in ValidateSQLServerServiceRunningStatus() Method ", true, false);
                        resultStatus = resultSqlServerIns = GetVerificationResultStatus(VerificationCategory.Database, "DATABASE_02");
                        if (resultStatus != null)
                        {
                            LogVerificationResultInfo(resultStatus);
                            // A failure whose message mentions "Running" is recorded as a failure
                            // without trying to start the service; other failures trigger a start
                            // attempt whose outcome is recorded, with its success as the fixed
                            // flag.
                            if (!resultStatus.IsSuccess && !resultStatus.ErrorMessage.Contains("Running"))
                            {
                                Logger.Info("Start: Enabling SQL Server Sevice in EnableSQLServerService() Method ", false, false);
                                resultStatus = analyzer.EnableSQLServerService();
                                AddVerificationResultData(VerificationCategory.Database, "DATABASE_02",
                                CleanTraceInstallerUI.Resources.Messages.VerificationData_SQLService_Status, resultStatus,
                                    CleanTraceInstallerUI.Resources.Messages.RecommendedFix_SQLServerService, resultStatus.IsSuccess);
                                LogVerificationResultInfo(resultStatus);
                                serverStatus = resultStatus;
                            }
                            else
                            {
                                AddVerificationResultData(VerificationCategory.Database, "DATABASE_02",
                                CleanTraceInstallerUI.Resources.Messages.VerificationData_SQLService_Status, resultStatus,
                                    CleanTraceInstallerUI.Resources.Messages.RecommendedFix_SQLServerService, false);
                            }
                        }
                        Logger.Info("End: Enabling SQL Server Sevice in EnableSQLServerService() Method ", false, false);
                        bgWorkerDatabase.ReportProgress(4);
                    }
                    if (sqlServerResult.IsSuccess)
                    {
                        Logger.Info("Start: Verifying SQL Server Browser Sevice Status in ValidateSQLServerBrowserServiceRunningStatus() Method ", true, false);
                        ResultStatus sqlBrowserResult = sqlServerResult;
                        // Same decision as for the main service, applied to the browser service
                        // under DATABASE_03; its outcome does not feed serverStatus.
                        resultStatus = sqlBrowserResult = GetVerificationResultStatus(VerificationCategory.Database, "DATABASE_03");
                        if (resultStatus != null)
                        {
                            LogVerificationResultInfo(resultStatus);
                            if (!resultStatus.IsSuccess && !resultStatus.ErrorMessage.Contains("Running"))
                            {

                                Logger.Info("Start: Enabling SQL Server Browser Sevice in EnableSQLServerBrowserService() Method ", false, false);
                                resultStatus = analyzer.EnableSQLServerBrowserService();
                                AddVerificationResultData(VerificationCategory.Database, "DATABASE_03",
                                CleanTraceInstallerUI.Resources.Messages.VerificationData_SQLBrowserService_Status, resultStatus,
                                    CleanTraceInstallerUI.Resources.Messages.RecommendedFix_SQLServerBrowserService, resultStatus.IsSuccess);
                                LogVerificationResultInfo(resultStatus);
                            }
                            else
                            {
                                AddVerificationResultData(VerificationCategory.Database, "DATABASE_03",
                                CleanTraceInstallerUI.Resources.Messages.VerificationData_SQLBrowserService_Status, resultStatus,
                                    CleanTraceInstallerUI.Resources.Messages.RecommendedFix_SQLServerBrowserService, false);
                            }
                        }
                        Logger.Info("End: Enabling SQL Server Browser Sevice in EnableSQLServerBrowserService() Method ", false, false);
                        bgWorkerDatabase.ReportProgress(4);

                        Logger.Info("Start: Verifying SQL Server User Account in ValidateSQLServerUserAccountDetails() Method ", true, false);
                        resultStatus = analyzer.ValidateSQLServerUserAccountDetails();
                        if (resultStatus != null)
                        {
                            string recomendedFix = CleanTraceInstallerUI.Resources.Messages.RecommendedFix_SQLServerUserAccount;
                            AddVerificationResultData(VerificationCategory.Database, "DATABASE_04",
                            CleanTraceInstallerUI.Resources.Messages.VerificationData_SQLUserAccount, resultStatus,
                                recomendedFix, false);
                            LogVerificationResultInfo(resultStatus);
                        }
                        Logger.Info("End: Verifying SQL Server User Account in ValidateSQLServerUserAccountDetails() Method ", false, false);
                        bgWorkerDatabase.ReportProgress(4);
                    }
                    Logger.Info("Start: Verifying SQL Server Network in ValidateSQLServerNetWorkStatus() Method ", true, false);
                    ResultStatus sqlNetworkResult = serverStatus;
                    // The pre-scan adds a DATABASE_05 entry in both of its branches, so this
                    // lookup normally finds one.
                    resultStatus = sqlNetworkResult = GetVerificationResultStatus(VerificationCategory.Database, "DATABASE_05");
                    LogVerificationResultInfo(resultStatus);
                    // Network is fixed only when the server side ended up working and the pre-scan
                    // reported a network failure; a working network is recorded as is, and when
                    // the server side failed no network record is added.
                    if (serverStatus.IsSuccess && !resultStatus.IsSuccess)
                    {
                        Logger.Info("Start: Verifying SQL Server Network in ValidateSQLServerNetWork() Method ", true, false);
                        resultStatus = analyzer.ValidateSQLServerNetWork();
                        if (resultStatus != null)
                        {
                            AddVerificationResultData(VerificationCategory.Database, "DATABASE_05",
                            CleanTraceInstallerUI.Resources.Messages.VerificationData_SQLServer_Network, resultStatus,
                                CleanTraceInstallerUI.Resources.Messages.RecommendedFix_SQLServerNetwork, resultStatus.IsSuccess, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_SQLServerNetwork);
                        }
                        LogVerificationResultInfo(resultStatus);
                    }
                    else if (serverStatus.IsSuccess && resultStatus.IsSuccess)
                    {
                        AddVerificationResultData(VerificationCategory.Database, "DATABASE_05",
                            CleanTraceInstallerUI.Resources.Messages.VerificationData_SQLServer_Network, resultStatus,
                                CleanTraceInstallerUI.Resources.Messages.RecommendedFix_SQLServerNetwork, false, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_SQLServerNetwork);
                    }
                    // Taken from whichever result sqlServerResult ended up holding, so a failed
                    // instance result without a server list leaves InstalledSqlServers unchanged.
                    if (sqlServerResult.Data is List<SQLServer>)
                    {
                        var serverList = sqlServerResult.Data as List<SQLServer>;
                        if (serverList != null && serverList.Count > 0)
                        {
                            InstalledSqlServers = serverList;
                        }
                    }
                    Logger.Info("End: Verifying SQL Server Network in ValidateSQLServerNetWork() Method ", false, false);
                }
                
                Logger.Info("Start: Verifying SQL Server Port in ValidateSQLPorts() Method ", true, false);
                resultStatus = analyzer.ValidateSQLPorts();
                if (resultStatus != null)
                {
                    AddVerificationResultData(VerificationCategory.Database, "DATABASE_06",
                        CleanTraceInstallerUI.Resources.Messages.VerificationData_SQLPort_Status,
                        resultStatus, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_SQLPorts);
                    LogVerificationResultInfo(resultStatus);
                }
                Logger.Info("End: Verifying SQL Server Port in ValidateSQLPorts() Method ", false, false);
                bgWorkerDatabase.ReportProgress(4);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Acts only when the sender is a worker that has finished; it lets pending UI work run,
        /// waits one second on the calling thread, then builds the summary.
        /// </summary>
        private void DisplayVerificationResultWithDelay(object sender)
        {
            BackgroundWorker bgWorker = sender as BackgroundWorker;
            if (bgWorker != null && !bgWorker.IsBusy)
            {
                DoEvents();
                Thread.Sleep(1000);
                DisplayVerificationResult();
            }
        }
        /// <summary>
        /// Logs the success message for a passing result and the error message for a failing one; a
        /// null result throws.
        /// </summary>
        private void LogVerificationResultInfo(ResultStatus resultStatus)
        {
            Logger.Info(resultStatus.IsSuccess ? resultStatus.Message : resultStatus.ErrorMessage, false, false);
        }
        
        /// <summary>
        /// Synchronously queues an empty action at Background priority, so it returns only after
        /// the dispatcher has processed the queued work of higher priority, such as layout and
        /// rendering.
        /// </summary>
        public static void DoEvents()
        {
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate { }));
        }

        /// <summary>
        /// Appends one record built from the status: the description is the success message or the
        /// error message depending on the outcome, and the summary fix falls back to the full fix
        /// when no summary is given. A null status throws inside the try, so nothing is added and
        /// only a log line remains.
        /// </summary>
        private void AddVerificationResultData(VerificationCategory category,
            string code, string description, ResultStatus resultStatus, string recommendedSolution, bool isFixed = false, string recommendedSolutionSummary = "")
        {
            try
            {
                VerificationResultData verificationResultData = new VerificationResultData();
                verificationResultData.Code = code;
                verificationResultData.Category = category.ToString();
                verificationResultData.Description = resultStatus.IsSuccess ? resultStatus.Message : resultStatus.ErrorMessage;
                verificationResultData.IsSuccess = resultStatus.IsSuccess;
                verificationResultData.Message = resultStatus.Message;
                verificationResultData.ErrorMessage = resultStatus.ErrorMessage;
                verificationResultData.RecommendedSolutionInSummary = string.IsNullOrEmpty(recommendedSolutionSummary) ? recommendedSolution : recommendedSolutionSummary;
                verificationResultData.RecommendedSolution = recommendedSolution;
                verificationResultData.IsFixed = isFixed;
                VerificationResults.Add(verificationResultData);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Queues the bar reset to 25 and makes it visible through the dispatcher, so it can be
        /// called from a worker thread.
        /// </summary>
        private void InitialSettingForUpdateProgress()
        {
            this.Dispatcher.BeginInvoke(new ThreadStart(()=>{
            progressBar.Value = 25;
            progressBar.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Works out the overall indicator; when it is not success it builds numbered summary lines
        /// from every failed record except a missing SQL Server. Example: two failures give "1.
        /// message", a tabbed fix line, a blank line, then the same for "2.".
        /// </summary>
        private void DisplayVerificationResult()
        {
            try
            {
                var summaryIndicator = this.GetSummaryStatus();
                if (summaryIndicator == SummaryIndicator.Success)
                {
                    ApplyBoldInSuccessRichTextBox();
                }
                else
                {
                    var summaryMessages = GetSummaryHeaderMessage(summaryIndicator);
                    ApplyBoldInSuccessRichTextBox();
                    // A missing SQL Server (failed DATABASE_01) is left out of the summary,
                    // matching how GetSummaryStatus ignores it.
                    var records = VerificationResults.Where(x => x.Category == VerificationCategory.Database.ToString() && x.Code == "DATABASE_01" && !x.IsSuccess).ToList();
                    IEnumerable<VerificationResultData> list = VerificationResults.Except(records);
                    if (list != null && list.Count() > 0)
                    {
                        var errorList = list.Where(x => !x.IsSuccess).ToList();
                        if (errorList.Count > 0)
                        {
                            int recommededFixIndex = 1;
                            foreach (VerificationResultData data in errorList)
                            {
                                string message = FormatErrorMessageText(data.ErrorMessage);
                                summaryMessages.Add(string.Format("{0}. {1}", recommededFixIndex, message));
                                if (!string.IsNullOrEmpty(data.RecommendedSolutionInSummary))
                                {
                                    string html = GetWebServerConfigurationReference(data.RecommendedSolutionInSummary);
                                    summaryMessages.Add(string.Format("\t- {0}", html));
                                }
                                summaryMessages.Add(string.Empty);
                                ++recommededFixIndex;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }
        /// <summary>
        /// Turns each line-break tag into a newline followed by four spaces, so wrapped parts are
        /// indented; null or empty text is returned unchanged. Example: "A&lt;br/&gt;B" becomes
        /// "A", newline, four spaces, "B".
        /// </summary>
        private string FormatErrorMessageText(string message)
        {
            string messageText = message;
            if (!string.IsNullOrEmpty(messageText))
            {
                messageText = messageText.Replace("<br/>", "\n    ");
            }
            return messageText;
        }
        private string GetWebServerConfigurationReference(string message)
        {
            // Example: "Set&lt;x&gt;<br/>[Download]" becomes "Set<x>" followed by a tab. The
            // message must not be null.
            return message.Replace("<br/>", "\t").Replace("&lt;", "<").Replace("&gt;", ">").Replace("[Download]", "");
           
        }

        /// <summary>
        /// Reads the DocumentPath app setting and replaces the user-profile token with the
        /// USERPROFILE environment variable. Example: "[USERPROFILE]\Docs" becomes the profile
        /// folder followed by "\Docs". The setting must exist, since a missing one makes Contains
        /// throw.
        /// </summary>
        private string GetApplicationUserSpecificPath()
        {
            string path = System.Configuration.ConfigurationManager.AppSettings["DocumentPath"];
            if(path.Contains("[USERPROFILE]"))
            {
                path = path.Replace("[USERPROFILE]",Environment.GetEnvironmentVariable("USERPROFILE"));
            }
            return path;
        }
        /// <summary>
        /// Failed Excel (SOFTWARE_06) and Access (SOFTWARE_07) records only give a warning; any
        /// other failure except a missing SQL Server (DATABASE_01) gives an error. Example: failed
        /// SOFTWARE_06 and DATABASE_01 with everything else passing gives Warning; an empty list
        /// gives Success.
        /// </summary>
        private SummaryIndicator GetSummaryStatus()
        {
            SummaryIndicator summaryIndicator = SummaryIndicator.Success;
            var errorUpdateFeature = VerificationResults.Where(x => x.Category == VerificationCategory.Software.ToString() && x.Code == "SOFTWARE_07" && !x.IsSuccess);
            var errorAutoUpdate = VerificationResults.Where(x => x.Category == VerificationCategory.Software.ToString() && x.Code == "SOFTWARE_06" && !x.IsSuccess);

            var restVerifications = VerificationResults;
            bool isWarningA = false;
            if (errorUpdateFeature != null && errorUpdateFeature.Count() > 0)
            {
                isWarningA = true;
                summaryIndicator = SummaryIndicator.Warning;
                // Removes the warning records so the error test below does not count them again.
                restVerifications = restVerifications.Except(errorUpdateFeature).ToList();
            }
            if (errorAutoUpdate != null && errorAutoUpdate.Count() > 0)
            {
                isWarningA = true;
                summaryIndicator = SummaryIndicator.Warning;
                restVerifications = restVerifications.Except(errorAutoUpdate).ToList();
            }

            if (restVerifications.Count > 0)
            {
                if (restVerifications.FirstOrDefault(x => !x.IsSuccess && x.Code!="DATABASE_01") != null)
                {
                    summaryIndicator = SummaryIndicator.Error;
                }
                else if(isWarningA)
                {
                    summaryIndicator = SummaryIndicator.Warning;
                }
                else
                {
                    summaryIndicator = SummaryIndicator.Success;
                }
            }
            return summaryIndicator;
        }

        /// <summary>
        /// Returns a new empty list whatever indicator is passed, so the summary lines start empty.
        /// </summary>
        private List<string> GetSummaryHeaderMessage(SummaryIndicator indicator)
        {
            List<string> summaryMessage = new List<string>();
            return summaryMessage;
        }

  
        private void ApplyBoldInRichTextBox()
        {
        }

        private void ApplyBoldInErrorRichTextBox()
        {
        }
        private void ApplyBoldInSuccessRichTextBox()
        {
        }
        #endregion
        #region UpdatePrerequisitesVerifier Background Worker

        /// <summary>
        /// Pre-scan worker: shows an estimate of 90 seconds minus the successful hardware weights,
        /// in whole minutes rounded to even, then collects the raw results that the later stages
        /// read. An exception stops the pre-scan at that point and is only logged.
        /// </summary>
        private void bgWorkerUpdateVerifier_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {               
                // Runs before CheckingFeatureToUpdateData has added anything in a fresh run, so on
                // first use the subtraction is 0 and the estimate is 90 s, rounded to 2 minutes.
                double totalExecutionTime = (90 - GetRequiredExecutionTime(VerificationCategory.Hardware));
                totalExecutionTime = Math.Round((double)totalExecutionTime / 60);
                    Dispatcher.BeginInvoke(new ThreadStart(() =>
                    {
                        progress.Content = CleanTraceInstallerUI.Resources.Resource.ReadinessScreen_CommonCheckString + " " + totalExecutionTime.ToString() + CleanTraceInstallerUI.Resources.Resource.ReadinessScreen_LoadingHardware;
                    }));
                CheckingFeatureToUpdateData();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Adds each report to the bar; the pre-scan reports small amounts so the bar creeps
        /// forward before completion resets it to 25.
        /// </summary>
        private void bgWorkerUpdateVerifier_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var progress = e.ProgressPercentage;
            this.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                progressBar.Value = progressBar.Value +progress;
            }));
        }

        /// <summary>
        /// Starts the hardware worker only when the pre-scan stored at least one entry; if it
        /// failed before its first entry the chain stops here and the area icons never appear.
        /// </summary>
        private void bgWorkerUpdateVerifier_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {

                if (VerificationForDataUpdates.Count > 0)
                {
                    var sortedList =
                       VerificationForDataUpdates
                            .Where(x => !x.ResultStatus.IsSuccess || (x.ResultStatus.Data != null && x.ResultStatus.Data is List<Feature>)).ToList();
                    
                    progressBar.Value = 25;
                    bgWorkerHardware.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Collects raw results in a fixed order with 250 ms pauses, each stored with a weight in
        /// seconds: restart 20, IIS 0, IIS features 480, internal server error 60, authentication
        /// 30, folder 10, service 10, providers 15, hidden segment 15, SQL services 6 and 6,
        /// network 30. There is no try here, so an exception skips all later entries.
        /// </summary>
        private void CheckingFeatureToUpdateData()
        {
            bgWorkerUpdateVerifier.ReportProgress(1);

            GetDefaultCulture();
            //Gets Operating System
            resultStatus = analyzer.ValidateCurrentOS();
            // CurrentOSName must be set here because the software step may need it to choose the
            // IIS enable command before hardware has stored it again.
            if (resultStatus != null && resultStatus.Data is string)
            {
                CurrentOSName = resultStatus.Data as string;
            }

            //Gets System Restart
            resultStatus = analyzer.ValidatePendingRestart();
            AddVerificationForUpdateFeature(VerificationCategory.Hardware, "HARDWARE_07", resultStatus, 20);

            bgWorkerUpdateVerifier.ReportProgress(1);
            //Gets IIS server
            Thread.Sleep(250);
            resultStatus = analyzer.ValidateIIS();
            AddVerificationForUpdateFeature(VerificationCategory.Software, "SOFTWARE_01", resultStatus, 0);

            // The feature check only makes sense with IIS present; without it the IIS entry's
            // weight is raised to 480 instead of adding a SOFTWARE_02 entry.
            if (resultStatus.IsSuccess)
            {
                IsIISAvailable = resultStatus.IsSuccess;

                //Gets IIS server feature
                ResultStatus resultStatusFeature = GetIISFeatureEnabledStatus();
                AddVerificationForUpdateFeature(VerificationCategory.Software, "SOFTWARE_02", resultStatusFeature, 480);
            }
            else
            {
                UpdateVerificationForUpdateFeature(VerificationCategory.Software, "SOFTWARE_01", resultStatus, 480);
            }
            bgWorkerUpdateVerifier.ReportProgress(3);

            //Gets IIS server Application Internal Server Error
            Thread.Sleep(250);
            resultStatus = analyzer.ValidateIISFeatureForInternalServerError();
            AddVerificationForUpdateFeature(VerificationCategory.Software, "SOFTWARE_03", resultStatus,60);//1 minute

            bgWorkerUpdateVerifier.ReportProgress(1);
            //Gets IIS Current Security Authentication
            Thread.Sleep(250);
            resultStatus = analyzer.ValidateIISAuthenticationFeature();
            AddVerificationForUpdateFeature(VerificationCategory.Software, "SOFTWARE_04", resultStatus, 30);//30 sec
            Thread.Sleep(250);

            bgWorkerUpdateVerifier.ReportProgress(1);
            // The folder path from this result is stored before the hidden segment check below,
            // which takes it as its argument.
            resultStatus = analyzer.HasFolderWriteAccessPermission();
            if (resultStatus != null)
            {
                SiteVirtualDirectoryPath = resultStatus.Data as string;
                AddVerificationForUpdateFeature(VerificationCategory.Software, "SOFTWARE_13", resultStatus,10);//10 sec
            }
            //Gets MfeEngine
            bgWorkerUpdateVerifier.ReportProgress(1);
            Thread.Sleep(250);
            resultStatus = analyzer.ValidateServiceUnAvailable();
            AddVerificationForUpdateFeature(VerificationCategory.Software, "SOFTWARE_08", resultStatus, 10);//10 sec

            //Gets Db Providers
            bgWorkerUpdateVerifier.ReportProgress(1);
            Thread.Sleep(250);
            resultStatus = analyzer.ValidateDbProvoderFactories();
            AddVerificationForUpdateFeature(VerificationCategory.Software, "SOFTWARE_09", resultStatus, 15);//15 sec

            //Gets Hidden Segment
            bgWorkerUpdateVerifier.ReportProgress(1);
            Thread.Sleep(250);
            resultStatus = analyzer.ValidateHiddenSegmentDirectoryAvailable(SiteVirtualDirectoryPath);
            AddVerificationForUpdateFeature(VerificationCategory.Software, "SOFTWARE_10", resultStatus, 15);//15 sec

            bgWorkerUpdateVerifier.ReportProgress(1);
            Thread.Sleep(250);
            //Gets SQL Server Instance
            resultStatus = analyzer.ValidateSQLServer();
            ResultStatus sqlServerResult = resultStatus;
            // Same server-then-instance rule as in CheckDatabase: the instance check runs only
            // when the server check passed, and a failed instance result takes over.
            if (resultStatus.IsSuccess)
            {
                resultStatus = analyzer.ValidateSQLServerInstance();
                if (!resultStatus.IsSuccess)
                {
                    sqlServerResult = resultStatus;
                }
            }

            if (sqlServerResult.IsSuccess)
            {
                //Gets SQL Server Sevice Status
                resultStatus = analyzer.ValidateSQLServerServiceRunningStatus();
                AddVerificationForUpdateFeature(VerificationCategory.Database, "DATABASE_02", resultStatus,6); //6 sec

                Thread.Sleep(250);
                //Gets SQL Server Browser Sevice Status
                resultStatus = analyzer.ValidateSQLServerBrowserServiceRunningStatus();
                AddVerificationForUpdateFeature(VerificationCategory.Database, "DATABASE_03", resultStatus, 6);//6 sec

                bgWorkerUpdateVerifier.ReportProgress(1);
                Thread.Sleep(250);
                //Gets SQL Server Network Sevice Status
                resultStatus = analyzer.ValidateSQLServerNetWorkStatus();
                AddVerificationForUpdateFeature(VerificationCategory.Database, "DATABASE_05", resultStatus, 30);//30 sec

                bgWorkerUpdateVerifier.ReportProgress(1);
            }
            else
            {
                // Ensures a DATABASE_05 entry exists even without a working SQL Server; its result
                // is the failing server or instance status, so its weight never enters a time sum.
                AddVerificationForUpdateFeature(VerificationCategory.Database, "DATABASE_05", resultStatus, -42);
            }
            // Holds the worker for 1.5 s before completion starts the hardware stage.
            Thread.Sleep(1500);
        }

        /// <summary>
        /// Appends without checking for an existing entry; lookups return the first match, so a
        /// later duplicate for the same code would be ignored.
        /// </summary>
        private void AddVerificationForUpdateFeature(VerificationCategory category, string code, ResultStatus resultStatus, int executionTime)
        {
            try
            {
                VerificationUpdateFeatureData verificationUpdateFeatureData = new VerificationUpdateFeatureData();
                verificationUpdateFeatureData.Category = category.ToString();
                verificationUpdateFeatureData.Code = code;
                verificationUpdateFeatureData.ResultStatus = resultStatus;
                verificationUpdateFeatureData.ExecutionTime = executionTime;
                VerificationForDataUpdates.Add(verificationUpdateFeatureData);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, "AddVerificationForUpdateFeature");
            }
        }

        /// <summary>
        /// Overwrites the status and weight of the first entry with the same category and code;
        /// when none exists nothing happens.
        /// </summary>
        private void UpdateVerificationForUpdateFeature(VerificationCategory category, string code, ResultStatus resultStatus, int executionTime)
        {
            try
            {
                var verificationUpdateFeatureData = VerificationForDataUpdates.Where(x => x.Category == category.ToString() && x.Code == code).FirstOrDefault();
                if (verificationUpdateFeatureData != null)
                {
                    verificationUpdateFeatureData.Category = category.ToString();
                    verificationUpdateFeatureData.Code = code;
                    verificationUpdateFeatureData.ResultStatus = resultStatus;
                    verificationUpdateFeatureData.ExecutionTime = executionTime;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, "AddVerificationForUpdateFeature");
            }
        }
        #endregion

        #region Common Utility Method

        /// <summary>
        /// Maps the configured application name to an analyzer type by exact, case-sensitive match
        /// of the two recognized strings; null or any other text keeps the default.
        /// </summary>
        private AnalyzerType GetAnalyserTypeByText(string text)
        {
            AnalyzerType analyserType = AnalyzerType.Spark;//Default to Spark
            try
            {
                switch (text)
                {
                    case "MDS":
                        analyserType = AnalyzerType.MDS;
                        break;
                    case "Spark":
                        analyserType = AnalyzerType.Spark;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
            return analyserType;
        }

        /// <summary>
        /// Gets the iis feature enabled status.
        /// </summary>
        /// <returns>
        /// Verification Status
        /// </returns>
        private ResultStatus GetIISFeatureEnabledStatus()
        {
            // A null result from the analyzer makes reading its Data throw, which the catch turns
            // into a failure without a feature list.
            ResultStatus resultStatus = new ResultStatus();
            try
            {
                List<Feature> features = new List<Feature>();
                //Gets IIS Feature
                Logger.Info("Start: Verifying IIS Feature in ValidateIISFeatureEnabledStatus() Method ", true, false);
                // Asks for disabled features, then keeps only those whose State is exactly
                // "Disabled". No list, or nothing disabled, counts as success. On an exception the
                // failure carries no feature list.
                ResultStatus tempResult = analyzer.ValidateIISFeatureEnabledStatus(FeatureType.Disabled);

                if (tempResult.Data != null && tempResult.Data is List<Feature>)
                {
                    features = tempResult.Data as List<Feature>;
                }
                if (features.Count > 0)
                {
                    List<Feature> iisFeatures = features.Where(x => x.State == State.Disabled.ToString()).ToList();
                    if (iisFeatures != null && iisFeatures.Count > 0)
                    {
                        resultStatus.IsSuccess = false;
                        resultStatus.ErrorMessage = CleanTraceInstallerUI.Resources.Messages.Software_ErrorMessages_IIS_Feature;
                        resultStatus.Data = iisFeatures;
                    }
                    else
                    {
                        resultStatus.IsSuccess = true;
                        resultStatus.Message = CleanTraceInstallerUI.Resources.Messages.Software_SuccessMessages_IIS_Feature;
                    }
                }
                else
                {
                    resultStatus.IsSuccess = true;
                    resultStatus.Message = CleanTraceInstallerUI.Resources.Messages.Software_SuccessMessages_IIS_Feature;
                }
            }
            catch (Exception ex)
            {
                resultStatus.IsSuccess = false;
                resultStatus.ErrorMessage = CleanTraceInstallerUI.Resources.Messages.Software_ErrorMessages_IIS_Feature;
                Logger.Error(ex.Message, "GetIISFeatureEnabledStatus");
            }
            return resultStatus;
        }

        /// <summary>
        /// Sets both culture settings of the current thread from the preferred locale, which is why
        /// each worker that reads resource strings calls it first. The returned culture uses "." as
        /// decimal separator but is not applied to the thread. An unknown locale name throws.
        /// </summary>
        private CultureInfo GetDefaultCulture()
        {
            CultureInfo customCulture = new System.Globalization.CultureInfo(Installer.Instance.PreferedLocale);
            customCulture.NumberFormat.NumberDecimalSeparator = ".";

            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(Installer.Instance.PreferedLocale);
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(Installer.Instance.PreferedLocale);
            return customCulture;
        }

        /// <summary>
        /// Handles SOFTWARE_03: a non-empty feature list in the pre-scan result means features to
        /// enable. An administrator gets them enabled and the result's text set from it; a
        /// non-administrator gets a failure. With no list the pre-scan outcome is recorded with the
        /// standard message. Skipped when IIS is unavailable.
        /// </summary>
        private void ValidateIISApplicationDevelopment()
        {
            try
            {
                CultureInfo defaultCulture = GetDefaultCulture();

                if (!IsIISAvailable)
                {
                    return;
                }
                ResultStatus resultStatus = new ResultStatus();
                Logger.Info("Start: Verifying IIS Application Development in ValidateIISApplicationDevelopment() Method ", true, false);
                resultStatus = GetVerificationResultStatus(VerificationCategory.Software, "SOFTWARE_03");
                List<Feature> features = new List<Feature>();
                if (resultStatus != null)
                {
                    if (resultStatus.Data != null && resultStatus.Data is List<Feature>)
                    {
                        features = resultStatus.Data as List<Feature>;
                    }
                    if (features.Count > 0)
                    {                        
                        if (IsAdministrator)
                        {                            
                            resultStatus = analyzer.EnableIISFeatureForInternalServerError();
                            if (resultStatus != null)
                            {
                                if (resultStatus.IsSuccess)
                                {
                                    resultStatus.Message = CleanTraceInstallerUI.Resources.Messages.Software_SuccessMessages_IIS_ApplicationFeature;
                                }
                                else
                                {
                                    resultStatus.ErrorMessage = CleanTraceInstallerUI.Resources.Messages.Software_ErrorMessages_IIS_ApplicationFeature;
                                }
                                AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_03",
                                CleanTraceInstallerUI.Resources.Messages.VerificationData_InternalServerError, resultStatus,
                                    CleanTraceInstallerUI.Resources.Messages.RecommendedFix_IIS, resultStatus.IsSuccess, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_IIS);
                                LogVerificationResultInfo(resultStatus);
                            }
                        }
                        else
                        {
                            resultStatus.IsSuccess = false;
                            AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_03",
                                CleanTraceInstallerUI.Resources.Messages.VerificationData_InternalServerError, resultStatus,
                                    CleanTraceInstallerUI.Resources.Messages.RecommendedFix_IIS, false, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_IIS);
                        }
                    }
                    else
                    {
                        if (resultStatus.IsSuccess)
                        {
                            resultStatus.Message = CleanTraceInstallerUI.Resources.Messages.Software_SuccessMessages_IIS_ApplicationFeature;
                        }
                        else
                        {
                            resultStatus.ErrorMessage = CleanTraceInstallerUI.Resources.Messages.Software_ErrorMessages_IIS_ApplicationFeature;
                        }
                        AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_03",
                                CleanTraceInstallerUI.Resources.Messages.VerificationData_InternalServerError, resultStatus,
                                    CleanTraceInstallerUI.Resources.Messages.RecommendedFix_IIS, false, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_IIS);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, "Exception in ValidateIISApplicationDevelopment() Method ");
            }
            Logger.Info("End: Verifying IIS Application Development in ValidateIISApplicationDevelopment() Method ", false, false);
        }

        /// <summary>
        /// Same decision flow as ValidateIISApplicationDevelopment, applied to Windows
        /// authentication under SOFTWARE_04 with its own messages.
        /// </summary>
        private void ValidateIISWindowsAuthentication()
        {
            try
            {
                if (!IsIISAvailable)
                {
                    return;
                }
                ResultStatus resultStatus = new ResultStatus();
                Logger.Info("Start: Verifying IIS Windows Authenitcation in ValidateIISWindowsAuthentication() Method ", true, false);
                resultStatus = GetVerificationResultStatus(VerificationCategory.Software, "SOFTWARE_04");
                List<Feature> features = new List<Feature>();
                if (resultStatus != null)
                {
                    if (resultStatus.Data != null && resultStatus.Data is List<Feature>)
                    {
                        features = resultStatus.Data as List<Feature>;
                    }
                    if (features.Count > 0)
                    {                        
                        if (IsAdministrator) 
                        {                            
                            resultStatus = analyzer.EnableIISAuthenticationFeature();
                            if (resultStatus != null)
                            {
                                if (resultStatus.IsSuccess)
                                {
                                    resultStatus.Message = CleanTraceInstallerUI.Resources.Messages.Software_SuccessMessages_IIS_WindowsFeature;
                                }
                                else
                                {
                                    resultStatus.ErrorMessage = CleanTraceInstallerUI.Resources.Messages.Software_ErrorMessages_IIS_WindowsFeature;
                                }
                                AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_04",
                                CleanTraceInstallerUI.Resources.Messages.VerificationData_WindowsAuthentication, resultStatus,
                                    CleanTraceInstallerUI.Resources.Messages.RecommendedFix_IIS, resultStatus.IsSuccess, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_IIS);
                                LogVerificationResultInfo(resultStatus);
                            }
                        }
                        else
                        {
                            resultStatus.IsSuccess = false;
                            AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_04",
                                CleanTraceInstallerUI.Resources.Messages.VerificationData_WindowsAuthentication, resultStatus,
                                    CleanTraceInstallerUI.Resources.Messages.RecommendedFix_IIS, false, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_IIS);
                        }
                    }
                    else
                    {
                        if (resultStatus.IsSuccess)
                        {
                            resultStatus.Message = CleanTraceInstallerUI.Resources.Messages.Software_SuccessMessages_IIS_WindowsFeature;
                        }
                        else
                        {
                            resultStatus.ErrorMessage = CleanTraceInstallerUI.Resources.Messages.Software_ErrorMessages_IIS_WindowsFeature;
                        }
                        AddVerificationResultData(VerificationCategory.Software, "SOFTWARE_04",
                                CleanTraceInstallerUI.Resources.Messages.VerificationData_WindowsAuthentication, resultStatus,
                                    CleanTraceInstallerUI.Resources.Messages.RecommendedFix_IIS, false, CleanTraceInstallerUI.Resources.Messages.RecommendedFix_Summary_IIS);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, "Exception in ValidateIISWindowsAuthentication() Method ");
            }
            Logger.Info("End: Verifying IIS Windows Authenitcation in ValidateIISWindowsAuthentication() Method ", false, false);
        }

        /// <summary>
        /// Chooses IIS features to enable and runs each through the analyzer. With a list, each
        /// disabled feature is matched to the first configured entry whose command contains its
        /// name, skipping repeats; with null or an empty list, the OS-based set is used. Success is
        /// reported once the loop ends without an exception; an exception leaves the status as
        /// created and is logged.
        /// </summary>
        private ResultStatus EnableIISFeature(List<Feature> features)
        {
            ResultStatus resultStatus = new ResultStatus();
            try
            {
                List<IISFeature> feauturesByOS = new List<IISFeature>();
                List<IISFeature> allIISFeatures = XmlUtility.Instance.ConfigurationData.IISFeatureProperty.IISFeatures;

                if (features != null && features.Count > 0)
                {
                    foreach (Feature feature in features)
                    {
                        var eachFeature = allIISFeatures.FirstOrDefault(x => x.FeatureCommand.Contains(feature.Name));
                        // Two disabled features whose names appear in the same command map to one
                        // entry, so that command runs once.
                        if (eachFeature != null && !feauturesByOS.Contains(eachFeature))
                            feauturesByOS.Add(eachFeature);
                    }
                }
                else
                {
                    // Receives the configured list itself, appends the OS-specific command to it
                    // and returns it, so every configured feature plus that command is enabled.
                    feauturesByOS = GetIISFeaturesByOSName(allIISFeatures);

                }
                Logger.Info("IIS Enabling Begins At:" + DateTime.Now.ToString("dd-MM-yyyy hh:mm:ss tt"), false, false);

                foreach (IISFeature feature in feauturesByOS)
                {

                    analyzer.EnableIISFeatures(feature);
                }
                Logger.Info("IIS Enabling Ends At:" + DateTime.Now.ToString("dd-MM-yyyy hh:mm:ss tt"), false, false);
                resultStatus.IsSuccess = true;
                resultStatus.Message = CleanTraceInstallerUI.Resources.Messages.Software_SuccessMessages_IIS_Feature;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, "EnableIISFeature");
            }

            return resultStatus;
        }

        /// <summary>
        /// Reads ProductName under the Windows NT CurrentVersion key; registry value names are not
        /// case-sensitive, so the lowercase first letter still matches. A missing key gives an
        /// empty name and false; "Windows 7" or "Server 2008" anywhere in the name gives true.
        /// </summary>
        private static bool IsWindows7AndServer()
        {
            string prodname = string.Empty;
            string key = @"Software\Microsoft\Windows NT\CurrentVersion";
            RegistryKey regkey = Registry.LocalMachine.OpenSubKey(key);
            if (regkey != null)
            {
                prodname = (string)regkey.GetValue("productName", string.Empty);
            }
            return prodname.Contains("Windows 7") || prodname.Contains("Server 2008");
        }

        /// <summary>
        /// Reads the SP value under the .NET 3.5 setup key: a missing key or an SP of 0 gives
        /// false, an SP of 1 or higher gives true.
        /// </summary>
        private bool IsDotNetFramework35Available()
        {
            bool isAvailable = false;
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v3.5");
            if (registryKey != null && (int)registryKey.GetValue("SP", 0) > 0)
            {
                isAvailable = true;
            }
            return isAvailable;
        }

        /// <summary>
        /// Picks the enable command for the first matching OS name in a fixed order and appends it
        /// to the given list; the order matters because names are tested as substrings. Example:
        /// "Windows 8.1" matches the Windows 8 entry, "Windows Server 2012 R2" the Server 2012
        /// entry, and "Windows 10" none, so the common command is used. CurrentOSName must not be
        /// null.
        /// </summary>
        private List<IISFeature> GetIISFeaturesByOSName(List<IISFeature> iisFeatures)
        {
            IISFeatureProperty featureProperty = XmlUtility.Instance.ConfigurationData.IISFeatureProperty;
            if (CurrentOSName.Contains("Windows 7"))
            {
                var item = new IISFeature() { Code = "Windows 7", FeatureCommand = featureProperty.Windows7FeatureCommand };
                iisFeatures.Add(item);
            }
            else if (CurrentOSName.Contains("Server 2008"))
            {
                var item = new IISFeature() { Code = "Server 2008", FeatureCommand = featureProperty.Windows2008ServerFeatureCommand };
                iisFeatures.Add(item);
            }
            else if (CurrentOSName.Contains("Windows 8"))
            {
                var item = new IISFeature() { Code = "Windows 8", FeatureCommand = featureProperty.Windows8FeatureCommand };
                iisFeatures.Add(item);
                return iisFeatures;
            }
            else if (CurrentOSName.Contains("Server 2012"))
            {
                var item = new IISFeature() { Code = "Server 2012", FeatureCommand = featureProperty.Windows2012ServerFeatureCommand };
                iisFeatures.Add(item);
            }
            else if (CurrentOSName.Contains("Server 2016"))
            {
                var item = new IISFeature() { Code = "Server 2016", FeatureCommand = featureProperty.Windows2016ServerFeatureCommand };
                iisFeatures.Add(item);
            }
            else if (CurrentOSName.Contains("Server 2019"))
            {
                var item = new IISFeature() { Code = "Server 2019", FeatureCommand = featureProperty.Windows2019ServerFeatureCommand };
                iisFeatures.Add(item);
            }
            else
            {
                var item = new IISFeature() { Code = "Common", FeatureCommand = featureProperty.CommonFeatureCommand };
                iisFeatures.Add(item);
            }
            return iisFeatures;
        }

        /// <summary>
        /// Splits seconds into minutes and seconds with integer division before conversion, padding
        /// both to two digits. Example: 125 gives 2 and 5, formatted as "02:05".
        /// </summary>
        private string GetMinuteStringFromSecond(int seconds)
        {
            var minutes = Convert.ToDouble(seconds / 60).ToString("00");
            var second = Convert.ToDouble(seconds % 60).ToString("00");
            return string.Format("{0}:{1}", minutes, second);
        }

        /// <summary>
        /// Shows the database progress text through the dispatcher and runs CheckDatabase on the
        /// pool thread; an exception outside CheckDatabase marks the stage as failed.
        /// </summary>
        private void bgWorkerDatabase_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var totalExecutionTime = Math.Round((double)(70 - GetRequiredExecutionTime(VerificationCategory.Database)) / 60);
                Dispatcher.BeginInvoke(new ThreadStart(() =>
                {
                    progress.Content = CleanTraceInstallerUI.Resources.Resource.ReadinessScreen_CommonCheckString + " " + 1.ToString() + CleanTraceInstallerUI.Resources.Resource.ReadinessScreen_LoadingDatabase;
                }));
                progressRunningStatusflag = true;
                CheckDatabase();
            }
            catch (Exception ex)
            {
                progressRunningStatusflag = false; overAllProgressStatus = false;
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Adds each report of 4 to the bar; up to six reports take it from 75 to about 99 before
        /// completion sets 100.
        /// </summary>
        private void bgWorkerDatabase_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var minFromSeconds = e.ProgressPercentage;
            this.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                progressBar.Value =progressBar.Value+ minFromSeconds;
            }));
        }

        /// <summary>
        /// Final stage handler on the UI thread. Database failures other than a missing SQL Server
        /// show a warning; a missing SQL Server alone still shows the done image. It then enables
        /// Next unless a user or hardware error was found, shows the report link, and after 500 ms
        /// hides the progress bar and switches the heading to the completion text.
        /// </summary>
        private void bgWorkerDatabase_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                this.Dispatcher.BeginInvoke(new ThreadStart(() =>
                {
                    progress.Content = string.Empty;                   
                }));
                bool isDatabaseSuccess = false;
                var database = VerificationResults.Where(x => x.Category == VerificationCategory.Database.ToString() && !x.IsSuccess && x.Code!= "DATABASE_01").ToList();
                progressRunningStatusflag = isDatabaseSuccess = database.Count == 0;
                if (overAllProgressStatus)
                {
                    overAllProgressStatus = database.Count == 0;
                }
                // A failed DATABASE_01 forces the done image, while the overall status above has
                // already been computed without it.
                var isSQLServeAvailable = VerificationResults.Where(x => x.Category == VerificationCategory.Database.ToString() && x.Code == "DATABASE_01" && !x.IsSuccess).FirstOrDefault();
                if (isSQLServeAvailable != null)
                {
                    progressRunningStatusflag =  true;
                }
                if (progressRunningStatusflag)
                {
                    dataBaseDoneImage.Visibility = Visibility.Visible;
                    System.Threading.Thread.Sleep(300);
                    dataBaseDoneImage.Opacity = .7;
                }
                else
                {

                    dataBaseDoneImage.Source = new BitmapImage(new Uri(@"\Images\Warning Med2.png", UriKind.Relative));
                    dataBaseDoneImage.Visibility = Visibility.Visible;
                    dataBaseDoneImage.Height = 21;
                    dataBaseDoneImage.Width = 23;
                    databaseError.Visibility = Visibility.Visible;
                    databaseError.Foreground = new SolidColorBrush(Color.FromRgb(205,133,0));
                    databaseError.Document = ShowError("Database");
                    System.Threading.Thread.Sleep(300);
                    dataBaseDoneImage.Opacity = .7;
                }

                // Only user and OS errors block moving on; software and database problems leave
                // Next enabled.
                if(errorPresenthardware||errorPresentUser)
                {
                    btnNext.IsEnabled = false;
                }
                else{           
                    btnNext.IsEnabled = true;       
                }
                progressBar.Value = 100;
                showReport.Visibility = Visibility.Visible;                
                showReport.IsEnabled = true;
                System.Threading.Thread.Sleep(500);
                progressBar.Visibility = Visibility.Hidden;
                gifImage.Visibility = Visibility.Hidden;
                lblSystemContent.Content = CleanTraceInstallerUI.Resources.Resource.Readiness_SystemCheckComplete;

            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Returns to the welcome step and hides this window; since checks run only on first load,
        /// returning later shows the existing results.
        /// </summary>
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            CommonHelper.ShowStep(Constants.WelcomeScreen);
            this.Hide();
        }

        /// <summary>
        /// Reloads all localized texts whenever the window is shown or hidden again, so strings
        /// follow the current resource culture after returning from another step.
        /// </summary>
        private void ReadinessPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            LoadResources();
        }
    }
    }
