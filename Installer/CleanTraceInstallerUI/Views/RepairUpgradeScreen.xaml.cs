using System;
using System.ComponentModel;
using System.Windows;
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Model;
using Constants = Torrador.Healthcare.Spark.Common.Constants;

namespace CleanTraceInstallerUI.Views
{
    /// <summary>
    /// Shown by the extraction screen when an earlier install was found (Reinstall.VersionCheck
    /// and CheckPreviousInstalled). Offers what the versions allow: repair (same version), upgrade
    /// (newer package) or uninstall; a downgrade can only uninstall. Repair goes to the progress
    /// screen, upgrade through the welcome screen (licence), uninstall to the database choice.
    /// </summary>
    public partial class RepairUpgradeScreen : Window
    {
        private Installer installer = Installer.Instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="RepairUpgradeScreen" /> class.
        /// </summary>
        public RepairUpgradeScreen()
        {
            InitializeComponent();
            LoadResources();
            Closing += RepairUpgradeScreen_Closing;
        }

        private void RepairUpgradeScreen_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                var customMessageBox = new CustomMessageBox { Owner = this };
                customMessageBox.ShowDialog();
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                Utility.SaveLogData("Error Msg : " + ex.Message + "/--/ InnerMessage : " + ex.InnerException);
            }
        }

        private void LoadResources()
        {
            Title = installer.IsSoftware ? CleanTraceInstallerUI.Resources.Resource.InstallationTitle : CleanTraceInstallerUI.Resources.Resource.InstallationTitleSyncManager;
            lblalreadyinstalledTitle.Content = CleanTraceInstallerUI.Resources.Resource.RepairUpgradeScreen_lblalreadyinstalledTitle;
            lblalreadyinstalled.Text = CleanTraceInstallerUI.Resources.Resource.RepairUpgradeScreen_lblalreadyinstalled;
            lblcurrentversion.Content = CleanTraceInstallerUI.Resources.Resource.RepairUpgradeScreen_lblcurrentversion;
            lbllatestversion.Content = CleanTraceInstallerUI.Resources.Resource.RepairUpgradeScreen_lbllatestversion;
            lblversionnumold.Content = installer.version;
            lblversionnumnew.Content = installer.ProductVersion;
            lblinstallquery.Content = CleanTraceInstallerUI.Resources.Resource.RepairUpgradeScreen_lblinstallquery;
            txtDowngrade.Text = CleanTraceInstallerUI.Resources.Resource.RepairUpgradeScreen_txtDowngrade + " " + CleanTraceInstallerUI.Resources.Resource.RepairUpgradeScreen_lblDowngradeUninstallTxt;
            rbRepair.Content = CleanTraceInstallerUI.Resources.Resource.Repair_Button;
            rbUpgrade.Content = CleanTraceInstallerUI.Resources.Resource.RepairUpgrade_lblUpgradeMessage;
            rbUninstall.Content = CleanTraceInstallerUI.Resources.Resource.UninstallDBScreen_uninstallbutton;
            btnNext.Content = CleanTraceInstallerUI.Resources.Resource.Next_Button;
            btnCancel.Content = CleanTraceInstallerUI.Resources.Resource.Cancel_Button;
        }

        /// <summary>
        /// Offers repair or upgrade as VersionCheck decided, selected by default; a downgrade
        /// shows its message and leaves only uninstall.
        /// </summary>
        private void RepairUpgradePage_Loaded(object sender, RoutedEventArgs e)
        {
            if (installer.IsRepair)
            {
                rbRepair.Visibility = Visibility.Visible;
                rbRepair.IsChecked = true;
            }
            else if (installer.IsUpgrade)
            {
                rbUpgrade.Visibility = Visibility.Visible;
                rbUpgrade.IsChecked = true;
            }
            else
            {
                txtDowngrade.Visibility = Visibility.Visible;
                rbUninstall.IsChecked = true;
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (rbUninstall.IsChecked == true)
            {
                // The database screen sets IsUninstalled and clears IsRepair and IsUpgrade.
                CommonHelper.ShowStep(Constants.UninstallDBScreen);
            }
            else if (installer.IsRepair)
            {
                CommonHelper.ShowStep(Constants.UninstallProgressScreen);
            }
            else
            {
                // The welcome screen sends an upgrade on to the progress screen after the licence.
                CommonHelper.ShowStep(Constants.WelcomeScreen);
            }
            Hide();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var customMessageBox = new CustomMessageBox { Owner = this };
                customMessageBox.ShowDialog();
            }
            catch (Exception ex)
            {
                Utility.SaveLogData("Error Msg : " + ex.Message + "/--/ InnerMessage : " + ex.InnerException);
            }
        }
    }
}
