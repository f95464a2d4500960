/*
 * Drives the final installer window. It fills its labels and stepper text from localized resources
 * and refreshes them whenever visibility changes. The launch button reads the installed
 * application's URL from the registry, replaces disallowed characters with blanks, opens the URL,
 * and then always closes the installer. Closing the window by its frame instead shows the
 * confirmation dialog and is cancelled.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using Torrador.Healthcare.Spark.Model;
using CleanTraceInstallerUI.Resources;
using Torrador.Healthcare.Spark.Business;

namespace CleanTraceInstallerUI.Views
{
    /// <summary>
    /// Interaction Logic for InstallationCompleteScreen.xaml
    /// </summary>
    public partial class InstallationCompleteScreen
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public InstallationCompleteScreen()
        {
            InitializeComponent();
            LoadResources();
            // Routes frame-close attempts to the confirmation dialog for as long as the window
            // exists.
            Closing += InstallationCompleteScreen_Closing;
        }
        private void InstallationCompleteScreen_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                var window = new CustomMessageBox();
                window.Owner = this;
                window.ShowDialog();
                // Cancels this close request regardless of the dialog's result.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                Utility.SaveLogData("Error Msg : " + ex.Message + "/--/ InnerMessage : " + ex.InnerException);
            }
        }

        #endregion //Constructor

        #region Methods

        private void LoadResources()
        {
            //Title
            Title = Resource.InstallationTitle;
            lblInstallCompleteHeader.Content = Resource.InstallationCompleteScreen_lblInstallCompleteHeader;
            btnLaunchApplication.Content = Resource.LaunchApplicationBtnText;
            lblsuccess.Content = Resource.InstallationCompleteScreen_lblsuccess;
            //Stepper
            tbsystemcheckNAV.Text = Resource.Stepper_tbsystemcheckNAV;
            tbdbOptionsNAV.Text = Resource.Stepper_tbdbOptionsNAV;
            tbadminOptionsNAV.Text = Resource.Stepper_tbadminOptionsNAV;
            tbreviewInstallNAV.Text = Resource.Stepper_tbreviewInstallNAV;
            rtbruntext1.Text = Resource.InstallationCompleteScreen_rtbruntext1;
            rtbruntext2.Text = Resource.InstallationCompleteScreen_rtbruntext2;
            rtbruntext3.Text = Resource.InstallationCompleteScreen_rtbruntext3;
        }

        private void btnLaunchApplication_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing is launched when IsSoftware is false, but the finally block still closes
                // the installer.
                if (Installer.Instance.IsSoftware)
                {
                    string url = string.Empty;
                    // On a 64-bit OS the key is read under Wow6432Node, where registry values
                    // written by 32-bit processes are redirected. If the key is missing, nothing
                    // is launched.
                    RegistryKey path = Utility.Is64BitOperatingSystem() ? Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\3M_Spark\\SparkSoftware") : Registry.LocalMachine.OpenSubKey("SOFTWARE\\3M_Spark\\SparkSoftware");
                    if (path != null)
                    {
                        // If the ApplicationURL value is missing, GetValue returns null and
                        // ToString throws. The catch then logs it and shows the error box.
                        string applicationUrl = path.GetValue("ApplicationURL").ToString();
                        foreach (char character in applicationUrl)
                        {
                            url += CommonCleanPathString(character).ToString();
                        }
                        if (!string.IsNullOrEmpty(url))
                        {
                            Process.Start(url);
                        }
                        else
                        {
                            Utility.SaveLogData(" : Url is blank.");
                        }
                    }
                }

            }
            catch (Exception exx)
            {
                Utility.SaveLogData(exx);
                CommonHelper.ErrorMessageBox("Error in launching application", this);
            }
            finally
            {
                // Runs on every path: after a launch, when nothing was launched, and after an
                // error.
                CommonHelper.CloseApplication();
            }
        }

        /// <summary>
        /// Keeps letters, digits and path characters, replaces every other character with a blank
        /// </summary>
        /// <param name="myValue"></param>
        /// <returns></returns>
        private static char CommonCleanPathString(char myValue)
        {
            // Only ASCII letters and digits pass this test. A character such as 'é' or '?' falls
            // through to the switch and becomes a blank.
            if ((myValue >= '0' && myValue <= '9') || (myValue >= 'A' && myValue <= 'Z') || (myValue >= 'a' && myValue <= 'z'))
                return myValue;

            switch (myValue)
            {
                case '/':
                case '\\':
                case '.':
                case '-':
                case '_':
                case '%':
                case ':':
                    return myValue;
                default:
                    return ' ';
            }
        }

        #endregion

        /// <summary>
        /// Reloads the localized text each time the window is shown or hidden.
        /// </summary>
        private void Window_IsVisibleChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            LoadResources();
        }
    }
}
