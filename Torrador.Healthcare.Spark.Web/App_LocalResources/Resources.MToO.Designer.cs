namespace Torrador.Healthcare.Spark.Web.App_LocalResources {
    public partial class Resources {
        
        public static string Map_test_point_database {
            get {
                return ResourceManager.GetString("Map_test_point_database", resourceCulture);
            }
        }
        
        public static string March {
            get {
                return ResourceManager.GetString("March", resourceCulture);
            }
        }
        
        public static string max_limit {
            get {
                return ResourceManager.GetString("max_limit", resourceCulture);
            }
        }
        
        public static string Max_result {
            get {
                return ResourceManager.GetString("Max_result", resourceCulture);
            }
        }
        
        public static string May {
            get {
                return ResourceManager.GetString("May", resourceCulture);
            }
        }
        
        public static string MB_Text {
            get {
                return ResourceManager.GetString("MB_Text", resourceCulture);
            }
        }
        
        public static string mContactUs {
            get {
                return ResourceManager.GetString("mContactUs", resourceCulture);
            }
        }
        
        public static string Menu_ExecutiveSummary {
            get {
                return ResourceManager.GetString("Menu_ExecutiveSummary", resourceCulture);
            }
        }
        
        public static string Menu_PlanManagement {
            get {
                return ResourceManager.GetString("Menu_PlanManagement", resourceCulture);
            }
        }
        
        public static string Menu_Reports {
            get {
                return ResourceManager.GetString("Menu_Reports", resourceCulture);
            }
        }
        
        public static string Menu_ResourceManagement {
            get {
                return ResourceManager.GetString("Menu_ResourceManagement", resourceCulture);
            }
        }
        
        public static string mHelp {
            get {
                return ResourceManager.GetString("mHelp", resourceCulture);
            }
        }
        
        public static string Min_result {
            get {
                return ResourceManager.GetString("Min_result", resourceCulture);
            }
        }
        
        public static string mMenu {
            get {
                return ResourceManager.GetString("mMenu", resourceCulture);
            }
        }
        
        public static string Monday_Abbreviation_MSS_Report {
            get {
                return ResourceManager.GetString("Monday_Abbreviation_MSS_Report", resourceCulture);
            }
        }
        
        public static string Monday_Text {
            get {
                return ResourceManager.GetString("Monday_Text", resourceCulture);
            }
        }
        
        public static string MondayText {
            get {
                return ResourceManager.GetString("MondayText", resourceCulture);
            }
        }
        
        public static string Monthlyonthe_Text {
            get {
                return ResourceManager.GetString("Monthlyonthe_Text", resourceCulture);
            }
        }
        
        public static string MonthlyText {
            get {
                return ResourceManager.GetString("MonthlyText", resourceCulture);
            }
        }
        
        public static string MonthText {
            get {
                return ResourceManager.GetString("MonthText", resourceCulture);
            }
        }
        
        public static string More_Filters {
            get {
                return ResourceManager.GetString("More_Filters", resourceCulture);
            }
        }
        
        public static string MoreDetailsText {
            get {
                return ResourceManager.GetString("MoreDetailsText", resourceCulture);
            }
        }
        
        public static string MoreLocation_Text {
            get {
                return ResourceManager.GetString("MoreLocation_Text", resourceCulture);
            }
        }
        
        public static string MorethanFifty {
            get {
                return ResourceManager.GetString("MorethanFifty", resourceCulture);
            }
        }
        
        public static string MorethanFourty {
            get {
                return ResourceManager.GetString("MorethanFourty", resourceCulture);
            }
        }
        
        public static string Morethanten {
            get {
                return ResourceManager.GetString("Morethanten", resourceCulture);
            }
        }
        
        public static string MorethanThirty {
            get {
                return ResourceManager.GetString("MorethanThirty", resourceCulture);
            }
        }
        
        public static string MorethanTwenty {
            get {
                return ResourceManager.GetString("MorethanTwenty", resourceCulture);
            }
        }
        
        public static string mOrgName {
            get {
                return ResourceManager.GetString("mOrgName", resourceCulture);
            }
        }
        
        public static string MSSHeaderText {
            get {
                return ResourceManager.GetString("MSSHeaderText", resourceCulture);
            }
        }
        
        public static string MText {
            get {
                return ResourceManager.GetString("MText", resourceCulture);
            }
        }
        
        public static string MultiDelete_button {
            get {
                return ResourceManager.GetString("MultiDelete_button", resourceCulture);
            }
        }
        
        public static string MultiDelete_cancel {
            get {
                return ResourceManager.GetString("MultiDelete_cancel", resourceCulture);
            }
        }
        
        public static string MultiDelete_Report_Title {
            get {
                return ResourceManager.GetString("MultiDelete_Report_Title", resourceCulture);
            }
        }
        
        public static string MultiDelete_Report_Txt {
            get {
                return ResourceManager.GetString("MultiDelete_Report_Txt", resourceCulture);
            }
        }
        
        public static string MultiDelete_Report_Txt1 {
            get {
                return ResourceManager.GetString("MultiDelete_Report_Txt1", resourceCulture);
            }
        }
        
        public static string MultiDelete_Report_Txt2 {
            get {
                return ResourceManager.GetString("MultiDelete_Report_Txt2", resourceCulture);
            }
        }
        
        public static string MultiLocation {
            get {
                return ResourceManager.GetString("MultiLocation", resourceCulture);
            }
        }
        
        public static string Multiuserdeletesnackmsg {
            get {
                return ResourceManager.GetString("Multiuserdeletesnackmsg", resourceCulture);
            }
        }
        
        public static string My_Account_Text {
            get {
                return ResourceManager.GetString("My_Account_Text", resourceCulture);
            }
        }
        
        public static string MyAccount_SaveData {
            get {
                return ResourceManager.GetString("MyAccount_SaveData", resourceCulture);
            }
        }
        
        public static string NameText {
            get {
                return ResourceManager.GetString("NameText", resourceCulture);
            }
        }
        
        public static string NeedHelpText {
            get {
                return ResourceManager.GetString("NeedHelpText", resourceCulture);
            }
        }
        
        public static string New_Text {
            get {
                return ResourceManager.GetString("New_Text", resourceCulture);
            }
        }
        
        public static string NewFacilityImport_Option {
            get {
                return ResourceManager.GetString("NewFacilityImport_Option", resourceCulture);
            }
        }
        
        public static string NewFeaature_Title1 {
            get {
                return ResourceManager.GetString("NewFeaature_Title1", resourceCulture);
            }
        }
        
        public static string NewFeaature_Title2 {
            get {
                return ResourceManager.GetString("NewFeaature_Title2", resourceCulture);
            }
        }
        
        public static string NewFeaature_Title3 {
            get {
                return ResourceManager.GetString("NewFeaature_Title3", resourceCulture);
            }
        }
        
        public static string NewFeature_Msg1 {
            get {
                return ResourceManager.GetString("NewFeature_Msg1", resourceCulture);
            }
        }
        
        public static string NewFeature_Msg2 {
            get {
                return ResourceManager.GetString("NewFeature_Msg2", resourceCulture);
            }
        }
        
        public static string NewFeature_Msg3 {
            get {
                return ResourceManager.GetString("NewFeature_Msg3", resourceCulture);
            }
        }
        
        public static string NewFeature_Msg4 {
            get {
                return ResourceManager.GetString("NewFeature_Msg4", resourceCulture);
            }
        }
        
        public static string NewFeature_Msg5 {
            get {
                return ResourceManager.GetString("NewFeature_Msg5", resourceCulture);
            }
        }
        
        public static string NewFeature_Msg6 {
            get {
                return ResourceManager.GetString("NewFeature_Msg6", resourceCulture);
            }
        }
        
        public static string NewFeature_Timezone {
            get {
                return ResourceManager.GetString("NewFeature_Timezone", resourceCulture);
            }
        }
        
        public static string NewFeature_Timezone2 {
            get {
                return ResourceManager.GetString("NewFeature_Timezone2", resourceCulture);
            }
        }
        
        public static string NewLook_Popup_Text {
            get {
                return ResourceManager.GetString("NewLook_Popup_Text", resourceCulture);
            }
        }
        
        public static string NewLook_Popup_txt1 {
            get {
                return ResourceManager.GetString("NewLook_Popup_txt1", resourceCulture);
            }
        }
        
        public static string NewLook_Popup_txt2 {
            get {
                return ResourceManager.GetString("NewLook_Popup_txt2", resourceCulture);
            }
        }
        
        public static string NewLook_txt_failures1 {
            get {
                return ResourceManager.GetString("NewLook_txt_failures1", resourceCulture);
            }
        }
        
        public static string NewPlantImport_Option {
            get {
                return ResourceManager.GetString("NewPlantImport_Option", resourceCulture);
            }
        }
        
        public static string Nextrun_Text {
            get {
                return ResourceManager.GetString("Nextrun_Text", resourceCulture);
            }
        }
        
        public static string NG3_Txt {
            get {
                return ResourceManager.GetString("NG3_Txt", resourceCulture);
            }
        }
        
        public static string Ng3Btn_txt {
            get {
                return ResourceManager.GetString("Ng3Btn_txt", resourceCulture);
            }
        }
        
        public static string Ng3Chooseyourfile_Text {
            get {
                return ResourceManager.GetString("Ng3Chooseyourfile_Text", resourceCulture);
            }
        }
        
        public static string NG3Compatible {
            get {
                return ResourceManager.GetString("NG3Compatible", resourceCulture);
            }
        }
        
        public static string NG3CompatibleTooltip {
            get {
                return ResourceManager.GetString("NG3CompatibleTooltip", resourceCulture);
            }
        }
        
        public static string ng3Contact {
            get {
                return ResourceManager.GetString("ng3Contact", resourceCulture);
            }
        }
        
        public static string ng3Contact_txt {
            get {
                return ResourceManager.GetString("ng3Contact_txt", resourceCulture);
            }
        }
        
        public static string NG3Conversion_file_dest {
            get {
                return ResourceManager.GetString("NG3Conversion_file_dest", resourceCulture);
            }
        }
        
        public static string NG3Conversion_txt1 {
            get {
                return ResourceManager.GetString("NG3Conversion_txt1", resourceCulture);
            }
        }
        
        public static string NG3Conversion_txt2 {
            get {
                return ResourceManager.GetString("NG3Conversion_txt2", resourceCulture);
            }
        }
        
        public static string NG3Conversion_txt3 {
            get {
                return ResourceManager.GetString("NG3Conversion_txt3", resourceCulture);
            }
        }
        
        public static string NG3Conversion_txt4 {
            get {
                return ResourceManager.GetString("NG3Conversion_txt4", resourceCulture);
            }
        }
        
        public static string NG3Conversion_txt5 {
            get {
                return ResourceManager.GetString("NG3Conversion_txt5", resourceCulture);
            }
        }
        
        public static string NG3Conversion_txt6 {
            get {
                return ResourceManager.GetString("NG3Conversion_txt6", resourceCulture);
            }
        }
        
        public static string NG3ConvertedTooltiptxt {
            get {
                return ResourceManager.GetString("NG3ConvertedTooltiptxt", resourceCulture);
            }
        }
        
        public static string NG3DatabaseFile_txt {
            get {
                return ResourceManager.GetString("NG3DatabaseFile_txt", resourceCulture);
            }
        }
        
        public static string Ng3PopUP_Title {
            get {
                return ResourceManager.GetString("Ng3PopUP_Title", resourceCulture);
            }
        }
        
        public static string Ng3Tololtxt8 {
            get {
                return ResourceManager.GetString("Ng3Tololtxt8", resourceCulture);
            }
        }
        
        public static string Ng3Tooltxt10 {
            get {
                return ResourceManager.GetString("Ng3Tooltxt10", resourceCulture);
            }
        }
        
        public static string Ng3Tooltxt7 {
            get {
                return ResourceManager.GetString("Ng3Tooltxt7", resourceCulture);
            }
        }
        
        public static string Ng3Tooltxt9 {
            get {
                return ResourceManager.GetString("Ng3Tooltxt9", resourceCulture);
            }
        }
        
        public static string nineMonth {
            get {
                return ResourceManager.GetString("nineMonth", resourceCulture);
            }
        }
        
        public static string No_Datadisplay {
            get {
                return ResourceManager.GetString("No_Datadisplay", resourceCulture);
            }
        }
        
        public static string No_of_Results_text {
            get {
                return ResourceManager.GetString("No_of_Results_text", resourceCulture);
            }
        }
        
        public static string No_result {
            get {
                return ResourceManager.GetString("No_result", resourceCulture);
            }
        }
        
        public static string No_Result_UnplannedTest_Text {
            get {
                return ResourceManager.GetString("No_Result_UnplannedTest_Text", resourceCulture);
            }
        }
        
        public static string No_Text {
            get {
                return ResourceManager.GetString("No_Text", resourceCulture);
            }
        }
        
        public static string NoAccess_TitleText {
            get {
                return ResourceManager.GetString("NoAccess_TitleText", resourceCulture);
            }
        }
        
        public static string NoAccessText {
            get {
                return ResourceManager.GetString("NoAccessText", resourceCulture);
            }
        }
        
        public static string NoCompatability {
            get {
                return ResourceManager.GetString("NoCompatability", resourceCulture);
            }
        }
        
        public static string NoDatainDB {
            get {
                return ResourceManager.GetString("NoDatainDB", resourceCulture);
            }
        }
        
        public static string NoDatainMainDB {
            get {
                return ResourceManager.GetString("NoDatainMainDB", resourceCulture);
            }
        }
        
        public static string NoDataText {
            get {
                return ResourceManager.GetString("NoDataText", resourceCulture);
            }
        }
        
        public static string NoEnd_Date {
            get {
                return ResourceManager.GetString("NoEnd_Date", resourceCulture);
            }
        }
        
        public static string NoLuminometerData_Available {
            get {
                return ResourceManager.GetString("NoLuminometerData_Available", resourceCulture);
            }
        }
        
        public static string NoLuminometerData_Available_Underfilter {
            get {
                return ResourceManager.GetString("NoLuminometerData_Available_Underfilter", resourceCulture);
            }
        }
        
        public static string NoLuminometerData_Exist {
            get {
                return ResourceManager.GetString("NoLuminometerData_Exist", resourceCulture);
            }
        }
        
        public static string None_Text {
            get {
                return ResourceManager.GetString("None_Text", resourceCulture);
            }
        }
        
        public static string Nonepage_selection {
            get {
                return ResourceManager.GetString("Nonepage_selection", resourceCulture);
            }
        }
        
        public static string NonLDAPExistingUserParagraph {
            get {
                return ResourceManager.GetString("NonLDAPExistingUserParagraph", resourceCulture);
            }
        }
        
        public static string NonLDAPExistingUserWelcomeText {
            get {
                return ResourceManager.GetString("NonLDAPExistingUserWelcomeText", resourceCulture);
            }
        }
        
        public static string NonLDAPLoginHeadingText {
            get {
                return ResourceManager.GetString("NonLDAPLoginHeadingText", resourceCulture);
            }
        }
        
        public static string NonLDAPPasswordParagraph {
            get {
                return ResourceManager.GetString("NonLDAPPasswordParagraph", resourceCulture);
            }
        }
        
        public static string NonLDAPWelcomeText {
            get {
                return ResourceManager.GetString("NonLDAPWelcomeText", resourceCulture);
            }
        }
        
        public static string NonValidatingTest {
            get {
                return ResourceManager.GetString("NonValidatingTest", resourceCulture);
            }
        }
        
        public static string NoRecordsFound_Text {
            get {
                return ResourceManager.GetString("NoRecordsFound_Text", resourceCulture);
            }
        }
        
        public static string NoRepeat_Text {
            get {
                return ResourceManager.GetString("NoRepeat_Text", resourceCulture);
            }
        }
        
        public static string NoRes_OptimizedMsg1 {
            get {
                return ResourceManager.GetString("NoRes_OptimizedMsg1", resourceCulture);
            }
        }
        
        public static string NoRes_OptimizedMsg2 {
            get {
                return ResourceManager.GetString("NoRes_OptimizedMsg2", resourceCulture);
            }
        }
        
        public static string NoRes_OptimizedMsg3 {
            get {
                return ResourceManager.GetString("NoRes_OptimizedMsg3", resourceCulture);
            }
        }
        
        public static string NoResult_Header {
            get {
                return ResourceManager.GetString("NoResult_Header", resourceCulture);
            }
        }
        
        public static string NoResultHead_DefaultFilter {
            get {
                return ResourceManager.GetString("NoResultHead_DefaultFilter", resourceCulture);
            }
        }
        
        public static string NoResulthead_FirstLogin {
            get {
                return ResourceManager.GetString("NoResulthead_FirstLogin", resourceCulture);
            }
        }
        
        public static string NoResultinDB {
            get {
                return ResourceManager.GetString("NoResultinDB", resourceCulture);
            }
        }
        
        public static string NoResultMsg_DefaultFilter {
            get {
                return ResourceManager.GetString("NoResultMsg_DefaultFilter", resourceCulture);
            }
        }
        
        public static string NoResultMsg_FirstLogin {
            get {
                return ResourceManager.GetString("NoResultMsg_FirstLogin", resourceCulture);
            }
        }
        
        public static string NoResultorSampleinDB {
            get {
                return ResourceManager.GetString("NoResultorSampleinDB", resourceCulture);
            }
        }
        
        public static string NoResultorTestPinDB {
            get {
                return ResourceManager.GetString("NoResultorTestPinDB", resourceCulture);
            }
        }
        
        public static string NoResults_Message {
            get {
                return ResourceManager.GetString("NoResults_Message", resourceCulture);
            }
        }
        
        public static string NoSampleplanDB {
            get {
                return ResourceManager.GetString("NoSampleplanDB", resourceCulture);
            }
        }
        
        public static string NoSavedReport {
            get {
                return ResourceManager.GetString("NoSavedReport", resourceCulture);
            }
        }
        
        public static string NotEnough_Header {
            get {
                return ResourceManager.GetString("NotEnough_Header", resourceCulture);
            }
        }
        
        public static string NoTestPointAvailable {
            get {
                return ResourceManager.GetString("NoTestPointAvailable", resourceCulture);
            }
        }
        
        public static string NoTestpointDB {
            get {
                return ResourceManager.GetString("NoTestpointDB", resourceCulture);
            }
        }
        
        public static string NotNow_ButtonText {
            get {
                return ResourceManager.GetString("NotNow_ButtonText", resourceCulture);
            }
        }
        
        public static string NoTporSpinDB {
            get {
                return ResourceManager.GetString("NoTporSpinDB", resourceCulture);
            }
        }
        
        public static string NotRightNow_Text {
            get {
                return ResourceManager.GetString("NotRightNow_Text", resourceCulture);
            }
        }
        
        public static string NoUserAvailable {
            get {
                return ResourceManager.GetString("NoUserAvailable", resourceCulture);
            }
        }
        
        public static string November {
            get {
                return ResourceManager.GetString("November", resourceCulture);
            }
        }
        
        public static string NullObject {
            get {
                return ResourceManager.GetString("NullObject", resourceCulture);
            }
        }
        
        public static string Number_of_Locations_Text {
            get {
                return ResourceManager.GetString("Number_of_Locations_Text", resourceCulture);
            }
        }
        
        public static string NumberOfFailedPercentage {
            get {
                return ResourceManager.GetString("NumberOfFailedPercentage", resourceCulture);
            }
        }
        
        public static string NumberOfFails_Text {
            get {
                return ResourceManager.GetString("NumberOfFails_Text", resourceCulture);
            }
        }
        
        public static string Numeric_Text {
            get {
                return ResourceManager.GetString("Numeric_Text", resourceCulture);
            }
        }
        
        public static string NumericPassFail_HintMsg {
            get {
                return ResourceManager.GetString("NumericPassFail_HintMsg", resourceCulture);
            }
        }
        
        public static string OccurencesText {
            get {
                return ResourceManager.GetString("OccurencesText", resourceCulture);
            }
        }
        
        public static string October {
            get {
                return ResourceManager.GetString("October", resourceCulture);
            }
        }
        
        public static string Of_Text {
            get {
                return ResourceManager.GetString("Of_Text", resourceCulture);
            }
        }
        
        public static string ofText {
            get {
                return ResourceManager.GetString("ofText", resourceCulture);
            }
        }
        
        public static string Old_Password_Validation {
            get {
                return ResourceManager.GetString("Old_Password_Validation", resourceCulture);
            }
        }
        
        public static string oldBrowser_Message {
            get {
                return ResourceManager.GetString("oldBrowser_Message", resourceCulture);
            }
        }
        
        public static string OneLocation_Text {
            get {
                return ResourceManager.GetString("OneLocation_Text", resourceCulture);
            }
        }
        
        public static string oneMonth {
            get {
                return ResourceManager.GetString("oneMonth", resourceCulture);
            }
        }
        
        public static string Onetime {
            get {
                return ResourceManager.GetString("Onetime", resourceCulture);
            }
        }
        
        public static string OnText {
            get {
                return ResourceManager.GetString("OnText", resourceCulture);
            }
        }
        
        public static string Oops_Text {
            get {
                return ResourceManager.GetString("Oops_Text", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_1 {
            get {
                return ResourceManager.GetString("OrdinalNumber_1", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_10 {
            get {
                return ResourceManager.GetString("OrdinalNumber_10", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_11 {
            get {
                return ResourceManager.GetString("OrdinalNumber_11", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_12 {
            get {
                return ResourceManager.GetString("OrdinalNumber_12", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_13 {
            get {
                return ResourceManager.GetString("OrdinalNumber_13", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_14 {
            get {
                return ResourceManager.GetString("OrdinalNumber_14", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_15 {
            get {
                return ResourceManager.GetString("OrdinalNumber_15", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_16 {
            get {
                return ResourceManager.GetString("OrdinalNumber_16", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_17 {
            get {
                return ResourceManager.GetString("OrdinalNumber_17", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_18 {
            get {
                return ResourceManager.GetString("OrdinalNumber_18", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_19 {
            get {
                return ResourceManager.GetString("OrdinalNumber_19", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_2 {
            get {
                return ResourceManager.GetString("OrdinalNumber_2", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_20 {
            get {
                return ResourceManager.GetString("OrdinalNumber_20", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_21 {
            get {
                return ResourceManager.GetString("OrdinalNumber_21", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_22 {
            get {
                return ResourceManager.GetString("OrdinalNumber_22", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_23 {
            get {
                return ResourceManager.GetString("OrdinalNumber_23", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_24 {
            get {
                return ResourceManager.GetString("OrdinalNumber_24", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_25 {
            get {
                return ResourceManager.GetString("OrdinalNumber_25", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_26 {
            get {
                return ResourceManager.GetString("OrdinalNumber_26", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_27 {
            get {
                return ResourceManager.GetString("OrdinalNumber_27", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_28 {
            get {
                return ResourceManager.GetString("OrdinalNumber_28", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_29 {
            get {
                return ResourceManager.GetString("OrdinalNumber_29", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_3 {
            get {
                return ResourceManager.GetString("OrdinalNumber_3", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_30 {
            get {
                return ResourceManager.GetString("OrdinalNumber_30", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_31 {
            get {
                return ResourceManager.GetString("OrdinalNumber_31", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_32 {
            get {
                return ResourceManager.GetString("OrdinalNumber_32", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_4 {
            get {
                return ResourceManager.GetString("OrdinalNumber_4", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_5 {
            get {
                return ResourceManager.GetString("OrdinalNumber_5", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_6 {
            get {
                return ResourceManager.GetString("OrdinalNumber_6", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_7 {
            get {
                return ResourceManager.GetString("OrdinalNumber_7", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_8 {
            get {
                return ResourceManager.GetString("OrdinalNumber_8", resourceCulture);
            }
        }
        
        public static string OrdinalNumber_9 {
            get {
                return ResourceManager.GetString("OrdinalNumber_9", resourceCulture);
            }
        }
        
        public static string Organization_CapaCommentSave {
            get {
                return ResourceManager.GetString("Organization_CapaCommentSave", resourceCulture);
            }
        }
        
        public static string Organization_RoleHeader {
            get {
                return ResourceManager.GetString("Organization_RoleHeader", resourceCulture);
            }
        }
        
        public static string Organization_tab {
            get {
                return ResourceManager.GetString("Organization_tab", resourceCulture);
            }
        }
        
        public static string OrganizationLogo_FileNotChosen {
            get {
                return ResourceManager.GetString("OrganizationLogo_FileNotChosen", resourceCulture);
            }
        }
        
        public static string OrganizationLogo_UploadImage {
            get {
                return ResourceManager.GetString("OrganizationLogo_UploadImage", resourceCulture);
            }
        }
        
        public static string OrganizationPref_Info1 {
            get {
                return ResourceManager.GetString("OrganizationPref_Info1", resourceCulture);
            }
        }
        
        public static string OrganizationPref_Info2 {
            get {
                return ResourceManager.GetString("OrganizationPref_Info2", resourceCulture);
            }
        }
        
        public static string OrganizationRoleNavigationLink {
            get {
                return ResourceManager.GetString("OrganizationRoleNavigationLink", resourceCulture);
            }
        }
        
        public static string OrgConf_ATPConf {
            get {
                return ResourceManager.GetString("OrgConf_ATPConf", resourceCulture);
            }
        }
        
        public static string OrgConf_ATPConfInfo {
            get {
                return ResourceManager.GetString("OrgConf_ATPConfInfo", resourceCulture);
            }
        }
        
        public static string OrgConf_ATPDefaultVal {
            get {
                return ResourceManager.GetString("OrgConf_ATPDefaultVal", resourceCulture);
            }
        }
        
        public static string OrgConf_ATPDefaultValInfo {
            get {
                return ResourceManager.GetString("OrgConf_ATPDefaultValInfo", resourceCulture);
            }
        }
        
        public static string OrgConf_ATPDefaultValUnit {
            get {
                return ResourceManager.GetString("OrgConf_ATPDefaultValUnit", resourceCulture);
            }
        }
        
        public static string OrgConf_ChangeLogo {
            get {
                return ResourceManager.GetString("OrgConf_ChangeLogo", resourceCulture);
            }
        }
        
        public static string OrgConf_DateFormat {
            get {
                return ResourceManager.GetString("OrgConf_DateFormat", resourceCulture);
            }
        }
        
        public static string OrgConf_DateFormatInfo {
            get {
                return ResourceManager.GetString("OrgConf_DateFormatInfo", resourceCulture);
            }
        }
        
        public static string OrgConf_FailThreshold {
            get {
                return ResourceManager.GetString("OrgConf_FailThreshold", resourceCulture);
            }
        }
        
        public static string OrgConf_FailThresholdInfo {
            get {
                return ResourceManager.GetString("OrgConf_FailThresholdInfo", resourceCulture);
            }
        }
        
        public static string OrgConf_HeadingOrgConf {
            get {
                return ResourceManager.GetString("OrgConf_HeadingOrgConf", resourceCulture);
            }
        }
        
        public static string OrgConf_MobDataRetention {
            get {
                return ResourceManager.GetString("OrgConf_MobDataRetention", resourceCulture);
            }
        }
        
        public static string OrgConf_MobDataRetentionInfo {
            get {
                return ResourceManager.GetString("OrgConf_MobDataRetentionInfo", resourceCulture);
            }
        }
        
        public static string OrgConf_MobDataRetentionUnit {
            get {
                return ResourceManager.GetString("OrgConf_MobDataRetentionUnit", resourceCulture);
            }
        }
        
        public static string OrgConf_NotCompleted {
            get {
                return ResourceManager.GetString("OrgConf_NotCompleted", resourceCulture);
            }
        }
        
        public static string OrgConf_NumberFormat {
            get {
                return ResourceManager.GetString("OrgConf_NumberFormat", resourceCulture);
            }
        }
        
        public static string OrgConf_NumberFormat_EU {
            get {
                return ResourceManager.GetString("OrgConf_NumberFormat_EU", resourceCulture);
            }
        }
        
        public static string OrgConf_NumberFormat_US {
            get {
                return ResourceManager.GetString("OrgConf_NumberFormat_US", resourceCulture);
            }
        }
        
        public static string OrgConf_OrgLogo {
            get {
                return ResourceManager.GetString("OrgConf_OrgLogo", resourceCulture);
            }
        }
        
        public static string OrgConf_PassThreshold {
            get {
                return ResourceManager.GetString("OrgConf_PassThreshold", resourceCulture);
            }
        }
        
        public static string OrgConf_PassThresholdInfo {
            get {
                return ResourceManager.GetString("OrgConf_PassThresholdInfo", resourceCulture);
            }
        }
        
        public static string OrgConf_PassThresholdUnit {
            get {
                return ResourceManager.GetString("OrgConf_PassThresholdUnit", resourceCulture);
            }
        }
        
        public static string OrgConf_RequirePasswordforDevice {
            get {
                return ResourceManager.GetString("OrgConf_RequirePasswordforDevice", resourceCulture);
            }
        }
        
        public static string OrgConf_RequirePasswordforDeviceInfo {
            get {
                return ResourceManager.GetString("OrgConf_RequirePasswordforDeviceInfo", resourceCulture);
            }
        }
        
        public static string OrgConf_RequireStongPasswordInfo {
            get {
                return ResourceManager.GetString("OrgConf_RequireStongPasswordInfo", resourceCulture);
            }
        }
        
        public static string OrgConf_RequireStrongPassword {
            get {
                return ResourceManager.GetString("OrgConf_RequireStrongPassword", resourceCulture);
            }
        }
        
        public static string OrgConf_SaveButtonText {
            get {
                return ResourceManager.GetString("OrgConf_SaveButtonText", resourceCulture);
            }
        }
        
        public static string OrgConf_SubHeadingMobDevice {
            get {
                return ResourceManager.GetString("OrgConf_SubHeadingMobDevice", resourceCulture);
            }
        }
        
        public static string OrgConf_SubHeadingOrgConf {
            get {
                return ResourceManager.GetString("OrgConf_SubHeadingOrgConf", resourceCulture);
            }
        }
        
        public static string OrgConf_Success {
            get {
                return ResourceManager.GetString("OrgConf_Success", resourceCulture);
            }
        }
        
        public static string OrgConf_Timezone {
            get {
                return ResourceManager.GetString("OrgConf_Timezone", resourceCulture);
            }
        }
        
        public static string OrgConf_TimezoneInfo {
            get {
                return ResourceManager.GetString("OrgConf_TimezoneInfo", resourceCulture);
            }
        }
        
        public static string OrgConf_Title {
            get {
                return ResourceManager.GetString("OrgConf_Title", resourceCulture);
            }
        }
        
        public static string OrgConf_YourLogo {
            get {
                return ResourceManager.GetString("OrgConf_YourLogo", resourceCulture);
            }
        }
        
        public static string OrgEmailSettingCompanyInformation {
            get {
                return ResourceManager.GetString("OrgEmailSettingCompanyInformation", resourceCulture);
            }
        }
        
        public static string OrgEmailSettingDataAndSecurity {
            get {
                return ResourceManager.GetString("OrgEmailSettingDataAndSecurity", resourceCulture);
            }
        }
        
        public static string OrgEmailSettingDateandNumberFormat {
            get {
                return ResourceManager.GetString("OrgEmailSettingDateandNumberFormat", resourceCulture);
            }
        }
    }
}
