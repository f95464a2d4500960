using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Constants = Torrador.Healthcare.Spark.Common.Constants;

namespace CleanTraceInstallerUI.Views
{
    /// <summary>
    /// Review step of a fresh install: shows the administrator and company choices, takes the
    /// installation folder and shortcuts, and starts the installation. Previous goes back to the
    /// administrator options, which then refill their boxes from Installer.
    /// </summary>
    public partial class ReviewAndInstallScreen : Window
    {
        private Step step = new Step();
        private Installer installer = Installer.Instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReviewAndInstallScreen" /> class.
        /// </summary>
        public ReviewAndInstallScreen()
        {
            InitializeComponent();
            step.NextStep = Constants.InstallingScreen;
            step.PreviousStep = Constants.AdministratorOptionsScreen;
            Closing += ReviewAndInstallScreen_Closing;
        }

        private void ReviewAndInstallScreen_Closing(object sender, CancelEventArgs e)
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
            Title = CleanTraceInstallerUI.Resources.Resource.InstallationTitle;
            lblHeader.Content = CleanTraceInstallerUI.Resources.Resource.ReviewAndInstallScreen_lblHeader;
            lblsubheading.Content = CleanTraceInstallerUI.Resources.Resource.ReviewAndInstallScreen_lblsubheading;
            lblAdminFirstName.Content = CleanTraceInstallerUI.Resources.Resource.ReviewAndInstallScreen_lblAdminFirstName;
            lblAdminLastName.Content = CleanTraceInstallerUI.Resources.Resource.ReviewAndInstallScreen_lblAdminLastName;
            // Application sign-in (Lan) names the administrator by e-mail, domain sign-in by user name.
            lblAdminUserName.Content = installer.LoginMode == LoginMode.Lan ? CleanTraceInstallerUI.Resources.Resource.AdminScreen_EmailAddress : CleanTraceInstallerUI.Resources.Resource.ReviewAndInstallScreen_lblAdminUserName;
            lblCompanyName.Content = CleanTraceInstallerUI.Resources.Resource.ReviewAndInstallScreen_lblCompanyName;
            lblCompanyDomainName.Content = CleanTraceInstallerUI.Resources.Resource.ReviewAndInstallScreen_lblCompanyDomainName;
            lblInstallationFolder.Content = CleanTraceInstallerUI.Resources.Resource.ReviewAndInstallScreen_lblInstallationFolder;
            lblApplicationShortcuts.Content = CleanTraceInstallerUI.Resources.Resource.ReviewAndInstallScreen_lblApplicationShortcuts;
            chkDesktopShortcut.Content = CleanTraceInstallerUI.Resources.Resource.ReviewAndInstallScreen_lblDesktopShortcut;
            chkQuickLaunchShortcut.Content = CleanTraceInstallerUI.Resources.Resource.ReviewAndInstallScreen_lblQuickLaunchShortcut;
            btnPrevious.Content = CleanTraceInstallerUI.Resources.Resource.Previous_Button;
            btnInstall.Content = CleanTraceInstallerUI.Resources.Resource.Install_Button;
            btnCancel.Content = CleanTraceInstallerUI.Resources.Resource.Cancel_Button;
        }

        /// <summary>
        /// Shows the current choices each time the screen is shown. The folder defaults to
        /// Program Files\DefaultFolder until one is chosen.
        /// </summary>
        private void ReviewAndInstallPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            LoadResources();
            valAdminFirstName.Content = installer.FirstName;
            valAdminLastName.Content = installer.LastName;
            valAdminUserName.Content = installer.LoginMode == LoginMode.Lan ? installer.EmailAddress : installer.UserName;
            valCompanyName.Content = installer.CompanyName;
            valCompanyDomainName.Content = installer.DomainName;
            if (string.IsNullOrEmpty(txtInstallationFolder.Text))
            {
                txtInstallationFolder.Text = string.IsNullOrEmpty(installer.DestinationPath)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), Constants.DefaultFolder)
                    : installer.DestinationPath;
            }
        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            // Tells the administrator options to refill their boxes from Installer.
            installer.isFromReviewInstall = true;
            CommonHelper.ShowStep(step.PreviousStep);
            Hide();
        }

        private void btnInstall_Click(object sender, RoutedEventArgs e)
        {
            // The MSI properties (INSTALLFOLDER, DESKTOPICON, QUICKLAUNCHICON) and the sync
            // manager package are written from these values by the installation step.
            installer.DestinationPath = txtInstallationFolder.Text.Trim();
            installer.IsDesktop = chkDesktopShortcut.IsChecked == true;
            installer.IsQuickLaunch = chkQuickLaunchShortcut.IsChecked == true;
            CommonHelper.ShowStep(step.NextStep);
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
