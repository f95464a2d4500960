/*
 * Runs the installer's first window. It picks a display language from the machine culture, loads
 * the matching license RTF and enables Next only while the license checkbox image is toggled on.
 * For a custom install it shows a destination folder and validates it before moving on. Its
 * handlers share state through Installer.Instance (locale, language folder name, destination path)
 * and through the isShown, isLanguageChanged and Language fields, which keep the combo box's own
 * selection changes from prompting the user. The constructor must run InitializeControls before
 * LoadResources, and closing the window is always turned into a confirmation dialog.
 */
using CleanTraceInstallerUI.Resources;
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Forms;
using Constants = Torrador.Healthcare.Spark.Common.Constants;

namespace CleanTraceInstallerUI.Views
{
    /// <summary>
    /// Interaction logic for welcomescreen.xaml
    /// </summary>
    public partial class WelcomeScreen : Window
    {
        // Used for determine whether the checkbox is checked or not
        private bool isChecked;
        /// <summary>
        /// Set true by WelcomePage_ContentRendered; until then cmbLanguage_SelectionChanged returns
        /// at once, so the selection assigned during InitializeControls never prompts.
        /// </summary>
        private bool isShown;
        /// <summary>
        /// True only while a confirmed language change re-binds the combo box, so the selection
        /// events that re-binding raises return early.
        /// </summary>
        private bool isLanguageChanged;
        /// <summary>
        /// True for a Constants.Custom install; LoadResources reads it to choose the sync-manager
        /// title, header and Install button text.
        /// </summary>
        private bool isSyncManager = false;
        /// <summary>
        /// Holds the next screen id: ReadinessScreen by default, replaced by
        /// UninstallProgressScreen in btnnext_Click for custom and upgrade installs.
        /// </summary>
        private Step step = new Step();
        private Installer installer = Installer.Instance;
        /// <summary>
        /// Last confirmed locale. It is empty until the first render, null while the combo box is
        /// re-bound, and when non-empty a new selection asks for confirmation first.
        /// </summary>
        private string Language = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="WelcomeScreen" /> class.
        /// </summary>
        public WelcomeScreen()
        {
            this.InitializeComponent();
            // Must precede LoadResources, because it sets isSyncManager and PreferedLanguage,
            // which LoadResources and the license load depend on.
            InitializeControls();
            LoadResources();
            // Next stays disabled until checkboxImg_MouseLeftButtonDown toggles the license
            // checkbox on.
            btnnext.IsEnabled = false;
            step.NextStep = Constants.ReadinessScreen;
            this.Closing += Window_Closing;
        }

        /// <summary>
        /// Any close request, such as the title bar or Alt+F4, shows the custom message box instead
        /// of closing directly.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var customMessageBox = new CustomMessageBox { Owner = this };
                customMessageBox.ShowDialog();
                // The dialog's result is not read; the close is cancelled whatever the dialog
                // returns. If ShowDialog throws, Cancel stays false and the window closes after
                // the error is logged.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                // The null-conditional makes a missing inner exception add nothing after the
                // label.
                Utility.SaveLogData("Error Msg : " + ex.Message + "/--/ InnerMessage : " + ex.InnerException?.ToString());
            }
        }

        /// <summary>
        /// Reads every label from the resource class for the current UI culture; it is called again
        /// after a confirmed language change so the whole window re-localizes in place.
        /// </summary>
        private void LoadResources()
        {
            if (isSyncManager)
            {
                Title = CleanTraceInstallerUI.Resources.Resource.InstallationTitleSyncManager;
                lblWelcome.Content = CleanTraceInstallerUI.Resources.Resource.ReviewAndInstallScreen_lblHeader;
                btnnext.Content = CleanTraceInstallerUI.Resources.Resource.Install_Button;
            }
            else
            {
                Title = CleanTraceInstallerUI.Resources.Resource.InstallationTitle;
                lblWelcome.Content = CleanTraceInstallerUI.Resources.Resource.WelcomeScreen_lblWelcome;
                btnnext.Content = CleanTraceInstallerUI.Resources.Resource.Next_Button;
            }
            lblLanguageOpt.Content = CleanTraceInstallerUI.Resources.Resource.WelcomeScreen_lblLanguageOpt;
            // The license label is forced visible on every load, including after a language
            // switch.
            lblLicense.Visibility = System.Windows.Visibility.Visible;
            lblLicense.Content = CleanTraceInstallerUI.Resources.Resource.WelcomeScreen_lblLicense;
            lbmessageup.Content = CleanTraceInstallerUI.Resources.Resource.DatabaseSvcreen_Recommendation;
            lblLicenseAgreeMsg.Content = CleanTraceInstallerUI.Resources.Resource.WelcomeScreen_lblLicenseAgreeMsg;
            lblOpenAppWarningMsg.Content = CleanTraceInstallerUI.Resources.Resource.WelcomeScreen_lblOpenAppWarningMsg;
            btnBrowse.Content = CleanTraceInstallerUI.Resources.Resource.btnBrowseContent;
            lblSyncDestinationFolder.Content = CleanTraceInstallerUI.Resources.Resource.WelcomeScreen_lblSyncDestinationFolder;
            lbmessagedown.Content = CleanTraceInstallerUI.Resources.Resource.WelcomeScreen_CloseApplication;
            cancelbtn.Content = CleanTraceInstallerUI.Resources.Resource.Cancel_Button;
        }


        /// <summary>
        /// Loads the License Document data.
        /// </summary>
        private void LoadLicenseDocument()
        {
            // The folder segment is the name from GetLocalizeLanguageName, e.g. locale "ja-JP"
            // gives ...\Documents\License\Japanese\END USER AGREEMENT.rtf; an unmapped locale
            // gives an empty segment.
            string LicensePath = FileUtility.GetAppPath() + "\\Documents\\License\\" + installer.PreferedLanguage + "\\END USER AGREEMENT.rtf";
            Utility.SaveLogDataWihValues("Inside of LoadLicenseDocument Method. LicensePath:-", LicensePath);
            if (System.IO.File.Exists(LicensePath))
            {
                Utility.SaveLogData("Now file exists for given LicensePath.");
                // Clearing first means Selection.Load fills an empty document, so a language
                // switch replaces the old text instead of inserting into it.
                rtfBox.Document.Blocks.Clear();
                using (var licenseStream = new FileStream(LicensePath, FileMode.Open, FileAccess.Read))
                {
                    // The using block releases the file as soon as the RTF has been read into the
                    // box.
                    rtfBox.Selection.Load(licenseStream, System.Windows.DataFormats.Rtf);
                }
                Utility.SaveLogData("Load File successeded.");
            }
            else
            {
                // Nothing is cleared on this branch, so whatever license text was shown before
                // stays in the box.
                Utility.SaveLogData("File doesn't exist for given path.");
            }
        }
        /// <summary>
        /// Initializes the controls.
        /// </summary>
        private void InitializeControls()
        {
            // This will read the culture info. This represent the language of the user's machine.
            var currentCulture = CultureInfo.CurrentCulture;
            // A name such as "fr-FR", matched below against the dictionary keys.
            string language = currentCulture.Name;
            Utility.SaveLogData(string.Format("Language = {0}", language));

            // Locale keys paired with display text; the KeyValuePair<string, string> casts
            // throughout this class depend on that item type.
            var languageDictionary = Utility.GetEnumLanguagePreference();

            // Language selection combo box
            cmbLanguage.IsEnabled = true;
            cmbLanguage.ItemsSource = languageDictionary;
            // Uses the machine culture when it is one of the keys, otherwise falls back to the
            // "en-US" entry.
            cmbLanguage.SelectedItem = languageDictionary.Any(i => i.Key == language) ? languageDictionary.FirstOrDefault(i => i.Key == language) : languageDictionary.FirstOrDefault(i => i.Key == "en-US");
            // Locale and language folder name are stored before LoadLicenseDocument, which builds
            // its path from PreferedLanguage.
            installer.PreferedLocale = ((KeyValuePair<string, string>)cmbLanguage.SelectedItem).Key;
            installer.PreferedLanguage = GetLocalizeLanguageName(installer.PreferedLocale);
            LoadLicenseDocument();

            // A custom install shifts the alert block's margins down and shows the destination
            // folder row.
            if (installer.TypeOfInstall == Constants.Custom)
            {
                isSyncManager = true;
                gridalert.Margin = new Thickness(74, 151, 82, 437);
                lbmessageup.Margin = new Thickness(129, 160, 0, 458);
                lbmessagedown.Margin = new Thickness(128, 0, 0, 443.5);
                imgInfo.Margin = new Thickness(88, 161, 0, 0);
                lblSyncDestinationFolder.Visibility = System.Windows.Visibility.Visible;
                txtSyncDestinationFolder.Visibility = System.Windows.Visibility.Visible;
                // On an upgrade of an existing install the folder is fixed to the current
                // DestinationPath: Browse is hidden and the text is read-only, with the full path
                // as tooltip.
                if (installer.IsInstalled && installer.IsUpgrade)
                {
                    btnBrowse.Visibility = System.Windows.Visibility.Hidden;
                    txtSyncDestinationFolder.IsReadOnly = true;
                    txtSyncDestinationFolder.ToolTip = installer.DestinationPath;
                    txtSyncDestinationFolder.Text = installer.DestinationPath;
                }
                else
                {
                    btnBrowse.Visibility = System.Windows.Visibility.Visible;
                    // A fresh custom install starts from the default sync folder, editable and
                    // browsable.
                    txtSyncDestinationFolder.Text = FileUtility.GetDefaultSyncFolder();
                }
            }
            else
            {
                // Standard installs keep the folder row hidden and use the tighter alert layout.
                isSyncManager = false;
                gridalert.Margin = new Thickness(74, 138, 82, 448);
                lbmessageup.Margin = new Thickness(129, 145, 0, 470);
                lbmessagedown.Margin = new Thickness(128, 163, 0, 455);
                imgInfo.Margin = new Thickness(88, 148, 0, 0);
            }
        }

        /// <summary>
        /// Handles the ContentRendered event of the WelcomePage control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void WelcomePage_ContentRendered(object sender, EventArgs e)
        {
            // From here on, combo box selection changes are handled.
            isShown = true;
            // Set default data
            installer.PreferedLocale = ((KeyValuePair<string, string>)cmbLanguage.SelectedItem).Key;
            installer.PreferedLanguage = GetLocalizeLanguageName(installer.PreferedLocale);
            // A non-empty Language makes any later selection ask for confirmation before
            // switching.
            Language = installer.PreferedLocale;
        }

        /// <summary>
        /// Handles the MouseLeftButtonDown event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held, which this handler's event guarantees; it lets
            // the user move the window by dragging anywhere on it.
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }

        /// <summary>
        /// Handles the Click event of the btnminimize control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnminimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

     
        /// <summary>
        /// Maps a locale key to the license subfolder name, e.g. "es-US" to "LatinAmericanSpanish"
        /// and "es-ES" to "Spanish". Any locale not listed returns an empty string.
        /// </summary>
        private string GetLocalizeLanguageName(string Locale)
        {
            string Language = string.Empty;
            switch (Locale)
            {
                case "en-US":
                    {
                        Language = "English";
                    }
                    break;
                case "ja-JP":
                    {
                        Language = "Japanese";
                    }
                    break;
                case "zh-CN":
                    {
                        Language = "ChineseSimplified";
                    }
                    break;
                case "zh-TW":
                    {
                        Language = "ChineseTraditional";
                    }
                    break;
                case "cs-CZ":
                    {
                        Language = "Czech";
                    }
                    break;
                case "da-DK":
                    {
                        Language = "Danish";
                    }
                    break;
                case "nl-NL":
                    {
                        Language = "Dutch";
                    }
                    break;
                case "fi-FI":
                    {
                        Language = "Finnish";
                    }
                    break;
                case "fr-FR":
                    {
                        Language = "French";
                    }
                    break;
                case "de-DE":
                    {
                        Language = "German";
                    }
                    break;
                case "el-GR":
                    {
                        Language = "Greek";
                    }
                    break;
                case "hu-HU":
                    {
                        Language = "Hungarian";
                    }
                    break;
                case "it-IT":
                    {
                        Language = "Italian";
                    }
                    break;
                case "ko-KR":
                    {
                        Language = "Korean";
                    }
                    break;

                case "nb-NO":
                    {
                        Language = "Norwegian";
                    }
                    break;

                case "pl-PL":
                    {
                        Language = "Polish";
                    }
                    break;

                case "pt-BR":
                    {
                        Language = "PortugueseBrazilian";
                    }
                    break;
                case "ro-RO":
                    {
                        Language = "Romanian";
                    }
                    break;
                case "ru-RU":
                    {
                        Language = "Russian";
                    }
                    break;

                case "es-US":
                    {
                        Language = "LatinAmericanSpanish";
                    }
                    break;
                case "es-ES":
                    {
                        Language = "Spanish";
                    }
                    break;
                case "sv-SE":
                    {
                        Language = "Swedish";
                    }
                    break;
                case "tr-TR":
                    {
                        Language = "Turkish";
                    }
                    break;
                case "th-TH":
                    {
                        Language = "Thai";
                    }
                    break;
                case "id-ID":
                    {
                        Language = "Indonesian";
                    }
                    break;
            }
            return Language;
        }

        /// <summary>
        /// Combo box language selcetion change event.
        /// </summary>
        /// <param name="sender">The SelectionChangedEventArgs.</param>
        /// <param name="e">The SelectionChangedEventArgs .</param>
        private void cmbLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the selection set during construction, before the first render.
            if (!isShown)
                return;
            // Ignores the events raised while the combo box is re-bound below.
            if (isLanguageChanged)
                return;
            // No change. This also absorbs the event raised when the else branches below set the
            // selection back to the current locale.
            if (installer.PreferedLocale == ((KeyValuePair<string, string>)cmbLanguage.SelectedItem).Key)
                return;
            // does nothing if no item is selected
            if (this.cmbLanguage.SelectedIndex > -1)
            {
                // Get item locale
                string newLocale = ((KeyValuePair<string, string>)this.cmbLanguage.SelectedItem).Key;

                // Get item value
                string newCulture = ((KeyValuePair<string, string>)this.cmbLanguage.SelectedItem).Value;
                // With a confirmed locale, the switch needs a Yes answer. Otherwise the selection
                // is snapped back to the current locale and that locale is recorded.
                if (!string.IsNullOrEmpty(Language))
                {
                    var result = CommonHelper.QuestionMessageBox(CleanTraceInstallerUI.Resources.Resource.WelcomeScreen_LanguageConfirmMsg, this);
                    if (result == MessageBoxResult.Yes)
                    {
                        // Set before any ItemsSource or SelectedItem change, so the events they
                        // raise stop at the guard above.
                        isLanguageChanged = true;
                        // We change culture of our app ressource manager
                        Utility.ChangeCulture(newLocale
                            );
                        // ChangeCulture has to come before LoadResources so that the resource
                        // strings are read in the new culture.
                        installer.PreferedLocale = newLocale;
                        installer.PreferedLanguage = GetLocalizeLanguageName(newLocale);
                        LoadResources();
                        // Cleared during re-binding and restored to the new locale once the
                        // selection is back in place.
                        Language = null;
                        // We force combobox to make a new binding.
                        var languageDictionary = Utility.GetEnumLanguagePreference();
                        this.cmbLanguage.ItemsSource = languageDictionary;
                        // The selection is found again by locale key in the new item list, so the
                        // combo box shows the chosen language.
                        this.cmbLanguage.SelectedItem = cmbLanguage.Items.OfType<KeyValuePair<string, string>>().ToList().FirstOrDefault(i => i.Key == installer.PreferedLocale);
                        isLanguageChanged = false;
                        Language = installer.PreferedLocale;
                        // Reloads the license from the new language's folder, e.g. after picking
                        // "de-DE" it reads from ...\License\German\.
                        LoadLicenseDocument();
                    }
                    else
                    {
                        // On No, the previous locale is re-selected; the event this raises returns
                        // at the equality check.
                        cmbLanguage.SelectedItem = cmbLanguage.Items.OfType<KeyValuePair<string, string>>().ToList().FirstOrDefault(i => i.Key == installer.PreferedLocale);
                    }
                }
                else
                {
                    cmbLanguage.SelectedItem = cmbLanguage.Items.OfType<KeyValuePair<string, string>>().ToList().FirstOrDefault(i => i.Key == installer.PreferedLocale);
                    Language = installer.PreferedLocale;
                    LoadLicenseDocument();
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the btnnext control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnnext_Click(object sender, RoutedEventArgs e)
        {
            // Stays true unless a check fails; a false result keeps this window open.
            bool isWelcomeValRes = true;
            // A fresh custom install must pass folder validation and then application-information
            // retrieval before anything is committed.
            if (!installer.IsUpgrade && installer.TypeOfInstall == Constants.Custom)
            {
                string selectedFolderPath = txtSyncDestinationFolder.Text.Trim();
                if (IsValidFolderPath(selectedFolderPath))
                {
                    // A false result shows the sync-details error and nothing is stored.
                    bool isValidDbdetails = DBSetup.GetApplicationInformation();
                    if (!isValidDbdetails)
                    {
                        isWelcomeValRes = false;
                        CommonHelper.ErrorMessageBox(CleanTraceInstallerUI.Resources.Resource.Installing_ErrorInGettingSyncDetailsMessage, this);
                    }
                    else
                    {
                        // Only after both checks pass are the folder, the desktop and quick-launch
                        // shortcut flags and the uninstall-progress step recorded.
                        installer.DestinationPath = selectedFolderPath;
                        installer.IsDesktop = true;
                        installer.IsQuickLaunch = true;
                        step.NextStep = Constants.UninstallProgressScreen;
                    }
                }
                else
                {
                    // IsValidFolderPath has already shown its own error message.
                    isWelcomeValRes = false;
                }
            }
            else if (installer.IsUpgrade)
            {
                // Upgrades always target the uninstall progress screen. Because of
                // short-circuiting, GetApplicationInformation runs only when IsSoftware is false.
                // Other installs skip every check and go to ReadinessScreen.
                step.NextStep = Constants.UninstallProgressScreen;

                if (!installer.IsSoftware && !DBSetup.GetApplicationInformation())
                {
                    isWelcomeValRes = false;
                    CommonHelper.ErrorMessageBox(CleanTraceInstallerUI.Resources.Resource.Installing_ErrorInGettingSyncDetailsMessage, this);
                }
            }
            if (isWelcomeValRes)
            {
                // The window is hidden rather than closed, since Window_Closing would cancel a
                // close anyway.
                CommonHelper.ShowStep(step.NextStep);
                //Go to next screen
                this.Hide();
            }
        }

        /// <summary>
        /// Handles the MouseLeftButtonDown event of the checkboxImg control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void checkboxImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggle vlue of isChecked
            this.isChecked = !this.isChecked;

            // The image stands in for a checkbox; its picture is swapped to show the state.
            if (this.isChecked)
            {
                checkboxImg.Source = new BitmapImage(new Uri(@"\Images\checkbox_check.png", UriKind.Relative));
            }
            else
            {
                checkboxImg.Source = new BitmapImage(new Uri(@"\Images\checkbox_uncheck.png", UriKind.Relative));
            }

            // Next is enabled exactly while the license checkbox is checked.
            btnnext.IsEnabled = this.isChecked;
        }

        /// <summary>
        /// Shows the same confirmation dialog as the Closing handler; this handler itself never
        /// closes the window.
        /// </summary>
        private void cancelbtn_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                var customMessageBox = new CustomMessageBox { Owner = this };
                customMessageBox.ShowDialog();
            }
            catch (Exception ex)
            {
                Utility.SaveLogData("Error Msg : " + ex.Message + "/--/ InnerMessage : " + ex.InnerException?.ToString());
            }
        }

        /// <summary>
        /// Returns true only for a non-empty path that is not under a listed special folder, is not
        /// on a network drive, has an existing parent and is either absent or empty. Each false
        /// result shows an error message box first.
        /// </summary>
        private bool IsValidFolderPath(string folderPath)
        {
            bool IsRestricted = false;
            bool IsNetworkPath = false;
            if (string.IsNullOrEmpty(folderPath))
            {
                CommonHelper.ErrorMessageBox(CleanTraceInstallerUI.Resources.Resource.DestinationFolder_ValidFolderMessage, this);
                return false;
            }

            else
            {
                List<string> restrictedFolderPaths = new List<string>()
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                    Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                    Environment.GetFolderPath(Environment.SpecialFolder.MyPictures),
                    Environment.GetFolderPath(Environment.SpecialFolder.MyMusic),
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                    Environment.GetFolderPath(Environment.SpecialFolder.Favorites),
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    Environment.GetFolderPath(Environment.SpecialFolder.Programs),
                    Environment.GetFolderPath(Environment.SpecialFolder.Startup),
                    Environment.GetFolderPath(Environment.SpecialFolder.SendTo),
                    Environment.GetFolderPath(Environment.SpecialFolder.Startup),
                    Environment.GetFolderPath(Environment.SpecialFolder.Cookies),
                    Environment.GetFolderPath(Environment.SpecialFolder.History),
                    Environment.GetFolderPath(Environment.SpecialFolder.InternetCache),
                    Environment.GetFolderPath(Environment.SpecialFolder.Recent)
                };

                foreach (var item in restrictedFolderPaths)
                {
                    // This is an ordinal, case-sensitive substring test, so any path containing a
                    // special folder's text anywhere counts, e.g. "C:\Program Files\Sync".
                    IsRestricted = folderPath.Contains(item);
                    if (IsRestricted)
                    {
                        break;
                    }
                }

                // The network check runs only for paths that were not already rejected.
                if (!IsRestricted)
                {
                    IsNetworkPath = IsNetwork(folderPath);
                }
            }

            if (IsRestricted || IsNetworkPath)
            {
                CommonHelper.ErrorMessageBox(CleanTraceInstallerUI.Resources.Resource.DestinationFolder_RestrictedFolderMessage, this);
                return false;
            }

            try
            {
                string dirPath = string.Empty;
                // Builds a cleaned copy character by character with CommonCleanPathString; the
                // existence checks below use this copy, not the raw text.
                foreach (var chr in folderPath)
                {
                    dirPath += CommonHelper.CommonCleanPathString(chr).ToString();
                }

                // GetParent returns null for a root such as "C:\", so a bare drive is rejected.
                DirectoryInfo parentPath = Directory.GetParent(dirPath);

                if (parentPath != null && parentPath.Exists)
                {
                    // An existing folder is rejected if it has any subfolder or any file at any
                    // depth. A folder that does not exist yet is accepted, e.g. D:\Sync\New when
                    // D:\Sync exists.
                    if (Directory.Exists(dirPath) && (Directory.GetDirectories(dirPath).Length != 0 || Directory.GetFiles(dirPath, "*", SearchOption.AllDirectories).Length != 0))
                    {
                        CommonHelper.ErrorMessageBox(CleanTraceInstallerUI.Resources.Resource.DestinationFolder_EmptyFolderMessage + " " + CleanTraceInstallerUI.Resources.Resource.DestinationFolder_ValidFolderMessage, this);
                        return false;
                    }
                }
                else
                {
                    CommonHelper.ErrorMessageBox(CleanTraceInstallerUI.Resources.Resource.DestinationFolder_ValidFolderMessage, this);
                    return false;
                }
            }
            catch (Exception e)
            {
                // Exceptions from the path checks, such as invalid characters or denied access,
                // are logged and treated as an invalid folder.
                Utility.SaveLogData(e);
                CommonHelper.ErrorMessageBox(CleanTraceInstallerUI.Resources.Resource.DestinationFolder_ValidFolderMessage, this);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A path starting with "\\" counts as network at once. Otherwise the drive type of the
        /// cleaned path's root decides, so a mapped drive such as Z:\ on a share returns true.
        /// </summary>
        private bool IsNetwork(string path)
        {
            try
            {
                if (path.StartsWith(@"\\"))
                {
                    return true;
                }

                string tempPath = string.Empty;
                foreach (var chr in path)
                {
                    tempPath += CommonHelper.CommonCleanPathString(chr).ToString();
                }
                DirectoryInfo dirInfo = new DirectoryInfo(tempPath);
                DriveInfo drive = new DriveInfo(dirInfo.Root.ToString());
                return drive.DriveType == DriveType.Network;
            }
            catch (Exception e)
            {
                // Exceptions are logged and the path is treated as not being on a network.
                Utility.SaveLogData(e);
                return false;
            }
        }

        /// <summary>
        /// Browse button click event.
        /// </summary>
        /// <param name="sender">sender object.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // The WinForms dialog opens at the current text box path. Its result is ignored, so
            // after Cancel the unchanged preset path is validated again, which can show an error.
            FolderBrowserDialog browser = new FolderBrowserDialog();
            browser.SelectedPath = txtSyncDestinationFolder.Text;
            browser.ShowDialog();
            // Check whether entered path is valid or not.
            if (IsValidFolderPath(browser.SelectedPath))
                this.txtSyncDestinationFolder.Text = browser.SelectedPath;
        }
    }
}
