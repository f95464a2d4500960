namespace Torrador.Healthcare.Spark.Web.App_LocalResources {
    using System;
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to File Type.
        /// </summary>
        public static string FileTypeText {
            get {
                return ResourceManager.GetString("FileTypeText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Off.
        /// </summary>
        public static string Filter_off {
            get {
                return ResourceManager.GetString("Filter_off", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Randomization.
        /// </summary>
        public static string filter_randomization {
            get {
                return ResourceManager.GetString("filter_randomization", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Text.
        /// </summary>
        public static string filter_text {
            get {
                return ResourceManager.GetString("filter_text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Final Test.
        /// </summary>
        public static string final_test {
            get {
                return ResourceManager.GetString("final_test", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to First &amp; Final &amp; Retest.
        /// </summary>
        public static string FinalandRetest {
            get {
                return ResourceManager.GetString("FinalandRetest", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Finish.
        /// </summary>
        public static string FinishText {
            get {
                return ResourceManager.GetString("FinishText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Firmware Version.
        /// </summary>
        public static string Firmware_Version {
            get {
                return ResourceManager.GetString("Firmware_Version", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Firmware:.
        /// </summary>
        public static string FirmwareText {
            get {
                return ResourceManager.GetString("FirmwareText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to First Test.
        /// </summary>
        public static string first_test {
            get {
                return ResourceManager.GetString("first_test", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to First test history.
        /// </summary>
        public static string First_test_history_Text {
            get {
                return ResourceManager.GetString("First_test_history_Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to First &amp; Final.
        /// </summary>
        public static string FirstandFinal {
            get {
                return ResourceManager.GetString("FirstandFinal", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to First &amp; Retest.
        /// </summary>
        public static string FirstandRetest {
            get {
                return ResourceManager.GetString("FirstandRetest", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to First Test Pass %.
        /// </summary>
        public static string FirstTestPassPercentage_Text {
            get {
                return ResourceManager.GetString("FirstTestPassPercentage_Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Five Months.
        /// </summary>
        public static string fiveMonth {
            get {
                return ResourceManager.GetString("fiveMonth", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to For more information or training questions, Contact your representative:.
        /// </summary>
        public static string Footer_3M_Text {
            get {
                return ResourceManager.GetString("Footer_3M_Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Forgot Password.
        /// </summary>
        public static string Forgot_password {
            get {
                return ResourceManager.GetString("Forgot_password", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Forgot Password.
        /// </summary>
        public static string Forgot_password_Content {
            get {
                return ResourceManager.GetString("Forgot_password_Content", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Please provide users login email address that you have on our system to send a Password Reset link to their registered email account.
        /// </summary>
        public static string Forgot_Password_Content_text {
            get {
                return ResourceManager.GetString("Forgot_Password_Content_text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Attempt 1.
        /// </summary>
        public static string ForgotPassword_Attempt1 {
            get {
                return ResourceManager.GetString("ForgotPassword_Attempt1", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Attempt 2.
        /// </summary>
        public static string ForgotPassword_Attempt2 {
            get {
                return ResourceManager.GetString("ForgotPassword_Attempt2", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Attempt 3.
        /// </summary>
        public static string ForgotPassword_Attempt3 {
            get {
                return ResourceManager.GetString("ForgotPassword_Attempt3", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Please enter your email address below.  We will send a password reset link to your registered email account.  .
        /// </summary>
        public static string ForgotPasswordPara1Text {
            get {
                return ResourceManager.GetString("ForgotPasswordPara1Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Please provide your login email address that you have on our system to send a Password Reset link to your registered email account.
        /// </summary>
        public static string ForgotPasswordParaText {
            get {
                return ResourceManager.GetString("ForgotPasswordParaText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Forgot Password ?.
        /// </summary>
        public static string ForgotPwdLinkText {
            get {
                return ResourceManager.GetString("ForgotPwdLinkText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Format: MM/TT/JJJJ.
        /// </summary>
        public static string FormatText {
            get {
                return ResourceManager.GetString("FormatText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Four Months.
        /// </summary>
        public static string fourMonth {
            get {
                return ResourceManager.GetString("fourMonth", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Secret answer is blank.
        /// </summary>
        public static string FrgPass_BlankAnswerErr {
            get {
                return ResourceManager.GetString("FrgPass_BlankAnswerErr", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string FrgPass_Cancel {
            get {
                return ResourceManager.GetString("FrgPass_Cancel", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Forgot Password.
        /// </summary>
        public static string FrgPass_Heading {
            get {
                return ResourceManager.GetString("FrgPass_Heading", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Answer is wrong.
        /// </summary>
        public static string FrgPass_IncorrectAnsErr {
            get {
                return ResourceManager.GetString("FrgPass_IncorrectAnsErr", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Forgot Password.
        /// </summary>
        public static string FrgPass_PageTitle {
            get {
                return ResourceManager.GetString("FrgPass_PageTitle", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Password recovery is not supported for this membership.
        /// </summary>
        public static string FrgPass_RecoveryNotSetErr {
            get {
                return ResourceManager.GetString("FrgPass_RecoveryNotSetErr", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Answer:.
        /// </summary>
        public static string FrgPass_SecretAns {
            get {
                return ResourceManager.GetString("FrgPass_SecretAns", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Question:.
        /// </summary>
        public static string FrgPass_SecretQues {
            get {
                return ResourceManager.GetString("FrgPass_SecretQues", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to User name is blank.
        /// </summary>
        public static string FrgPass_UsernameBlankErr {
            get {
                return ResourceManager.GetString("FrgPass_UsernameBlankErr", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to User name you entered could not be found.  Please check the spelling and try again.
        /// </summary>
        public static string FrgPass_UserNameErr {
            get {
                return ResourceManager.GetString("FrgPass_UserNameErr", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to User Not Found.
        /// </summary>
        public static string FrgPass_UsrNotFound {
            get {
                return ResourceManager.GetString("FrgPass_UsrNotFound", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to F.
        /// </summary>
        public static string Friday_Abbreviation_MSS_Report {
            get {
                return ResourceManager.GetString("Friday_Abbreviation_MSS_Report", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Friday.
        /// </summary>
        public static string Friday_Text {
            get {
                return ResourceManager.GetString("Friday_Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to F.
        /// </summary>
        public static string FText {
            get {
                return ResourceManager.GetString("FText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to *.
        /// </summary>
        public static string Ftext1 {
            get {
                return ResourceManager.GetString("Ftext1", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to GB.
        /// </summary>
        public static string GB_Text {
            get {
                return ResourceManager.GetString("GB_Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to This operation is not supported.
        /// </summary>
        public static string General_Exception {
            get {
                return ResourceManager.GetString("General_Exception", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to General Information.
        /// </summary>
        public static string General_information {
            get {
                return ResourceManager.GetString("General_information", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Generate Password.
        /// </summary>
        public static string Generate_Password {
            get {
                return ResourceManager.GetString("Generate_Password", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Back.
        /// </summary>
        public static string Global_Back_Text {
            get {
                return ResourceManager.GetString("Global_Back_Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Got it.
        /// </summary>
        public static string Got_it_button_text {
            get {
                return ResourceManager.GetString("Got_it_button_text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Greater Than or Equal To.
        /// </summary>
        public static string Greater_Than_Text {
            get {
                return ResourceManager.GetString("Greater_Than_Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Showing {0} of {1}  {2} .
        /// </summary>
        public static string GridPagingText1 {
            get {
                return ResourceManager.GetString("GridPagingText1", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Hardware Version.
        /// </summary>
        public static string Hardware_Version {
            get {
                return ResourceManager.GetString("Hardware_Version", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Hardware:.
        /// </summary>
        public static string HardwareText {
            get {
                return ResourceManager.GetString("HardwareText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Hide test points.
        /// </summary>
        public static string Hide_Text_Filter {
            get {
                return ResourceManager.GetString("Hide_Text_Filter", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Hide Inactive Test Types.
        /// </summary>
        public static string HideInactiveTestType_Link {
            get {
                return ResourceManager.GetString("HideInactiveTestType_Link", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Hide Inactive Test Variables.
        /// </summary>
        public static string HideInactiveTestVariable_Link {
            get {
                return ResourceManager.GetString("HideInactiveTestVariable_Link", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Hide Inactive Spark User.
        /// </summary>
        public static string HideInactiveUserLink {
            get {
                return ResourceManager.GetString("HideInactiveUserLink", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Hint Header.
        /// </summary>
        public static string Hint_Head {
            get {
                return ResourceManager.GetString("Hint_Head", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Hint Text.
        /// </summary>
        public static string Hint_Text {
            get {
                return ResourceManager.GetString("Hint_Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Home.
        /// </summary>
        public static string Home_Introduction2_PageTitle {
            get {
                return ResourceManager.GetString("Home_Introduction2_PageTitle", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Home.
        /// </summary>
        public static string Home_PageTitle {
            get {
                return ResourceManager.GetString("Home_PageTitle", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Re-send password reset email.
        /// </summary>
        public static string IdidntreceivemyemailText {
            get {
                return ResourceManager.GetString("IdidntreceivemyemailText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Logo Image.
        /// </summary>
        public static string ImageHeader {
            get {
                return ResourceManager.GetString("ImageHeader", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to The image dimensions exceeded the acceptable limits (max 272px X max 149px), please reduce the dimensions to the specified limits and try again.
        /// </summary>
        public static string ImageSizeErrorMessage {
            get {
                return ResourceManager.GetString("ImageSizeErrorMessage", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to maximum allowed dimension (272px X 149px).
        /// </summary>
        public static string ImageSizeInfoMessage {
            get {
                return ResourceManager.GetString("ImageSizeInfoMessage", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Import failed.
        /// </summary>
        public static string Import_info_message1 {
            get {
                return ResourceManager.GetString("Import_info_message1", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to This file is not in the correct format. Please choose a different file to import test points or{0} correct the format of your current file. Only{0} the first{1} learning tests will be imported.  Learning tests beyond the{2} 25 test limit were not imported.
        /// </summary>
        public static string Import_info_message2 {
            get {
                return ResourceManager.GetString("Import_info_message2", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to There are some errors, please clik Error File Hyperlink with the issues which are found{0}while parsing the import file. You may import this spreadsheet again once you have corrected the issuesand needed the hints provided on the Error File Hyperlink..
        /// </summary>
        public static string Import_info_msg3 {
            get {
                return ResourceManager.GetString("Import_info_msg3", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to This file is not in the proper format.  Please choose a different file to import locations and facilities.  You may{0} need to either complete column headers or filter only for Active{0} facilities.
        /// </summary>
        public static string Import_info_msg4 {
            get {
                return ResourceManager.GetString("Import_info_msg4", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Import Failed.
        /// </summary>
        public static string Import_info_title {
            get {
                return ResourceManager.GetString("Import_info_title", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Import Complete.
        /// </summary>
        public static string Importcomplete_Text {
            get {
                return ResourceManager.GetString("Importcomplete_Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Import More Test Point Data.
        /// </summary>
        public static string ImportMoreData_ButtonText {
            get {
                return ResourceManager.GetString("ImportMoreData_ButtonText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Test points for this sample plan were imported successfully.
        /// </summary>
        public static string ImportSuccessMessage {
            get {
                return ResourceManager.GetString("ImportSuccessMessage", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Your were unable to log into your organization due to your user account has either been deactivated or locked.  Please contact your client adminstrator to reactivate your account.
        /// </summary>
        public static string InactiveOrLockedClientAdminMsg {
            get {
                return ResourceManager.GetString("InactiveOrLockedClientAdminMsg", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to This sample plan is currently inactive..
        /// </summary>
        public static string InActiveSamplePlanWarningMsg {
            get {
                return ResourceManager.GetString("InActiveSamplePlanWarningMsg", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to This sample plan is currently inactive.  You will need to re-activate the plan to make any changes..
        /// </summary>
        public static string InactiveSPDisableMessage {
            get {
                return ResourceManager.GetString("InactiveSPDisableMessage", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Hide Inactive Evaluation Leads, Technicians, and Inspection Personnel.
        /// </summary>
        public static string InactiveUserLink {
            get {
                return ResourceManager.GetString("InactiveUserLink", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to This test point will display in the PDF report.
        /// </summary>
        public static string IncludeItemInPDF {
            get {
                return ResourceManager.GetString("IncludeItemInPDF", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Include Retest.
        /// </summary>
        public static string IncludeRetest {
            get {
                return ResourceManager.GetString("IncludeRetest", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Infection Rate %.
        /// </summary>
        public static string InFailRate_Text {
            get {
                return ResourceManager.GetString("InFailRate_Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Import Format Rules for Spreadsheet.
        /// </summary>
        public static string Information_formats {
            get {
                return ResourceManager.GetString("Information_formats", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Installation Instructions.
        /// </summary>
        public static string InstallationInstructions_Text {
            get {
                return ResourceManager.GetString("InstallationInstructions_Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Introduction.
        /// </summary>
        public static string Introduction_Title {
            get {
                return ResourceManager.GetString("Introduction_Title", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Invalid.
        /// </summary>
        public static string Invalid_text {
            get {
                return ResourceManager.GetString("Invalid_text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Reset URL is invalid.
        /// </summary>
        public static string InvalidResetUrl {
            get {
                return ResourceManager.GetString("InvalidResetUrl", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Invert.
        /// </summary>
        public static string Invert_Text {
            get {
                return ResourceManager.GetString("Invert_Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Are there more locations below Level-1 in your organization?.
        /// </summary>
        public static string Is_More_Locations_Text {
            get {
                return ResourceManager.GetString("Is_More_Locations_Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to item.
        /// </summary>
        public static string item_text {
            get {
                return ResourceManager.GetString("item_text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to items.
        /// </summary>
        public static string items_text {
            get {
                return ResourceManager.GetString("items_text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to January.
        /// </summary>
        public static string January {
            get {
                return ResourceManager.GetString("January", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to This site uses javascript extensively.  Please turn off java script blocking software for it to function properly.
        /// </summary>
        public static string JavascriptDisabledMessage {
            get {
                return ResourceManager.GetString("JavascriptDisabledMessage", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to July.
        /// </summary>
        public static string July {
            get {
                return ResourceManager.GetString("July", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to June.
        /// </summary>
        public static string June {
            get {
                return ResourceManager.GetString("June", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to KB.
        /// </summary>
        public static string KB_Text {
            get {
                return ResourceManager.GetString("KB_Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Language field is blank.
        /// </summary>
        public static string Language_Blank {
            get {
                return ResourceManager.GetString("Language_Blank", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Last SyncDate.
        /// </summary>
        public static string Last_SyncDate {
            get {
                return ResourceManager.GetString("Last_SyncDate", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Please contact Education if a new administrator is needed..
        /// </summary>
        public static string LastAdmin_Message_second {
            get {
                return ResourceManager.GetString("LastAdmin_Message_second", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to You are not allowed to change or deactivate the roles for your user account{0} because you are the last remaining Client Admin. This organization must have at least{0}one Client Admin at all times{0}..
        /// </summary>
        public static string LastAdmin_Message1 {
            get {
                return ResourceManager.GetString("LastAdmin_Message1", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Thoroughness Verification Tool.
        /// </summary>
        public static string LastAdmin_Message2 {
            get {
                return ResourceManager.GetString("LastAdmin_Message2", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Thoroughness Verification Tool.
        /// </summary>
        public static string LastAdmin_Message3 {
            get {
                return ResourceManager.GetString("LastAdmin_Message3", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Important Information!.
        /// </summary>
        public static string LastAdmin_Title {
            get {
                return ResourceManager.GetString("LastAdmin_Title", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Last Sync Date.
        /// </summary>
        public static string LastLoginDateAndTime {
            get {
                return ResourceManager.GetString("LastLoginDateAndTime", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Previous Month.
        /// </summary>
        public static string lastMonth {
            get {
                return ResourceManager.GetString("lastMonth", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Last viewed.
        /// </summary>
        public static string LastViewed {
            get {
                return ResourceManager.GetString("LastViewed", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Last visited on:.
        /// </summary>
        public static string LastVisitedOn {
            get {
                return ResourceManager.GetString("LastVisitedOn", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Organization: .
        /// </summary>
        public static string Layout_ChangeOrganizationText {
            get {
                return ResourceManager.GetString("Layout_ChangeOrganizationText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to My Profile.
        /// </summary>
        public static string Layout_MyProfileText {
            get {
                return ResourceManager.GetString("Layout_MyProfileText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Add Test Type.
        /// </summary>
        public static string Lbl_Add_test_type {
            get {
                return ResourceManager.GetString("Lbl_Add_test_type", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Ends.
        /// </summary>
        public static string lbl_Ends {
            get {
                return ResourceManager.GetString("lbl_Ends", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Ends On.
        /// </summary>
        public static string lbl_EndsOn {
            get {
                return ResourceManager.GetString("lbl_EndsOn", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Repeats.
        /// </summary>
        public static string lbl_Repeats {
            get {
                return ResourceManager.GetString("lbl_Repeats", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Starts.
        /// </summary>
        public static string lbl_Starts {
            get {
                return ResourceManager.GetString("lbl_Starts", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to login using your LDAP Active Directory credentials.
        /// </summary>
        public static string LDAPLoginHeadingText {
            get {
                return ResourceManager.GetString("LDAPLoginHeadingText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Passwords are securely managed using your organizations Active Directory	.
        /// </summary>
        public static string LDAPPasswordParagraph {
            get {
                return ResourceManager.GetString("LDAPPasswordParagraph", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to To access this feature ...
        /// </summary>
        public static string LDAPWelcomeText {
            get {
                return ResourceManager.GetString("LDAPWelcomeText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Yes, leave site.
        /// </summary>
        public static string Leave {
            get {
                return ResourceManager.GetString("Leave", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to You are leaving the Spark&apos;s browser-based software.  Click CONTINUE to leave the site or CANCEL to remain on the current page..
        /// </summary>
        public static string Leave_Label {
            get {
                return ResourceManager.GetString("Leave_Label", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to leavesuregotopage.
        /// </summary>
        public static string Leave_page {
            get {
                return ResourceManager.GetString("Leave_page", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to No, return to site.
        /// </summary>
        public static string Leave_setup {
            get {
                return ResourceManager.GetString("Leave_setup", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to You are leaving the Spark&apos;s browser-based software.  Click CONTINUE to leave the site or CANCEL to remain on the current page..
        /// </summary>
        public static string LeavePage__Content {
            get {
                return ResourceManager.GetString("LeavePage__Content", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Missed.
        /// </summary>
        public static string Legend_Missed {
            get {
                return ResourceManager.GetString("Legend_Missed", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Pass.
        /// </summary>
        public static string Legend_Pass {
            get {
                return ResourceManager.GetString("Legend_Pass", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Legend:.
        /// </summary>
        public static string Legend_Text {
            get {
                return ResourceManager.GetString("Legend_Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Untested.
        /// </summary>
        public static string Legend_Untested {
            get {
                return ResourceManager.GetString("Legend_Untested", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Less Than or Equal To.
        /// </summary>
        public static string Less_Than_Text {
            get {
                return ResourceManager.GetString("Less_Than_Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Less Details...
        /// </summary>
        public static string LessDetailsText {
            get {
                return ResourceManager.GetString("LessDetailsText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to In around 30 minutes, you will receive an email for resetting your password..
        /// </summary>
        public static string LetstryagainPara1Text {
            get {
                return ResourceManager.GetString("LetstryagainPara1Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to In the following email, please click the reset link provided to reset your password..
        /// </summary>
        public static string LetstryagainPara2Text {
            get {
                return ResourceManager.GetString("LetstryagainPara2Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to In the following email, please click the reset link provided to reset your password..
        /// </summary>
        public static string LetstryagainPara3Text {
            get {
                return ResourceManager.GetString("LetstryagainPara3Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Let&apos;s try again.
        /// </summary>
        public static string LetstryagainText {
            get {
                return ResourceManager.GetString("LetstryagainText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Add.
        /// </summary>
        public static string Level_Add {
            get {
                return ResourceManager.GetString("Level_Add", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Delete.
        /// </summary>
        public static string Level_Delete {
            get {
                return ResourceManager.GetString("Level_Delete", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Organizational Configuration.
        /// </summary>
        public static string Level_Header {
            get {
                return ResourceManager.GetString("Level_Header", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string Level_Name {
            get {
                return ResourceManager.GetString("Level_Name", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Add button is disabled until name of last level is added..
        /// </summary>
        public static string Level_NoAdd {
            get {
                return ResourceManager.GetString("Level_NoAdd", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Last level cant be removed..
        /// </summary>
        public static string Level_NoDelete {
            get {
                return ResourceManager.GetString("Level_NoDelete", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Update.
        /// </summary>
        public static string Level_Update {
            get {
                return ResourceManager.GetString("Level_Update", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Level 1 Name.
        /// </summary>
        public static string Level1 {
            get {
                return ResourceManager.GetString("Level1", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Organizational Configuration  is  your organization&apos;s hierarchical structure. One of the cornerstones of  The Spark is the web-enabled platform for your organization wide population and analysis of test results. So naming your levels correctly allows for complete flexibility when it comes to managing samples, locations, users, and facilities..
        /// </summary>
        public static string level1_hint_substring1 {
            get {
                return ResourceManager.GetString("level1_hint_substring1", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to  This hierarchal structure can never be changed, so it is vitally important that you test points for accuracy..
        /// </summary>
        public static string level1_hint_substring2 {
            get {
                return ResourceManager.GetString("level1_hint_substring2", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Each organization can only have one hierarchy which is currently used company wide, so this configurational set up can not be modified, once it has been set.&lt;a href=&quot;#m&quot; class=&quot;expandmore&quot;&gt;... More&lt;/a&gt;.
        /// </summary>
        public static string level1_hint_substring3 {
            get {
                return ResourceManager.GetString("level1_hint_substring3", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Organization Hierarchy Configuration.
        /// </summary>
        public static string level1_hint_title {
            get {
                return ResourceManager.GetString("level1_hint_title", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Example: Company Name.
        /// </summary>
        public static string level1Name_example {
            get {
                return ResourceManager.GetString("level1Name_example", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to File import was not completed successfully.  Please download and review the .
        /// </summary>
        public static string level1SuccessImportMsgPart1 {
            get {
                return ResourceManager.GetString("level1SuccessImportMsgPart1", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to  file for information about why the file could not be imported.  Please correct any errors in the upload file and try again..
        /// </summary>
        public static string level1SuccessImportMsgPart2 {
            get {
                return ResourceManager.GetString("level1SuccessImportMsgPart2", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Level 1 (top tier) names are for high level groupings, such as United States/Mexico instead of Orlando/Phoenix/Mexico City. Additional lower level groupings will be*recorded at the Level 2-5 prompts..
        /// </summary>
        public static string Level1Text {
            get {
                return ResourceManager.GetString("Level1Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Level 2 Name.
        /// </summary>
        public static string Level2 {
            get {
                return ResourceManager.GetString("Level2", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Level 2 is the first tier of groupings for units  of analysis/reports below Level 1. For example Orlando or Phoenix may be Level 2 with the higher level grouping of United States that may be named for it at Level 1 This entry is always required. Required level naming fields have an asterisk (*) next to them in the application..
        /// </summary>
        public static string Level2Text {
            get {
                return ResourceManager.GetString("Level2Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Level 3 Name.
        /// </summary>
        public static string Level3 {
            get {
                return ResourceManager.GetString("Level3", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Level 3 is the second tier of groupings for unitsof analysis/reports below Level 1. For example Orlando or Phoenix may be Level 2/3 with the higher level grouping of United States that may be named for it at Level 1This entry is always required. Required level naming fields have an asterisk (*) next to them in the application..
        /// </summary>
        public static string Level3Text {
            get {
                return ResourceManager.GetString("Level3Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Level 4 Name.
        /// </summary>
        public static string Level4 {
            get {
                return ResourceManager.GetString("Level4", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Level 4 is the third tier of groupings for unitsof analysis/reports below Level 1. For example Orlando or Phoenix may be Level 2/3/4 with the higher level grouping of United States that may be named for it at Level 1This entry is always required. Required level naming fields have an asterisk (*) next to them in the application..
        /// </summary>
        public static string Level4Text {
            get {
                return ResourceManager.GetString("Level4Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Level 5 Name.
        /// </summary>
        public static string Level5 {
            get {
                return ResourceManager.GetString("Level5", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Level One Organizational Configuration.
        /// </summary>
        public static string LevelOneTableHeading {
            get {
                return ResourceManager.GetString("LevelOneTableHeading", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to View Spark User Manual.
        /// </summary>
        public static string linkViewUserManual {
            get {
                return ResourceManager.GetString("linkViewUserManual", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Sample Plan Number.
        /// </summary>
        public static string ListTestPts_FirstColumnName {
            get {
                return ResourceManager.GetString("ListTestPts_FirstColumnName", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Override ?.
        /// </summary>
        public static string ListTestPts_FourthColumnName {
            get {
                return ResourceManager.GetString("ListTestPts_FourthColumnName", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        public static string ListTestPts_SecondColumnName {
            get {
                return ResourceManager.GetString("ListTestPts_SecondColumnName", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Name your test type&apos;s (e.g. Surface, Air, or Water).  This information will display on the luminometer when the technician performs a test..
        /// </summary>
        public static string LM_TipMessage1 {
            get {
                return ResourceManager.GetString("LM_TipMessage1", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Describe Your Test Method.
        /// </summary>
        public static string LM_TipSubTitle {
            get {
                return ResourceManager.GetString("LM_TipSubTitle", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Testing for Surface/Air/Water Testing Methods.
        /// </summary>
        public static string LM_TipTitle {
            get {
                return ResourceManager.GetString("LM_TipTitle", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Older LM1 model luminometers can not display more than eight characters..
        /// </summary>
        public static string LM1Compatible {
            get {
                return ResourceManager.GetString("LM1Compatible", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to For older LM1 model luminometers.<br />Schools/Districts should not exceed 8 characters due to display limitations on the luminometers.<br />Companies should not exceed 8 characters due to display limitations on the older LM1 model luminometers..
        /// </summary>
        public static string LM1CompatibleTooltip {
            get {
                return ResourceManager.GetString("LM1CompatibleTooltip", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to PIN must be exactly 4 numeric digits..
        /// </summary>
        public static string LmPin_ErrorMsg {
            get {
                return ResourceManager.GetString("LmPin_ErrorMsg", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Importing...    Estimated time until process is complete.
        /// </summary>
        public static string Loading_1ProgressBarMsg {
            get {
                return ResourceManager.GetString("Loading_1ProgressBarMsg", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Estimated time until process is complete.
        /// </summary>
        public static string Loading_2ProgressBarMsg {
            get {
                return ResourceManager.GetString("Loading_2ProgressBarMsg", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Add.
        /// </summary>
        public static string Loc_Add {
            get {
                return ResourceManager.GetString("Loc_Add", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Delete.
        /// </summary>
        public static string Loc_Delete {
            get {
                return ResourceManager.GetString("Loc_Delete", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Locations and Facilities.
        /// </summary>
        public static string Loc_facilities {
            get {
                return ResourceManager.GetString("Loc_facilities", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Facility Name.
        /// </summary>
        public static string Loc_Facility {
            get {
                return ResourceManager.GetString("Loc_Facility", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Location levels that are used cannot be removed..
        /// </summary>
        public static string Loc_NoDelete {
            get {
                return ResourceManager.GetString("Loc_NoDelete", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Update Your Choices.
        /// </summary>
        public static string Loc_Update_Your {
            get {
                return ResourceManager.GetString("Loc_Update_Your", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Location.
        /// </summary>
        public static string Location {
            get {
                return ResourceManager.GetString("Location", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Locations hierarchy cancelled.
        /// </summary>
        public static string Location_CancelHierarchySuccess {
            get {
                return ResourceManager.GetString("Location_CancelHierarchySuccess", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Record each of the remaining levels with a unique Level name.  Use  the correct spelling, capitalization and punctuation.  Be sure to include all facility names and/or   locations for testing..
        /// </summary>
        public static string Location_Hint {
            get {
                return ResourceManager.GetString("Location_Hint", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Level.
        /// </summary>
        public static string Location_Level {
            get {
                return ResourceManager.GetString("Location_Level", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Example.
        /// </summary>
        public static string Location_Name {
            get {
                return ResourceManager.GetString("Location_Name", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Because  Spark is still in the setup phase, your entries can be saved for now.  You may edit any entries, without restriction, until you begin to actively use The Spark  in the field. Then, your naming entries will be locked..
        /// </summary>
        public static string Location_SaveHierarchyConfirmation {
            get {
                return ResourceManager.GetString("Location_SaveHierarchyConfirmation", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Locations hierarchy saved successfully.
        /// </summary>
        public static string Location_SaveHierarchySuccess {
            get {
                return ResourceManager.GetString("Location_SaveHierarchySuccess", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Location.
        /// </summary>
        public static string Location_tab {
            get {
                return ResourceManager.GetString("Location_tab", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Additional Information.
        /// </summary>
        public static string LocationAdditional_Information {
            get {
                return ResourceManager.GetString("LocationAdditional_Information", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to How many lower levels do you need to record? Spark support up to five levels in the hierarchy..
        /// </summary>
        public static string LocationCount_Question {
            get {
                return ResourceManager.GetString("LocationCount_Question", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to EXAMPLE: Individual Sites - that have their own unique sample plans only..
        /// </summary>
        public static string LocationExample_1 {
            get {
                return ResourceManager.GetString("LocationExample_1", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to EXAMPLE: Cleaning Crew Teams - that share structured sample plans..
        /// </summary>
        public static string LocationExample_2 {
            get {
                return ResourceManager.GetString("LocationExample_2", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to EXAMPLE: Departments Spark app.Name the fields to accomodate all your test locations. You may also add Facility name to each location by using the menu (Locations and Facility) in Step 2..
        /// </summary>
        public static string LocationExample_3 {
            get {
                return ResourceManager.GetString("LocationExample_3", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Are there more locations in your organization?.
        /// </summary>
        public static string LocationPopupIn {
            get {
                return ResourceManager.GetString("LocationPopupIn", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Locations and Facilities.
        /// </summary>
        public static string Locations_and_facilities_page {
            get {
                return ResourceManager.GetString("Locations_and_facilities_page", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to You can always add additional locations in the future..
        /// </summary>
        public static string LocationSetMsg1 {
            get {
                return ResourceManager.GetString("LocationSetMsg1", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Until you begin active use of Spark, you can change the names of these levels. .
        /// </summary>
        public static string LocationSetMsg2 {
            get {
                return ResourceManager.GetString("LocationSetMsg2", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to However, after this setup is complete, the organizational hierarchy is permanent..
        /// </summary>
        public static string LocationSetMsg3 {
            get {
                return ResourceManager.GetString("LocationSetMsg3", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Organizational hierarchy is set..
        /// </summary>
        public static string LocationSetTitle {
            get {
                return ResourceManager.GetString("LocationSetTitle", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Select all the Spark locations and facilities  that will be tested. Your Site-managers  will then select from this list view.&lt;a href=&quot;#m&quot; class=&quot;expandmore&quot;&gt;... More&lt;/a&gt;.
        /// </summary>
        public static string LocationsTipMessage {
            get {
                return ResourceManager.GetString("LocationsTipMessage", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Current Logo:.
        /// </summary>
        public static string LogConf_CurrentLogo {
            get {
                return ResourceManager.GetString("LogConf_CurrentLogo", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Login.
        /// </summary>
        public static string Login_Title {
            get {
                return ResourceManager.GetString("Login_Title", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Email address.
        /// </summary>
        public static string LoginEmail_Text {
            get {
                return ResourceManager.GetString("LoginEmail_Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to log in using your Spark account.
        /// </summary>
        public static string LoginHeadingText {
            get {
                return ResourceManager.GetString("LoginHeadingText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Use this login screen to use the Spark web application..
        /// </summary>
        public static string LoginPage_Heading1 {
            get {
                return ResourceManager.GetString("LoginPage_Heading1", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to This version of the website is still subject to change in the future based on new software updates..
        /// </summary>
        public static string LoginPage_Heading2 {
            get {
                return ResourceManager.GetString("LoginPage_Heading2", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to New software updates may require you to log-out and back into the system to ensure functionality..
        /// </summary>
        public static string LoginPage_Heading3 {
            get {
                return ResourceManager.GetString("LoginPage_Heading3", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Change.
        /// </summary>
        public static string LogoConf_ChangeLogo {
            get {
                return ResourceManager.GetString("LogoConf_ChangeLogo", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Select .png, .jpg, .jpeg, .bmp, .png, .gif File Types Only.
        /// </summary>
        public static string LogoConf_filetype {
            get {
                return ResourceManager.GetString("LogoConf_filetype", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to (max 272px X max 149px).
        /// </summary>
        public static string LogoConf_logodimension {
            get {
                return ResourceManager.GetString("LogoConf_logodimension", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Size (Bytes): 100 B - 204800 B maximum.
        /// </summary>
        public static string LogoConf_logosize {
            get {
                return ResourceManager.GetString("LogoConf_logosize", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to No Image.
        /// </summary>
        public static string LogoConf_NoImage {
            get {
                return ResourceManager.GetString("LogoConf_NoImage", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Organization Logo.
        /// </summary>
        public static string LogoConf_OrganizationLogo {
            get {
                return ResourceManager.GetString("LogoConf_OrganizationLogo", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Preview.
        /// </summary>
        public static string LogoConf_Preview {
            get {
                return ResourceManager.GetString("LogoConf_Preview", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Upload.
        /// </summary>
        public static string LogoConf_upload {
            get {
                return ResourceManager.GetString("LogoConf_upload", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string LogoNameText {
            get {
                return ResourceManager.GetString("LogoNameText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Build:.
        /// </summary>
        public static string Lumi_build {
            get {
                return ResourceManager.GetString("Lumi_build", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Firmware:.
        /// </summary>
        public static string Lumi_Firmware {
            get {
                return ResourceManager.GetString("Lumi_Firmware", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to General Information.
        /// </summary>
        public static string Lumi_Generalinfo {
            get {
                return ResourceManager.GetString("Lumi_Generalinfo", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Hardware:.
        /// </summary>
        public static string Lumi_Hardware {
            get {
                return ResourceManager.GetString("Lumi_Hardware", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to MAC ID:.
        /// </summary>
        public static string Lumi_Macaddress {
            get {
                return ResourceManager.GetString("Lumi_Macaddress", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to OS:.
        /// </summary>
        public static string Lumi_OS {
            get {
                return ResourceManager.GetString("Lumi_OS", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Last Sync Details.
        /// </summary>
        public static string Lumi_syncDetails {
            get {
                return ResourceManager.GetString("Lumi_syncDetails", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Sync Medium:.
        /// </summary>
        public static string Lumi_SyncDetailsWifi {
            get {
                return ResourceManager.GetString("Lumi_SyncDetailsWifi", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Technical Details.
        /// </summary>
        public static string Lumi_technicaldetails {
            get {
                return ResourceManager.GetString("Lumi_technicaldetails", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Technical Details:.
        /// </summary>
        public static string Lumi_Technicaldetailsvalue {
            get {
                return ResourceManager.GetString("Lumi_Technicaldetailsvalue", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to View less.
        /// </summary>
        public static string Lumi_Viewless {
            get {
                return ResourceManager.GetString("Lumi_Viewless", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Luminometer deleted successfully.
        /// </summary>
        public static string Luminometer_Deleted {
            get {
                return ResourceManager.GetString("Luminometer_Deleted", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to ADD LUMINOMETER.
        /// </summary>
        public static string Luminometer_DetailsAdd {
            get {
                return ResourceManager.GetString("Luminometer_DetailsAdd", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Luminometer Pairing.
        /// </summary>
        public static string Luminometer_DetailsHeade {
            get {
                return ResourceManager.GetString("Luminometer_DetailsHeade", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to UPDATE LUMINOMETER.
        /// </summary>
        public static string Luminometer_DetailsUpdate {
            get {
                return ResourceManager.GetString("Luminometer_DetailsUpdate", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Luminometers.
        /// </summary>
        public static string luminometer_hdg {
            get {
                return ResourceManager.GetString("luminometer_hdg", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to LM Name.
        /// </summary>
        public static string Luminometer_Header_Name {
            get {
                return ResourceManager.GetString("Luminometer_Header_Name", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Site Name.
        /// </summary>
        public static string Luminometer_Header_Plant_Column {
            get {
                return ResourceManager.GetString("Luminometer_Header_Plant_Column", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Last Sync Date.
        /// </summary>
        public static string luminoMeter_LastSyncDate {
            get {
                return ResourceManager.GetString("luminoMeter_LastSyncDate", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to MAC ID.
        /// </summary>
        public static string Luminometer_MacId {
            get {
                return ResourceManager.GetString("Luminometer_MacId", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string Luminometer_Name {
            get {
                return ResourceManager.GetString("Luminometer_Name", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Luminometer name.
        /// </summary>
        public static string Luminometer_name_Text {
            get {
                return ResourceManager.GetString("Luminometer_name_Text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Version:.
        /// </summary>
        public static string LuminometerBuild_Version {
            get {
                return ResourceManager.GetString("LuminometerBuild_Version", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Luminometer Deleted!.
        /// </summary>
        public static string Luminometers_Deleted_text {
            get {
                return ResourceManager.GetString("Luminometers_Deleted_text", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Luminometers.
        /// </summary>
        public static string LuminometersText {
            get {
                return ResourceManager.GetString("LuminometersText", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Main database.
        /// </summary>
        public static string Main_database {
            get {
                return ResourceManager.GetString("Main_database", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to All rights reserved..
        /// </summary>
        public static string mAllRightsReserved {
            get {
                return ResourceManager.GetString("mAllRightsReserved", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Manage.
        /// </summary>
        public static string Manage {
            get {
                return ResourceManager.GetString("Manage", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Mandatory information.
        /// </summary>
        public static string mandatory_info {
            get {
                return ResourceManager.GetString("mandatory_info", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Map of results database.
        /// </summary>
        public static string Map_results_database {
            get {
                return ResourceManager.GetString("Map_results_database", resourceCulture);
            }
        }
    }
}
