namespace Torrador.Healthcare.Spark.Web.App_LocalResources {
    using System;
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Scheduling.
        /// </summary>
        public static string Scheduling {
            get {
                return ResourceManager.GetString("Scheduling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search.
        /// </summary>
        public static string Search_Text {
            get {
                return ResourceManager.GetString("Search_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search.
        /// </summary>
        public static string SearchButtonText {
            get {
                return ResourceManager.GetString("SearchButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search.
        /// </summary>
        public static string SearchButtonTextforReceipent {
            get {
                return ResourceManager.GetString("SearchButtonTextforReceipent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search Plants.
        /// </summary>
        public static string SearchPlantText {
            get {
                return ResourceManager.GetString("SearchPlantText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Security question cannot be blank.
        /// </summary>
        public static string Security_questionblank {
            get {
                return ResourceManager.GetString("Security_questionblank", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Security Question.
        /// </summary>
        public static string SecurityQuestionText {
            get {
                return ResourceManager.GetString("SecurityQuestionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Faucet.
        /// </summary>
        public static string Select_CV_Location_Text {
            get {
                return ResourceManager.GetString("Select_CV_Location_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select location from the above system structure to visualize in the map..
        /// </summary>
        public static string Select_Loc_Comment_text {
            get {
                return ResourceManager.GetString("Select_Loc_Comment_text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select a building..
        /// </summary>
        public static string SelectBuildingHint {
            get {
                return ResourceManager.GetString("SelectBuildingHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected user(s) and their sync plans and sync data have been deleted.
        /// </summary>
        public static string Selected_Deleted {
            get {
                return ResourceManager.GetString("Selected_Deleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected Luminometers Would be Deleted.
        /// </summary>
        public static string Selected_Luminometers_Delete {
            get {
                return ResourceManager.GetString("Selected_Luminometers_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Export Type.
        /// </summary>
        public static string SelectExportType_Text {
            get {
                return ResourceManager.GetString("SelectExportType_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a .CSV file to upload.
        /// </summary>
        public static string SelectFileToUploadText {
            get {
                return ResourceManager.GetString("SelectFileToUploadText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Location.
        /// </summary>
        public static string SelectLocation_Text {
            get {
                return ResourceManager.GetString("SelectLocation_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select main or archive DB.
        /// </summary>
        public static string SelectMainorArchiveDB {
            get {
                return ResourceManager.GetString("SelectMainorArchiveDB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send to Printer.
        /// </summary>
        public static string SendtoPrinter_Text {
            get {
                return ResourceManager.GetString("SendtoPrinter_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to September.
        /// </summary>
        public static string September {
            get {
                return ResourceManager.GetString("September", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial No.
        /// </summary>
        public static string Serial_No {
            get {
                return ResourceManager.GetString("Serial_No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial number.
        /// </summary>
        public static string Serial_number_Text {
            get {
                return ResourceManager.GetString("Serial_number_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial number cannot be blank.
        /// </summary>
        public static string SerialNoErrorMessage1 {
            get {
                return ResourceManager.GetString("SerialNoErrorMessage1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial number should not contain more than 15 characters.
        /// </summary>
        public static string SerialNoErrorMessage2 {
            get {
                return ResourceManager.GetString("SerialNoErrorMessage2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error communicating with spark services, please ensure the services are running in machine and refresh the page.
        /// </summary>
        public static string Service_CommunicationError {
            get {
                return ResourceManager.GetString("Service_CommunicationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your session has expired..
        /// </summary>
        public static string SessionExpiration_Text1 {
            get {
                return ResourceManager.GetString("SessionExpiration_Text1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Due to security and privacy concerns, you will need to login again to continue..
        /// </summary>
        public static string SessionExpiration_Text2 {
            get {
                return ResourceManager.GetString("SessionExpiration_Text2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note: Any unsaved data might be lost..
        /// </summary>
        public static string SessionExpiration_Text3 {
            get {
                return ResourceManager.GetString("SessionExpiration_Text3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You will be redirected automatically in {0} seconds..
        /// </summary>
        public static string SessionExpiration_Text4 {
            get {
                return ResourceManager.GetString("SessionExpiration_Text4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Session Expired.
        /// </summary>
        public static string SessionExpiration_Text5 {
            get {
                return ResourceManager.GetString("SessionExpiration_Text5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go to Login page.
        /// </summary>
        public static string SessionExpiration_Text6 {
            get {
                return ResourceManager.GetString("SessionExpiration_Text6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OR.
        /// </summary>
        public static string SessionExpiration_Text7 {
            get {
                return ResourceManager.GetString("SessionExpiration_Text7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Session Timeout.
        /// </summary>
        public static string SessionTimeout_Label {
            get {
                return ResourceManager.GetString("SessionTimeout_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to minutes.
        /// </summary>
        public static string SessionTimeout_Unit {
            get {
                return ResourceManager.GetString("SessionTimeout_Unit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set.
        /// </summary>
        public static string Set_Text {
            get {
                return ResourceManager.GetString("Set_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  When you set a test name, you are creating a context in which to perform testing. You can create for example, Pre-Op, Post-Op, Day-Shift, Night-Shift or Visual Inspection test types..
        /// </summary>
        public static string SetTestTypeMsg {
            get {
                return ResourceManager.GetString("SetTestTypeMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set Test Types.
        /// </summary>
        public static string Settesttypes_Text {
            get {
                return ResourceManager.GetString("Settesttypes_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to What is a test type?.
        /// </summary>
        public static string SetTestTypeTitle {
            get {
                return ResourceManager.GetString("SetTestTypeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        public static string Settings_Text {
            get {
                return ResourceManager.GetString("Settings_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to “Use comments” allows instant users to Select predefined comments for corresponding fail test results while entering data. Please complete the comments list below by clicking “ADD” and entering the desired comments. Select required comments as favorites for later Selection while performing MSS sessions..
        /// </summary>
        public static string Setup_Comments_Screen_Explaination {
            get {
                return ResourceManager.GetString("Setup_Comments_Screen_Explaination", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set Up Now.
        /// </summary>
        public static string SetupnowText {
            get {
                return ResourceManager.GetString("SetupnowText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 7 Months.
        /// </summary>
        public static string sevenMonth {
            get {
                return ResourceManager.GetString("sevenMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show all.
        /// </summary>
        public static string show_allUsers {
            get {
                return ResourceManager.GetString("show_allUsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show all chemical pads.
        /// </summary>
        public static string Showall_chemical {
            get {
                return ResourceManager.GetString("Showall_chemical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show all locations.
        /// </summary>
        public static string ShowAllLocation {
            get {
                return ResourceManager.GetString("ShowAllLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Inactive Tests.
        /// </summary>
        public static string ShowInactiveTestType_Link {
            get {
                return ResourceManager.GetString("ShowInactiveTestType_Link", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Inactive Test Variables.
        /// </summary>
        public static string ShowInactiveTestVariable_Link {
            get {
                return ResourceManager.GetString("ShowInactiveTestVariable_Link", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show PIN code.
        /// </summary>
        public static string ShowPin_Code {
            get {
                return ResourceManager.GetString("ShowPin_Code", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Sign In and Synchronization.
        /// </summary>
        public static string SignInandSynchronization_Text {
            get {
                return ResourceManager.GetString("SignInandSynchronization_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have been signed out as your role has changed. Please login with your new role to resume SparkMSS..
        /// </summary>
        public static string Signoutmailtext {
            get {
                return ResourceManager.GetString("Signoutmailtext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is only one admin user for this account. Please add additional admin user(s) to enable delete..
        /// </summary>
        public static string SingleAdminUserDeleteMsg {
            get {
                return ResourceManager.GetString("SingleAdminUserDeleteMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is only one admin user for this account. The following user contains the admin role..
        /// </summary>
        public static string SingleAdminUserInMultiUsersDeleteMsg1 {
            get {
                return ResourceManager.GetString("SingleAdminUserInMultiUsersDeleteMsg1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please add at least one admin user to {0}, before deleting this user..
        /// </summary>
        public static string SingleAdminUserInMultiUsersDeleteMsg2 {
            get {
                return ResourceManager.GetString("SingleAdminUserInMultiUsersDeleteMsg2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} have been deleted..
        /// </summary>
        public static string Singleuserdeletesnackmsg {
            get {
                return ResourceManager.GetString("Singleuserdeletesnackmsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 6 Months.
        /// </summary>
        public static string sixMonth {
            get {
                return ResourceManager.GetString("sixMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skip this step.
        /// </summary>
        public static string SkipThisStepText {
            get {
                return ResourceManager.GetString("SkipThisStepText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are team members in your account already using this sample plan name..
        /// </summary>
        public static string SP_Already_Exists {
            get {
                return ResourceManager.GetString("SP_Already_Exists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to These team members already have a sample plan associated with them. Selecting yes below will delete their existing sample plan and sync data before applying the new sample plan..
        /// </summary>
        public static string SP_Dialog_Text1 {
            get {
                return ResourceManager.GetString("SP_Dialog_Text1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Would you like to continue?.
        /// </summary>
        public static string SP_Dialog_Text2 {
            get {
                return ResourceManager.GetString("SP_Dialog_Text2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You will lose all sync data from {0} team members..
        /// </summary>
        public static string Sp_dialog_text3 {
            get {
                return ResourceManager.GetString("Sp_dialog_text3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You will lose all sync data from 1 team member..
        /// </summary>
        public static string Sp_dialog_text4 {
            get {
                return ResourceManager.GetString("Sp_dialog_text4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loss of data is permanent..
        /// </summary>
        public static string SP_Dialog_Title1 {
            get {
                return ResourceManager.GetString("SP_Dialog_Title1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure?.
        /// </summary>
        public static string SP_Dialog_Title2 {
            get {
                return ResourceManager.GetString("SP_Dialog_Title2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Date.
        /// </summary>
        public static string StartDateText {
            get {
                return ResourceManager.GetString("StartDateText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start on.
        /// </summary>
        public static string StartOn_Text {
            get {
                return ResourceManager.GetString("StartOn_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to State.
        /// </summary>
        public static string State_label {
            get {
                return ResourceManager.GetString("State_label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Active.
        /// </summary>
        public static string Status_01_Active {
            get {
                return ResourceManager.GetString("Status_01_Active", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On.
        /// </summary>
        public static string Status_01_On {
            get {
                return ResourceManager.GetString("Status_01_On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inactive.
        /// </summary>
        public static string Status_02_Inactive {
            get {
                return ResourceManager.GetString("Status_02_Inactive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Off.
        /// </summary>
        public static string Status_02_Off {
            get {
                return ResourceManager.GetString("Status_02_Off", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Done.
        /// </summary>
        public static string Status_03_Locked {
            get {
                return ResourceManager.GetString("Status_03_Locked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deleted.
        /// </summary>
        public static string Status_04_Deleted {
            get {
                return ResourceManager.GetString("Status_04_Deleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete User(s).
        /// </summary>
        public static string StatusConfirmMsg {
            get {
                return ResourceManager.GetString("StatusConfirmMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Step {0} of {1}.
        /// </summary>
        public static string Step_Text {
            get {
                return ResourceManager.GetString("Step_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to String.
        /// </summary>
        public static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to string2.
        /// </summary>
        public static string String2 {
            get {
                return ResourceManager.GetString("String2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to String3.
        /// </summary>
        public static string String3 {
            get {
                return ResourceManager.GetString("String3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SUBMIT.
        /// </summary>
        public static string SubmitButtonText {
            get {
                return ResourceManager.GetString("SubmitButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save and Continue.
        /// </summary>
        public static string SubmitSaveContinueText {
            get {
                return ResourceManager.GetString("SubmitSaveContinueText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Submit.
        /// </summary>
        public static string SubmitText {
            get {
                return ResourceManager.GetString("SubmitText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Submit.
        /// </summary>
        public static string SubmitUserPreference {
            get {
                return ResourceManager.GetString("SubmitUserPreference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Success.
        /// </summary>
        public static string SuccessText {
            get {
                return ResourceManager.GetString("SuccessText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sun.
        /// </summary>
        public static string Sunday_Abbreviation_MSS_Report {
            get {
                return ResourceManager.GetString("Sunday_Abbreviation_MSS_Report", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sunday.
        /// </summary>
        public static string Sunday_Text {
            get {
                return ResourceManager.GetString("Sunday_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supervisor.
        /// </summary>
        public static string SupervisorRole_Text {
            get {
                return ResourceManager.GetString("SupervisorRole_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Spark Hub is recommended when more than six locations will be synchronized. Please complete a Spark Hub sync after this is complete..
        /// </summary>
        public static string SupportMsgForSixAboveLocations {
            get {
                return ResourceManager.GetString("SupportMsgForSixAboveLocations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Spark Hub is recommended when more than twenty locations will be synchronized. Please complete a Spark Hub sync after this is complete..
        /// </summary>
        public static string SupportMsgForTwentyAboveLocations {
            get {
                return ResourceManager.GetString("SupportMsgForTwentyAboveLocations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure?.
        /// </summary>
        public static string sure_txt {
            get {
                return ResourceManager.GetString("sure_txt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SU.
        /// </summary>
        public static string SUText {
            get {
                return ResourceManager.GetString("SUText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your plants were successfully synchronized..
        /// </summary>
        public static string Sync_MessageText {
            get {
                return ResourceManager.GetString("Sync_MessageText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirmation.
        /// </summary>
        public static string Sync_Title {
            get {
                return ResourceManager.GetString("Sync_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synced Plants.
        /// </summary>
        public static string SyncedPlantsText {
            get {
                return ResourceManager.GetString("SyncedPlantsText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plant data is synchronized live through the hub.
        /// </summary>
        public static string Synchoronization_Mode {
            get {
                return ResourceManager.GetString("Synchoronization_Mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Complete the following steps to set up the Spark Hub.
        /// </summary>
        public static string Synchronizationsteps_Header {
            get {
                return ResourceManager.GetString("Synchronizationsteps_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synchronization Type.
        /// </summary>
        public static string SynchronizationType {
            get {
                return ResourceManager.GetString("SynchronizationType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plants can be synchronized live through the Spark Hub or manually.
        /// </summary>
        public static string SynchronizationTypeInfo {
            get {
                return ResourceManager.GetString("SynchronizationTypeInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Plants. Filter by location.
        /// </summary>
        public static string SyncManagerSetup_Step1Para1 {
            get {
                return ResourceManager.GetString("SyncManagerSetup_Step1Para1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiple plants can be selected..
        /// </summary>
        public static string SyncManagerSetup_Step1Para2 {
            get {
                return ResourceManager.GetString("SyncManagerSetup_Step1Para2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Once selection is complete, select Next to navigate to the sample plan assignment page..
        /// </summary>
        public static string SyncManagerSetup_Step1Para3 {
            get {
                return ResourceManager.GetString("SyncManagerSetup_Step1Para3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a sample plan. .
        /// </summary>
        public static string SyncManagerSetup_Step2Para1 {
            get {
                return ResourceManager.GetString("SyncManagerSetup_Step2Para1", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to This sample plan will apply to all Spark instances sync&apos;d.
        /// </summary>
        public static string SyncManagerSetup_Step2Para2 {
            get {
                return ResourceManager.GetString("SyncManagerSetup_Step2Para2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If a schedule is selected, sample plans will be downloaded to this device on a regular basis. The selected sample plan will not be overwritten through this process and units will always work off the original plan until finished..
        /// </summary>
        public static string SyncManagerSetup_Step2Para3 {
            get {
                return ResourceManager.GetString("SyncManagerSetup_Step2Para3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An unfinished sample session cannot be deleted..
        /// </summary>
        public static string SyncManagerSetup_Step2Para4 {
            get {
                return ResourceManager.GetString("SyncManagerSetup_Step2Para4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Continue to complete preparing and acquiring a snapshot for the Spark Hub while in SyncManager. When done, save your Spark session for future use..
        /// </summary>
        public static string SyncManagerSetup_Step3Para1 {
            get {
                return ResourceManager.GetString("SyncManagerSetup_Step3Para1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Then sign in to Spark (&apos;math&apos; sign in) using credentials from this snapshot..
        /// </summary>
        public static string SyncManagerSetup_Step3Para2 {
            get {
                return ResourceManager.GetString("SyncManagerSetup_Step3Para2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SyncManager.
        /// </summary>
        public static string SyncManagerSetup_Text {
            get {
                return ResourceManager.GetString("SyncManagerSetup_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto.
        /// </summary>
        public static string SyncTypeAuto {
            get {
                return ResourceManager.GetString("SyncTypeAuto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manual.
        /// </summary>
        public static string SyncTypeManual {
            get {
                return ResourceManager.GetString("SyncTypeManual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System Setup.
        /// </summary>
        public static string System_Setup {
            get {
                return ResourceManager.GetString("System_Setup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System Structure.
        /// </summary>
        public static string System_Structure {
            get {
                return ResourceManager.GetString("System_Structure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Organize the testing area into facilities, buildings and equipment structures..
        /// </summary>
        public static string System_Structure_Info {
            get {
                return ResourceManager.GetString("System_Structure_Info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System Structure for Adding Location.
        /// </summary>
        public static string System_StructureForAddingLocation {
            get {
                return ResourceManager.GetString("System_StructureForAddingLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add another level to the structure..
        /// </summary>
        public static string System_StructureForAddingLocationInfo {
            get {
                return ResourceManager.GetString("System_StructureForAddingLocationInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System Structure for Deleting Location.
        /// </summary>
        public static string System_StructureFordeletingLocation {
            get {
                return ResourceManager.GetString("System_StructureFordeletingLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deleted locations and cleaning activity will not appear in historical sample sessions..
        /// </summary>
        public static string System_StructureFordeletingLocationInfo {
            get {
                return ResourceManager.GetString("System_StructureFordeletingLocationInfo", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Cleaning.
        /// </summary>
        public static string Tab_Cleaning {
            get {
                return ResourceManager.GetString("Tab_Cleaning", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Performance.
        /// </summary>
        public static string Tab_Performance {
            get {
                return ResourceManager.GetString("Tab_Performance", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Testing.
        /// </summary>
        public static string Tab_Testing {
            get {
                return ResourceManager.GetString("Tab_Testing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transaction Buffer.
        /// </summary>
        public static string TB_Text {
            get {
                return ResourceManager.GetString("TB_Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Spark Tester.
        /// </summary>
        public static string TechnicianRole_Text {
            get {
                return ResourceManager.GetString("TechnicianRole_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temperature.
        /// </summary>
        public static string Temperature_Text {
            get {
                return ResourceManager.GetString("Temperature_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temperature Format.
        /// </summary>
        public static string TemperatureFormat_Text {
            get {
                return ResourceManager.GetString("TemperatureFormat_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temperature Unit.
        /// </summary>
        public static string TemperatureUnit_Text {
            get {
                return ResourceManager.GetString("TemperatureUnit_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the measurer that you use.
        /// </summary>
        public static string TemperatureUnitInfo_Text {
            get {
                return ResourceManager.GetString("TemperatureUnitInfo_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 10 Months.
        /// </summary>
        public static string tenMonth {
            get {
                return ResourceManager.GetString("tenMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fail Min Limit.
        /// </summary>
        public static string Test_FailMin_Text {
            get {
                return ResourceManager.GetString("Test_FailMin_Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Set up pass or fail criteria for numeric tests..
        /// </summary>
        public static string Test_Numeric_PassFail {
            get {
                return ResourceManager.GetString("Test_Numeric_PassFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max Limit.
        /// </summary>
        public static string Test_Pass_fail {
            get {
                return ResourceManager.GetString("Test_Pass_fail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pass Max Limit.
        /// </summary>
        public static string Test_PassMax_Text {
            get {
                return ResourceManager.GetString("Test_PassMax_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pass Min Limit.
        /// </summary>
        public static string Test_PassMin_Text {
            get {
                return ResourceManager.GetString("Test_PassMin_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pass Range.
        /// </summary>
        public static string Test_PassRange {
            get {
                return ResourceManager.GetString("Test_PassRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tests.
        /// </summary>
        public static string Test_Text {
            get {
                return ResourceManager.GetString("Test_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test Name.
        /// </summary>
        public static string test_type_name {
            get {
                return ResourceManager.GetString("test_type_name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Equipment Inspection.
        /// </summary>
        public static string TestMethod_1 {
            get {
                return ResourceManager.GetString("TestMethod_1", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Select...
        /// </summary>
        public static string TestMethod_10 {
            get {
                return ResourceManager.GetString("TestMethod_10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select.
        /// </summary>
        public static string TestMethod_11 {
            get {
                return ResourceManager.GetString("TestMethod_11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Masking Effectiveness.
        /// </summary>
        public static string TestMethod_2 {
            get {
                return ResourceManager.GetString("TestMethod_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ScoreCards.
        /// </summary>
        public static string TestMethod_3 {
            get {
                return ResourceManager.GetString("TestMethod_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Visual Inspection.
        /// </summary>
        public static string TestMethod_4 {
            get {
                return ResourceManager.GetString("TestMethod_4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pass Fail.
        /// </summary>
        public static string TestMethod_5 {
            get {
                return ResourceManager.GetString("TestMethod_5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pass Fail Caution.
        /// </summary>
        public static string TestMethod_6 {
            get {
                return ResourceManager.GetString("TestMethod_6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pass Range.
        /// </summary>
        public static string TestMethod_7 {
            get {
                return ResourceManager.GetString("TestMethod_7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        public static string TestMethod_8 {
            get {
                return ResourceManager.GetString("TestMethod_8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select.
        /// </summary>
        public static string TestMethod_9 {
            get {
                return ResourceManager.GetString("TestMethod_9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quanti-Flash.
        /// </summary>
        public static string TestMethod_AQF {
            get {
                return ResourceManager.GetString("TestMethod_AQF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quanti-Trac.
        /// </summary>
        public static string TestMethod_AQT {
            get {
                return ResourceManager.GetString("TestMethod_AQT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Chemical Pads.
        /// </summary>
        public static string TestMethod_Chemical {
            get {
                return ResourceManager.GetString("TestMethod_Chemical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Score.
        /// </summary>
        public static string TestMethod_OT1 {
            get {
                return ResourceManager.GetString("TestMethod_OT1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Oil.
        /// </summary>
        public static string TestMethod_OT2 {
            get {
                return ResourceManager.GetString("TestMethod_OT2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Coverage.
        /// </summary>
        public static string TestMethod_OT3 {
            get {
                return ResourceManager.GetString("TestMethod_OT3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Containment.
        /// </summary>
        public static string TestMethod_OT4 {
            get {
                return ResourceManager.GetString("TestMethod_OT4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to pH.
        /// </summary>
        public static string TestMethod_pH {
            get {
                return ResourceManager.GetString("TestMethod_pH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temperature.
        /// </summary>
        public static string TestMethod_Temp {
            get {
                return ResourceManager.GetString("TestMethod_Temp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hygiena UXL100.
        /// </summary>
        public static string TestMethod_UXL100 {
            get {
                return ResourceManager.GetString("TestMethod_UXL100", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to ForceVue.
        /// </summary>
        public static string TestMethod_VI {
            get {
                return ResourceManager.GetString("TestMethod_VI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One or more of the testpoints in the sample plan needs testpoint result properties. Do you want to continue?.
        /// </summary>
        public static string TestMethodConfim_msg1 {
            get {
                return ResourceManager.GetString("TestMethodConfim_msg1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm Changing Sample Plan.
        /// </summary>
        public static string TestMethodConfimHeader {
            get {
                return ResourceManager.GetString("TestMethodConfimHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ADD.
        /// </summary>
        public static string TestPlan_AddButtonText {
            get {
                return ResourceManager.GetString("TestPlan_AddButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add testpoints &amp; set test properties.
        /// </summary>
        public static string TestPlan_AddText {
            get {
                return ResourceManager.GetString("TestPlan_AddText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ATP Pass Threshold.
        /// </summary>
        public static string TestPlan_ATPPassThreshold {
            get {
                return ResourceManager.GetString("TestPlan_ATPPassThreshold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to add &quot;{0}&quot; ?.
        /// </summary>
        public static string TestPoint_Add_Confirmation {
            get {
                return ResourceManager.GetString("TestPoint_Add_Confirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to add testpoint?. The following testpoints will be re-activated.
        /// </summary>
        public static string TestPoint_Add_Confirmation_new {
            get {
                return ResourceManager.GetString("TestPoint_Add_Confirmation_new", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ADD.
        /// </summary>
        public static string TestPoint_AddButtonText {
            get {
                return ResourceManager.GetString("TestPoint_AddButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The following testpoint(s) will be moved from the sample plan in addition to {0} active testpoints.
        ///These testpoint(s) are previously deleted testpoints and will be re-activated..
        /// </summary>
        public static string TestPoint_DeleteInfo_Msg {
            get {
                return ResourceManager.GetString("TestPoint_DeleteInfo_Msg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete.
        /// </summary>
        public static string TestPoint_DeleteLink {
            get {
                return ResourceManager.GetString("TestPoint_DeleteLink", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to All locations containing testpoint(s) that will be added to the selected sample plan may have restrictions applied that limit or restrict the date/time when it can be tested. Testpoints at these locations will not be available for testing until the time is within the specified filter..
        /// </summary>
        public static string TestPoint_Edit_Confirmation {
            get {
                return ResourceManager.GetString("TestPoint_Edit_Confirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to add testpoint?.
        /// </summary>
        public static string TestPoint_Edit_Confirmation_new {
            get {
                return ResourceManager.GetString("TestPoint_Edit_Confirmation_new", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to It is recommended that a sample run once per 24 hours is set up..
        /// </summary>
        public static string TestPoint_FirstTest {
            get {
                return ResourceManager.GetString("TestPoint_FirstTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide Inactive Testpoints.
        /// </summary>
        public static string TestPoint_HideInactiveLink {
            get {
                return ResourceManager.GetString("TestPoint_HideInactiveLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This testpoint is associated with one or more facilities but is not included in any Sample Plan..
        /// </summary>
        public static string Testpoint_InactiveAssociation {
            get {
                return ResourceManager.GetString("Testpoint_InactiveAssociation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The following testpoints in the sample plan will be deleted.
        ///Historical tests performed against this sample plan are not affected..
        /// </summary>
        public static string TestPoint_NODeleteInfo_Msg {
            get {
                return ResourceManager.GetString("TestPoint_NODeleteInfo_Msg", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Photos.
        /// </summary>
        public static string TestPoint_Photo {
            get {
                return ResourceManager.GetString("TestPoint_Photo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a maximum of 15 photos for each testpoint to provide more information..
        /// </summary>
        public static string TestPoint_Photo_Info {
            get {
                return ResourceManager.GetString("TestPoint_Photo_Info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Inactive Testpoints &amp; Locations.
        /// </summary>
        public static string TestPoint_ShowInactiveLink {
            get {
                return ResourceManager.GetString("TestPoint_ShowInactiveLink", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Testpoints.
        /// </summary>
        public static string TestPoint_Text {
            get {
                return ResourceManager.GetString("TestPoint_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Testpoints.
        /// </summary>
        public static string testpoint_txt {
            get {
                return ResourceManager.GetString("testpoint_txt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Testpoints &amp; Plan Status.
        /// </summary>
        public static string TestPointAndPlanStatus {
            get {
                return ResourceManager.GetString("TestPointAndPlanStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Active.
        /// </summary>
        public static string TestPointAndPlanStatus_Active {
            get {
                return ResourceManager.GetString("TestPointAndPlanStatus_Active", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inactive.
        /// </summary>
        public static string TestPointAndPlanStatus_Inactive {
            get {
                return ResourceManager.GetString("TestPointAndPlanStatus_Inactive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The group or property selected is not associated with any testpoints. Would you like to duplicate from an existing sample plan or add a new testpoint?.
        /// </summary>
        public static string TestPointAssociateSameGroupConfirmationMessage {
            get {
                return ResourceManager.GetString("TestPointAssociateSameGroupConfirmationMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Testpoint is associated with one or more facilities which are inactive. The corresponding sample sessions for these facilities should be updated to exclude these testpoints..
        /// </summary>
        public static string TestpointAssociationWithFacilityMsg {
            get {
                return ResourceManager.GetString("TestpointAssociationWithFacilityMsg", resourceCulture);
            }
        }
        
        public static string TestPointCreate_EmptyDropDownLabel {
            get {
                return ResourceManager.GetString("TestPointCreate_EmptyDropDownLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The testpoint was successfully added..
        /// </summary>
        public static string TestPointCreation_SuccessMessage {
            get {
                return ResourceManager.GetString("TestPointCreation_SuccessMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete the sample plan?.
        /// </summary>
        public static string TestPointDelete_ConfirmTitle {
            get {
                return ResourceManager.GetString("TestPointDelete_ConfirmTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The testpoint was successfully deleted..
        /// </summary>
        public static string TestPointDeletion_SuccessMessage {
            get {
                return ResourceManager.GetString("TestPointDeletion_SuccessMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date, Time.
        /// </summary>
        public static string TestpointDetails_Datetime {
            get {
                return ResourceManager.GetString("TestpointDetails_Datetime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Created By.
        /// </summary>
        public static string TestpointDetails_User {
            get {
                return ResourceManager.GetString("TestpointDetails_User", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Name.
        /// </summary>
        public static string TestPointHeader_NameText {
            get {
                return ResourceManager.GetString("TestPointHeader_NameText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Facilities.
        /// </summary>
        public static string TestPointHeaderFacility_Text {
            get {
                return ResourceManager.GetString("TestPointHeaderFacility_Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Add Testpoints.
        /// </summary>
        public static string TestPointNavigationLink {
            get {
                return ResourceManager.GetString("TestPointNavigationLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Result.
        /// </summary>
        public static string TestPointResult_Heading {
            get {
                return ResourceManager.GetString("TestPointResult_Heading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to testpoints in sample plan.
        /// </summary>
        public static string TestPoints_inSamplePlan {
            get {
                return ResourceManager.GetString("TestPoints_inSamplePlan", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Testpoints.
        /// </summary>
        public static string TestPoints_Text {
            get {
                return ResourceManager.GetString("TestPoints_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adding Testpoints, gathers location information..
        /// </summary>
        public static string TestPointSaveLocationMessage {
            get {
                return ResourceManager.GetString("TestPointSaveLocationMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Testpoint.
        /// </summary>
        public static string TestPointsPage_Text {
            get {
                return ResourceManager.GetString("TestPointsPage_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test Names.
        /// </summary>
        public static string TestPointTestType_Text {
            get {
                return ResourceManager.GetString("TestPointTestType_Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Adding too many testpoints to a sample plan affects sync performance. Break &apos;associated locations&apos; into groups of testpoints to proactively structure common testing requirements. Use filters to help you quickly and easily add testpoints by property, group or location..
        /// </summary>
        public static string TestPointTipHeadingMsg {
            get {
                return ResourceManager.GetString("TestPointTipHeadingMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This allows you to temporarily stop testing on all testpoints associated with this facility location or building/floor/room/area location..
        /// </summary>
        public static string TestPointTipMessage {
            get {
                return ResourceManager.GetString("TestPointTipMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify sample times for individual testpoints by setting start time and end time in the &apos;Settings&apos; icon..
        /// </summary>
        public static string TestPointTipMessage1 {
            get {
                return ResourceManager.GetString("TestPointTipMessage1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The testpoint was updated successfully..
        /// </summary>
        public static string TestPointUpdation_SuccessMessage {
            get {
                return ResourceManager.GetString("TestPointUpdation_SuccessMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Show Inactive Testpoints.
        /// </summary>
        public static string TestPointViewInactiveText {
            get {
                return ResourceManager.GetString("TestPointViewInactiveText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max Value.
        /// </summary>
        public static string TestRangePlaceholder_MaxValue {
            get {
                return ResourceManager.GetString("TestRangePlaceholder_MaxValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Min Value.
        /// </summary>
        public static string TestRangePlaceholder_MinValue {
            get {
                return ResourceManager.GetString("TestRangePlaceholder_MinValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Caution.
        /// </summary>
        public static string TestResult_Caution {
            get {
                return ResourceManager.GetString("TestResult_Caution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fail.
        /// </summary>
        public static string TestResult_Failed {
            get {
                return ResourceManager.GetString("TestResult_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import CSV File.
        /// </summary>
        public static string TestResult_File {
            get {
                return ResourceManager.GetString("TestResult_File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pass.
        /// </summary>
        public static string TestResult_Passed {
            get {
                return ResourceManager.GetString("TestResult_Passed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max Limit.
        /// </summary>
        public static string TestType_CautionText {
            get {
                return ResourceManager.GetString("TestType_CautionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The following will be disassociated and deleted..
        /// </summary>
        public static string TestType_delete_info {
            get {
                return ResourceManager.GetString("TestType_delete_info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fail Min Limit.
        /// </summary>
        public static string TestType_FailText {
            get {
                return ResourceManager.GetString("TestType_FailText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string TestType_Name {
            get {
                return ResourceManager.GetString("TestType_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test name refers to when and how you create context in your testing work. You may find it helpful to create test names like Pre-op, Post-op or Morning-Shift. You can also perform multiple types of tests with the Spark MSS e.g. ATP, pH, Temperature, or Visual Inspection..
        /// </summary>
        public static string TestType_PageInfo {
            get {
                return ResourceManager.GetString("TestType_PageInfo", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Pass, Caution, Fail.
        /// </summary>
        public static string TestType_PassCautionFail {
            get {
                return ResourceManager.GetString("TestType_PassCautionFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pass, Fail.
        /// </summary>
        public static string TestType_PassFail {
            get {
                return ResourceManager.GetString("TestType_PassFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pass Range.
        /// </summary>
        public static string TestType_PassRange {
            get {
                return ResourceManager.GetString("TestType_PassRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max Limit.
        /// </summary>
        public static string TestType_PassText {
            get {
                return ResourceManager.GetString("TestType_PassText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        public static string TestType_Status {
            get {
                return ResourceManager.GetString("TestType_Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select test names to associated with the testpoint at the time of testing..
        /// </summary>
        public static string Testtype_text {
            get {
                return ResourceManager.GetString("Testtype_text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test name(s) already active.
        /// </summary>
        public static string TestTypeActiveMsg {
            get {
                return ResourceManager.GetString("TestTypeActiveMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test name(s) added.
        /// </summary>
        public static string TestTypeAdded_Text {
            get {
                return ResourceManager.GetString("TestTypeAdded_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All.
        /// </summary>
        public static string TestTypeAll {
            get {
                return ResourceManager.GetString("TestTypeAll", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to ATP.
        /// </summary>
        public static string TestTypeATP {
            get {
                return ResourceManager.GetString("TestTypeATP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pass, Fail.
        /// </summary>
        public static string TestTypeDefaultValue_PassFail {
            get {
                return ResourceManager.GetString("TestTypeDefaultValue_PassFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pass, Caution, Fail.
        /// </summary>
        public static string TestTypeDefaultValue_PassFailCaution {
            get {
                return ResourceManager.GetString("TestTypeDefaultValue_PassFailCaution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pass Range.
        /// </summary>
        public static string TestTypeDefaultValue_PassRange {
            get {
                return ResourceManager.GetString("TestTypeDefaultValue_PassRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test name(s) deleted.
        /// </summary>
        public static string TestTypeDeleted_Text {
            get {
                return ResourceManager.GetString("TestTypeDeleted_Text", resourceCulture);
            }
        }
    }
}
