/*
 * Final screen of an installer flow that reports one outcome: an uninstall, a repair, an upgrade
 * or a sync-manager-only install. The constructor reads flags from the shared Installer singleton
 * and uses them to pick the title, the texts and which of the Done and Launch buttons to show.
 * Closing the window from its frame opens a CustomMessageBox and then cancels the close. Done and
 * Launch both end through CommonHelper.CloseApplication. Launch either starts a URL read from the
 * registry after filtering it through CommonCleanPathString, or starts the sync manager executable
 * found under the install folder.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Constants = Torrador.Healthcare.Spark.Common.Constants;

namespace CleanTraceInstallerUI.Views
{
    /// <summary>
    /// Interaction logic for UninstallComplete.xaml
    /// </summary>
    public partial class UninstallComplete : Window
    {
        /// <summary>
        /// Shared singleton whose flags are set by earlier screens; for example, UninstallDBScreen
        /// sets IsUninstalled and clears IsRepair and IsUpgrade before this screen is shown.
        /// </summary>
        Installer installer = Installer.Instance;
        public UninstallComplete()
        {
            InitializeComponent();
            LoadResources();
            // Subscribed after LoadResources, so only closes that happen after the screen is built
            // reach the handler.
            this.Closing += UninstallComplete_Closing;
        }

        void UninstallComplete_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var customMessageBox = new CustomMessageBox() { Owner = this }; customMessageBox.ShowDialog();
                // The close is cancelled whatever the dialog returns. If creating or showing the
                // dialog throws, Cancel stays false, so the window does close and the error is
                // only logged.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                Utility.SaveLogData("Error Msg : " + ex.Message + "/--/ InnerMessage : " + ex.InnerException);
            }
        }

        private void LoadResources()
        {
            rtbUNINSTALLruntext2.Text = CleanTraceInstallerUI.Resources.Resource.UninstallComplete_rtbUNINSTALLruntext2;
            // The software title and text are used only when both products are flagged; every
            // other combination, including sync manager alone, gets the sync-manager title and
            // text.
            if (installer.IsSoftware && installer.IsSyncManager)
            {
                Title = CleanTraceInstallerUI.Resources.Resource.InstallationTitle;
                rtbUNINSTALLruntext3.Text = CleanTraceInstallerUI.Resources.Resource.UninstallComplete_rtbUNINSTALLruntext3;
            }
            else
            {
                Title = CleanTraceInstallerUI.Resources.Resource.InstallationTitleSyncManager;
                rtbUNINSTALLruntext3.Text = CleanTraceInstallerUI.Resources.Resource.UninstallComplete_rtbINSTALLsyncruntext3;
            }
            btnDone.Content = CleanTraceInstallerUI.Resources.Resource.btnDone;
            btnLaunchApplication.Content = CleanTraceInstallerUI.Resources.Resource.LaunchApplicationBtnText;

            // Sync-manager-only fresh install. This check is independent of the chain below, so if
            // IsRepair or IsUpgrade is also true, that branch overwrites this label and text.
            if (!installer.IsInstalled && !installer.IsSoftware && installer.IsSyncManager)
            {
                lblUninstallComplete.Content = CleanTraceInstallerUI.Resources.Resource.UninstallComplete_lblSyncInstallComplete;
                rtbUNINSTALLruntext1.Text = CleanTraceInstallerUI.Resources.Resource.UninstallComplete_rtbINSTALLsyncruntext1;
                btnLaunchApplication.Visibility = Visibility.Visible;
            }
            // Uninstall needs both IsInstalled and IsUninstalled; only this branch shows Done,
            // while the repair and upgrade branches show Launch instead.
            if (installer.IsInstalled && installer.IsUninstalled)
            {
                lblUninstallComplete.Content = CleanTraceInstallerUI.Resources.Resource.UninstallComplete_lblUninstallComplete;
                rtbUNINSTALLruntext1.Text = CleanTraceInstallerUI.Resources.Resource.UninstallComplete_rtbUNINSTALLruntext1;
                btnDone.Visibility = Visibility.Visible;
            }
            else if (installer.IsRepair)
            {
                lblUninstallComplete.Content = CleanTraceInstallerUI.Resources.Resource.UninstallComplete_lblRepairComplete;
                rtbUNINSTALLruntext1.Text = CleanTraceInstallerUI.Resources.Resource.UninstallComplete_rtbRepairruntext1;
                btnLaunchApplication.Visibility = Visibility.Visible;
            }
            else if (installer.IsUpgrade)
            {
                lblUninstallComplete.Content = CleanTraceInstallerUI.Resources.Resource.UninstallComplete_lblUpgradeComplete;
                rtbUNINSTALLruntext1.Text = CleanTraceInstallerUI.Resources.Resource.UninstallComplete_rtbUpgraderuntext1;
                btnLaunchApplication.Visibility = Visibility.Visible;
                // An upgrade of the main software also shows a note about the sync manager
                // upgrade.
                if (installer.IsSoftware)
                {
                    lblSyncUpgrade.Visibility = Visibility.Visible;
                    lblSyncUpgradeText.Text = CleanTraceInstallerUI.Resources.Resource.UninstallComplete_lblSyncUpgradeText;
                }
            }
        }

        private void btnDone_Click(object sender, RoutedEventArgs e)
        {
            CommonHelper.CloseApplication();
        }

        private void btnLaunchApplication_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The two launch cases are separate ifs, not else-if. With IsSoftware true, only
                // the registry branch runs.
                if (Installer.Instance.IsSoftware)
                {
                    string applicationURL = string.Empty;
                    // On 64-bit Windows, registry keys written by 32-bit software sit under the
                    // Wow6432Node view, so the key path depends on OS bitness. If the key is
                    // missing, url is null and nothing is launched.
                    var url = Utility.Is64BitOperatingSystem() ? Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\3M_Spark\SparkSoftware") : Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\3M_Spark\SparkSoftware");
                    if (url != null)
                    {
                        // If the ApplicationURL value is absent, GetValue returns null and
                        // ToString throws. The catch below logs the error and shows a message box.
                        string value = url.GetValue("ApplicationURL").ToString();
                        for (int i = 0; i < value.Length; i++)
                        {
                            // Every character maps to exactly one character, so the cleaned string
                            // has the same length as the registry value.
                            applicationURL += CommonCleanPathString(value[i]);
                        }

                        // Because the length is kept, this is empty only when the stored registry
                        // value itself was empty.
                        if (!string.IsNullOrEmpty(applicationURL))
                        {
                            Process.Start(@applicationURL);
                        }
                        else
                        {
                            Utility.SaveLogData(" : Url is blank.");
                        }
                    }
                }
                if (!Installer.Instance.IsSoftware && Installer.Instance.IsSyncManager)
                {
                    string applicationURL = string.Empty;
                    var installDir = Installer.Instance.DestinationPath;
                    applicationURL = Constants.SyncManager_FileName;

                    // The executable is searched for recursively under DestinationPath. If nothing
                    // matches, FirstOrDefault yields null, Process.Start throws, and the catch
                    // handles it.
                    Process.Start(@Directory.GetFiles(installDir, applicationURL, SearchOption.AllDirectories).FirstOrDefault());
                }
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
                CommonHelper.ErrorMessageBox("Error in launching application", this);
            }
            finally
            {
                // The application is closed in every case, after a successful launch and also
                // after the error box has been shown.
                CommonHelper.CloseApplication();
            }
        }

        private static char CommonCleanPathString(char myValue)
        {

            for (int i = 48; i < 58; i++)
            {
                if (myValue == i)
                {
                    return (char)i;
                }
            }
            for (int i = 65; i < 91; i++)
            {
                if (myValue == i)
                {
                    return (char)i;
                }
            }
            for (int i = 97; i < 123; i++)
            {
                if (myValue == i)
                {
                    return (char)i;
                }
            }

            switch (myValue)
            {
                // allowed punctuation marks
                case '/':
                case '\\':
                case '.':
                case '-':
                case '_':
                case '%':
                case ':':
                    return myValue;

                // whitespace characters become spaces
                case ' ':
                // The whitespace labels share the default branch, so they also return a space.
                case '\n':
                case '\r':

                // replace special characters with spaces
                default:
                    return ' ';
            }
        }
    }
}
