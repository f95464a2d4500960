/*
 * Runs the installer's database step: it searches for local SQL Server instances in the
 * background, lets the user pick one or choose a new install, checks the chosen server under
 * Windows or SQL sign-in, and writes the choices into the shared Installer before showing the next
 * step. Each long operation follows one pattern: a click handler clears the result flags,
 * validates the form through IsValidData, disables the window and starts a BackgroundWorker. That
 * worker's DoWork runs the real call on its own thread while raising a time-based progress value.
 * VerifyConnection writes isValidConnection, isValidServerVersion, isSysAdmin and isMixModeEnable
 * from that thread, and the matching RunWorkerCompleted handler reads them on the UI thread to
 * show a success or error banner and set Next. Next stays disabled until a check succeeds or a new
 * install is chosen, and edits to the server or credentials turn it off again.
 */
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Constants = Torrador.Healthcare.Spark.Common.Constants;

namespace CleanTraceInstallerUI.Views
{
    /// <summary>
    /// Interaction logic for DatabaseOptions.xaml
    /// </summary>
    public partial class DatabaseOptions : Window
    {       
        /// <summary>
        /// Screen targets for the Previous and Next buttons; the constructor fills both before any
        /// navigation can happen.
        /// </summary>
        private Step step = new Step();
        /// <summary>
        /// Shared installer state: this screen reads the preferred locale from it and writes the
        /// log location, bitness, LocalDB flag, drop-database flag and the final database choices
        /// into it.
        /// </summary>
        private Installer installer = Installer.Instance;
        /// <summary>
        /// Server text copied from the combo box by IsValidData and passed as the first argument of
        /// every DBSetup call in VerifyConnection.
        /// </summary>
        private string dBName;  
        /// <summary>
        /// Assigned only when SQL sign-in is selected in IsValidData; under Windows sign-in it
        /// keeps whatever value it last had and is still handed to the DBSetup calls.
        /// </summary>
        private string userName;
        private string password;
        /// <summary>
        /// Sign-in mode of the pending check; each verify click sets it before calling IsValidData,
        /// because IsValidData reads the credential boxes only when it is Sql.
        /// </summary>
        private SQLAuthentication sqlAuth;
        /// <summary>
        /// Result table written by GetServerNames.
        /// </summary>
        DataTable servers;
        /// <summary>
        /// The three result flags are cleared by every verify click before its worker starts, then
        /// written by VerifyConnection on a separate thread; the completed handlers read them only
        /// after that thread has ended.
        /// </summary>
        private bool isValidConnection;
        private bool isValidServerVersion;
        private bool isSysAdmin;
        // added for adding mixmode check
        private bool isMixModeEnable = true;        
        /// <summary>
        /// Written by the discovery thread; workerdb_RunWorkerCompleted then inserts the prompt
        /// item at index 0, which is why index 0 means no server chosen in every other handler.
        /// </summary>
        List<string> serverlist = new List<string>();
        /// <summary>
        /// Set just before code moves the combo box back to index 0 after a mixed-mode failure, so
        /// cbserver_SelectionChanged can tell that change from a user choice; that handler clears
        /// it again at its end.
        /// </summary>
        private bool selectedIndexChangebyCode = false;
        /// <summary>
        /// Created signalled so the server search starts at once; the cancel dialog resets it while
        /// open, so a search that has not yet reached its WaitOne waits until the dialog returns.
        /// </summary>
        private ManualResetEvent _event = new ManualResetEvent(true);

        /// <summary>
        /// Sets the step targets and hands the log location and OS bitness to the shared installer;
        /// this runs before Window_Loaded and ContentRendered, which depend on the controls being
        /// labelled.
        /// </summary>
        public DatabaseOptions()
        {
            // InitializeComponent must come first because LoadResources and the lines below write
            // to the named XAML controls it creates.
            InitializeComponent();
            LoadResources();
            step.NextStep = Constants.AdministratorOptionsScreen;
            step.PreviousStep = Constants.ReadinessScreen;

            // The log folder and file name are stored on the shared installer so the DBSetup and
            // Utility calls made from this screen and later steps can use the same log location.
            var logfilepath = FileUtility.GetLogPath();
            var logfilename = FileUtility.GetLogfile();

            installer = Installer.Instance;
            installer.LogFileDirectory = logfilepath;
            installer.LogFileName = logfilename;
            installer.Is64bit = Utility.Is64BitOperatingSystem();
            // The banner starts blank and the server verify button stays disabled until a real
            // server is selected in cbserver_SelectionChanged.
            this.lbmessageup.Content = string.Empty;
            this.lbmessagedown.Text = string.Empty;
            this.lbmessagedown.ToolTip = string.Empty;
            this.btnServerVerify.IsEnabled = false;
        }

        /// <summary>
        /// Adding resource for multi language
        /// </summary>
        private void LoadResources()
        {
            // Every string is read from the generated Resource class at call time, so calling this
            // again after the culture changes relabels the whole window; it runs from the
            // constructor and on each visibility change.
            this.Title = CleanTraceInstallerUI.Resources.Resource.InstallationTitle;
            this.DbTitle.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_Title; // "DATABASE";
            this.DbSubTitle.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_belowtitleText;// "Select or install a SQL Server instance";

            // The constructor blanks lbmessagedown.ToolTip right after LoadResources returns, so
            // this tooltip stays only after later calls, where it replaces whatever tooltip the
            // banner had.
            lbmessagedown.ToolTip = CleanTraceInstallerUI.Resources.Resource.DatabaseSvcreen_ComputerPerformance;

            this.DbSelectServer.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_SelectText;// "Select an existing SQL Server or install a new instance.";
            this.rbuseexisting.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_UseExistingText;// "Use existing SQL Server";
            this.rbinstallnew.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_InstallNew; // "Install new SQL Server 2014 Express";
            this.lblexisting.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_SelectExistingText; ; // "Select Server to Use in Your Installation";
            this.rbsqlserver.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_SqlServerSignIn;
            this.rbwindows.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseSvcreen_RetryWindowsSignIn; ;

            this.btnSqlSignInVerify.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_CoonectToserverBtn;
            this.btnWinSignInVerify.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_CoonectToserverBtn;
            this.btnServerVerify.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_CoonectToserverBtn;
            this.lblfindserver.Content = CleanTraceInstallerUI.Resources.Resource.lblfindserverText;// "Searching for available SQL Server instances, please wait . . .";
            this.tbusername.Watermark = CleanTraceInstallerUI.Resources.Resource.AdminScreen_UserName;
            this.tbpassword.Watermark = CleanTraceInstallerUI.Resources.Resource.passwordWatermark;
            this.lblSQLUserName.Content = CleanTraceInstallerUI.Resources.Resource.AdminScreen_UserName;// "UserName :";
            this.lblSQLPassword.Content = CleanTraceInstallerUI.Resources.Resource.passwordWatermark;  // "Password:";

            this.cancelbtn.Content = CleanTraceInstallerUI.Resources.Resource.Cancel_Button;// "Cancel";
            this.btnNext.Content = CleanTraceInstallerUI.Resources.Resource.Next_Button; // "Next";
            this.btnPrevious.Content = CleanTraceInstallerUI.Resources.Resource.Previous_Button; // "Previous";

            tbsystemcheckNAV.Text = CleanTraceInstallerUI.Resources.Resource.Stepper_tbsystemcheckNAV;
            tbdbOptionsNAV.Text = CleanTraceInstallerUI.Resources.Resource.Stepper_tbdbOptionsNAV;
            tbadminOptionsNAV.Text = CleanTraceInstallerUI.Resources.Resource.Stepper_tbadminOptionsNAV;
            tbreviewInstallNAV.Text = CleanTraceInstallerUI.Resources.Resource.Stepper_tbreviewInstallNAV;
        }

        /// <summary>
        /// Shows or hides the banner grid, its icon and the lower message label together;
        /// lbmessageup is not touched, so the validation banner from IsValidData shows only the
        /// lower text.
        /// </summary>
        private void errorVisible(bool areerrors)
        {
            if (areerrors == true)
            {
                this.gridmessage.Visibility = Visibility.Visible;
                this.imgrec.Visibility = Visibility.Visible;
                this.lbmessagedownlable.Visibility = Visibility.Visible;
            }
            else
            {
                this.gridmessage.Visibility = Visibility.Hidden;
                this.imgrec.Visibility = Visibility.Hidden;
                this.lbmessagedownlable.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Starts with every result and content panel hidden and Next disabled; the content grid
        /// appears only when the server search finishes in workerdb_RunWorkerCompleted.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.gridmessage.Visibility = Visibility.Hidden;
            this.lbmessageup.Visibility = Visibility.Hidden;
            this.lbmessagedownlable.Visibility = Visibility.Hidden;
            this.imgrec.Visibility = Visibility.Hidden;
            this.gridcontent.Visibility = Visibility.Hidden;
            this.btnNext.IsEnabled = false;

            // The close hook is attached here, so it only intercepts close requests made after the
            // window has loaded.
            Closing += DatabaseOptions_Closing;
        }

        /// <summary>
        /// Shows the confirmation dialog modally and then always sets e.Cancel, so this event never
        /// lets the window close on its own.
        /// </summary>
        private void DatabaseOptions_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Resetting _event pauses a server search that has not yet passed its WaitOne; it
                // is set again once the modal dialog returns.
                _event.Reset();
                CustomMessageBox error = new CustomMessageBox();
                error.Owner = this;
                error.ShowDialog();
                e.Cancel = true;
                _event.Set();
            }
            catch (Exception ex)
            {
                Utility.SaveLogData("Error Msg : " + ex.Message + "/--/ InnerMessage : " + ex.InnerException);
            }
        }

        /// <summary>
        /// Starts the instance search after the window's content is first rendered, so the progress
        /// bar and searching label are already on screen while the lookup blocks.
        /// </summary>
        private void DatabaseOptionsPage_ContentRendered(object sender, EventArgs e)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.DoWork += workerdb_DoWork;
            worker.ProgressChanged += workerdb_ProgressChanged;

            worker.RunWorkerCompleted += workerdb_RunWorkerCompleted;
            worker.RunWorkerAsync();

        }

        /// <summary>
        /// Hides the search indicators, fills the combo box and shows the main content; it runs on
        /// the UI thread after workerdb_DoWork has seen the lookup thread end.
        /// </summary>
        private void workerdb_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.pgbarDB.Visibility = Visibility.Hidden;
            this.lblfindserver.Visibility = Visibility.Hidden;
            this.gifImage.Visibility = Visibility.Hidden;

            // A null result from the lookup is replaced by an empty list, so the combo box still
            // gets the prompt item and index 0 keeps its meaning.
            if (serverlist == null)
            {
                serverlist = new List<string>();
            }            
            // The prompt at index 0 is what the index-zero checks in cbserver_SelectionChanged and
            // btnServerVerify_Click treat as no server selected.
            serverlist.Insert(0, CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_cbServerOptionText);
            // The server names are shown in the server combo box.
            cbserver.ItemsSource = serverlist;
            // Selecting index 0 raises cbserver_SelectionChanged with selectedIndexChangebyCode
            // false, which keeps the verify button disabled; checking rbuseexisting then shows the
            // combo box through rbuseexisting_Checked when it was not already checked.
            this.cbserver.SelectedIndex = 0;
            this.rbuseexisting.IsChecked = true;
            this.gridcontent.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Runs on the UI thread because the worker was started from it, so the progress bar can be
        /// set directly.
        /// </summary>
        private void workerdb_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.pgbarDB.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Waits on _event, applies the installer's preferred locale through Utility.ChangeCulture,
        /// then runs the instance lookup on its own thread and polls it every 250 ms.
        /// </summary>
        private void workerdb_DoWork(object sender, DoWorkEventArgs e)
        {
            _event.WaitOne(Timeout.Infinite);

            Utility.ChangeCulture(installer.PreferedLocale);

            // The lookup runs on a separate thread so this loop can keep reporting progress while
            // it blocks; its result lands in serverlist, which the completed handler reads only
            // after the loop has seen the thread end.
            Thread thread = new Thread(() =>
            {
                // getting local server instances
                serverlist = DBSetup.GetLocalServerInstance();

            });

            // A background thread, so a lookup still running does not keep the process alive when
            // the application exits.
            thread.IsBackground = true;
            thread.Start();

            // Progress rises by one per tick starting at 1 and stops at 89: after 89 ticks, about
            // 22 seconds at 250 ms each, it holds at 89 until the lookup ends, then jumps to 100.
            int progress = 1;
            while (thread.IsAlive)
            {
                Thread.Sleep(250);
                if (progress < 90)
                {
                    (sender as BackgroundWorker).ReportProgress(progress++);
                }
            }

            (sender as BackgroundWorker).ReportProgress(100);
            // The short pause lets the 100 percent value show before the completed handler hides
            // the bar.
            Thread.Sleep(250);
        }

        /// <summary>
        /// Turns the window back on, since btnServerVerify_Click disabled it, and shows the banner.
        /// Success needs all four flags. On failure, a mixed-mode problem resets the server choice,
        /// while any other problem opens the credentials panel with SQL sign-in preselected so the
        /// user can try again.
        /// </summary>
        private void workerServerVerify_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.IsEnabled = true;
            this.pgbarDB.Visibility = Visibility.Hidden;
            this.lblfindserver.Visibility = Visibility.Hidden;
            this.gifImage.Visibility = Visibility.Hidden;
            this.gridmessage.Visibility = Visibility.Visible;
            this.lbmessageup.Visibility = Visibility.Visible;
            this.lbmessagedownlable.Visibility = Visibility.Visible;
            this.imgrec.Visibility = Visibility.Visible;

            if (isValidConnection && isValidServerVersion && isSysAdmin && isMixModeEnable)
            {
                // Success styling with the success icon and text; the verify button is hidden,
                // leaving Next as the way forward.
                this.gridmessage.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#74a31a"));
                this.imgrec.Source = new BitmapImage(new Uri(@"\Images\greenicon.png", UriKind.Relative));
                this.lbmessageup.Content = CleanTraceInstallerUI.Resources.Resource.InstallationCompleteScreen_lblsuccess;// "Success!";
                this.lbmessagedown.Text = CleanTraceInstallerUI.Resources.Resource.DatabaseSvcreen_ConnectionToserverSuccessTexts; ;// "You successfully connected to the server!";
                this.lbmessagedown.ToolTip = CleanTraceInstallerUI.Resources.Resource.DatabaseSvcreen_ConnectionToserverSuccessTexts; ;

                this.btnServerVerify.Visibility = Visibility.Hidden;

                // only enabling next button when server verification is success
                this.btnNext.IsEnabled = true;
            }
            else
            {
                this.gridmessage.Background = Brushes.IndianRed;
                this.imgrec.Source = new BitmapImage(new Uri(@"\Images\redicon.png", UriKind.Relative));

                // Mixed mode is tested before the other causes, so a server that has mixed mode
                // off gets the specific mixed-mode message rather than the general sign-in error.
                if (!isMixModeEnable)
                {
                    this.lbmessageup.Content = CleanTraceInstallerUI.Resources.Resource.DBServerInfo_MixModeAuthFail;// "MixMode Authentication Failed!";
                    this.lbmessagedown.Text = CleanTraceInstallerUI.Resources.Resource.DBServerInfo_MixModeAuthFailMsg;// "please enable sql server authentication in mix mode!";
                    this.lbmessagedown.ToolTip = CleanTraceInstallerUI.Resources.Resource.DBServerInfo_MixModeAuthFailMsg;

                    // changing combo box index to default, after error message is showed, so that next time if select same server will prompt for mix mode failed.
                    selectedIndexChangebyCode = true;
                    // Moving to index 0 raises cbserver_SelectionChanged, which sees the flag,
                    // keeps verify disabled without clearing this banner, and then clears the
                    // flag.
                    this.cbserver.SelectedIndex = 0;
                }
                else
                {
                    // For other failures the server choice is kept and the SQL sign-in panel
                    // opens; checking rbsqlserver runs rbsqlserver_Checked, which shows the
                    // credential boxes, when it was not already checked.
                    this.btnServerVerify.Visibility = Visibility.Hidden;
                    this.gridcontent2.Visibility = Visibility.Visible;

                    this.rbsqlserver.IsChecked = true;
                    this.btnSqlSignInVerify.Visibility = Visibility.Visible;

                    this.lbmessageup.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseSignInError;// "Sign-In error";
                    this.lbmessagedown.Text = CleanTraceInstallerUI.Resources.Resource.DatabaseScreenWindowsSignInError;// "Windows sign-in failed, please try SQL server sign-in!";
                    this.lbmessagedown.ToolTip = CleanTraceInstallerUI.Resources.Resource.DatabaseScreenWindowsSignInError;

                    this.gridmessage.Background = Brushes.IndianRed;
                    this.imgrec.Source = new BitmapImage(new Uri(@"\Images\redicon.png", UriKind.Relative));
                }

                // Next is disabled on every failure path, so SaveData can only be reached after a
                // successful check or a new-install choice.
                this.btnNext.IsEnabled = false;
            }
        }

        private void workerServerVerify_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.pgbarDB.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Uses the same polling pattern as workerdb_DoWork but with 500 ms ticks and no wait or
        /// culture change: the bar reaches 89 after about 44.5 seconds and holds there until
        /// VerifyConnection returns.
        /// </summary>
        private void workerServerVerify_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread thread = new Thread(() =>
            {
                VerifyConnection();

            });

            thread.IsBackground = true;
            thread.Start();

            int progress = 1;
            while (thread.IsAlive)
            {
                Thread.Sleep(500);
                if (progress < 90)
                {
                    (sender as BackgroundWorker).ReportProgress(progress++);
                }
            }

            (sender as BackgroundWorker).ReportProgress(100);
            Thread.Sleep(500);
        }

        /// <summary>
        /// Success here tests only the connection, version and sysadmin flags; isMixModeEnable is
        /// not consulted, and VerifyConnection sets it to true on every path when sqlAuth is Sql.
        /// </summary>
        private void workerSqlSignInVerify_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.IsEnabled = true;
            this.pgbarDB.Visibility = Visibility.Hidden;
            this.lblfindserver.Visibility = Visibility.Hidden;
            this.gifImage.Visibility = Visibility.Hidden;
            this.gridmessage.Visibility = Visibility.Visible;
            this.lbmessageup.Visibility = Visibility.Visible;
            this.lbmessagedownlable.Visibility = Visibility.Visible;
            this.imgrec.Visibility = Visibility.Visible;

            if (isValidConnection && isValidServerVersion && isSysAdmin)
            {
                this.gridmessage.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#74a31a"));
                this.imgrec.Source = new BitmapImage(new Uri(@"\Images\greenicon.png", UriKind.Relative));
                this.lbmessageup.Content = CleanTraceInstallerUI.Resources.Resource.InstallationCompleteScreen_lblsuccess; // "Success!";
                this.lbmessagedown.Text = CleanTraceInstallerUI.Resources.Resource.DatabaseSvcreen_ConnectionToserverSuccessTexts;
                this.lbmessagedown.ToolTip = CleanTraceInstallerUI.Resources.Resource.DatabaseSvcreen_ConnectionToserverSuccessTexts; ;

                this.btnSqlSignInVerify.Visibility = Visibility.Hidden;

                // only enabling next button when Sql Sign-in is success
                this.btnNext.IsEnabled = true;
                // On success the credentials panel is hidden; on failure it stays visible so the
                // entries can be corrected and checked again.
                this.gridcontent2.Visibility = Visibility.Hidden;
            }
            else
            {
                // After a failure the sign-in button is hidden; it comes back when either
                // credential box gets keyboard focus, so a retry starts by going back into the
                // credentials.
                this.btnSqlSignInVerify.Visibility = Visibility.Hidden;
                this.gridmessage.Background = Brushes.IndianRed;
                this.imgrec.Source = new BitmapImage(new Uri(@"\Images\redicon.png", UriKind.Relative));
                this.lbmessageup.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseSignInError;// "Sign-In error";
                this.lbmessagedown.Text = CleanTraceInstallerUI.Resources.Resource.DatabaseScreenWindowsSignInError;// "Windows sign-in failed, please try SQL server sign-in!";
                this.lbmessagedown.ToolTip = CleanTraceInstallerUI.Resources.Resource.DatabaseScreenWindowsSignInError;

                this.gridcontent2.Visibility = Visibility.Visible;
                this.btnNext.IsEnabled = false;
            }
        }

        private void workerSqlSignInVerify_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.pgbarDB.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Same progress loop as workerServerVerify_DoWork; only the completed handler attached in
        /// btnSqlSignInVerify_Click differs.
        /// </summary>
        private void workerSqlSignInVerify_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread thread = new Thread(() =>
            {
                VerifyConnection();

            });

            thread.IsBackground = true;
            thread.Start();

            int progress = 1;
            while (thread.IsAlive)
            {
                Thread.Sleep(500);
                if (progress < 90)
                {
                    (sender as BackgroundWorker).ReportProgress(progress++);
                }
            }

            (sender as BackgroundWorker).ReportProgress(100);
            Thread.Sleep(500);
        }

        /// <summary>
        /// Uses the same four-flag rule as workerServerVerify_RunWorkerCompleted, but on failure it
        /// only hides the Windows verify button and keeps the credentials panel open instead of
        /// switching to SQL sign-in.
        /// </summary>
        private void workerWinSignInVerify_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.IsEnabled = true;
            this.pgbarDB.Visibility = Visibility.Hidden;
            this.lblfindserver.Visibility = Visibility.Hidden;
            this.gifImage.Visibility = Visibility.Hidden;
            this.gridmessage.Visibility = Visibility.Visible;
            this.lbmessageup.Visibility = Visibility.Visible;
            this.lbmessagedownlable.Visibility = Visibility.Visible;
            this.imgrec.Visibility = Visibility.Visible;

            if (isValidConnection && isValidServerVersion && isSysAdmin && isMixModeEnable)
            {
                this.gridmessage.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#74a31a"));
                this.imgrec.Source = new BitmapImage(new Uri(@"\Images\greenicon.png", UriKind.Relative));
                this.lbmessageup.Content = CleanTraceInstallerUI.Resources.Resource.InstallationCompleteScreen_lblsuccess; // "Success!";
                this.lbmessagedown.Text = CleanTraceInstallerUI.Resources.Resource.DatabaseSvcreen_ConnectionToserverSuccessTexts;
                this.lbmessagedown.ToolTip = CleanTraceInstallerUI.Resources.Resource.DatabaseSvcreen_ConnectionToserverSuccessTexts; ;

                this.btnWinSignInVerify.Visibility = Visibility.Hidden;

                // only enabling next button when Win Sign-in is success
                this.btnNext.IsEnabled = true;
                this.gridcontent2.Visibility = Visibility.Hidden;
            }
            else
            {
                this.btnWinSignInVerify.Visibility = Visibility.Hidden;
                this.gridmessage.Background = Brushes.IndianRed;
                this.imgrec.Source = new BitmapImage(new Uri(@"\Images\redicon.png", UriKind.Relative));

                if (!isMixModeEnable)
                {
                    this.lbmessageup.Content = CleanTraceInstallerUI.Resources.Resource.DBServerInfo_MixModeAuthFail;
                    this.lbmessagedown.Text = CleanTraceInstallerUI.Resources.Resource.DBServerInfo_MixModeAuthFailMsg;
                    this.lbmessagedown.ToolTip = CleanTraceInstallerUI.Resources.Resource.DBServerInfo_MixModeAuthFailMsg;

                    // changing combo box index to default, after error message is showed, so that next time if select same server will prompt for mix mode failed.
                    selectedIndexChangebyCode = true;
                    // As in the server-verify handler, the code-driven move to index 0 is marked
                    // so cbserver_SelectionChanged keeps this mixed-mode banner on screen.
                    this.cbserver.SelectedIndex = 0;
                }
                else
                {
                    this.lbmessageup.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseSignInError;// "Sign-In error";
                    this.lbmessagedown.Text = CleanTraceInstallerUI.Resources.Resource.DatabaseScreenWindowsSignInError;// "Windows sign-in failed, please try SQL server sign-in!";
                    this.lbmessagedown.ToolTip = CleanTraceInstallerUI.Resources.Resource.DatabaseScreenWindowsSignInError;

                    this.gridmessage.Background = Brushes.IndianRed;
                    this.imgrec.Source = new BitmapImage(new Uri(@"\Images\redicon.png", UriKind.Relative));
                }
                // Runs for both kinds of failure, so the sign-in choices stay on screen even after
                // a mixed-mode failure.
                this.gridcontent2.Visibility = Visibility.Visible;
                this.btnNext.IsEnabled = false;
            }
        }

        private void workerWinSignInVerify_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.pgbarDB.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Same 500 ms progress loop as the other verify workers; it only differs in the completed
        /// handler attached in btnWinSignInVerify_Click.
        /// </summary>
        private void workerWinSignInVerify_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread thread = new Thread(() =>
            {
                VerifyConnection();

            });

            thread.IsBackground = true;
            thread.Start();

            int progress = 1;
            while (thread.IsAlive)
            {
                Thread.Sleep(500);
                if (progress < 90)
                {
                    (sender as BackgroundWorker).ReportProgress(progress++);
                }
            }

            (sender as BackgroundWorker).ReportProgress(100);
            Thread.Sleep(500);
        }

        /// <summary>
        /// Fills servers from DBSetup.GetServerNames; any exception is logged and servers keeps its
        /// previous value.
        /// </summary>
        private void GetServerNames()
        {
            try
            {
                servers = DBSetup.GetServerNames(false);

            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Focusing a credential box brings back the SQL verify button that a failed attempt hid,
        /// shows the field's caption and clears the red error state that IsValidData set.
        /// </summary>
        private void tbusername_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.btnSqlSignInVerify.Visibility = Visibility.Visible;
            this.lblSQLUserName.Visibility = Visibility.Visible;
            this.lblerrorUserName.Visibility = Visibility.Hidden;

            tbusername.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#b4b4b8"));
            tbusername.Foreground = Brushes.Black;
        }

        private void tbpassword_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.btnSqlSignInVerify.Visibility = Visibility.Visible;
            this.lblSQLPassword.Visibility = Visibility.Visible;
            this.lblerrorPassword.Visibility = Visibility.Hidden;

            tbpassword.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#b4b4b8"));
            tbpassword.Foreground = Brushes.Black;
        }

        /// <summary>
        /// A new install needs no server check, so Next is enabled at once. The banner switches to
        /// the recommendation text, and earlier server and credential errors are cleared.
        /// </summary>
        private void rbinstallnew_Checked(object sender, RoutedEventArgs e)
        {
            this.lblerrorservername.Content = string.Empty;

            this.lblexisting.Visibility = Visibility.Hidden;
            this.cbserver.Visibility = Visibility.Hidden;
            this.btnServerVerify.Visibility = Visibility.Hidden;
            this.btnNext.IsEnabled = true;
            this.gridcontent2.Visibility = Visibility.Hidden;
            this.gridmessage.Visibility = Visibility.Visible;
            this.imgrec.Visibility = Visibility.Visible;
            this.lbmessagedownlable.Visibility = Visibility.Visible;
            this.lbmessageup.Visibility = Visibility.Visible;

            this.gridmessage.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00a1cf"));
            this.imgrec.Source = new BitmapImage(new Uri(@"\Images\blueicon.png", UriKind.Relative));
            this.lbmessageup.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseSvcreen_Recommendation;// "Recommendation.";
            this.lbmessagedown.Text = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_lbmessagedownText;// "Select your SQL Server administrator sign-in preference. Windows sign-in is the default setting";
            this.lbmessagedown.ToolTip = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_lbmessagedownText;
            this.lblerrorUserName.Content = string.Empty;
            this.lblerrorPassword.Content = string.Empty;
        }

        /// <summary>
        /// Going back to an existing server hides the credentials panel, clears the banner and
        /// disables Next until a check succeeds; the combo box selection and the credential text
        /// are kept.
        /// </summary>
        private void rbuseexisting_Checked(object sender, RoutedEventArgs e)
        {
            this.gridcontent2.Visibility = Visibility.Hidden;
            this.lblexisting.Visibility = Visibility.Visible;
            this.cbserver.Visibility = Visibility.Visible;
            this.btnServerVerify.Visibility = Visibility.Visible;

            this.btnNext.IsEnabled = false;
            this.tbusername.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#b4b4b8"));
            this.tbpassword.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#b4b4b8"));
            this.gridmessage.Visibility = Visibility.Hidden;
            this.imgrec.Visibility = Visibility.Hidden;
            this.lbmessageup.Content = string.Empty;
            this.lbmessagedown.Text = string.Empty;
            this.lbmessagedown.ToolTip = string.Empty;
        }

        /// <summary>
        /// Windows sign-in hides the credential boxes, their labels and errors, and shows only the
        /// Windows verify button; Next is disabled so the newly chosen mode has to be checked
        /// before moving on.
        /// </summary>
        private void rbwindows_Checked(object sender, RoutedEventArgs e)
        {
            this.btnWinSignInVerify.Visibility = Visibility.Visible;
            this.tbusername.Visibility = Visibility.Hidden;
            this.tbpassword.Visibility = Visibility.Hidden;
            this.btnSqlSignInVerify.Visibility = Visibility.Hidden;
            this.lblerrorPassword.Visibility = Visibility.Hidden;
            this.lblerrorUserName.Visibility = Visibility.Hidden;
            this.lblSQLUserName.Visibility = Visibility.Hidden;
            this.lblSQLPassword.Visibility = Visibility.Hidden;
            this.btnNext.IsEnabled = false;
            this.gridmessage.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00a1cf"));
            this.imgrec.Source = new BitmapImage(new Uri(@"\Images\blueicon.png", UriKind.Relative));
            this.lbmessageup.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseSvcreen_Recommendation;// "Recommendation.";
            this.lbmessagedown.Text = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_lbmessagedownText;// "Select your SQL Server administrator sign-in preference. Windows sign-in is the default setting";
            this.lbmessagedown.ToolTip = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_lbmessagedownText;
        }

        /// <summary>
        /// Shows the credential boxes and the SQL verify button with neutral borders; each caption
        /// label is shown only if its box already holds text, the same rule the LostFocus handlers
        /// apply.
        /// </summary>
        private void rbsqlserver_Checked(object sender, RoutedEventArgs e)
        {
            this.btnWinSignInVerify.Visibility = Visibility.Hidden;
            this.tbusername.Visibility = Visibility.Visible;
            this.tbpassword.Visibility = Visibility.Visible;
            this.btnSqlSignInVerify.Visibility = Visibility.Visible;
            this.tbusername.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#b4b4b8"));
            this.tbpassword.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#b4b4b8"));
            this.gridmessage.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00a1cf"));
            this.imgrec.Source = new BitmapImage(new Uri(@"\Images\blueicon.png", UriKind.Relative));
            this.lbmessageup.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseSvcreen_Recommendation;// "Recommendation.";
            this.lbmessagedown.Text = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_lbmessagedownText;// "Select your SQL Server administrator sign-in preference. Windows sign-in is the default setting";
            this.lbmessagedown.ToolTip = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_lbmessagedownText;
            if (!string.IsNullOrEmpty(this.tbusername.Text))
            {
                this.lblSQLUserName.Visibility = Visibility.Visible;
            }
            else
            {
                this.lblSQLUserName.Visibility = Visibility.Hidden;
            }
            if (!string.IsNullOrEmpty(this.tbpassword.Password))
            {
                this.lblSQLPassword.Visibility = Visibility.Visible;
            }
            else
            {
                this.lblSQLPassword.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// A real server choice, meaning any index other than 0, clears the last result, enables
        /// verify and disables Next. Index 0 comes either from the user picking the prompt, which
        /// resets the screen with verify disabled, or from code after a mixed-mode failure. In that
        /// case selectedIndexChangebyCode is set, and only verify is disabled so the error banner
        /// stays visible.
        /// </summary>
        private void cbserver_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbserver.SelectedIndex != 0)
            {
                this.gridcontent2.Visibility = Visibility.Hidden;
                this.btnServerVerify.Visibility = Visibility.Visible;
                this.btnServerVerify.IsEnabled = true;
                this.btnNext.IsEnabled = false;
                this.gridmessage.Visibility = Visibility.Hidden;
                this.imgrec.Visibility = Visibility.Hidden;
                this.lbmessageup.Content = string.Empty;
                this.lbmessagedown.Text = string.Empty;
                this.lbmessagedown.ToolTip = string.Empty;
            }
            else
            {
                // For example, after a mixed-mode failure the flag is true, so this branch is
                // skipped and the failure message survives; a later manual pick of the prompt
                // finds the flag false and takes this full reset.
                if (!selectedIndexChangebyCode)
                {
                    //adding control to handle invalid server when selected server name
                    this.gridcontent2.Visibility = Visibility.Hidden;
                    this.btnServerVerify.Visibility = Visibility.Visible;
                    this.btnServerVerify.IsEnabled = false;
                    this.btnNext.IsEnabled = false;
                    this.gridmessage.Visibility = Visibility.Hidden;
                    this.imgrec.Visibility = Visibility.Hidden;
                    this.lbmessageup.Content = string.Empty;
                    this.lbmessagedown.Text = string.Empty;
                    this.lbmessagedown.ToolTip = string.Empty;
                    this.lblerrorservername.Content = string.Empty;
                }
                else
                {
                    // index was reset to default by code after an error message, keep the verify button disabled
                    this.btnServerVerify.IsEnabled = false;
                }
            }

            // resetting value to false, 
            // if index change due to program logic it sets the value to true
            // above in validation, form manual selection it will be set to true
            // above in validation and after validation it will be set to false again
            selectedIndexChangebyCode = false;
        }

        /// <summary>
        /// Any edit to the username invalidates the last check, so Next is turned off and the red
        /// error border from IsValidData is cleared.
        /// </summary>
        private void tbusername_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.btnNext.IsEnabled = false;

            tbusername.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#b4b4b8"));
            tbusername.Foreground = Brushes.Black;
        }

        /// <summary>
        /// Typing in the server box hides the old result and the credentials panel and disables
        /// Next; the verify button is shown, but whether it is enabled is still decided by
        /// cbserver_SelectionChanged.
        /// </summary>
        private void cbserver_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.gridcontent2.Visibility = Visibility.Hidden;
            this.btnServerVerify.Visibility = Visibility.Visible;
            this.btnNext.IsEnabled = false;

            this.gridmessage.Visibility = Visibility.Hidden;
            this.imgrec.Visibility = Visibility.Hidden;
            this.lbmessageup.Content = string.Empty;
            this.lbmessagedown.Text = string.Empty;
            this.lbmessagedown.ToolTip = string.Empty;
        }

        /// <summary>
        /// Shows the same confirmation dialog as the Closing handler and pauses the search gate
        /// around it; this is a button click, so there is no close event to cancel.
        /// </summary>
        private void cancelbtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _event.Reset();
                CustomMessageBox error = new CustomMessageBox();
                error.Owner = this;
                error.ShowDialog();
                _event.Set();

            }
            catch (Exception ex)
            {
                Utility.SaveLogData("Error Msg : " + ex.Message + "/--/ InnerMessage : " + ex.InnerException);
            }
        }

        /// <summary>
        /// Shows the previous step and hides this window instead of closing it, so its state is
        /// kept for a return visit and the Closing handler is not raised.
        /// </summary>
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            CommonHelper.ShowStep(step.PreviousStep);
            this.Hide();
        }

        /// <summary>
        /// SaveData must run before ShowStep so the shared installer already holds the database
        /// choices when the next screen appears.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            SaveData();
            installer.isFromReviewInstall = false;

            CommonHelper.ShowStep(step.NextStep);
            this.Hide();
        }

        /// <summary>
        /// Switches to Windows sign-in, clears the three result flags and validates the form; with
        /// valid data it disables the whole window and starts the Windows verification worker.
        /// </summary>
        private void btnWinSignInVerify_Click(object sender, RoutedEventArgs e)
        {
            sqlAuth = SQLAuthentication.Windows;
            isValidConnection = false;
            isValidServerVersion = false;
            isSysAdmin = false;

            if (IsValidData() == true)
            {
                this.pgbarDB.Value = 0;
                this.lblfindserver.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_ConnectToServer; // "Verifying Connection To Server...";
                this.pgbarDB.Visibility = Visibility.Visible;
                this.lblfindserver.Visibility = Visibility.Visible;
                this.gifImage.Visibility = Visibility.Visible;
                this.gridmessage.Visibility = Visibility.Hidden;
                this.lbmessageup.Visibility = Visibility.Hidden;
                this.lbmessagedownlable.Visibility = Visibility.Hidden;
                this.imgrec.Visibility = Visibility.Hidden;

                // Disabling the window blocks further clicks while the worker runs; each
                // RunWorkerCompleted handler sets IsEnabled back to true.
                this.IsEnabled = false;

                BackgroundWorker worker = new BackgroundWorker();
                worker.WorkerReportsProgress = true;
                worker.DoWork += workerWinSignInVerify_DoWork;
                worker.ProgressChanged += workerWinSignInVerify_ProgressChanged;

                worker.RunWorkerCompleted += workerWinSignInVerify_RunWorkerCompleted;
                worker.RunWorkerAsync();
            }

            // tring to show desired output messages withing validation method
            else if (isValidConnection && isValidServerVersion && isSysAdmin)
            {
                this.gridmessage.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#74a31a"));
                this.imgrec.Source = new BitmapImage(new Uri(@"\Images\greenicon.png", UriKind.Relative));
                this.lbmessageup.Content = CleanTraceInstallerUI.Resources.Resource.InstallationCompleteScreen_lblsuccess;// "Success!";
                this.lbmessagedown.Text = CleanTraceInstallerUI.Resources.Resource.DatabaseSvcreen_ConnectionToserverSuccessTexts;// "You successfully connected to the server!";
                this.lbmessagedown.ToolTip = CleanTraceInstallerUI.Resources.Resource.DatabaseSvcreen_ConnectionToserverSuccessTexts;

                this.btnWinSignInVerify.Visibility = Visibility.Hidden;

                // only enabling next button when server verification is success
                this.btnNext.IsEnabled = true;
            }
            else
            {
                // A form rejected by IsValidData reaches this branch because the flags were
                // cleared above; the credentials panel is kept open so the entries can be fixed.
                this.btnWinSignInVerify.Visibility = Visibility.Hidden;
                this.gridmessage.Background = Brushes.IndianRed;
                this.imgrec.Source = new BitmapImage(new Uri(@"\Images\redicon.png", UriKind.Relative));
                this.lbmessageup.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseSignInError;// "Sign-In error";
                this.lbmessagedown.Text = CleanTraceInstallerUI.Resources.Resource.DatabaseScreenWindowsSignInError;// "Windows sign-in failed, please try SQL server sign-in!";
                this.lbmessagedown.ToolTip = CleanTraceInstallerUI.Resources.Resource.DatabaseScreenWindowsSignInError;

                this.gridcontent2.Visibility = Visibility.Visible;
                this.btnNext.IsEnabled = false;
            }
        }

        /// <summary>
        /// Same flow as btnWinSignInVerify_Click with sqlAuth set to Sql, which makes IsValidData
        /// read and check the username and password boxes before the SQL verification worker
        /// starts.
        /// </summary>
        private void btnSqlSignInVerify_Click(object sender, RoutedEventArgs e)
        {
            sqlAuth = SQLAuthentication.Sql;
            isValidConnection = false;
            isValidServerVersion = false;
            isSysAdmin = false;

            if (IsValidData() == true)
            {
                this.pgbarDB.Value = 0;
                this.lblfindserver.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_ConnectToServer; // "Verifying Connection To Server...";
                this.pgbarDB.Visibility = Visibility.Visible;
                this.lblfindserver.Visibility = Visibility.Visible;
                this.gifImage.Visibility = Visibility.Visible;
                this.gridmessage.Visibility = Visibility.Hidden;
                this.lbmessageup.Visibility = Visibility.Hidden;
                this.lbmessagedownlable.Visibility = Visibility.Hidden;
                this.imgrec.Visibility = Visibility.Hidden;

                this.IsEnabled = false;

                BackgroundWorker worker = new BackgroundWorker();
                worker.WorkerReportsProgress = true;
                worker.DoWork += workerSqlSignInVerify_DoWork;
                worker.ProgressChanged += workerSqlSignInVerify_ProgressChanged;

                worker.RunWorkerCompleted += workerSqlSignInVerify_RunWorkerCompleted;
                worker.RunWorkerAsync();
            }
            // tring to show desired output messages withing validation method
            else if (isValidConnection && isValidServerVersion && isSysAdmin)
            {
                this.gridmessage.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#74a31a"));
                this.imgrec.Source = new BitmapImage(new Uri(@"\Images\greenicon.png", UriKind.Relative));
                this.lbmessageup.Content = CleanTraceInstallerUI.Resources.Resource.InstallationCompleteScreen_lblsuccess; // "Success!";
                this.lbmessagedown.Text = CleanTraceInstallerUI.Resources.Resource.DatabaseSvcreen_ConnectionToserverSuccessTexts;
                this.lbmessagedown.ToolTip = CleanTraceInstallerUI.Resources.Resource.DatabaseSvcreen_ConnectionToserverSuccessTexts;

                this.btnSqlSignInVerify.Visibility = Visibility.Hidden;

                // only enabling next button when server verification is success
                this.btnNext.IsEnabled = true;
            }
            else
            {
                this.btnSqlSignInVerify.Visibility = Visibility.Hidden;
                this.gridmessage.Background = Brushes.IndianRed;
                this.imgrec.Source = new BitmapImage(new Uri(@"\Images\redicon.png", UriKind.Relative));
                this.lbmessageup.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseSignInError;// "Sign-In error";
                this.lbmessagedown.Text = CleanTraceInstallerUI.Resources.Resource.DatabaseScreenWindowsSignInError;// "Windows sign-in failed, please try SQL server sign-in!";
                this.lbmessagedown.ToolTip = CleanTraceInstallerUI.Resources.Resource.DatabaseScreenWindowsSignInError;

                this.gridcontent2.Visibility = Visibility.Visible;
                this.btnNext.IsEnabled = false;
            }
        }

        /// <summary>
        /// First check for a chosen server, always under Windows sign-in. An empty text or the
        /// prompt at index 0 only shows the server-name error. Otherwise it validates the form and
        /// starts the server worker, whose completed handler decides whether to fall back to SQL
        /// sign-in.
        /// </summary>
        private void btnServerVerify_Click(object sender, RoutedEventArgs e)
        {
            //checking if user has not selected dB name from dropdown
            if (this.cbserver.Text == string.Empty || this.cbserver.SelectedIndex == 0)
            {
                this.lblerrorservername.Visibility = Visibility.Visible;
                this.lblerrorservername.Content = ("*" + CleanTraceInstallerUI.Resources.Resource.DBServerInfo_DBNameErrorMessage);
            }
            else
            {
                this.lblerrorservername.Content = string.Empty;
                // isWindowsAuth becomes true only on the path that starts the worker, so in the
                // branches below it is false and a rejected form shows just the error banner
                // without opening the SQL sign-in panel.
                bool isWindowsAuth = false;
                sqlAuth = SQLAuthentication.Windows;
                isValidConnection = false;
                isValidServerVersion = false;
                isSysAdmin = false;

                if (IsValidData() == true)
                {
                    this.pgbarDB.Value = 0;
                    this.lblfindserver.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseScreen_ConnectToServer; // "Verifying Connection To Server...";
                    this.pgbarDB.Visibility = Visibility.Visible;
                    this.lblfindserver.Visibility = Visibility.Visible;
                    this.gifImage.Visibility = Visibility.Visible;
                    this.gridmessage.Visibility = Visibility.Hidden;
                    this.lbmessageup.Visibility = Visibility.Hidden;
                    this.lbmessagedownlable.Visibility = Visibility.Hidden;
                    this.imgrec.Visibility = Visibility.Hidden;

                    this.IsEnabled = false;

                    isWindowsAuth = true;

                    BackgroundWorker worker = new BackgroundWorker();
                    worker.WorkerReportsProgress = true;
                    worker.DoWork += workerServerVerify_DoWork;
                    worker.ProgressChanged += workerServerVerify_ProgressChanged;

                    worker.RunWorkerCompleted += workerServerVerify_RunWorkerCompleted;
                    worker.RunWorkerAsync();
                }

                // showing messages here to get desired output
                else if (isWindowsAuth && isValidConnection && isValidServerVersion && isSysAdmin)
                {
                    this.gridmessage.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#74a31a"));

                    this.imgrec.Source = new BitmapImage(new Uri(@"\Images\greenicon.png", UriKind.Relative));
                    this.lbmessageup.Content = CleanTraceInstallerUI.Resources.Resource.InstallationCompleteScreen_lblsuccess;// "Success!";
                    this.lbmessagedown.Text = CleanTraceInstallerUI.Resources.Resource.DatabaseSvcreen_ConnectionToserverSuccessTexts;
                    this.lbmessagedown.ToolTip = CleanTraceInstallerUI.Resources.Resource.DatabaseSvcreen_ConnectionToserverSuccessTexts;

                    this.btnServerVerify.Visibility = Visibility.Hidden;

                    // only enabling next button when server verification is success
                    this.btnNext.IsEnabled = true;
                }
                else
                {
                    if (isWindowsAuth)
                    {
                        this.btnServerVerify.Visibility = Visibility.Hidden;
                        this.gridcontent2.Visibility = Visibility.Visible;
                        this.rbsqlserver.IsChecked = true;
                        this.btnSqlSignInVerify.Visibility = Visibility.Visible;
                    }
                    this.gridmessage.Background = Brushes.IndianRed;
                    this.imgrec.Source = new BitmapImage(new Uri(@"\Images\redicon.png", UriKind.Relative));
                    this.lbmessageup.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseSignInError;// "Sign-In error";
                    this.lbmessagedown.Text = CleanTraceInstallerUI.Resources.Resource.DatabaseScreenWindowsSignInError;// "Windows sign-in failed, please try SQL server sign-in!";
                    this.lbmessagedown.ToolTip = CleanTraceInstallerUI.Resources.Resource.DatabaseScreenWindowsSignInError;
                    this.btnNext.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Runs on a worker-owned thread and reports only through fields. It checks the connection,
        /// then the server version. For a supported version it decides whether the sysadmin role
        /// must be checked, then under Windows sign-in checks mixed mode and, on this machine,
        /// tries to turn it on. Each result is logged.
        /// </summary>
        private void VerifyConnection()
        {
            bool isWindowsAuthFail = false;

            // The drop DB value is reset to true every time a new server is selected.
            installer.isExecuteDropDb = true;
            Utility.SaveLogDataWihValues("Inside of VerifyConnection Method init: Value of installer.isExecuteDropDb:-", Convert.ToString(installer.isExecuteDropDb));

            // Setting default value to true as enabling Mix mode is not prerequisite
            isMixModeEnable = true;
            // A failed connection skips every other check and takes the final else, so
            // isValidServerVersion is false and the completed handlers show a failure.
            isValidConnection = DBSetup.VerifyConnection(dBName, userName, password, sqlAuth);
            Utility.SaveLogDataWihValues("Inside of VerifyConnection Method: Value of isValidConnection:-", Convert.ToString(isValidConnection));
            if (isValidConnection == true)
            {

                isValidServerVersion = DBSetup.CheckServerVersion(dBName, userName, password, sqlAuth);
                Utility.SaveLogDataWihValues("Inside of VerifyConnection Method: Value of isValidServerVersion:-", Convert.ToString(isValidServerVersion));

                if (isValidServerVersion == false)
                {
                    Utility.SaveLogData(CleanTraceInstallerUI.Resources.Resource.DBServerInfo_ServerVersionFail);// "This wizard currently supports only Sql Server 2012 and Sql Server 2014, Please install the supported version and then run the installation.");
                }
                else if (isValidServerVersion == true)
                {

                    Utility.SaveLogDataWihValues("Inside of VerifyConnection Method: Value of isValidServerVersion:-", Convert.ToString(isValidServerVersion));
                    // isWindowsAuthFail here decides whether the sysadmin role must be checked; it
                    // ends true when CheckDatabaseExists is false, CheckSparkUserExists is false,
                    // or either CheckDbownerPermission call is false.
                    isWindowsAuthFail = true;

                    bool isDatabaseExist = DBSetup.CheckDatabaseExists(dBName, userName, password, sqlAuth);
                    Utility.SaveLogDataWihValues("Inside of VerifyConnection Method: Value of isDatabaseExist:-", Convert.ToString(isDatabaseExist));

                    if (isDatabaseExist == false)
                    {
                        Utility.SaveLogData("Inside of VerifyConnection Method: Database does not exist. CheckSysAdmin value is True");
                        isWindowsAuthFail = true;
                    }
                    else
                    {
                        Utility.SaveLogData("Inside of VerifyConnection Method: Database Exist. CheckSysAdmin value is false");
                        isWindowsAuthFail = false;
                        bool isSparkUserExist = DBSetup.CheckSparkUserExists(dBName, userName, password, sqlAuth);

                        Utility.SaveLogDataWihValues("Inside of VerifyConnection Method: Value of isSparkUserExist:-", Convert.ToString(isSparkUserExist));

                        if (isSparkUserExist == false)
                        {
                            Utility.SaveLogData("Inside of VerifyConnection Method: SparkUser Does not exist. CheckSysAdmin value is true");
                            isWindowsAuthFail = true;
                        }
                        else
                        {
                            Utility.SaveLogData("Inside of VerifyConnection Method: SparkUser exist. CheckSysAdmin value is false");
                            isWindowsAuthFail = false;
                            bool isDbOwner_Spark, isDbOwner_SparkArchive;

                            string databaseUser = string.Empty;
                            databaseUser = "Spark";

                            // The db_owner checks use fixed database names and a fixed login from
                            // the code, not the credentials entered on this screen.
                            isDbOwner_Spark = DBSetup.CheckDbownerPermission(dBName, databaseUser, "SparkUser", "<spark-user-password>");
                            Utility.SaveLogDataWihValues("Inside of VerifyConnection Method: Value of isDbOwner_Spark:-", Convert.ToString(isDbOwner_Spark));
                            isDbOwner_SparkArchive = DBSetup.CheckDbownerPermission(dBName, "Spark_Archive", "SparkUser", "<spark-user-password>");
                            Utility.SaveLogDataWihValues("Inside of VerifyConnection Method: Value of isDbOwner_SparkArchive:-", Convert.ToString(isDbOwner_SparkArchive));

                            // For example, if the Spark check passes and the Spark_Archive check
                            // fails, the OR is true, the sysadmin check runs, and isExecuteDropDb
                            // stays true.
                            if (isDbOwner_Spark == false || isDbOwner_SparkArchive == false)
                            {
                                Utility.SaveLogData("(isDbOwner_Spark == false || isDbOwner_SparkArchive == false) condition is match so CheckSysAdmin is true");
                                isWindowsAuthFail = true;
                            }
                            else
                            {
                                Utility.SaveLogData("(isDbOwner_Spark == false || isDbOwner_SparkArchive == false) condition does not match so [installer.isExecuteDropDb = false] & [CheckSysAdmin is false]");
                                installer.isExecuteDropDb = false;
                                isWindowsAuthFail = false;
                            }
                        }
                    }

                    // When the sysadmin check is needed and fails, the method returns at once:
                    // isMixModeEnable keeps the true set above, and the completed handler reports
                    // the failure through isSysAdmin.
                    if (isWindowsAuthFail)
                    {
                        Utility.SaveLogData("Here CheckSysAdmin is true");
                        isSysAdmin = DBSetup.CheckSysAdminRole(dBName, userName, password, sqlAuth);
                        Utility.SaveLogDataWihValues("Inside CheckSysAdmin. Value of isSysAdmin:-", Convert.ToString(isSysAdmin));
                        if (isSysAdmin == false)
                        {
                            Utility.SaveLogData(CleanTraceInstallerUI.Resources.Resource.DBServerInfo_SysAdminRoleFail);// "You do not have system administrator documents with the selected Sql Server. Please sign in using SQL Server Administrator account provided during Sql Server installation and try again.");
                            return;
                        }
                    }
                    else
                    {
                        // When both databases already exist with their db_owner login, no sysadmin
                        // role is required, so the flag is set true without querying.
                        isSysAdmin = true;
                    }

                    // Mixed mode is checked only under Windows sign-in; under SQL sign-in the flag
                    // is simply true.
                    if (sqlAuth == SQLAuthentication.Windows)
                    {
                        isMixModeEnable = DBSetup.CheckMixModeEnabled(dBName, userName, password, sqlAuth);
                        if (!isMixModeEnable)
                        {

                            // The automatic change is tried only when the server text contains
                            // this machine's name, for example a server written as
                            // MACHINE\INSTANCE on a computer named MACHINE; for other servers the
                            // failure is just reported.
                            if (dBName.Contains((System.Environment.MachineName)))
                            {

                                isSysAdmin = DBSetup.CheckSysAdminRole(dBName, userName, password, sqlAuth);

                                if (isSysAdmin)
                                {
                                    // With sysadmin rights it turns on mixed mode, restarts the
                                    // SQL Server service, queries the version again and rereads
                                    // the mixed-mode setting, which becomes the final
                                    // isMixModeEnable.
                                    DBSetup.EnableMixMode(dBName, userName, password, sqlAuth);
                                    DBSetup.RestartSqlServerService(dBName, userName, password, sqlAuth);
                                    DBSetup.CheckServerVersion(dBName, userName, password, sqlAuth);
                                    isMixModeEnable = DBSetup.CheckMixModeEnabled(dBName, userName, password, sqlAuth);
                                }
                            }
                        }
                    }
                    else
                    {
                        isMixModeEnable = true;
                    }
                }
                else
                {
                    // An unsupported version leaves isSysAdmin false; the version failure text was
                    // already logged above.
                    isSysAdmin = false;
                }
            }
            else
            {
                // After a failed connection both flags are false, and isSysAdmin is still false
                // from the verify click, so every completed handler takes its failure branch.
                isValidServerVersion = false;
            }
        }

        /// <summary>
        /// Copies the form into dBName, userName and password, and returns true only when no rule
        /// failed; any exception is logged and false is returned. It also sets installer.IsLocalDB,
        /// even when validation fails.
        /// </summary>
        private bool IsValidData()
        {
            bool isValidData = false;
            try
            {
                bool haserrors = false;
                var errorMessage = new System.Text.StringBuilder();

                dBName = this.cbserver.Text;

                // Whitespace-only text counts as empty.
                if (string.IsNullOrEmpty(dBName.Trim()))
                {
                    errorMessage.AppendLine(CleanTraceInstallerUI.Resources.Resource.DBServerInfo_DBNameErrorMessage);// "Please enter the name of the database.");
                    haserrors = true;
                }

                // Case-insensitive prefix test against Constants.LocalDB; its result is written to
                // the installer before the credentials are checked.
                if (dBName.ToUpper().StartsWith(Constants.LocalDB.ToUpper()))
                {
                    installer.IsLocalDB = true;
                }
                else
                {
                    installer.IsLocalDB = false;
                }

                // Credentials are read and checked only under SQL sign-in.
                if (sqlAuth == SQLAuthentication.Sql)
                {
                    userName = this.tbusername.Text;
                    password = this.tbpassword.Password;

                    if (string.IsNullOrEmpty(userName))
                    {
                        errorMessage.AppendLine(CleanTraceInstallerUI.Resources.Resource.DBServerInfo_UserNameErrorMessage);// "Please enter the username.");
                        lblerrorUserName.Content = ("*" + CleanTraceInstallerUI.Resources.Resource.DBServerInfo_UserNameErrorMessage); ;
                        tbusername.BorderBrush = Brushes.Red;
                        lblerrorUserName.Visibility = Visibility.Visible;
                        haserrors = true;
                    }

                    // The username is also rejected when it equals Constants.DefaultDatabaseUser
                    // ignoring case; this rule adds only banner text, without a field highlight or
                    // label.
                    if (userName.ToUpper() == Constants.DefaultDatabaseUser.ToUpper())
                    {
                        errorMessage.AppendLine(CleanTraceInstallerUI.Resources.Resource.DBServerInfo_CannotUseUsername);
                        haserrors = true;
                    }

                    if (string.IsNullOrEmpty(password))
                    {
                        errorMessage.AppendLine(CleanTraceInstallerUI.Resources.Resource.DBServerInfo_PasswordErrordMessage);// "Please enter the password.");
                        lblerrorPassword.Content = ("*" + CleanTraceInstallerUI.Resources.Resource.DBServerInfo_PasswordErrordMessage); ;
                        tbpassword.BorderBrush = Brushes.Red;
                        lblerrorPassword.Visibility = Visibility.Visible;
                        haserrors = true;
                    }
                }

                // All problems are gathered into one message, one per line, so the banner lists
                // every failure at once.
                if (haserrors)
                {
                    errorVisible(true);
                    this.lbmessagedown.Text = errorMessage.ToString();
                    this.lbmessagedown.ToolTip = errorMessage.ToString();
                }
                else
                {
                    isValidData = true;
                }
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
            }
            return isValidData;
        }

        /// <summary>
        /// Writes the final choices into the shared installer; btnNext_Click calls it just before
        /// moving on. sqlAuth is whatever the last verify click set.
        /// </summary>
        public void SaveData()
        {
            installer.DBName = this.cbserver.Text;
            installer.SQLAuthetication = sqlAuth;

            // IsSQlPresent follows rbuseexisting; choosing a new install also sets DBFeature to
            // NewInstance.
            installer.IsSQlPresent = (this.rbuseexisting.IsChecked == true) ? true : false;
            if (this.rbinstallnew.IsChecked == true)
            {
                installer.IsSQlPresent = false;
                installer.DBFeature = DBFeatureType.NewInstance;
            }

            // Credentials are stored only for SQL sign-in and blanked otherwise, so a Windows
            // choice never carries text left in the boxes.
            if (sqlAuth == SQLAuthentication.Sql)
            {
                installer.DBUserName = this.tbusername.Text;
                installer.DBPassword = this.tbpassword.Password;
            }
            else
            {
                installer.DBUserName = string.Empty;
                installer.DBPassword = string.Empty;
            }
        }

        /// <summary>
        /// Same as tbusername_TextChanged: changing the password turns off Next and clears the red
        /// border.
        /// </summary>
        private void tbpassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            this.btnNext.IsEnabled = false;

            tbpassword.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#b4b4b8"));
            tbpassword.Foreground = Brushes.Black;
        }

        private void cbserver_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        /// <summary>
        /// Any key released in the server box resets the screen: messages and errors cleared,
        /// credential boxes emptied and Next disabled, so a typed server has to be checked again
        /// with credentials entered again.
        /// </summary>
        private void cbserver_KeyUp(object sender, KeyEventArgs e)
        {
            this.btnServerVerify.Visibility = Visibility.Visible;
            this.gridcontent2.Visibility = Visibility.Hidden;
            this.gridmessage.Visibility = Visibility.Hidden;
            this.imgrec.Visibility = Visibility.Hidden;
            this.lbmessageup.Content = string.Empty;
            this.lbmessagedown.Text = string.Empty;
            this.lbmessagedown.ToolTip = string.Empty;
            this.lblerrorUserName.Content = string.Empty;
            this.lblerrorPassword.Content = string.Empty;
            this.tbusername.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#b4b4b8"));
            this.tbpassword.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#b4b4b8"));
            this.tbusername.Clear();
            this.tbpassword.Clear();
            this.lblSQLUserName.Visibility = Visibility.Hidden;
            this.lblSQLPassword.Visibility = Visibility.Hidden;
            this.btnNext.IsEnabled = false;
        }

        /// <summary>
        /// The caption label is shown only while the box holds text.
        /// </summary>
        private void tbusername_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.tbusername.Text))
            {
                this.lblSQLUserName.Visibility = Visibility.Visible;
            }
            else
            {
                this.lblSQLUserName.Visibility = Visibility.Hidden;
            }
        }

        private void tbpassword_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.tbpassword.Password))
            {
                this.lblSQLPassword.Visibility = Visibility.Visible;
            }
            else
            {
                this.lblSQLPassword.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Only Return is stopped here; all other keys pass on normally.
        /// </summary>
        private void tbpassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true; // the event is already handled and won't bubble any further
            }
        }

        private void DatabaseOptionsPage_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Reloads all localized text whenever visibility changes, which includes the window being
        /// shown again after Hide in btnPrevious_Click or btnNext_Click.
        /// </summary>
        private void DatabaseOptionsPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

            this.LoadResources();
        }
    }
}
