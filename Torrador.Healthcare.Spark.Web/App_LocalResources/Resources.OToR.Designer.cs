namespace Torrador.Healthcare.Spark.Web.App_LocalResources {
    public partial class Resources {
        
        public static string OrgEmailSettingDomain {
            get {
                return ResourceManager.GetString("OrgEmailSettingDomain", resourceCulture);
            }
        }
        
        public static string OrgEmailSettingDomainInfo {
            get {
                return ResourceManager.GetString("OrgEmailSettingDomainInfo", resourceCulture);
            }
        }
        
        public static string OrgEmailSettingEnableEmailNotification {
            get {
                return ResourceManager.GetString("OrgEmailSettingEnableEmailNotification", resourceCulture);
            }
        }
        
        public static string OrgEmailSettingFromEmailAddress {
            get {
                return ResourceManager.GetString("OrgEmailSettingFromEmailAddress", resourceCulture);
            }
        }
        
        public static string OrgEmailSettingFromEmailAddressInfo {
            get {
                return ResourceManager.GetString("OrgEmailSettingFromEmailAddressInfo", resourceCulture);
            }
        }
        
        public static string OrgEmailSettingFromPasswordInfo {
            get {
                return ResourceManager.GetString("OrgEmailSettingFromPasswordInfo", resourceCulture);
            }
        }
        
        public static string OrgEmailSettingPortNumber {
            get {
                return ResourceManager.GetString("OrgEmailSettingPortNumber", resourceCulture);
            }
        }
        
        public static string OrgEmailSettingPortNumberInfo {
            get {
                return ResourceManager.GetString("OrgEmailSettingPortNumberInfo", resourceCulture);
            }
        }
        
        public static string OrgEmailSettingSMTPServerName {
            get {
                return ResourceManager.GetString("OrgEmailSettingSMTPServerName", resourceCulture);
            }
        }
        
        public static string OrgEmailSettingSMTPServerNameTooltip {
            get {
                return ResourceManager.GetString("OrgEmailSettingSMTPServerNameTooltip", resourceCulture);
            }
        }
        
        public static string OrgEmailSettingSMTPServerSSL {
            get {
                return ResourceManager.GetString("OrgEmailSettingSMTPServerSSL", resourceCulture);
            }
        }
        
        public static string OrgEmailSettingSMTPServerSSLTooltip {
            get {
                return ResourceManager.GetString("OrgEmailSettingSMTPServerSSLTooltip", resourceCulture);
            }
        }
        
        public static string OrgEmailSettingUserNameTooltip {
            get {
                return ResourceManager.GetString("OrgEmailSettingUserNameTooltip", resourceCulture);
            }
        }
        
        public static string OrgPermission_FailedUpdate {
            get {
                return ResourceManager.GetString("OrgPermission_FailedUpdate", resourceCulture);
            }
        }
        
        public static string OrgPermission_Updated {
            get {
                return ResourceManager.GetString("OrgPermission_Updated", resourceCulture);
            }
        }
        
        public static string OrgPreferences_Days {
            get {
                return ResourceManager.GetString("OrgPreferences_Days", resourceCulture);
            }
        }
        
        public static string OrgPreferences_Hours {
            get {
                return ResourceManager.GetString("OrgPreferences_Hours", resourceCulture);
            }
        }
        
        public static string OrgPreferences_Months {
            get {
                return ResourceManager.GetString("OrgPreferences_Months", resourceCulture);
            }
        }
        
        public static string OrgPreferences_StepBar {
            get {
                return ResourceManager.GetString("OrgPreferences_StepBar", resourceCulture);
            }
        }
        
        public static string OrgPreferences_Tests {
            get {
                return ResourceManager.GetString("OrgPreferences_Tests", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_Address {
            get {
                return ResourceManager.GetString("OrgProductPDF_Address", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_BuildVersion {
            get {
                return ResourceManager.GetString("OrgProductPDF_BuildVersion", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_CalibrationaDate {
            get {
                return ResourceManager.GetString("OrgProductPDF_CalibrationaDate", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_Contact_Email {
            get {
                return ResourceManager.GetString("OrgProductPDF_Contact_Email", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_Contact_Fax {
            get {
                return ResourceManager.GetString("OrgProductPDF_Contact_Fax", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_Contact_Name {
            get {
                return ResourceManager.GetString("OrgProductPDF_Contact_Name", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_Contact_Number {
            get {
                return ResourceManager.GetString("OrgProductPDF_Contact_Number", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_DeviceSerialNumber {
            get {
                return ResourceManager.GetString("OrgProductPDF_DeviceSerialNumber", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_FirmwareVersion {
            get {
                return ResourceManager.GetString("OrgProductPDF_FirmwareVersion", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_HardwareVersion {
            get {
                return ResourceManager.GetString("OrgProductPDF_HardwareVersion", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_Industry {
            get {
                return ResourceManager.GetString("OrgProductPDF_Industry", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_MacID {
            get {
                return ResourceManager.GetString("OrgProductPDF_MacID", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_OrgInfo {
            get {
                return ResourceManager.GetString("OrgProductPDF_OrgInfo", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_OrgInfoOf {
            get {
                return ResourceManager.GetString("OrgProductPDF_OrgInfoOf", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_OrgName {
            get {
                return ResourceManager.GetString("OrgProductPDF_OrgName", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_OrgProductInfoFor {
            get {
                return ResourceManager.GetString("OrgProductPDF_OrgProductInfoFor", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_OSVersion {
            get {
                return ResourceManager.GetString("OrgProductPDF_OSVersion", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_ProductInfoOf {
            get {
                return ResourceManager.GetString("OrgProductPDF_ProductInfoOf", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_ProductName {
            get {
                return ResourceManager.GetString("OrgProductPDF_ProductName", resourceCulture);
            }
        }
        
        public static string OrgProductPDF_View {
            get {
                return ResourceManager.GetString("OrgProductPDF_View", resourceCulture);
            }
        }
        
        public static string OrgRole_GridRoleName {
            get {
                return ResourceManager.GetString("OrgRole_GridRoleName", resourceCulture);
            }
        }
        
        public static string OrgRole_RoleName {
            get {
                return ResourceManager.GetString("OrgRole_RoleName", resourceCulture);
            }
        }
        
        public static string OrnizationFormFirstPref {
            get {
                return ResourceManager.GetString("OrnizationFormFirstPref", resourceCulture);
            }
        }
        
        public static string OrnizationFormSecondPref {
            get {
                return ResourceManager.GetString("OrnizationFormSecondPref", resourceCulture);
            }
        }
        
        public static string OrnizationFormThirdPref {
            get {
                return ResourceManager.GetString("OrnizationFormThirdPref", resourceCulture);
            }
        }
        
        public static string OS_Version {
            get {
                return ResourceManager.GetString("OS_Version", resourceCulture);
            }
        }
        
        public static string OSText {
            get {
                return ResourceManager.GetString("OSText", resourceCulture);
            }
        }
        
        public static string Other_location {
            get {
                return ResourceManager.GetString("Other_location", resourceCulture);
            }
        }
        
        public static string OtherComments_Text {
            get {
                return ResourceManager.GetString("OtherComments_Text", resourceCulture);
            }
        }
        
        public static string OtherTestType1_Text {
            get {
                return ResourceManager.GetString("OtherTestType1_Text", resourceCulture);
            }
        }
        
        public static string OtherTestType2_Text {
            get {
                return ResourceManager.GetString("OtherTestType2_Text", resourceCulture);
            }
        }
        
        public static string OtherTestType3_Text {
            get {
                return ResourceManager.GetString("OtherTestType3_Text", resourceCulture);
            }
        }
        
        public static string OtherTestType4_Text {
            get {
                return ResourceManager.GetString("OtherTestType4_Text", resourceCulture);
            }
        }
        
        public static string p_f_text {
            get {
                return ResourceManager.GetString("p_f_text", resourceCulture);
            }
        }
        
        public static string Page_Text {
            get {
                return ResourceManager.GetString("Page_Text", resourceCulture);
            }
        }
        
        public static string ParameterNameHeading {
            get {
                return ResourceManager.GetString("ParameterNameHeading", resourceCulture);
            }
        }
        
        public static string Passes_Text {
            get {
                return ResourceManager.GetString("Passes_Text", resourceCulture);
            }
        }
        
        public static string PassFail_HintMsg {
            get {
                return ResourceManager.GetString("PassFail_HintMsg", resourceCulture);
            }
        }
        
        public static string PassFail_Text {
            get {
                return ResourceManager.GetString("PassFail_Text", resourceCulture);
            }
        }
        
        public static string PassFailCaution_Text {
            get {
                return ResourceManager.GetString("PassFailCaution_Text", resourceCulture);
            }
        }
        
        public static string PassRange_HintMsg {
            get {
                return ResourceManager.GetString("PassRange_HintMsg", resourceCulture);
            }
        }
        
        public static string PassRanges_Text {
            get {
                return ResourceManager.GetString("PassRanges_Text", resourceCulture);
            }
        }
        
        public static string Passrate_Text {
            get {
                return ResourceManager.GetString("Passrate_Text", resourceCulture);
            }
        }
        
        public static string Password_ChangeConfirm {
            get {
                return ResourceManager.GetString("Password_ChangeConfirm", resourceCulture);
            }
        }
        
        public static string Password_LastDate_Available {
            get {
                return ResourceManager.GetString("Password_LastDate_Available", resourceCulture);
            }
        }
        
        public static string Password_LastDate_Not_Available {
            get {
                return ResourceManager.GetString("Password_LastDate_Not_Available", resourceCulture);
            }
        }
        
        public static string password_update_few_sec {
            get {
                return ResourceManager.GetString("password_update_few_sec", resourceCulture);
            }
        }
        
        public static string Password_updated_success {
            get {
                return ResourceManager.GetString("Password_updated_success", resourceCulture);
            }
        }
        
        public static string PasswordCriteria_Text1 {
            get {
                return ResourceManager.GetString("PasswordCriteria_Text1", resourceCulture);
            }
        }
        
        public static string PasswordCriteria_Text2 {
            get {
                return ResourceManager.GetString("PasswordCriteria_Text2", resourceCulture);
            }
        }
        
        public static string PasswordCriteria_Text3 {
            get {
                return ResourceManager.GetString("PasswordCriteria_Text3", resourceCulture);
            }
        }
        
        public static string PasswordCriteria_Text4 {
            get {
                return ResourceManager.GetString("PasswordCriteria_Text4", resourceCulture);
            }
        }
        
        public static string PasswordCriteria_Text5 {
            get {
                return ResourceManager.GetString("PasswordCriteria_Text5", resourceCulture);
            }
        }
        
        public static string Passwordcriteria8char {
            get {
                return ResourceManager.GetString("Passwordcriteria8char", resourceCulture);
            }
        }
        
        public static string Passwordcriteriacapital {
            get {
                return ResourceManager.GetString("Passwordcriteriacapital", resourceCulture);
            }
        }
        
        public static string Passwordcriterianewsymbol {
            get {
                return ResourceManager.GetString("Passwordcriterianewsymbol", resourceCulture);
            }
        }
        
        public static string Passwordcriterianumber {
            get {
                return ResourceManager.GetString("Passwordcriterianumber", resourceCulture);
            }
        }
        
        public static string Passwordcriteriasymbol {
            get {
                return ResourceManager.GetString("Passwordcriteriasymbol", resourceCulture);
            }
        }
        
        public static string PasswordPlaceHolder_NonLDAP {
            get {
                return ResourceManager.GetString("PasswordPlaceHolder_NonLDAP", resourceCulture);
            }
        }
        
        public static string PasswordText {
            get {
                return ResourceManager.GetString("PasswordText", resourceCulture);
            }
        }
        
        public static string PB_Text {
            get {
                return ResourceManager.GetString("PB_Text", resourceCulture);
            }
        }
        
        public static string Pdf {
            get {
                return ResourceManager.GetString("Pdf", resourceCulture);
            }
        }
        
        public static string PDF_Message {
            get {
                return ResourceManager.GetString("PDF_Message", resourceCulture);
            }
        }
        
        public static string PercentageFailsText {
            get {
                return ResourceManager.GetString("PercentageFailsText", resourceCulture);
            }
        }
        
        public static string PermanantDeletedText {
            get {
                return ResourceManager.GetString("PermanantDeletedText", resourceCulture);
            }
        }
        
        public static string PersonalPin_CodeChange {
            get {
                return ResourceManager.GetString("PersonalPin_CodeChange", resourceCulture);
            }
        }
        
        public static string PersonalPref_Heading {
            get {
                return ResourceManager.GetString("PersonalPref_Heading", resourceCulture);
            }
        }
        
        public static string PersonalPref_SecretAns {
            get {
                return ResourceManager.GetString("PersonalPref_SecretAns", resourceCulture);
            }
        }
        
        public static string PersonalPref_SecretQues {
            get {
                return ResourceManager.GetString("PersonalPref_SecretQues", resourceCulture);
            }
        }
        
        public static string PH_Text {
            get {
                return ResourceManager.GetString("PH_Text", resourceCulture);
            }
        }
        
        public static string PhysicalLocationNavigationLink {
            get {
                return ResourceManager.GetString("PhysicalLocationNavigationLink", resourceCulture);
            }
        }
        
        public static string PinCode_Text {
            get {
                return ResourceManager.GetString("PinCode_Text", resourceCulture);
            }
        }
        
        public static string Plansize_Text {
            get {
                return ResourceManager.GetString("Plansize_Text", resourceCulture);
            }
        }
        
        public static string PlantNameLabel {
            get {
                return ResourceManager.GetString("PlantNameLabel", resourceCulture);
            }
        }
        
        public static string Plants_Text {
            get {
                return ResourceManager.GetString("Plants_Text", resourceCulture);
            }
        }
        
        public static string Popup_ClearFilter_Selection {
            get {
                return ResourceManager.GetString("Popup_ClearFilter_Selection", resourceCulture);
            }
        }
        
        public static string Popup_ClearFilter_Text {
            get {
                return ResourceManager.GetString("Popup_ClearFilter_Text", resourceCulture);
            }
        }
        
        public static string Popup_LevelOne_Title {
            get {
                return ResourceManager.GetString("Popup_LevelOne_Title", resourceCulture);
            }
        }
        
        public static string Predefined_TestTypes {
            get {
                return ResourceManager.GetString("Predefined_TestTypes", resourceCulture);
            }
        }
        
        public static string preference_text {
            get {
                return ResourceManager.GetString("preference_text", resourceCulture);
            }
        }
        
        public static string Prefrences_heading_new {
            get {
                return ResourceManager.GetString("Prefrences_heading_new", resourceCulture);
            }
        }
        
        public static string Primary_location {
            get {
                return ResourceManager.GetString("Primary_location", resourceCulture);
            }
        }
        
        public static string Primary_location_tooltip {
            get {
                return ResourceManager.GetString("Primary_location_tooltip", resourceCulture);
            }
        }
        
        public static string Print_reporttxt {
            get {
                return ResourceManager.GetString("Print_reporttxt", resourceCulture);
            }
        }
        
        public static string Print_reporttxt1 {
            get {
                return ResourceManager.GetString("Print_reporttxt1", resourceCulture);
            }
        }
        
        public static string ProductivityTemplate {
            get {
                return ResourceManager.GetString("ProductivityTemplate", resourceCulture);
            }
        }
        
        public static string Provide_text {
            get {
                return ResourceManager.GetString("Provide_text", resourceCulture);
            }
        }
        
        public static string Ptext {
            get {
                return ResourceManager.GetString("Ptext", resourceCulture);
            }
        }
        
        public static string Randomization_Text1 {
            get {
                return ResourceManager.GetString("Randomization_Text1", resourceCulture);
            }
        }
        
        public static string Randomization_Text2 {
            get {
                return ResourceManager.GetString("Randomization_Text2", resourceCulture);
            }
        }
        
        public static string Randomization_Text3 {
            get {
                return ResourceManager.GetString("Randomization_Text3", resourceCulture);
            }
        }
        
        public static string Randomization_Text4 {
            get {
                return ResourceManager.GetString("Randomization_Text4", resourceCulture);
            }
        }
        
        public static string Randomization_Text5 {
            get {
                return ResourceManager.GetString("Randomization_Text5", resourceCulture);
            }
        }
        
        public static string RandomizationPattern_Text {
            get {
                return ResourceManager.GetString("RandomizationPattern_Text", resourceCulture);
            }
        }
        
        public static string RandomizationPattern_type1 {
            get {
                return ResourceManager.GetString("RandomizationPattern_type1", resourceCulture);
            }
        }
        
        public static string RandomizationPattern_type2 {
            get {
                return ResourceManager.GetString("RandomizationPattern_type2", resourceCulture);
            }
        }
        
        public static string RandomizationRecurrence_Text {
            get {
                return ResourceManager.GetString("RandomizationRecurrence_Text", resourceCulture);
            }
        }
        
        public static string RandomizationSettings_Text {
            get {
                return ResourceManager.GetString("RandomizationSettings_Text", resourceCulture);
            }
        }
        
        public static string RandomizationText {
            get {
                return ResourceManager.GetString("RandomizationText", resourceCulture);
            }
        }
        
        public static string Randomized_Text {
            get {
                return ResourceManager.GetString("Randomized_Text", resourceCulture);
            }
        }
        
        public static string randomlyincluded_TestPointText {
            get {
                return ResourceManager.GetString("randomlyincluded_TestPointText", resourceCulture);
            }
        }
        
        public static string RandomPattern_type1_info {
            get {
                return ResourceManager.GetString("RandomPattern_type1_info", resourceCulture);
            }
        }
        
        public static string RandomPattern_type2_info {
            get {
                return ResourceManager.GetString("RandomPattern_type2_info", resourceCulture);
            }
        }
        
        public static string Range_ErrorMsg1 {
            get {
                return ResourceManager.GetString("Range_ErrorMsg1", resourceCulture);
            }
        }
        
        public static string Range_ErrorMsg2 {
            get {
                return ResourceManager.GetString("Range_ErrorMsg2", resourceCulture);
            }
        }
        
        public static string Range_ErrorMsg3 {
            get {
                return ResourceManager.GetString("Range_ErrorMsg3", resourceCulture);
            }
        }
        
        public static string Range_ErrorMsg4 {
            get {
                return ResourceManager.GetString("Range_ErrorMsg4", resourceCulture);
            }
        }
        
        public static string Range_ErrorMsg5 {
            get {
                return ResourceManager.GetString("Range_ErrorMsg5", resourceCulture);
            }
        }
        
        public static string Range_ErrorMsg6 {
            get {
                return ResourceManager.GetString("Range_ErrorMsg6", resourceCulture);
            }
        }
        
        public static string Range_ErrorMsg7 {
            get {
                return ResourceManager.GetString("Range_ErrorMsg7", resourceCulture);
            }
        }
        
        public static string RangeErrMsg1 {
            get {
                return ResourceManager.GetString("RangeErrMsg1", resourceCulture);
            }
        }
        
        public static string RangeErrMsg2 {
            get {
                return ResourceManager.GetString("RangeErrMsg2", resourceCulture);
            }
        }
        
        public static string Rangeof_Recurrence {
            get {
                return ResourceManager.GetString("Rangeof_Recurrence", resourceCulture);
            }
        }
        
        public static string RankingReport_Heading {
            get {
                return ResourceManager.GetString("RankingReport_Heading", resourceCulture);
            }
        }
        
        public static string RankingReportText {
            get {
                return ResourceManager.GetString("RankingReportText", resourceCulture);
            }
        }
        
        public static string re_test {
            get {
                return ResourceManager.GetString("re_test", resourceCulture);
            }
        }
        
        public static string Re_test_Text {
            get {
                return ResourceManager.GetString("Re_test_Text", resourceCulture);
            }
        }
        
        public static string Reason_forchange {
            get {
                return ResourceManager.GetString("Reason_forchange", resourceCulture);
            }
        }
        
        public static string Reasonfor_Addition {
            get {
                return ResourceManager.GetString("Reasonfor_Addition", resourceCulture);
            }
        }
        
        public static string ReconcilingFacility_title1 {
            get {
                return ResourceManager.GetString("ReconcilingFacility_title1", resourceCulture);
            }
        }
        
        public static string ReconcilingFacility_title2 {
            get {
                return ResourceManager.GetString("ReconcilingFacility_title2", resourceCulture);
            }
        }
        
        public static string RecurrenceText {
            get {
                return ResourceManager.GetString("RecurrenceText", resourceCulture);
            }
        }
        
        public static string Register_Text {
            get {
                return ResourceManager.GetString("Register_Text", resourceCulture);
            }
        }
        
        public static string RegisterUser_ErrorMessage {
            get {
                return ResourceManager.GetString("RegisterUser_ErrorMessage", resourceCulture);
            }
        }
        
        public static string RemoveText {
            get {
                return ResourceManager.GetString("RemoveText", resourceCulture);
            }
        }
        
        public static string RemovingTestPointText {
            get {
                return ResourceManager.GetString("RemovingTestPointText", resourceCulture);
            }
        }
        
        public static string RenameReport_title {
            get {
                return ResourceManager.GetString("RenameReport_title", resourceCulture);
            }
        }
        
        public static string Replace_Text {
            get {
                return ResourceManager.GetString("Replace_Text", resourceCulture);
            }
        }
        
        public static string Report_AllTestPoints {
            get {
                return ResourceManager.GetString("Report_AllTestPoints", resourceCulture);
            }
        }
        
        public static string Report_Automatic_Text {
            get {
                return ResourceManager.GetString("Report_Automatic_Text", resourceCulture);
            }
        }
        
        public static string Report_BasicsTitle {
            get {
                return ResourceManager.GetString("Report_BasicsTitle", resourceCulture);
            }
        }
        
        public static string Report_Chart_Bar {
            get {
                return ResourceManager.GetString("Report_Chart_Bar", resourceCulture);
            }
        }
        
        public static string Report_Chart_Pie {
            get {
                return ResourceManager.GetString("Report_Chart_Pie", resourceCulture);
            }
        }
        
        public static string Report_ChartType {
            get {
                return ResourceManager.GetString("Report_ChartType", resourceCulture);
            }
        }
        
        public static string Report_ChartType_Bar {
            get {
                return ResourceManager.GetString("Report_ChartType_Bar", resourceCulture);
            }
        }
        
        public static string Report_ChartType_Pie {
            get {
                return ResourceManager.GetString("Report_ChartType_Pie", resourceCulture);
            }
        }
        
        public static string Report_DataGrouping_Avg {
            get {
                return ResourceManager.GetString("Report_DataGrouping_Avg", resourceCulture);
            }
        }
        
        public static string Report_DataGrouping_Month {
            get {
                return ResourceManager.GetString("Report_DataGrouping_Month", resourceCulture);
            }
        }
        
        public static string Report_DataGrouping_RLU {
            get {
                return ResourceManager.GetString("Report_DataGrouping_RLU", resourceCulture);
            }
        }
        
        public static string Report_DataGrouping_Week {
            get {
                return ResourceManager.GetString("Report_DataGrouping_Week", resourceCulture);
            }
        }
        
        public static string Report_DataGrouping_Year {
            get {
                return ResourceManager.GetString("Report_DataGrouping_Year", resourceCulture);
            }
        }
        
        public static string Report_Date_07Days {
            get {
                return ResourceManager.GetString("Report_Date_07Days", resourceCulture);
            }
        }
        
        public static string Report_Date_24Hours {
            get {
                return ResourceManager.GetString("Report_Date_24Hours", resourceCulture);
            }
        }
        
        public static string Report_Date_30Days {
            get {
                return ResourceManager.GetString("Report_Date_30Days", resourceCulture);
            }
        }
        
        public static string Report_Date_60Days {
            get {
                return ResourceManager.GetString("Report_Date_60Days", resourceCulture);
            }
        }
        
        public static string Report_DateGrouping {
            get {
                return ResourceManager.GetString("Report_DateGrouping", resourceCulture);
            }
        }
        
        public static string Report_DateModified {
            get {
                return ResourceManager.GetString("Report_DateModified", resourceCulture);
            }
        }
        
        public static string Report_DateSelection_DateRange_Text {
            get {
                return ResourceManager.GetString("Report_DateSelection_DateRange_Text", resourceCulture);
            }
        }
        
        public static string Report_DateSelection_DateRange_To_Text {
            get {
                return ResourceManager.GetString("Report_DateSelection_DateRange_To_Text", resourceCulture);
            }
        }
        
        public static string Report_DateSelection_Text {
            get {
                return ResourceManager.GetString("Report_DateSelection_Text", resourceCulture);
            }
        }
        
        public static string Report_Define {
            get {
                return ResourceManager.GetString("Report_Define", resourceCulture);
            }
        }
        
        public static string Report_Dimension {
            get {
                return ResourceManager.GetString("Report_Dimension", resourceCulture);
            }
        }
        
        public static string Report_Dimension_2D {
            get {
                return ResourceManager.GetString("Report_Dimension_2D", resourceCulture);
            }
        }
        
        public static string Report_Dimension_3D {
            get {
                return ResourceManager.GetString("Report_Dimension_3D", resourceCulture);
            }
        }
        
        public static string Report_DuplicateReportNameWarning {
            get {
                return ResourceManager.GetString("Report_DuplicateReportNameWarning", resourceCulture);
            }
        }
        
        public static string Report_Edit {
            get {
                return ResourceManager.GetString("Report_Edit", resourceCulture);
            }
        }
        
        public static string report_email_message1 {
            get {
                return ResourceManager.GetString("report_email_message1", resourceCulture);
            }
        }
        
        public static string report_email_title {
            get {
                return ResourceManager.GetString("report_email_title", resourceCulture);
            }
        }
        
        public static string Report_Export {
            get {
                return ResourceManager.GetString("Report_Export", resourceCulture);
            }
        }
        
        public static string Report_Favorite {
            get {
                return ResourceManager.GetString("Report_Favorite", resourceCulture);
            }
        }
        
        public static string Report_Favorites {
            get {
                return ResourceManager.GetString("Report_Favorites", resourceCulture);
            }
        }
        
        public static string Report_Favorites_Old {
            get {
                return ResourceManager.GetString("Report_Favorites_Old", resourceCulture);
            }
        }
        
        public static string Report_Finish {
            get {
                return ResourceManager.GetString("Report_Finish", resourceCulture);
            }
        }
        
        public static string Report_Generate {
            get {
                return ResourceManager.GetString("Report_Generate", resourceCulture);
            }
        }
        
        public static string Report_GeneratePreview {
            get {
                return ResourceManager.GetString("Report_GeneratePreview", resourceCulture);
            }
        }
        
        public static string Report_GroupingAveragingTitle {
            get {
                return ResourceManager.GetString("Report_GroupingAveragingTitle", resourceCulture);
            }
        }
        
        public static string Report_GroupingAveragingTitleBreadCrumb {
            get {
                return ResourceManager.GetString("Report_GroupingAveragingTitleBreadCrumb", resourceCulture);
            }
        }
        
        public static string Report_HowOften {
            get {
                return ResourceManager.GetString("Report_HowOften", resourceCulture);
            }
        }
        
        public static string Report_HowOften_Daily {
            get {
                return ResourceManager.GetString("Report_HowOften_Daily", resourceCulture);
            }
        }
        
        public static string Report_HowOften_Monthly {
            get {
                return ResourceManager.GetString("Report_HowOften_Monthly", resourceCulture);
            }
        }
        
        public static string Report_HowOften_Weekly {
            get {
                return ResourceManager.GetString("Report_HowOften_Weekly", resourceCulture);
            }
        }
        
        public static string Report_LocationTPCount {
            get {
                return ResourceManager.GetString("Report_LocationTPCount", resourceCulture);
            }
        }
        
        public static string Report_Manual_Text {
            get {
                return ResourceManager.GetString("Report_Manual_Text", resourceCulture);
            }
        }
        
        public static string Report_MSS_Note {
            get {
                return ResourceManager.GetString("Report_MSS_Note", resourceCulture);
            }
        }
        
        public static string Report_Name {
            get {
                return ResourceManager.GetString("Report_Name", resourceCulture);
            }
        }
        
        public static string Report_NextButton {
            get {
                return ResourceManager.GetString("Report_NextButton", resourceCulture);
            }
        }
        
        public static string Report_NoScheduleApplicable {
            get {
                return ResourceManager.GetString("Report_NoScheduleApplicable", resourceCulture);
            }
        }
        
        public static string Report_Percent_first_time_pass {
            get {
                return ResourceManager.GetString("Report_Percent_first_time_pass", resourceCulture);
            }
        }
        
        public static string Report_ReportsTitle {
            get {
                return ResourceManager.GetString("Report_ReportsTitle", resourceCulture);
            }
        }
        
        public static string Report_ReportSummaryTitle {
            get {
                return ResourceManager.GetString("Report_ReportSummaryTitle", resourceCulture);
            }
        }
        
        public static string Report_ReportSummaryTitleBreadCrumb {
            get {
                return ResourceManager.GetString("Report_ReportSummaryTitleBreadCrumb", resourceCulture);
            }
        }
        
        public static string Report_ReportType {
            get {
                return ResourceManager.GetString("Report_ReportType", resourceCulture);
            }
        }
        
        public static string Report_RequiredText {
            get {
                return ResourceManager.GetString("Report_RequiredText", resourceCulture);
            }
        }
        
        public static string Report_ResultCategory_Text {
            get {
                return ResourceManager.GetString("Report_ResultCategory_Text", resourceCulture);
            }
        }
        
        public static string Report_ReviewResults {
            get {
                return ResourceManager.GetString("Report_ReviewResults", resourceCulture);
            }
        }
        
        public static string Report_RunRankingReport {
            get {
                return ResourceManager.GetString("Report_RunRankingReport", resourceCulture);
            }
        }
        
        public static string Report_RunTrendReport {
            get {
                return ResourceManager.GetString("Report_RunTrendReport", resourceCulture);
            }
        }
        
        public static string Report_SaveAsFavorite {
            get {
                return ResourceManager.GetString("Report_SaveAsFavorite", resourceCulture);
            }
        }
        
        public static string Report_Scheduled {
            get {
                return ResourceManager.GetString("Report_Scheduled", resourceCulture);
            }
        }
        
        public static string Report_SchedulePreview {
            get {
                return ResourceManager.GetString("Report_SchedulePreview", resourceCulture);
            }
        }
        
        public static string Report_Scheduling {
            get {
                return ResourceManager.GetString("Report_Scheduling", resourceCulture);
            }
        }
        
        public static string Report_Scheduling_Automatic {
            get {
                return ResourceManager.GetString("Report_Scheduling_Automatic", resourceCulture);
            }
        }
        
        public static string Report_Scheduling_Manual {
            get {
                return ResourceManager.GetString("Report_Scheduling_Manual", resourceCulture);
            }
        }
        
        public static string Report_SchedulingTitle {
            get {
                return ResourceManager.GetString("Report_SchedulingTitle", resourceCulture);
            }
        }
        
        public static string Report_SchedulingTitleBreadCrumb {
            get {
                return ResourceManager.GetString("Report_SchedulingTitleBreadCrumb", resourceCulture);
            }
        }
        
        public static string Report_SelectDateRange {
            get {
                return ResourceManager.GetString("Report_SelectDateRange", resourceCulture);
            }
        }
        
        public static string Report_SelectDateRange_FromDate {
            get {
                return ResourceManager.GetString("Report_SelectDateRange_FromDate", resourceCulture);
            }
        }
        
        public static string Report_SelectDateRange_ToDate {
            get {
                return ResourceManager.GetString("Report_SelectDateRange_ToDate", resourceCulture);
            }
        }
        
        public static string Report_SelectDates {
            get {
                return ResourceManager.GetString("Report_SelectDates", resourceCulture);
            }
        }
        
        public static string Report_SelectedByLocation {
            get {
                return ResourceManager.GetString("Report_SelectedByLocation", resourceCulture);
            }
        }
        
        public static string Report_SelectedBySamplePlan {
            get {
                return ResourceManager.GetString("Report_SelectedBySamplePlan", resourceCulture);
            }
        }
    }
}
