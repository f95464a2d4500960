/*
 * Drives the administrator step of the installer wizard. The user picks one of two sign-in modes
 * with radio buttons, then fills and saves three stacked sections: sign-in choice, administrator
 * details and company details. Each section is opened or collapsed by giving its grid a fixed
 * height. Key-up handlers validate each box through validateControls as the user types and turn
 * the section save buttons on or off, while the save and edit handlers move the open section, show
 * tick images and decide whether Next is enabled. Progress lives in shared boolean fields (saved
 * and edited flags per section, one error flag per box, and isValid, which validateControls
 * overwrites on every call); Next checks isValid before SaveLoginData copies the chosen mode's
 * values into the installer object. Changing the radio selection clears all saved state, and the
 * window leaves the screen by hiding, because the Closing handler cancels a close after showing
 * CustomMessageBox.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Constants = Torrador.Healthcare.Spark.Common.Constants;

namespace CleanTraceInstallerUI.Views
{
    public partial class AdministratorOptions : Window
    {
        private bool GKFocus;
        /// <summary>
        /// Counts how often rbapplicationsignin has been checked; rbapplicationsignin_Checked tests
        /// it for non-zero before incrementing it, so the first selection can be told apart from
        /// later ones.
        /// </summary>
        private int firsttimeSeletedAppSignInn;
        /// <summary>
        /// Same counter for rbcompanysignin1: from the second selection on,
        /// rbcompanysignin1_Checked disables the sign-in edit button, while on the first selection
        /// that button keeps its current enabled state.
        /// </summary>
        private int firstTimeSelectedCompanySignInn;
        /// <summary>
        /// True means the most recent validation found an error. validateControls writes it on
        /// every call, ValidateAllControls and validateCompanyInformation overwrite it with a
        /// combined result, and the save handlers and the Next handler read it, so it holds
        /// whatever the last writer left.
        /// </summary>
        private bool isValid;
        /// <summary>
        /// Saved flags for the three sections. All three must be true, with isValid false, before
        /// savebtn1_Click or savebtn3_Click enable Next, and both radio Checked handlers clear
        /// them.
        /// </summary>
        private bool isApplicationSignInnInfoSave;
        private bool isAdminInfoSave;
        private bool isCompanyInfoSave;
        /// <summary>
        /// Set when a section's save button has been pressed; the edit handlers use them to decide
        /// which of the other sections get their edit button back.
        /// </summary>
        private bool isAppSignInEdited;
        private bool isAdminEdited;
        private bool isCompanyEdited;
        /// <summary>
        /// Per-box error flags, each holding the last validateControls result for one box (true
        /// means that box shows an error); the key-up handlers combine the three of the active
        /// sign-in mode to gate savebtn2, and the company pair gates Next.
        /// </summary>
        private bool isValidLastname;
        private bool isvalidUserName;
        private bool isValidFirstName;
        private bool isValidUserLastName;
        private bool isValidUserEmail;
        private bool isValidUserFirstName;
        private bool isValidCompanyName;
        private bool isvalidCompanyDomain;

        /// <summary>
        /// Holds the screens reached by Previous and Next; both targets are set in the constructor.
        /// </summary>
        Step step = new Step();
        /// <summary>
        /// Receives the entered values in SaveLoginData and supplies them back to the boxes in the
        /// visibility handler; its isFromReviewInstall flag decides whether that refill happens.
        /// </summary>
        Installer installer = Installer.Instance;

        public AdministratorOptions()
        {
            InitializeComponent();
            // InitializeControls runs before LoadResources because LoadResources rebuilds the
            // tooltips from the company name, domain and user name that InitializeControls has
            // just prefilled, so those tooltips show the prefilled values rather than the resource
            // labels.
            InitializeControls();
            LoadResources();
            // Cleared so that the first visibility change does not refill the boxes from installer
            // values.
            installer.isFromReviewInstall = false;
            step.NextStep = Constants.ReviewAndInstallScreen;
            step.PreviousStep = Constants.DatabaseOptionsScreen;

            // Closing goes to a handler that cancels the close, so this window leaves the screen
            // through Hide.
            this.Closing += AdministratorOptions_Closing;
        }

        private void AdministratorOptions_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                CustomMessageBox customMessageBox = new CustomMessageBox
                {
                    Owner = this
                };
                customMessageBox.ShowDialog();
                // Cancel is set only after the dialog returns, so the close is stopped once
                // ShowDialog completes; if creating or showing the dialog throws, this line is
                // skipped and the window closes after the error is shown and logged.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                // The inner exception is joined by string concatenation, which uses its ToString
                // text, or nothing when it is null.
                Torrador.Healthcare.Spark.Business.Utility.SaveLogData("Error Msg : " + ex.Message + "/--/ InnerMessage : " + ex.InnerException);
                
            }

        }

        /// <summary>
        /// Loads the label values from the CleanTraceInstallerUI.Resources file
        /// </summary>
        private void LoadResources()
        {
            Title = CleanTraceInstallerUI.Resources.Resource.InstallationTitle;
            adminTitle.Content = CleanTraceInstallerUI.Resources.Resource.AdministratorScreen_Title;
            adminTitleContent.Content = CleanTraceInstallerUI.Resources.Resource.AdministratorScreen_BelowTitleText;
            AppSignInLbl.Content = CleanTraceInstallerUI.Resources.Resource.AdministratorScreen_AppSignIn;
            lblSameSignIn.Content = CleanTraceInstallerUI.Resources.Resource.AdministratorScreen_SameSignInText;
            lblSameSignInContent.Content = CleanTraceInstallerUI.Resources.Resource.AdministratorScreen_SameSignInSubText;
            lblUserSignIn.Content = CleanTraceInstallerUI.Resources.Resource.AdminScreen_UserSignInText;
            lbluserSignInContent.Content = CleanTraceInstallerUI.Resources.Resource.AdminScreen_UserSignInContentText;
            savebtn1.Content = CleanTraceInstallerUI.Resources.Resource.Save_ContinueButton;
            editApplicationSignIn.Content = CleanTraceInstallerUI.Resources.Resource.Edit_Button;
            adminSignInLbl.Content = CleanTraceInstallerUI.Resources.Resource.AdministratorScreen_AdminInformation;
            lblCompanyFirstName.Content = CleanTraceInstallerUI.Resources.Resource.AdminScreen_FirstName;
            lblCompanyLastName.Content = CleanTraceInstallerUI.Resources.Resource.AdminScreen_LastName;
            lblCompanyUserName.Content = CleanTraceInstallerUI.Resources.Resource.AdminScreen_UserName;
            lblEmail.Content = CleanTraceInstallerUI.Resources.Resource.AdminScreen_EmailAddress;
            lblEmailContent.Content = CleanTraceInstallerUI.Resources.Resource.AdminScreen_EmailContent;
            lblUserFirstName.Content = CleanTraceInstallerUI.Resources.Resource.AdminScreen_FirstName;
            lblUserLastName.Content = CleanTraceInstallerUI.Resources.Resource.AdminScreen_LastName;
            editAdminInfo.Content = CleanTraceInstallerUI.Resources.Resource.Edit_Button;
            savebtn2.Content = CleanTraceInstallerUI.Resources.Resource.Save_ContinueButton;
            lblCompanyInfo.Content = CleanTraceInstallerUI.Resources.Resource.AdministratorScreen_CompanyInfo;
            lblCompanyName.Content = CleanTraceInstallerUI.Resources.Resource.AdminScreen_CompanyName;
            lblCompanyDomainName.Content = CleanTraceInstallerUI.Resources.Resource.AdminScreen_CompanyDomainName;
            editCompanyInfo.Content = CleanTraceInstallerUI.Resources.Resource.Edit_Button;
            btnPrevious.Content = CleanTraceInstallerUI.Resources.Resource.Previous_Button;
            btnCancel.Content = CleanTraceInstallerUI.Resources.Resource.Cancel_Button;
            btnNext.Content = CleanTraceInstallerUI.Resources.Resource.Next_Button;
            tbusername.Watermark = CleanTraceInstallerUI.Resources.Resource.AdminScreen_UserName;
            tblastname.Watermark = CleanTraceInstallerUI.Resources.Resource.AdminScreen_LastName;
            tbfirstname.Watermark = CleanTraceInstallerUI.Resources.Resource.AdminScreen_FirstName;
            tbUserLastName.Watermark = CleanTraceInstallerUI.Resources.Resource.AdminScreen_LastName;
            tbUserFirstName.Watermark = CleanTraceInstallerUI.Resources.Resource.AdminScreen_FirstName;
            tbUserEmail.Watermark = CleanTraceInstallerUI.Resources.Resource.AdminScreen_EmailAddress;
            tbCompanyDomainName.Watermark = CleanTraceInstallerUI.Resources.Resource.CompanyDomain_Text;
            tbCompanyName.Watermark = CleanTraceInstallerUI.Resources.Resource.CompanyName_Text;

            // Every watermarked box first gets its label text as tooltip; the three boxes that
            // InitializeControls prefills are then switched to show their current text instead, so
            // hovering shows the full value.
            tbusername.ToolTip = CleanTraceInstallerUI.Resources.Resource.AdminScreen_UserName;
            tblastname.ToolTip = CleanTraceInstallerUI.Resources.Resource.AdminScreen_LastName;
            tbfirstname.ToolTip = CleanTraceInstallerUI.Resources.Resource.AdminScreen_FirstName;
            tbUserLastName.ToolTip = CleanTraceInstallerUI.Resources.Resource.AdminScreen_LastName;
            tbUserFirstName.ToolTip = CleanTraceInstallerUI.Resources.Resource.AdminScreen_FirstName;
            tbUserEmail.ToolTip = CleanTraceInstallerUI.Resources.Resource.AdminScreen_EmailAddress;
            tbCompanyDomainName.ToolTip = CleanTraceInstallerUI.Resources.Resource.CompanyDomain_Text;
            tbCompanyName.ToolTip = CleanTraceInstallerUI.Resources.Resource.CompanyName_Text;

            if (!string.IsNullOrEmpty(tbCompanyName.Text))
            {
                tbCompanyName.ToolTip = tbCompanyName.Text;
            }
            else
            {
                tbCompanyName.ToolTip = CleanTraceInstallerUI.Resources.Resource.CompanyName_Text;
            }
            if (!string.IsNullOrEmpty(tbCompanyDomainName.Text))
            {
                tbCompanyDomainName.ToolTip = tbCompanyDomainName.Text;
            }
            else
            {
                tbCompanyDomainName.ToolTip = CleanTraceInstallerUI.Resources.Resource.CompanyDomain_Text;
            }
            if (!string.IsNullOrEmpty(tbusername.Text))
            {

                tbusername.ToolTip = tbusername.Text;
            }
            else
            {
                tbusername.ToolTip = CleanTraceInstallerUI.Resources.Resource.AdminScreen_UserName;
            }
            // Captions of the step indicator. The visibility handler calls this method on every
            // show and hide, so these and all labels above are reassigned each time.
            tbsystemcheckNAV.Text = CleanTraceInstallerUI.Resources.Resource.Stepper_tbsystemcheckNAV;
            tbdbOptionsNAV.Text = CleanTraceInstallerUI.Resources.Resource.Stepper_tbdbOptionsNAV;
            tbadminOptionsNAV.Text = CleanTraceInstallerUI.Resources.Resource.Stepper_tbadminOptionsNAV;
            tbreviewInstallNAV.Text = CleanTraceInstallerUI.Resources.Resource.Stepper_tbreviewInstallNAV;
        }

        /// <summary>
        /// Sets the starting layout: only the sign-in section is open, the administrator and
        /// company sections are disabled and dimmed to 0.2 opacity, ticks and edit buttons are
        /// hidden, and Next stays off until the sections have been saved.
        /// </summary>
        private void InitializeControls()
        {
            editApplicationSignIn.Visibility = System.Windows.Visibility.Hidden;
            editAdminInfo.Visibility = System.Windows.Visibility.Hidden;
            editCompanyInfo.Visibility = System.Windows.Visibility.Hidden;
            tick1img.Visibility = System.Windows.Visibility.Hidden;
            tick2img.Visibility = System.Windows.Visibility.Hidden;
            tick3img.Visibility = System.Windows.Visibility.Hidden;
            // 367 + 22.333 = 389.333, the same height editbtn1_Click uses when it reopens this
            // section.
            gridasexpander1.Height = 367 + 22.333; //updated the height of the grid
            gridexpander2.IsEnabled = false;
            adminSignInLbl.Opacity = 0.2;
            gridexpander3.IsEnabled = false;
            lblCompanyInfo.Opacity = 0.2;
            // Error labels start empty; validateControls fills them later.
            errorFirstName.Content = string.Empty;
            errorLastName.Content = string.Empty;
            errorUserName.Content = string.Empty;
            errorUserFirstName.Content = string.Empty;
            errorUserLastName.Content = string.Empty;
            errorEmail.Content = string.Empty;
            errorCompanyName.Content = string.Empty;
            errorCompanyDomainName.Content = string.Empty;
            btnNext.IsEnabled = false;
            // The domain and user name boxes are prefilled from the current Windows session
            // through Environment.UserDomainName and Environment.UserName, and the company box
            // from Utility.GetCompanyName; an empty result leaves the box empty and its tooltip on
            // the resource label.
            tbCompanyDomainName.Text = System.Environment.UserDomainName;
            tbusername.Text = System.Environment.UserName;
            tbCompanyName.Text = Torrador.Healthcare.Spark.Business.Utility.GetCompanyName();
            if (!string.IsNullOrEmpty(tbCompanyName.Text))
            {
                tbCompanyName.ToolTip = tbCompanyName.Text;
            }
            else
            {
                tbCompanyName.ToolTip = CleanTraceInstallerUI.Resources.Resource.CompanyName_Text;
            }
            if (!string.IsNullOrEmpty(tbCompanyDomainName.Text))
            {
                tbCompanyDomainName.ToolTip = tbCompanyDomainName.Text;
            }
            else
            {
                tbCompanyDomainName.ToolTip = CleanTraceInstallerUI.Resources.Resource.CompanyDomain_Text;
            }
            if (!string.IsNullOrEmpty(tbusername.Text))
            {

                tbusername.ToolTip = tbusername.Text;
            }
            else
            {
                tbusername.ToolTip = CleanTraceInstallerUI.Resources.Resource.AdminScreen_UserName;
            }
            // Save of the sign-in section stays off until a radio button is checked, since only
            // their Checked handlers enable it.
            savebtn1.IsEnabled = false;
            // These small labels above the boxes stay hidden until the matching box gets keyboard
            // focus, and are hidden again when it is left or emptied.
            lblCompanyFirstName.Visibility = System.Windows.Visibility.Hidden;
            lblCompanyLastName.Visibility = System.Windows.Visibility.Hidden;
            lblUserFirstName.Visibility = System.Windows.Visibility.Hidden;
            lblUserLastName.Visibility = System.Windows.Visibility.Hidden;
            lblEmail.Visibility = System.Windows.Visibility.Hidden;
        }

        private void savebtn1_Click(object sender, RoutedEventArgs e)
        {
            // Collapses the sign-in section to 70 and opens the administrator section at 377.334,
            // then marks the sign-in section saved and edited and enables the administrator
            // section.
            gridasexpander1.Height = 70; //updated the height of the grid
            gridexpander2.Height = 377.334; //updated the height of the grid
            editApplicationSignIn.Visibility = System.Windows.Visibility.Visible;
            editApplicationSignIn.IsEnabled = true;
            tick1img.Visibility = System.Windows.Visibility.Visible;
            isApplicationSignInnInfoSave = true;
            isAppSignInEdited = true;
            gridexpander2.IsEnabled = true;
            adminSignInLbl.Opacity = 1;
            // Only one of the two administrator grids is shown: the company grid with first name,
            // last name and user name for rbcompanysignin1, otherwise the user grid with email,
            // first name and last name.
            if ((bool)rbcompanysignin1.IsChecked)
            {

                gridCompanyLogin.Visibility = System.Windows.Visibility.Visible;
                gridUserLogin.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                gridCompanyLogin.Visibility = System.Windows.Visibility.Hidden;
                gridUserLogin.Visibility = System.Windows.Visibility.Visible;
            }

            // savebtn2 starts enabled only when all three boxes of the chosen mode hold text and
            // none of their error flags is set. Example: company mode with first name typed, last
            // name empty and user name prefilled leaves savebtn2 disabled until a last name is
            // typed. With neither radio checked it is enabled.
            if ((bool)rbcompanysignin1.IsChecked)
            {
                if (!string.IsNullOrEmpty(tbfirstname.Text) && !string.IsNullOrEmpty(tblastname.Text) && !string.IsNullOrEmpty(tbusername.Text))
                {
                    if (isValidFirstName || isValidLastname || isvalidUserName)
                    {
                        savebtn2.IsEnabled = false;
                    }
                    else
                    {
                        savebtn2.IsEnabled = true;
                    }
                }
                else
                {
                    savebtn2.IsEnabled = false;
                }
            }
            else if ((bool)rbapplicationsignin.IsChecked)
            {
                if (!string.IsNullOrEmpty(tbUserEmail.Text) && !string.IsNullOrEmpty(tbUserFirstName.Text) &&
                    !string.IsNullOrEmpty(tbUserLastName.Text))
                {
                    if (isValidUserEmail || isValidUserFirstName || isValidUserLastName)
                    {
                        savebtn2.IsEnabled = false;
                    }
                    else
                    {
                        savebtn2.IsEnabled = true;
                    }
                }
                else
                {
                    savebtn2.IsEnabled = false;
                }
            }
            else
            {
                savebtn2.IsEnabled = true;
            }

            // The administrator edit button is hidden because that section is the one now open.
            editAdminInfo.Visibility = System.Windows.Visibility.Hidden;
            // Next comes back here only when the later sections were already saved with no error,
            // as after pressing edit on the sign-in section and saving it again; a company error
            // flag then turns it off again.
            if (isApplicationSignInnInfoSave == true && isAdminInfoSave == true && isCompanyInfoSave == true && isValid == false)
            {
                btnNext.IsEnabled = true;
            }
            if (isvalidCompanyDomain || isValidCompanyName)
            {
                btnNext.IsEnabled = false;
            }
        }

        private void savebtn2_Click(object sender, RoutedEventArgs e)
        {
            // isValid is cleared and both edited flags are set before validation, so an earlier
            // error does not carry into this check and the edit handlers treat both later sections
            // as visited even when validation fails.
            isValid = false;
            isAdminEdited = true;
            isCompanyEdited = true;
            // ValidateAllControls sets the isValid field from the results of all its boxes.
            ValidateAllControls();
            if (!isValid)
            {
                // On success the first two sections collapse to 50 and the company section opens
                // at 366.666, the height editbtn1_Copy1_Click also uses.
                gridasexpander1.Height = 50; //updated the height of the grid
                gridexpander2.Height = 50; //updated the height of the grid
                gridexpander3.Height = 366.666; //updated the height of the grid
                gridexpander3.IsEnabled = true;
                lblCompanyInfo.Opacity = 1;
                editAdminInfo.Visibility = System.Windows.Visibility.Visible;
                tick2img.Visibility = System.Windows.Visibility.Visible;
                // In application sign-in mode the domain row is hidden, matching
                // validateCompanyInformation, which then checks only the company name, and
                // SaveLoginData, which copies no domain in that mode.
                if ((bool)rbapplicationsignin.IsChecked)
                {
                    lblCompanyDomainName.Visibility = System.Windows.Visibility.Hidden;
                    tbCompanyDomainName.Visibility = System.Windows.Visibility.Hidden;
                    errorCompanyDomainName.Visibility = System.Windows.Visibility.Hidden;

                }
                else
                {
                    lblCompanyDomainName.Visibility = System.Windows.Visibility.Visible;
                    tbCompanyDomainName.Visibility = System.Windows.Visibility.Visible;
                    errorCompanyDomainName.Visibility = System.Windows.Visibility.Visible;
                }
                // With the sign-in section also saved, Next is enabled here already, then
                // withdrawn if a company box the mode needs is empty; this tests emptiness only,
                // not the company error flags.
                isAdminInfoSave = true;
                if (isApplicationSignInnInfoSave == true && isAdminInfoSave == true && isValid == false)
                {
                    btnNext.IsEnabled = true;
                    if ((bool)rbapplicationsignin.IsChecked)
                    {
                        if (string.IsNullOrEmpty(tbCompanyName.Text))
                        {
                            btnNext.IsEnabled = false;
                        }
                    }
                    else if ((bool)rbcompanysignin1.IsChecked)
                    {
                        if (string.IsNullOrEmpty(tbCompanyName.Text) || string.IsNullOrEmpty(tbCompanyDomainName.Text))
                        {
                            btnNext.IsEnabled = false;
                        }
                    }
                }
            }
            else
            {
                // On error the section stays open with the error labels set by validateControls,
                // and neither saved flag is set.
                return;
            }
            // The company section is marked saved here as well, so after one error-free save of
            // this section the all-sections checks in savebtn1_Click and savebtn3_Click can pass
            // without savebtn3 having been pressed.
            isCompanyInfoSave = true;
            editCompanyInfo.Visibility = System.Windows.Visibility.Hidden;
        }


        private void savebtn3_Click(object sender, RoutedEventArgs e)
        {
            // Validates the company boxes for the current mode; on success it marks the section
            // saved, shows its edit button and enables Next if the other two sections are saved,
            // and on error it returns with Next left as it was.
            isValid = false;
            isCompanyEdited = true;
            validateCompanyInformation();
            if (!isValid)
            {
                isCompanyInfoSave = true;
                editCompanyInfo.Visibility = System.Windows.Visibility.Visible;
                if (isApplicationSignInnInfoSave == true && isAdminInfoSave == true && isCompanyInfoSave == true && isValid == false)
                {
                    btnNext.IsEnabled = true;
                }
            }
            else
                return;
        }

        private void editbtn1_Click(object sender, RoutedEventArgs e)
        {
            // Reopens the sign-in section at 389.333 and collapses the other two to 50. Saved
            // flags, ticks and Next are left alone, so Next can stay enabled while this section is
            // open.
            gridasexpander1.Height = 389.333; //updated the hight of the grid
            gridexpander2.Height = 50; //updated the height of the grid
            gridexpander3.Height = 50; //updated the height of the grid
            editApplicationSignIn.Visibility = System.Windows.Visibility.Hidden;
            // Edit buttons reappear only for sections whose save button has been pressed since the
            // last radio change.
            if (isAdminEdited)
            {
                editAdminInfo.Visibility = System.Windows.Visibility.Visible;
            }
            if (isCompanyEdited)
            {
                editCompanyInfo.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void editbtn1_Copy_Click(object sender, RoutedEventArgs e)
        {

            // Opens the administrator section at 377.334 and collapses the others to 50, giving
            // edit buttons back to the sections whose save has been pressed.
            gridasexpander1.Height = 50; //updated the height of the grid
            gridexpander2.Height = 377.334; //updated the height of the grid
            gridexpander3.Height = 50; //updated the height of the grid
            editAdminInfo.Visibility = System.Windows.Visibility.Hidden;
            if (isAppSignInEdited)
            {
                editApplicationSignIn.Visibility = System.Windows.Visibility.Visible;
            }
            if (isCompanyEdited)
            {
                editCompanyInfo.Visibility = System.Windows.Visibility.Visible;
            }

            // Next is turned on only when both the sign-in and administrator ticks are visible and
            // the company boxes of the current mode carry no error flag; in application mode the
            // domain flag is ignored because that row is hidden. If either tick is hidden, Next is
            // turned off.
            if (tick1img.Visibility == System.Windows.Visibility.Visible && tick2img.Visibility == System.Windows.Visibility.Visible)
            {
                if ((bool)rbapplicationsignin.IsChecked)
                {
                    if (!isValidCompanyName)
                    {
                        btnNext.IsEnabled = true;
                    }
                }
                else
                {
                    if (!isValidCompanyName && !isvalidCompanyDomain)
                    {
                        btnNext.IsEnabled = true;

                    }
                }
                // The company tick is shown again only when that section has been saved and Next
                // ended up enabled.
                if (isCompanyEdited && btnNext.IsEnabled)
                {
                    tick3img.Visibility = System.Windows.Visibility.Visible;

                }
            }
            else
            {
                btnNext.IsEnabled = false;
            }
        }

        private void editbtn1_Copy1_Click(object sender, RoutedEventArgs e)
        {
            // Opens the company section at 366.666 and collapses the other two; the Next check
            // below matches editbtn1_Copy_Click, except that the company tick is not changed here.
            gridasexpander1.Height = 50; //updated the height of the grid
            gridexpander2.Height = 50; //updated the height of the grid
            gridexpander3.Height = 366.666;
            editCompanyInfo.Visibility = System.Windows.Visibility.Hidden;
            if (isAppSignInEdited)
            {
                editApplicationSignIn.Visibility = System.Windows.Visibility.Visible;
            }
            if (isAdminEdited)
            {
                editAdminInfo.Visibility = System.Windows.Visibility.Visible;
            }
            if (tick1img.Visibility == System.Windows.Visibility.Visible && tick2img.Visibility == System.Windows.Visibility.Visible)
            {
                if ((bool)rbapplicationsignin.IsChecked)
                {
                    if (!isValidCompanyName)
                    {
                        btnNext.IsEnabled = true;
                    }
                }
                else
                {
                    if (!isValidCompanyName && !isvalidCompanyDomain)
                    {
                        btnNext.IsEnabled = true;

                    }
                }
            }
            else
            {
                btnNext.IsEnabled = false;
            }
        }

        private void rbcompanysignin1_Checked(object sender, RoutedEventArgs e)
        {
            // Choosing a sign-in mode restarts the flow: savebtn1 is enabled, the later sections
            // are disabled and dimmed, every tick and later edit button is hidden, all saved and
            // edited flags are cleared and Next is turned off, so all three sections must be saved
            // again. Box contents and error labels are kept.
            savebtn1.IsEnabled = true;
            gridexpander2.IsEnabled = false;
            adminSignInLbl.Opacity = .2;
            gridexpander3.IsEnabled = false;
            lblCompanyInfo.Opacity = .2;
            tick1img.Visibility = System.Windows.Visibility.Hidden;
            tick2img.Visibility = System.Windows.Visibility.Hidden;
            tick3img.Visibility = System.Windows.Visibility.Hidden;
            editAdminInfo.Visibility = System.Windows.Visibility.Hidden;
            editCompanyInfo.Visibility = System.Windows.Visibility.Hidden;
            // Checked before the increment, so the count is 0 on the first selection and only
            // later selections disable the sign-in edit button.
            if (firstTimeSelectedCompanySignInn != 0)
            {
                editApplicationSignIn.IsEnabled = false;
            }
            firstTimeSelectedCompanySignInn++;
            isApplicationSignInnInfoSave = false;
            isAdminInfoSave = false;
            isCompanyInfoSave = false;
            isAppSignInEdited = false;
            isAdminEdited = false;
            isCompanyEdited = false;
            btnNext.IsEnabled = false;
        }

        private void rbapplicationsignin_Checked(object sender, RoutedEventArgs e)
        {
            // Same reset as rbcompanysignin1_Checked, except that the sign-in edit button is
            // disabled on every selection, not only after the first.
            savebtn1.IsEnabled = true;
            gridexpander2.IsEnabled = false;
            adminSignInLbl.Opacity = .2;
            gridexpander3.IsEnabled = false;
            lblCompanyInfo.Opacity = .2;
            tick1img.Visibility = System.Windows.Visibility.Hidden;
            editApplicationSignIn.IsEnabled = false;
            tick1img.Visibility = System.Windows.Visibility.Hidden;
            tick2img.Visibility = System.Windows.Visibility.Hidden;
            tick3img.Visibility = System.Windows.Visibility.Hidden;
            editAdminInfo.Visibility = System.Windows.Visibility.Hidden;
            editCompanyInfo.Visibility = System.Windows.Visibility.Hidden;
            if (firsttimeSeletedAppSignInn != 0)
            {
                editApplicationSignIn.IsEnabled = false;
            }
            firsttimeSeletedAppSignInn++;
            isApplicationSignInnInfoSave = false;
            isAdminInfoSave = false;
            isCompanyInfoSave = false;
            isAppSignInEdited = false;
            isAdminEdited = false;
            isCompanyEdited = false;
            btnNext.IsEnabled = false;

        }

        private void tbfirstname_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Entering any administrator box withdraws that section's saved state: its label
            // appears, Next is turned off and the administrator tick is hidden, so savebtn2 must
            // be pressed again before Next returns.
            lblCompanyFirstName.Visibility = System.Windows.Visibility.Visible;
            btnNext.IsEnabled = false;
            tick2img.Visibility = System.Windows.Visibility.Hidden;
            isAdminInfoSave = false;
        }

        private void tblastname_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            lblCompanyLastName.Visibility = System.Windows.Visibility.Visible;
            btnNext.IsEnabled = false;
            tick2img.Visibility = System.Windows.Visibility.Hidden;
            isAdminInfoSave = false;
        }

        private void tbusername_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Same as the first-name handler; the user name box is prefilled, so its label appears
            // on focus even before anything is typed.
            lblCompanyUserName.Visibility = System.Windows.Visibility.Visible;
            btnNext.IsEnabled = false;
            tick2img.Visibility = System.Windows.Visibility.Hidden;
            isAdminInfoSave = false;
        }

        private void ValidateAllControls()
        {
            if ((bool)rbcompanysignin1.IsChecked)
            {
                // Each box is validated with |=, which always evaluates its right side, so every
                // box of the mode gets its own error label even after an earlier one fails.
                // Example: last name empty, user name and first name filled give true, false,
                // false, so hasError and isValid end as true.
                bool hasError = validateControls(tblastname, CleanTraceInstallerUI.Resources.Resource.LastName_Text, errorLastName, true, false, string.Empty);
                hasError |= validateControls(tbusername, CleanTraceInstallerUI.Resources.Resource.AdminScreen_UserName, errorUserName, true, false, string.Empty);
                hasError |= validateControls(tbfirstname, CleanTraceInstallerUI.Resources.Resource.FirstName_Text, errorFirstName, true, false, string.Empty);
                // Needed because validateControls rewrites isValid on every call; without this
                // line isValid would hold only the first-name result.
                isValid = hasError;
            }
            else if ((bool)rbapplicationsignin.IsChecked)
            {
                string patternEmail = "^[a-zA-Z0-9_.+-]+@[a-zA-Z0-9-]+\\.[a-zA-Z0-9-.]+$";
                bool hasError = validateControls(tbUserEmail, CleanTraceInstallerUI.Resources.Resource.EmailId_Text, errorEmail, true, true, patternEmail);

                hasError |= validateControls(tbUserFirstName, CleanTraceInstallerUI.Resources.Resource.FirstName_Text, errorUserFirstName, true, false, string.Empty);

                hasError |= validateControls(tbUserLastName, CleanTraceInstallerUI.Resources.Resource.LastName_Text, errorUserLastName, true, false, string.Empty);
                // Same combining as the company branch: all three boxes show their errors, and the
                // combined result replaces the value the last call left in isValid.
                isValid = hasError;
            }
        }

        /// <summary>
        /// <para>Display an error message if the textbox you are leaving has error.</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tblastname_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            BrushConverter bc = new BrushConverter();
            tblastname.BorderBrush = (System.Windows.Media.Brush)bc.ConvertFrom("#00a1cf");
            if (!string.IsNullOrEmpty(tblastname.Text))
            {
                tblastname.ToolTip = tblastname.Text;
            }
            else
            {
                tblastname.ToolTip = CleanTraceInstallerUI.Resources.Resource.AdminScreen_LastName;
            }
            // Reset and recomputed on every key release, so the flag follows the current text.
            isValidLastname = false;
            isValidLastname = validateControls(tblastname, CleanTraceInstallerUI.Resources.Resource.LastName_Text, errorLastName, true, false, string.Empty);

            // savebtn2 needs no error in the company-mode trio and text in the other two boxes;
            // this box needs no emptiness test, because an empty required box already sets its own
            // flag. Example: last name now valid but first name empty leaves savebtn2 disabled.
            if (isValidFirstName || isValidLastname || isvalidUserName)
            {
                savebtn2.IsEnabled = false;
            }
            else
            {
                if (string.IsNullOrEmpty(tbusername.Text) || string.IsNullOrEmpty(tbfirstname.Text))
                {
                    savebtn2.IsEnabled = false;
                }
                else
                {
                    savebtn2.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// <para>Display an error message if the textbox you are leaving has error.</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbusername_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            BrushConverter bc = new BrushConverter();
            tbusername.BorderBrush = (Brush)bc.ConvertFrom("#00a1cf");

            if (!string.IsNullOrEmpty(tbusername.Text))
            {
                tbusername.ToolTip = tbusername.Text;
            }
            else
            {
                tbusername.ToolTip = CleanTraceInstallerUI.Resources.Resource.AdminScreen_UserName;
            }
            // Same flow as tblastname_KeyUp; here first and last name are the two boxes that must
            // also hold text.
            isvalidUserName = false;
            isvalidUserName = validateControls(tbusername, CleanTraceInstallerUI.Resources.Resource.AdminScreen_UserName, errorUserName, true, false, string.Empty);



            if (isValidFirstName || isValidLastname || isvalidUserName)
            {
                savebtn2.IsEnabled = false;
            }
            else
            {
                if (string.IsNullOrEmpty(tbfirstname.Text) || string.IsNullOrEmpty(tblastname.Text))
                {
                    savebtn2.IsEnabled = false;
                }
                else
                {
                    savebtn2.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// <para>Display an error message if the textbox you are leaving has error.</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbfirstname_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            BrushConverter bc = new BrushConverter();
            tbfirstname.BorderBrush = (Brush)bc.ConvertFrom("#00a1cf");

            if (!string.IsNullOrEmpty(tbfirstname.Text))
            {
                tbfirstname.ToolTip = tbfirstname.Text;
            }
            else
            {
                tbfirstname.ToolTip = CleanTraceInstallerUI.Resources.Resource.AdminScreen_FirstName;
            }
            // Same flow as tblastname_KeyUp; here last name and user name are the two boxes that
            // must also hold text.
            isValidFirstName = false;
            isValidFirstName = validateControls(tbfirstname, CleanTraceInstallerUI.Resources.Resource.FirstName_Text, errorFirstName, true, false, string.Empty);

            if (isValidFirstName || isValidLastname || isvalidUserName)
            {
                savebtn2.IsEnabled = false;
            }
            else
            {
                if (string.IsNullOrEmpty(tblastname.Text) || string.IsNullOrEmpty(tbusername.Text))
                {
                    savebtn2.IsEnabled = false;
                }
                else
                {
                    savebtn2.IsEnabled = true;
                }
            }
        }

        public bool validateControls(System.Windows.Controls.TextBox formControl, string fieldName, System.Windows.Controls.Label errorLabel, bool required, bool allowRegEx, string pattern)
        {
            // Returns true when the box has an error, setting the error label and a red border;
            // otherwise clears the label, sets a dark gray border and returns false. The result is
            // also written to the shared isValid field, so every call, including those from key-up
            // handlers, replaces whatever isValid held before.
            bool isMatch = false;
            // With an empty pattern IsMatch always returns true; the result only counts when
            // allowRegEx is true, and every caller passing true also passes a pattern.
            isMatch = System.Text.RegularExpressions.Regex.IsMatch(formControl.Text, pattern);
            // Empty text on a required box gives a message built from an asterisk, the field name,
            // a space and the required text. Empty text with required false falls through to the
            // last branch and counts as valid.
            if (formControl.Text == string.Empty && required != false)
            {
                errorLabel.Content = "*" + fieldName + " " + CleanTraceInstallerUI.Resources.Resource.Validation_RequiredText;
                formControl.BorderBrush = System.Windows.Media.Brushes.Red;
                isValid = true;
            }
            else if (formControl.Text != string.Empty && allowRegEx != false && isMatch == false)
            {
                // Because && binds tighter than ||, the email field-name test applies to the ~
                // check only: text containing <, > or % gets the generic message in any field, ~
                // gets it only in the email field, and other pattern failures in the email field
                // get InvalidEmailAddress. Example: x@y has no dot after the @, contains none of
                // these characters, and so shows InvalidEmailAddress.
                if (formControl.Text.Contains("<") || formControl.Text.Contains(">") || formControl.Text.Contains("%") || formControl.Text.Contains("~") && fieldName == CleanTraceInstallerUI.Resources.Resource.EmailId_Text)
                {
                    errorLabel.Content = CleanTraceInstallerUI.Resources.Resource.Validation_EntryNotValidText;
                }
                else if (fieldName == CleanTraceInstallerUI.Resources.Resource.EmailId_Text)
                {
                    errorLabel.Content = CleanTraceInstallerUI.Resources.Resource.InvalidEmailAddress;
                }
                else
                {
                    errorLabel.Content = CleanTraceInstallerUI.Resources.Resource.Validation_EntryNotValidText;
                }
                formControl.BorderBrush = System.Windows.Media.Brushes.Red;
                isValid = true;
            }
            else if (formControl.Text.Contains("<") || formControl.Text.Contains(">") || formControl.Text.Contains("%") || formControl.Text.Contains("~"))
            {
                errorLabel.Content = CleanTraceInstallerUI.Resources.Resource.Validation_EntryNotValidText;
                formControl.BorderBrush = System.Windows.Media.Brushes.Red;
                isValid = true;
            }
            else
            {
                errorLabel.Content = "";
                formControl.BorderBrush = System.Windows.Media.Brushes.DarkGray;
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Turns the first-name box border red when the given text is empty, whichever box that
        /// text came from; non-empty text leaves the border unchanged.
        /// </summary>
        private void GKFCheck(string tbtext)
        {
            if (tbtext == string.Empty)
            {
                tbfirstname.BorderBrush = Brushes.Red;
            }
        }

        private void tbUserEmail_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (!string.IsNullOrEmpty(tbUserEmail.Text))
            {
                tbUserEmail.ToolTip = tbUserEmail.Text;
            }
            else
            {
                tbUserEmail.ToolTip = CleanTraceInstallerUI.Resources.Resource.AdminScreen_EmailAddress;
            }

            isValidUserEmail = false;
            string pattern = "^([A-Za-z0-9_\\-\\.])+\\@([A-Za-z0-9_\\-\\.])+\\.([A-Za-z]{2,})$";
            isValidUserEmail = validateControls(tbUserEmail, CleanTraceInstallerUI.Resources.Resource.EmailId_Text, errorEmail, true, true, pattern);



            // savebtn2 gating for the application-mode trio: no error flag among email, first and
            // last name, and both other boxes filled.
            if (isValidUserFirstName || isValidUserLastName || isValidUserEmail)
            {
                savebtn2.IsEnabled = false;
            }
            else
            {
                if (string.IsNullOrEmpty(tbUserFirstName.Text) || string.IsNullOrEmpty(tbUserLastName.Text))
                {
                    savebtn2.IsEnabled = false;
                }
                else
                {
                    savebtn2.IsEnabled = true;
                }
            }
        }

        private void tbUserFirstName_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (!string.IsNullOrEmpty(tbUserFirstName.Text))
            {
                tbUserFirstName.ToolTip = tbUserFirstName.Text;
            }
            else
            {
                tbUserFirstName.ToolTip = CleanTraceInstallerUI.Resources.Resource.AdminScreen_FirstName;
            }
            // Validated as a required name with no pattern; email and last name must also hold
            // text for savebtn2 to be enabled.
            isValidUserFirstName = validateControls(tbUserFirstName, CleanTraceInstallerUI.Resources.Resource.FirstName_Text, errorUserFirstName, true, false, string.Empty);


            if (isValidUserFirstName || isValidUserLastName || isValidUserEmail)
            {
                savebtn2.IsEnabled = false;
            }
            else
            {
                if (string.IsNullOrEmpty(tbUserEmail.Text) || string.IsNullOrEmpty(tbUserLastName.Text))
                {
                    savebtn2.IsEnabled = false;
                }
                else
                {
                    savebtn2.IsEnabled = true;
                }
            }
        }

        private void tbUserLastName_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (!string.IsNullOrEmpty(tbUserLastName.Text))
            {
                tbUserLastName.ToolTip = tbUserLastName.Text;
            }
            else
            {
                tbUserLastName.ToolTip = CleanTraceInstallerUI.Resources.Resource.AdminScreen_LastName;
            }
            isValidUserLastName = false;
            // Same gating as the email handler, with first name and email as the two boxes that
            // must also hold text.
            isValidUserLastName = validateControls(tbUserLastName, CleanTraceInstallerUI.Resources.Resource.LastName_Text, errorUserLastName, true, false, string.Empty);


            if (isValidUserFirstName || isValidUserLastName || isValidUserEmail)
            {
                savebtn2.IsEnabled = false;
            }
            else
            {
                if (string.IsNullOrEmpty(tbUserFirstName.Text) || string.IsNullOrEmpty(tbUserEmail.Text))
                {
                    savebtn2.IsEnabled = false;
                }
                else
                {
                    savebtn2.IsEnabled = true;
                }
            }
        }

        private void tbUserCompanyName_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }


        /// <summary>
        /// <para>Display an error message if the textbox you are leaving has error.</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbCompanyDomainName_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (!string.IsNullOrEmpty(tbCompanyDomainName.Text))
            {
                tbCompanyDomainName.ToolTip = tbCompanyDomainName.Text;
            }
            else
            {
                tbCompanyDomainName.ToolTip = CleanTraceInstallerUI.Resources.Resource.CompanyDomain_Text;
            }

            // Next follows the company boxes directly: it is enabled whenever neither company flag
            // is set and the administrator tick is visible, and otherwise turned off with the
            // company tick hidden. The sign-in tick and the saved flags are not consulted here.
            isvalidCompanyDomain = false;
            isvalidCompanyDomain = validateControls(tbCompanyDomainName, CleanTraceInstallerUI.Resources.Resource.CompanyDomain_Text, errorCompanyDomainName, true, false, string.Empty);

            if (isvalidCompanyDomain || isValidCompanyName || tick2img.Visibility == System.Windows.Visibility.Hidden)
            {
                btnNext.IsEnabled = false;
                tick3img.Visibility = System.Windows.Visibility.Hidden;



            }
            else
            {
                btnNext.IsEnabled = true;

            }
            // Tab key-up is left unhandled; the Tab key-down for this box is already stopped in
            // tbCompanyDomainName_PreviewKeyDown.
            if (e.Key == Key.Tab)
                e.Handled = false;
        }

        /// <summary>
        /// Enables Next only when both the sign-in and administrator save buttons are enabled, and
        /// disables it otherwise.
        /// </summary>
        private void checkNextBtn()
        {
            if (savebtn2.IsEnabled && savebtn1.IsEnabled)
            {
                btnNext.IsEnabled = true;
            }
            else
            {
                btnNext.IsEnabled = false;
            }
        }

        /// <summary>
        /// <para>Display an error message if the textbox you are leaving has error.</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbCompanyName_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (!string.IsNullOrEmpty(tbCompanyName.Text))
            {
                tbCompanyName.ToolTip = tbCompanyName.Text;
            }
            else
            {
                tbCompanyName.ToolTip = CleanTraceInstallerUI.Resources.Resource.CompanyName_Text;
            }
            isValidCompanyName = false;
            isValidCompanyName = validateControls(tbCompanyName, CleanTraceInstallerUI.Resources.Resource.CompanyName_Text, errorCompanyName, true, false, string.Empty);

            // Parsed as (company mode and domain error) or name error or administrator tick
            // hidden, so a domain error counts only in company sign-in mode, where the domain row
            // is visible. Example: application mode, an earlier domain error flag, a valid name
            // and a visible administrator tick give Next enabled.
            if ((bool)rbcompanysignin1.IsChecked && isvalidCompanyDomain || isValidCompanyName || tick2img.Visibility == System.Windows.Visibility.Hidden)
            {
                btnNext.IsEnabled = false;
                tick3img.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                btnNext.IsEnabled = true;

            }
            if (e.Key == Key.Tab)
                e.Handled = false;
        }

        private void validateCompanyInformation()
        {
            // In application mode only the company name is checked, and isValid takes its result
            // from validateControls's own write. In company mode both boxes are checked with |= so
            // each shows its error, and the combined result is written back because the domain
            // call would otherwise overwrite the name result.
            if ((bool)rbapplicationsignin.IsChecked)
            {
                validateControls(tbCompanyName, CleanTraceInstallerUI.Resources.Resource.CompanyName_Text, errorCompanyName, true, false, string.Empty);
            }
            else
            {
                bool hasError = validateControls(tbCompanyName, CleanTraceInstallerUI.Resources.Resource.CompanyName_Text, errorCompanyName, true, false, string.Empty);
                hasError |= validateControls(tbCompanyDomainName, CleanTraceInstallerUI.Resources.Resource.CompanyDomain_Text, errorCompanyDomainName, true, false, string.Empty);
                isValid = hasError;
            }
        }

        private void tbUserEmail_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {

        }

        private void tbUserEmail_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Like the other administrator focus handlers it clears the saved state of that
            // section, and it also shows the email hint label.
            lblEmail.Visibility = System.Windows.Visibility.Visible;
            lblEmailContent.Visibility = System.Windows.Visibility.Visible;
            btnNext.IsEnabled = false;
            tick2img.Visibility = System.Windows.Visibility.Hidden;
            isAdminInfoSave = false;
        }

        private void tbUserFirstName_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus clears the administrator saved state, so savebtn2 must be pressed again before
            // Next returns.
            lblUserFirstName.Visibility = System.Windows.Visibility.Visible;
            btnNext.IsEnabled = false;
            tick2img.Visibility = System.Windows.Visibility.Hidden;
            isAdminInfoSave = false;
        }

        private void tbfirstname_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Hides the floating label as soon as the box is emptied, including when its text is
            // cleared by code, since TextChanged also fires then.
            if (string.IsNullOrEmpty(tbfirstname.Text))
            {
                lblCompanyFirstName.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void tblastname_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(tblastname.Text))
            {
                lblCompanyLastName.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void tbusername_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(tbusername.Text))
            {
                lblCompanyUserName.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        private void tbUserEmail_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // An emptied email box also hides emailImage.
            if (string.IsNullOrEmpty(tbUserEmail.Text))
            {
                lblEmail.Visibility = System.Windows.Visibility.Hidden;
                emailImage.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void tbUserFirstName_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(tbUserFirstName.Text))
            {
                lblUserFirstName.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void tbUserLastName_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(tbUserLastName.Text))
            {
                lblUserLastName.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void tbCompanyName_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

        }
        private void tbCompanyDomainName_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

        }

        private void tbUserLastName_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Same as the other administrator focus handlers; the tick image is checked for null
            // before it is hidden.
            lblUserLastName.Visibility = System.Windows.Visibility.Visible;
            btnNext.IsEnabled = false;
            if (tick2img != null)
            {
                tick2img.Visibility = System.Windows.Visibility.Hidden;
            }

            isAdminInfoSave = false;
        }

        private void tbCompanyName_GotKeyboardFocus_1(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus into either company box hides the company tick; among these handlers only
            // editbtn1_Copy_Click shows it again.
            if (tick3img != null)
            { tick3img.Visibility = System.Windows.Visibility.Hidden; }
        }

        private void tbCompanyDomainName_GotKeyboardFocus_1(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (tick3img != null)
            { tick3img.Visibility = System.Windows.Visibility.Hidden; }
        }

        /// <summary>
        /// Copy the value from the gui to entity reference.
        /// </summary>
        private void SaveLoginData()
        {
            // Application sign-in stores first name, last name, email and company with
            // LoginMode.Lan; company sign-in stores first name, last name, user name, company and
            // domain with LoginMode.Server. Values are trimmed, so a name typed with surrounding
            // spaces is saved without them. With neither button checked nothing is written, and
            // fields of the other mode keep what the installer already held.
            if ((bool)rbapplicationsignin.IsChecked)
            {
                installer.FirstName = tbUserFirstName.Text.Trim();
                installer.LastName = tbUserLastName.Text.Trim();
                installer.EmailAddress = tbUserEmail.Text.Trim();
                installer.CompanyName = tbCompanyName.Text.Trim();
                installer.LoginMode = LoginMode.Lan;
            }
            else if ((bool)rbcompanysignin1.IsChecked)

            {
                installer.FirstName = tbfirstname.Text.Trim();
                installer.LastName = tblastname.Text.Trim();
                installer.UserName = tbusername.Text.Trim();
                installer.CompanyName = tbCompanyName.Text.Trim();
                installer.DomainName = tbCompanyDomainName.Text.Trim();
                installer.LoginMode = LoginMode.Server;
            }
        }



        private void AdministratorOptionsPage_IsVisibleChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Labels are reloaded on every visibility change, both when the window is shown and
            // when it is hidden.
            LoadResources();
            // Boxes are refilled only when installer.isFromReviewInstall is set; the navigation
            // handlers on this screen clear it before leaving.
            if (!installer.isFromReviewInstall)
            {
                return;
            }

            if (installer != null)
            {
                // The refill follows the mode checked now; a null installer value leaves its box
                // as it is, and the domain box is refilled in both modes although only company
                // sign-in saves a domain.
                if ((bool)rbapplicationsignin.IsChecked)
                {
                    if (installer.FirstName != null)
                    {
                        tbUserFirstName.Text = installer.FirstName;
                        tbUserFirstName.ToolTip = installer.FirstName;
                    }
                    if (installer.LastName != null)
                    {
                        tbUserLastName.Text = installer.LastName;
                        tbUserLastName.ToolTip = installer.LastName;
                    }
                    if (installer.EmailAddress != null)
                    {
                        tbUserEmail.Text = installer.EmailAddress;
                        tbUserEmail.ToolTip = installer.EmailAddress;
                    }
                    if (installer.DomainName != null)
                    {
                        tbCompanyDomainName.Text = installer.DomainName;
                        tbCompanyDomainName.ToolTip = installer.DomainName;
                    }
                    if (installer.CompanyName != null)
                    {
                        tbCompanyName.Text = installer.CompanyName;
                        tbCompanyName.ToolTip = installer.CompanyName;
                    }
                }
                else if ((bool)rbcompanysignin1.IsChecked)
                {
                    if (installer.FirstName != null)
                    {
                        tbfirstname.Text = installer.FirstName;
                        tbfirstname.ToolTip = installer.FirstName;
                    }
                    if (installer.LastName != null)
                    {
                        tblastname.Text = installer.LastName;
                        tblastname.ToolTip = installer.LastName;
                    }
                    if (installer.UserName != null)
                    {
                        tbusername.Text = installer.UserName;
                        tbusername.ToolTip = installer.UserName;
                    }
                    if (installer.DomainName != null)
                    {
                        tbCompanyDomainName.Text = installer.DomainName;
                        tbCompanyDomainName.ToolTip = installer.DomainName;
                    }
                    if (installer.CompanyName != null)
                    {
                        tbCompanyName.Text = installer.CompanyName;
                        tbCompanyName.ToolTip = installer.CompanyName;
                    }
                }
            }

        }

        /// <summary>
        /// handles previous button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            // savebtn2 is re-enabled and the review flag cleared before CommonHelper.ShowStep
            // moves to the database options screen.
            savebtn2.IsEnabled = true;
            installer.isFromReviewInstall = false;
            CommonHelper.ShowStep(step.PreviousStep);
            // Hide rather than Close, because the Closing handler would cancel a close; hiding
            // leaves this window's controls and fields as they are.
            this.Hide();
        }

        /// <summary>
        /// Event to allow screen navigation to next page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Proceeds only when isValid is false, that is, when the last validation to run, from
            // any handler, found no error; the values are copied into the installer before
            // ShowStep opens the review screen.
            if (!isValid)
            {
                SaveLoginData();
                installer.isFromReviewInstall = false;
                CommonHelper.ShowStep(step.NextStep);
                this.Hide();
            }
        }

        /// <summary>
        /// Event to cancel the installation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shows the same dialog as the Closing handler but neither closes nor hides this
                // window; a failure is only logged, without the message box that the Closing
                // handler shows.
                CustomMessageBox customMessageBox = new CustomMessageBox
                {
                    Owner = this
                };
                customMessageBox.ShowDialog();
            }
            catch (Exception ex)
            {
                Torrador.Healthcare.Spark.Business.Utility.SaveLogData("Error Msg : " + ex.Message + "/--/ InnerMessage : " + ex.InnerException);

            }

        }

        private void tbusername_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Leaving an empty box hides its floating label again; a box with text keeps it.
            if (string.IsNullOrEmpty(tbusername.Text))
            {
                lblCompanyUserName.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void tblastname_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(tblastname.Text))
            {
                lblCompanyLastName.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void tbfirstname_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(tbfirstname.Text))
            {
                lblCompanyFirstName.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void tbUserLastName_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {

            if (string.IsNullOrEmpty(tbUserLastName.Text))
            {
                lblUserLastName.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void tbUserFirstName_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(tbUserFirstName.Text))
            {
                lblUserFirstName.Visibility = System.Windows.Visibility.Hidden;
            }
        }


        private void tbUserEmail_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(tbUserEmail.Text))
            {
                lblEmail.Visibility = System.Windows.Visibility.Hidden;
            }


        }

        private void AdministratorOptionsPage_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var k = e.Key;
        }

        private void tbCompanyName_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Tab is swallowed only in application sign-in mode, where the domain row is hidden;
            // handling it in the preview stage stops the key-down that drives WPF focus movement,
            // so focus stays in this box, while in company mode Tab moves focus normally.
            if ((bool)rbapplicationsignin.IsChecked)
            {
                if (e.Key == Key.Tab)
                {
                    e.Handled = true;
                }
            }

        }

        private void tbCompanyDomainName_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Tab is always marked handled here, so focus does not move out of the domain box by
            // Tab.
            if (e.Key == Key.Tab)
            {
                e.Handled = true;
            }
        }

        private void tbusername_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Tab is marked handled in the preview stage, so focus stays in the user name box.
            if (e.Key == Key.Tab)
            {
                e.Handled = true;
            }
        }

        private void tbUserLastName_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Tab is marked handled in the preview stage, so focus stays in the user last-name
            // box.
            if (e.Key == Key.Tab)
            {
                e.Handled = true;
            }
        }

        private void rbcompanysignin1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Tab is marked handled, so focus does not leave this radio button by Tab.
            if (e.Key == Key.Tab)
            {
                e.Handled = true;
            }
        }

        private void rbapplicationsignin_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Tab is marked handled, so focus does not leave this radio button by Tab.
            if (e.Key == Key.Tab)
            {
                e.Handled = true;
            }
        }

        private void DummyTextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Tab is marked handled, so focus does not leave DummyTextBox by Tab.
            if (e.Key == Key.Tab)
            {
                e.Handled = true;
            }
        }
    }
}
