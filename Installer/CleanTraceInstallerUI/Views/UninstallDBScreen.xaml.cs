/*
 * Uninstall confirmation screen where the user chooses whether to delete the database and the
 * archive database. Two images act as checkboxes: each click flips a private flag and swaps the
 * picture. The uninstall button copies both flags into the Installer singleton, sets the mode
 * flags to uninstall, shows the progress step and hides this window. Cancel and window closing
 * both open a CustomMessageBox, and closing is also cancelled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Constants = Torrador.Healthcare.Spark.Common.Constants;

namespace CleanTraceInstallerUI.Views
{
    /// <summary>
    /// Interaction logic for UninstallDBScreen.xaml
    /// </summary>
    public partial class UninstallDBScreen : Window
    {
        /// <summary>
        /// Used only to carry the name of the next step to CommonHelper.ShowStep.
        /// </summary>
        private Step step = new Step();
        /// <summary>
        /// Both flags start false, so deletion happens only after the user clicks an image; the
        /// images mirror these flags.
        /// </summary>
        private bool isDeleteDatabase = false;
        private bool isDeleteArchiveDatabase = false;
        Installer installer = Installer.Instance;
        public UninstallDBScreen()
        {
            InitializeComponent();
            LoadResources();
            this.Closing += UninstallDBScreen_Closing;
        }

        void UninstallDBScreen_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var customMessageBox = new CustomMessageBox() { Owner = this }; customMessageBox.ShowDialog();
                // If showing the dialog throws, Cancel stays false and the window closes; the
                // error is only logged.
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
            lbluninstallheader.Text = CleanTraceInstallerUI.Resources.Resource.UninstallDBScreen_lbluninstallheader;
            lbldeleteoptions.Content = CleanTraceInstallerUI.Resources.Resource.UninstallDBScreen_lbldeleteoptions;
            lbldeletedatabase.Content = CleanTraceInstallerUI.Resources.Resource.UninstallDBScreen_lbldeletedatabase;
            rtbUNINSTALLDBruntext2.Text = CleanTraceInstallerUI.Resources.Resource.UninstallDBScreen_rtbtext2;
            lbldeletearchive.Content = CleanTraceInstallerUI.Resources.Resource.UninstallDBScreen_lbldeletearchive;
            cancelbtn.Content = CleanTraceInstallerUI.Resources.Resource.Cancel_Button;
            uninstallbutton.Content = CleanTraceInstallerUI.Resources.Resource.UninstallDBScreen_uninstallbutton;
        }

        private void checkboxdeleteDatabase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The flag is toggled first and the image is then chosen from it, so a click always
            // leaves the picture matching the flag.
            isDeleteDatabase = !isDeleteDatabase;
            if (isDeleteDatabase)
                checkboxdeleteDatabase.Source = new BitmapImage(new Uri("\\Images\\checkbox_check.png", UriKind.Relative));
            else
                checkboxdeleteDatabase.Source = new BitmapImage(new Uri("\\Images\\checkbox_uncheck.png", UriKind.Relative));
        }

        private void checkboxDeleteArchiveDatabase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isDeleteArchiveDatabase = !isDeleteArchiveDatabase;
            if (isDeleteArchiveDatabase)
                checkboxDeleteArchiveDatabase.Source = new BitmapImage(new Uri("\\Images\\checkbox_check.png", UriKind.Relative));
            else
                checkboxDeleteArchiveDatabase.Source = new BitmapImage(new Uri("\\Images\\checkbox_uncheck.png", UriKind.Relative));
        }

        private void cancelbtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unlike the Closing handler, nothing is cancelled here; this window stays open
                // behind the dialog.
                var customMessageBox = new CustomMessageBox() { Owner = this }; customMessageBox.ShowDialog();
            }
            catch (Exception ex)
            {
                Utility.SaveLogData("Error Msg : " + ex.Message + "/--/ InnerMessage : " + ex.InnerException);
            }
        }

        private void uninstallbutton_Click(object sender, RoutedEventArgs e)
        {
            // Clearing IsRepair and IsUpgrade lets UninstallComplete take its uninstall branch,
            // which also needs IsInstalled.
            installer.IsUninstalled = true;
            installer.IsRepair = false;
            installer.IsUpgrade = false;
            installer.IsDeleteDB = this.isDeleteDatabase;
            installer.IsDeleteArcDB = this.isDeleteArchiveDatabase;

            step.NextStep = Constants.UninstallProgressScreen;
            CommonHelper.ShowStep(step.NextStep);
            // The window is hidden rather than closed, so the Closing handler and its dialog are
            // not triggered.
            this.Hide();
        }

        private void UninstallDBPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on every visibility change, both when the window is shown and when it is
            // hidden, so the texts are reloaded each time.
            LoadResources();
        }
    }
}
