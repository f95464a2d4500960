#pragma warning disable 1591

namespace Torrador.Healthcare.Spark.Web.App_LocalResources {
  public partial class Resources {
    
    public static string clipBoardHello {
      get {
        return ResourceManager.GetString("clipBoardHello", resourceCulture);
      }
    }
    
    public static string clipBoardNotation {
      get {
        return ResourceManager.GetString("clipBoardNotation", resourceCulture);
      }
    }
    
    public static string clipBoardText {
      get {
        return ResourceManager.GetString("clipBoardText", resourceCulture);
      }
    }
    
    public static string ClnVarNameexist {
      get {
        return ResourceManager.GetString("ClnVarNameexist", resourceCulture);
      }
    }
    
    public static string CloseText {
      get {
        return ResourceManager.GetString("CloseText", resourceCulture);
      }
    }
    
    public static string Code_Text {
      get {
        return ResourceManager.GetString("Code_Text", resourceCulture);
      }
    }
    
    public static string Column_Text {
      get {
        return ResourceManager.GetString("Column_Text", resourceCulture);
      }
    }
    
    public static string Comment_Exception {
      get {
        return ResourceManager.GetString("Comment_Exception", resourceCulture);
      }
    }
    
    public static string Comment_head {
      get {
        return ResourceManager.GetString("Comment_head", resourceCulture);
      }
    }
    
    public static string Comment_Info {
      get {
        return ResourceManager.GetString("Comment_Info", resourceCulture);
      }
    }
    
    public static string CommentDeletion_SuccessMessage {
      get {
        return ResourceManager.GetString("CommentDeletion_SuccessMessage", resourceCulture);
      }
    }
    
    public static string CommentText {
      get {
        return ResourceManager.GetString("CommentText", resourceCulture);
      }
    }
    
    public static string CommingSoon {
      get {
        return ResourceManager.GetString("CommingSoon", resourceCulture);
      }
    }
    
    public static string Common_ConfirmBoxBtnNo {
      get {
        return ResourceManager.GetString("Common_ConfirmBoxBtnNo", resourceCulture);
      }
    }
    
    public static string Common_ConfirmBoxBtnYes {
      get {
        return ResourceManager.GetString("Common_ConfirmBoxBtnYes", resourceCulture);
      }
    }
    
    public static string Common_ConfirmBoxTextAcknowledge {
      get {
        return ResourceManager.GetString("Common_ConfirmBoxTextAcknowledge", resourceCulture);
      }
    }
    
    public static string Common_ConfirmBoxTextAdd {
      get {
        return ResourceManager.GetString("Common_ConfirmBoxTextAdd", resourceCulture);
      }
    }
    
    public static string Common_ConfirmBoxTextDelete {
      get {
        return ResourceManager.GetString("Common_ConfirmBoxTextDelete", resourceCulture);
      }
    }
    
    public static string Common_ConfirmBoxTextSave {
      get {
        return ResourceManager.GetString("Common_ConfirmBoxTextSave", resourceCulture);
      }
    }
    
    public static string Common_ConfirmBoxTextUpdate {
      get {
        return ResourceManager.GetString("Common_ConfirmBoxTextUpdate", resourceCulture);
      }
    }
    
    public static string Common_ConfirmBoxTitle {
      get {
        return ResourceManager.GetString("Common_ConfirmBoxTitle", resourceCulture);
      }
    }
    
    public static string CommonTaskText {
      get {
        return ResourceManager.GetString("CommonTaskText", resourceCulture);
      }
    }
    
    public static string ComparisonTemplate {
      get {
        return ResourceManager.GetString("ComparisonTemplate", resourceCulture);
      }
    }
    
    public static string CompatabilityHeading {
      get {
        return ResourceManager.GetString("CompatabilityHeading", resourceCulture);
      }
    }
    
    public static string CompleteSetup_Text {
      get {
        return ResourceManager.GetString("CompleteSetup_Text", resourceCulture);
      }
    }
    
    public static string Confirm_Changes {
      get {
        return ResourceManager.GetString("Confirm_Changes", resourceCulture);
      }
    }
    
    public static string Confirm_Delete_Luminometer {
      get {
        return ResourceManager.GetString("Confirm_Delete_Luminometer", resourceCulture);
      }
    }
    
    public static string Confirm_new_password {
      get {
        return ResourceManager.GetString("Confirm_new_password", resourceCulture);
      }
    }
    
    public static string ConfirmDeletionText {
      get {
        return ResourceManager.GetString("ConfirmDeletionText", resourceCulture);
      }
    }
    
    public static string ContactAdministrator_Para {
      get {
        return ResourceManager.GetString("ContactAdministrator_Para", resourceCulture);
      }
    }
    
    public static string ContactMsg {
      get {
        return ResourceManager.GetString("ContactMsg", resourceCulture);
      }
    }
    
    public static string ContactYourSoftwareAdministratorText {
      get {
        return ResourceManager.GetString("ContactYourSoftwareAdministratorText", resourceCulture);
      }
    }
    
    public static string ContinueButtonText {
      get {
        return ResourceManager.GetString("ContinueButtonText", resourceCulture);
      }
    }
    
    public static string Controls {
      get {
        return ResourceManager.GetString("Controls", resourceCulture);
      }
    }
    
    public static string CookieDisabledMessage {
      get {
        return ResourceManager.GetString("CookieDisabledMessage", resourceCulture);
      }
    }
    
    public static string copiedText {
      get {
        return ResourceManager.GetString("copiedText", resourceCulture);
      }
    }
    
    public static string coppySuccessMessage {
      get {
        return ResourceManager.GetString("coppySuccessMessage", resourceCulture);
      }
    }
    
    public static string copyText {
      get {
        return ResourceManager.GetString("copyText", resourceCulture);
      }
    }
    
    public static string Country_and_timezone_Text {
      get {
        return ResourceManager.GetString("Country_and_timezone_Text", resourceCulture);
      }
    }
    
    public static string Country_label {
      get {
        return ResourceManager.GetString("Country_label", resourceCulture);
      }
    }
    
    public static string CreatedBy {
      get {
        return ResourceManager.GetString("CreatedBy", resourceCulture);
      }
    }
    
    public static string CreateNewSample_Plan {
      get {
        return ResourceManager.GetString("CreateNewSample_Plan", resourceCulture);
      }
    }
    
    public static string CreateReport {
      get {
        return ResourceManager.GetString("CreateReport", resourceCulture);
      }
    }
    
    public static string CreateReportClick {
      get {
        return ResourceManager.GetString("CreateReportClick", resourceCulture);
      }
    }
    
    public static string CreateSamplePlan_Success {
      get {
        return ResourceManager.GetString("CreateSamplePlan_Success", resourceCulture);
      }
    }
    
    public static string CreateTestpoint_ImageFormat {
      get {
        return ResourceManager.GetString("CreateTestpoint_ImageFormat", resourceCulture);
      }
    }
    
    public static string CreateTestpont_InfoImage {
      get {
        return ResourceManager.GetString("CreateTestpont_InfoImage", resourceCulture);
      }
    }
    
    public static string CreateText {
      get {
        return ResourceManager.GetString("CreateText", resourceCulture);
      }
    }
    
    public static string Csv {
      get {
        return ResourceManager.GetString("Csv", resourceCulture);
      }
    }
    
    public static string Ctext {
      get {
        return ResourceManager.GetString("Ctext", resourceCulture);
      }
    }
    
    public static string Current_password {
      get {
        return ResourceManager.GetString("Current_password", resourceCulture);
      }
    }
    
    public static string Currentpage_selection {
      get {
        return ResourceManager.GetString("Currentpage_selection", resourceCulture);
      }
    }
    
    public static string Currentpage_Text {
      get {
        return ResourceManager.GetString("Currentpage_Text", resourceCulture);
      }
    }
    
    public static string Custom_TestType {
      get {
        return ResourceManager.GetString("Custom_TestType", resourceCulture);
      }
    }
    
    public static string Custom_Text {
      get {
        return ResourceManager.GetString("Custom_Text", resourceCulture);
      }
    }
    
    public static string Dailyat_Text {
      get {
        return ResourceManager.GetString("Dailyat_Text", resourceCulture);
      }
    }
    
    public static string DailyText {
      get {
        return ResourceManager.GetString("DailyText", resourceCulture);
      }
    }
    
    public static string Dashboard {
      get {
        return ResourceManager.GetString("Dashboard", resourceCulture);
      }
    }
    
    public static string Dashboard_ALLPLANS {
      get {
        return ResourceManager.GetString("Dashboard_ALLPLANS", resourceCulture);
      }
    }
    
    public static string Dashboard_ALLTESTTYPES {
      get {
        return ResourceManager.GetString("Dashboard_ALLTESTTYPES", resourceCulture);
      }
    }
    
    public static string Dashboard_ALLUSERS {
      get {
        return ResourceManager.GetString("Dashboard_ALLUSERS", resourceCulture);
      }
    }
    
    public static string Dashboard_Apply {
      get {
        return ResourceManager.GetString("Dashboard_Apply", resourceCulture);
      }
    }
    
    public static string Dashboard_ApplyFilter {
      get {
        return ResourceManager.GetString("Dashboard_ApplyFilter", resourceCulture);
      }
    }
    
    public static string Dashboard_Cautions {
      get {
        return ResourceManager.GetString("Dashboard_Cautions", resourceCulture);
      }
    }
    
    public static string Dashboard_Chart {
      get {
        return ResourceManager.GetString("Dashboard_Chart", resourceCulture);
      }
    }
    
    public static string Dashboard_Failures {
      get {
        return ResourceManager.GetString("Dashboard_Failures", resourceCulture);
      }
    }
    
    public static string Dashboard_FromDate {
      get {
        return ResourceManager.GetString("Dashboard_FromDate", resourceCulture);
      }
    }
    
    public static string Dashboard_Fromtxt {
      get {
        return ResourceManager.GetString("Dashboard_Fromtxt", resourceCulture);
      }
    }
    
    public static string DashBoard_info_Message {
      get {
        return ResourceManager.GetString("DashBoard_info_Message", resourceCulture);
      }
    }
    
    public static string DashBoard_info_title {
      get {
        return ResourceManager.GetString("DashBoard_info_title", resourceCulture);
      }
    }
    
    public static string DashBoard_info_title_Sampleplan {
      get {
        return ResourceManager.GetString("DashBoard_info_title_Sampleplan", resourceCulture);
      }
    }
    
    public static string DashBoard_info_title_Sampleplan1 {
      get {
        return ResourceManager.GetString("DashBoard_info_title_Sampleplan1", resourceCulture);
      }
    }
    
    public static string DashBoard_info_title_Sampleplan2 {
      get {
        return ResourceManager.GetString("DashBoard_info_title_Sampleplan2", resourceCulture);
      }
    }
    
    public static string Dashboard_Lastmonth {
      get {
        return ResourceManager.GetString("Dashboard_Lastmonth", resourceCulture);
      }
    }
    
    public static string Dashboard_Lastquarter {
      get {
        return ResourceManager.GetString("Dashboard_Lastquarter", resourceCulture);
      }
    }
    
    public static string Dashboard_lastweek {
      get {
        return ResourceManager.GetString("Dashboard_lastweek", resourceCulture);
      }
    }
    
    public static string Dashboard_Lastyear {
      get {
        return ResourceManager.GetString("Dashboard_Lastyear", resourceCulture);
      }
    }
    
    public static string Dashboard_month {
      get {
        return ResourceManager.GetString("Dashboard_month", resourceCulture);
      }
    }
    
    public static string Dashboard_Passed {
      get {
        return ResourceManager.GetString("Dashboard_Passed", resourceCulture);
      }
    }
    
    public static string Dashboard_PointsTested {
      get {
        return ResourceManager.GetString("Dashboard_PointsTested", resourceCulture);
      }
    }
    
    public static string Dashboard_Quarter {
      get {
        return ResourceManager.GetString("Dashboard_Quarter", resourceCulture);
      }
    }
    
    public static string Dashboard_ScheduleDate {
      get {
        return ResourceManager.GetString("Dashboard_ScheduleDate", resourceCulture);
      }
    }
    
    public static string Dashboard_SelectAll {
      get {
        return ResourceManager.GetString("Dashboard_SelectAll", resourceCulture);
      }
    }
    
    public static string Dashboard_Selectnone {
      get {
        return ResourceManager.GetString("Dashboard_Selectnone", resourceCulture);
      }
    }
    
    public static string Dashboard_StatusReports {
      get {
        return ResourceManager.GetString("Dashboard_StatusReports", resourceCulture);
      }
    }
    
    public static string Dashboard_TestedBy {
      get {
        return ResourceManager.GetString("Dashboard_TestedBy", resourceCulture);
      }
    }
    
    public static string Dashboard_Testers {
      get {
        return ResourceManager.GetString("Dashboard_Testers", resourceCulture);
      }
    }
    
    public static string Dashboard_thismonth {
      get {
        return ResourceManager.GetString("Dashboard_thismonth", resourceCulture);
      }
    }
    
    public static string Dashboard_Thisquarter {
      get {
        return ResourceManager.GetString("Dashboard_Thisquarter", resourceCulture);
      }
    }
    
    public static string Dashboard_thisweek {
      get {
        return ResourceManager.GetString("Dashboard_thisweek", resourceCulture);
      }
    }
    
    public static string Dashboard_Thisyear {
      get {
        return ResourceManager.GetString("Dashboard_Thisyear", resourceCulture);
      }
    }
    
    public static string Dashboard_TimeFilterDay {
      get {
        return ResourceManager.GetString("Dashboard_TimeFilterDay", resourceCulture);
      }
    }
    
    public static string Dashboard_TimeFilterMonth {
      get {
        return ResourceManager.GetString("Dashboard_TimeFilterMonth", resourceCulture);
      }
    }
    
    public static string Dashboard_TimeFilterTwoMonth {
      get {
        return ResourceManager.GetString("Dashboard_TimeFilterTwoMonth", resourceCulture);
      }
    }
    
    public static string Dashboard_TimeFilterWeek {
      get {
        return ResourceManager.GetString("Dashboard_TimeFilterWeek", resourceCulture);
      }
    }
    
    public static string Dashboard_TimeSpan {
      get {
        return ResourceManager.GetString("Dashboard_TimeSpan", resourceCulture);
      }
    }
    
    public static string Dashboard_ToDate {
      get {
        return ResourceManager.GetString("Dashboard_ToDate", resourceCulture);
      }
    }
    
    public static string Dashboard_today {
      get {
        return ResourceManager.GetString("Dashboard_today", resourceCulture);
      }
    }
    
    public static string Dashboard_Total_tests {
      get {
        return ResourceManager.GetString("Dashboard_Total_tests", resourceCulture);
      }
    }
    
    public static string Dashboard_Totxt {
      get {
        return ResourceManager.GetString("Dashboard_Totxt", resourceCulture);
      }
    }
    
    public static string Dashboard_WatchList {
      get {
        return ResourceManager.GetString("Dashboard_WatchList", resourceCulture);
      }
    }
    
    public static string Dashboard_weekspan {
      get {
        return ResourceManager.GetString("Dashboard_weekspan", resourceCulture);
      }
    }
    
    public static string Dashboard_Year {
      get {
        return ResourceManager.GetString("Dashboard_Year", resourceCulture);
      }
    }
    
    public static string Dashboard_yesterday {
      get {
        return ResourceManager.GetString("Dashboard_yesterday", resourceCulture);
      }
    }
    
    public static string Data_export {
      get {
        return ResourceManager.GetString("Data_export", resourceCulture);
      }
    }
    
    public static string data_export_archival_hdg {
      get {
        return ResourceManager.GetString("data_export_archival_hdg", resourceCulture);
      }
    }
    
    public static string Data_Export_Caps {
      get {
        return ResourceManager.GetString("Data_Export_Caps", resourceCulture);
      }
    }
    
    public static string data_import_hdg {
      get {
        return ResourceManager.GetString("data_import_hdg", resourceCulture);
      }
    }
    
    public static string Data_Import_last_page_title {
      get {
        return ResourceManager.GetString("Data_Import_last_page_title", resourceCulture);
      }
    }
    
    public static string DataAlreadyExistHeader {
      get {
        return ResourceManager.GetString("DataAlreadyExistHeader", resourceCulture);
      }
    }
    
    public static string DataAlreadyExistText {
      get {
        return ResourceManager.GetString("DataAlreadyExistText", resourceCulture);
      }
    }
    
    public static string DataArchival_Heading {
      get {
        return ResourceManager.GetString("DataArchival_Heading", resourceCulture);
      }
    }
    
    public static string DataArchival_SamplePlanValidate {
      get {
        return ResourceManager.GetString("DataArchival_SamplePlanValidate", resourceCulture);
      }
    }
    
    public static string DataArchival_ScheduleDateValidation {
      get {
        return ResourceManager.GetString("DataArchival_ScheduleDateValidation", resourceCulture);
      }
    }
    
    public static string DataArchival_StartEndDateValidate {
      get {
        return ResourceManager.GetString("DataArchival_StartEndDateValidate", resourceCulture);
      }
    }
    
    public static string DataArchival_SuccessMsg {
      get {
        return ResourceManager.GetString("DataArchival_SuccessMsg", resourceCulture);
      }
    }
    
    public static string Databaseimp {
      get {
        return ResourceManager.GetString("Databaseimp", resourceCulture);
      }
    }
    
    public static string DataDescrepancy {
      get {
        return ResourceManager.GetString("DataDescrepancy", resourceCulture);
      }
    }
    
    public static string DataExportSuccessMsg {
      get {
        return ResourceManager.GetString("DataExportSuccessMsg", resourceCulture);
      }
    }
    
    public static string Dataimp {
      get {
        return ResourceManager.GetString("Dataimp", resourceCulture);
      }
    }
    
    public static string DataImport {
      get {
        return ResourceManager.GetString("DataImport", resourceCulture);
      }
    }
    
    public static string DataImport_cancel {
      get {
        return ResourceManager.GetString("DataImport_cancel", resourceCulture);
      }
    }
    
    public static string DataImport_Country_TimeZone_Text {
      get {
        return ResourceManager.GetString("DataImport_Country_TimeZone_Text", resourceCulture);
      }
    }
    
    public static string DataImport_existpopup_txt {
      get {
        return ResourceManager.GetString("DataImport_existpopup_txt", resourceCulture);
      }
    }
    
    public static string DataImport_existpopup_txt1 {
      get {
        return ResourceManager.GetString("DataImport_existpopup_txt1", resourceCulture);
      }
    }
    
    public static string DataImport_existpopup_txt2 {
      get {
        return ResourceManager.GetString("DataImport_existpopup_txt2", resourceCulture);
      }
    }
    
    public static string DataImport_existpopup_txt3 {
      get {
        return ResourceManager.GetString("DataImport_existpopup_txt3", resourceCulture);
      }
    }
    
    public static string DataImport_existpopup_txt4 {
      get {
        return ResourceManager.GetString("DataImport_existpopup_txt4", resourceCulture);
      }
    }
    
    public static string DataImport_existpopup_txt5 {
      get {
        return ResourceManager.GetString("DataImport_existpopup_txt5", resourceCulture);
      }
    }
    
    public static string DataImport_existpopup_txt6 {
      get {
        return ResourceManager.GetString("DataImport_existpopup_txt6", resourceCulture);
      }
    }
    
    public static string DataImport_existpopup_txt7 {
      get {
        return ResourceManager.GetString("DataImport_existpopup_txt7", resourceCulture);
      }
    }
    
    public static string DataImport_existpopup_txt8 {
      get {
        return ResourceManager.GetString("DataImport_existpopup_txt8", resourceCulture);
      }
    }
    
    public static string DataImport_existpopup_txt9 {
      get {
        return ResourceManager.GetString("DataImport_existpopup_txt9", resourceCulture);
      }
    }
    
    public static string DataImport_HintMessage {
      get {
        return ResourceManager.GetString("DataImport_HintMessage", resourceCulture);
      }
    }
    
    public static string DataImport_info_heading {
      get {
        return ResourceManager.GetString("DataImport_info_heading", resourceCulture);
      }
    }
    
    public static string DataImport_Modal_Header_Text {
      get {
        return ResourceManager.GetString("DataImport_Modal_Header_Text", resourceCulture);
      }
    }
    
    public static string DataImport_Multiple_popup_txt {
      get {
        return ResourceManager.GetString("DataImport_Multiple_popup_txt", resourceCulture);
      }
    }
    
    public static string DataImport_Multiple_popup_txt1 {
      get {
        return ResourceManager.GetString("DataImport_Multiple_popup_txt1", resourceCulture);
      }
    }
    
    public static string DataImport_Multiple_popup_txt10 {
      get {
        return ResourceManager.GetString("DataImport_Multiple_popup_txt10", resourceCulture);
      }
    }
    
    public static string DataImport_Multiple_popup_txt2 {
      get {
        return ResourceManager.GetString("DataImport_Multiple_popup_txt2", resourceCulture);
      }
    }
    
    public static string DataImport_Multiple_popup_txt3 {
      get {
        return ResourceManager.GetString("DataImport_Multiple_popup_txt3", resourceCulture);
      }
    }
    
    public static string DataImport_Multiple_popup_txt4 {
      get {
        return ResourceManager.GetString("DataImport_Multiple_popup_txt4", resourceCulture);
      }
    }
    
    public static string DataImport_Multiple_popup_txt5 {
      get {
        return ResourceManager.GetString("DataImport_Multiple_popup_txt5", resourceCulture);
      }
    }
    
    public static string DataImport_Multiple_popup_txt6 {
      get {
        return ResourceManager.GetString("DataImport_Multiple_popup_txt6", resourceCulture);
      }
    }
    
    public static string DataImport_Multiple_popup_txt7 {
      get {
        return ResourceManager.GetString("DataImport_Multiple_popup_txt7", resourceCulture);
      }
    }
    
    public static string DataImport_Multiple_popup_txt8 {
      get {
        return ResourceManager.GetString("DataImport_Multiple_popup_txt8", resourceCulture);
      }
    }
    
    public static string DataImport_Multiple_popup_txt9 {
      get {
        return ResourceManager.GetString("DataImport_Multiple_popup_txt9", resourceCulture);
      }
    }
    
    public static string DataImport_or {
      get {
        return ResourceManager.GetString("DataImport_or", resourceCulture);
      }
    }
    
    public static string DataImport_orgPopup_txt {
      get {
        return ResourceManager.GetString("DataImport_orgPopup_txt", resourceCulture);
      }
    }
    
    public static string DataImport_orgPopup_txt1 {
      get {
        return ResourceManager.GetString("DataImport_orgPopup_txt1", resourceCulture);
      }
    }
    
    public static string DataImport_orgPopup_txt10 {
      get {
        return ResourceManager.GetString("DataImport_orgPopup_txt10", resourceCulture);
      }
    }
    
    public static string DataImport_orgPopup_txt11 {
      get {
        return ResourceManager.GetString("DataImport_orgPopup_txt11", resourceCulture);
      }
    }
    
    public static string DataImport_orgPopup_txt2 {
      get {
        return ResourceManager.GetString("DataImport_orgPopup_txt2", resourceCulture);
      }
    }
    
    public static string DataImport_orgPopup_txt3 {
      get {
        return ResourceManager.GetString("DataImport_orgPopup_txt3", resourceCulture);
      }
    }
    
    public static string DataImport_orgPopup_txt4 {
      get {
        return ResourceManager.GetString("DataImport_orgPopup_txt4", resourceCulture);
      }
    }
    
    public static string DataImport_orgPopup_txt5 {
      get {
        return ResourceManager.GetString("DataImport_orgPopup_txt5", resourceCulture);
      }
    }
    
    public static string DataImport_orgPopup_txt6 {
      get {
        return ResourceManager.GetString("DataImport_orgPopup_txt6", resourceCulture);
      }
    }
    
    public static string DataImport_orgPopup_txt7 {
      get {
        return ResourceManager.GetString("DataImport_orgPopup_txt7", resourceCulture);
      }
    }
    
    public static string DataImport_orgPopup_txt8 {
      get {
        return ResourceManager.GetString("DataImport_orgPopup_txt8", resourceCulture);
      }
    }
    
    public static string DataImport_orgPopup_txt9 {
      get {
        return ResourceManager.GetString("DataImport_orgPopup_txt9", resourceCulture);
      }
    }
    
    public static string DataImport_Proceed {
      get {
        return ResourceManager.GetString("DataImport_Proceed", resourceCulture);
      }
    }
    
    public static string dataImport_sample_txt {
      get {
        return ResourceManager.GetString("dataImport_sample_txt", resourceCulture);
      }
    }
    
    public static string dataImport_sample_txt1 {
      get {
        return ResourceManager.GetString("dataImport_sample_txt1", resourceCulture);
      }
    }
    
    public static string dataImport_sample_txt2 {
      get {
        return ResourceManager.GetString("dataImport_sample_txt2", resourceCulture);
      }
    }
    
    public static string dataImport_sample_txt3 {
      get {
        return ResourceManager.GetString("dataImport_sample_txt3", resourceCulture);
      }
    }
    
    public static string dataImport_sample_txt4 {
      get {
        return ResourceManager.GetString("dataImport_sample_txt4", resourceCulture);
      }
    }
    
    public static string dataImport_sample_txt5 {
      get {
        return ResourceManager.GetString("dataImport_sample_txt5", resourceCulture);
      }
    }
    
    public static string dataImport_sample_txt6 {
      get {
        return ResourceManager.GetString("dataImport_sample_txt6", resourceCulture);
      }
    }
    
    public static string dataImport_sample_txt7 {
      get {
        return ResourceManager.GetString("dataImport_sample_txt7", resourceCulture);
      }
    }
    
    public static string DataImportGridHeader1 {
      get {
        return ResourceManager.GetString("DataImportGridHeader1", resourceCulture);
      }
    }
    
    public static string DataImportGridHeader2 {
      get {
        return ResourceManager.GetString("DataImportGridHeader2", resourceCulture);
      }
    }
    
    public static string DataImportSetUpSuccessMessage {
      get {
        return ResourceManager.GetString("DataImportSetUpSuccessMessage", resourceCulture);
      }
    }
    
    public static string DataImportSuccessHeader {
      get {
        return ResourceManager.GetString("DataImportSuccessHeader", resourceCulture);
      }
    }
    
    public static string DataImportSuccessMessage {
      get {
        return ResourceManager.GetString("DataImportSuccessMessage", resourceCulture);
      }
    }
    
    public static string DataImportTipMessage {
      get {
        return ResourceManager.GetString("DataImportTipMessage", resourceCulture);
      }
    }
    
    public static string DataMappingHeader {
      get {
        return ResourceManager.GetString("DataMappingHeader", resourceCulture);
      }
    }
    
    public static string DataMgRTestPlan_File {
      get {
        return ResourceManager.GetString("DataMgRTestPlan_File", resourceCulture);
      }
    }
    
    public static string DataMgRTestPoint_File {
      get {
        return ResourceManager.GetString("DataMgRTestPoint_File", resourceCulture);
      }
    }
    
    public static string DataMigration_AlignHeading {
      get {
        return ResourceManager.GetString("DataMigration_AlignHeading", resourceCulture);
      }
    }
    
    public static string DataMigration_AlignText {
      get {
        return ResourceManager.GetString("DataMigration_AlignText", resourceCulture);
      }
    }
    
    public static string DataMigration_ChooseFileText {
      get {
        return ResourceManager.GetString("DataMigration_ChooseFileText", resourceCulture);
      }
    }
    
    public static string DataMigration_DataMigrationFailed {
      get {
        return ResourceManager.GetString("DataMigration_DataMigrationFailed", resourceCulture);
      }
    }
    
    public static string DataMigration_DataSourceText {
      get {
        return ResourceManager.GetString("DataMigration_DataSourceText", resourceCulture);
      }
    }
    
    public static string DataMigration_DataTrendingSystemText_AccessFile {
      get {
        return ResourceManager.GetString("DataMigration_DataTrendingSystemText_AccessFile", resourceCulture);
      }
    }
    
    public static string DataMigration_DataTrendingSystemText_ExcelFile {
      get {
        return ResourceManager.GetString("DataMigration_DataTrendingSystemText_ExcelFile", resourceCulture);
      }
    }
    
    public static string DataMigration_Description {
      get {
        return ResourceManager.GetString("DataMigration_Description", resourceCulture);
      }
    }
    
    public static string DataMigration_EditedBy {
      get {
        return ResourceManager.GetString("DataMigration_EditedBy", resourceCulture);
      }
    }
    
    public static string DataMigration_EditedDate {
      get {
        return ResourceManager.GetString("DataMigration_EditedDate", resourceCulture);
      }
    }
    
    public static string DataMigration_FailThreshold {
      get {
        return ResourceManager.GetString("DataMigration_FailThreshold", resourceCulture);
      }
    }
    
    public static string DataMigration_FileText {
      get {
        return ResourceManager.GetString("DataMigration_FileText", resourceCulture);
      }
    }
    
    public static string DataMigration_FileUploadFail {
      get {
        return ResourceManager.GetString("DataMigration_FileUploadFail", resourceCulture);
      }
    }
    
    public static string DataMigration_Header {
      get {
        return ResourceManager.GetString("DataMigration_Header", resourceCulture);
      }
    }
    
    public static string DataMigration_HMSText_ExcelFile {
      get {
        return ResourceManager.GetString("DataMigration_HMSText_ExcelFile", resourceCulture);
      }
    }
    
    public static string DataMigration_ImportText {
      get {
        return ResourceManager.GetString("DataMigration_ImportText", resourceCulture);
      }
    }
    
    public static string DataMigration_InvalidExcel {
      get {
        return ResourceManager.GetString("DataMigration_InvalidExcel", resourceCulture);
      }
    }
    
    public static string DataMigration_IsActive {
      get {
        return ResourceManager.GetString("DataMigration_IsActive", resourceCulture);
      }
    }
    
    public static string DataMigration_IsEdited {
      get {
        return ResourceManager.GetString("DataMigration_IsEdited", resourceCulture);
      }
    }
    
    public static string DataMigration_Location1 {
      get {
        return ResourceManager.GetString("DataMigration_Location1", resourceCulture);
      }
    }
    
    public static string DataMigration_Location11 {
      get {
        return ResourceManager.GetString("DataMigration_Location11", resourceCulture);
      }
    }
    
    public static string DataMigration_Location2 {
      get {
        return ResourceManager.GetString("DataMigration_Location2", resourceCulture);
      }
    }
    
    public static string DataMigration_Location21 {
      get {
        return ResourceManager.GetString("DataMigration_Location21", resourceCulture);
      }
    }
    
    public static string DataMigration_Location3 {
      get {
        return ResourceManager.GetString("DataMigration_Location3", resourceCulture);
      }
    }
    
    public static string DataMigration_Location31 {
      get {
        return ResourceManager.GetString("DataMigration_Location31", resourceCulture);
      }
    }
    
    public static string DataMigration_Location4 {
      get {
        return ResourceManager.GetString("DataMigration_Location4", resourceCulture);
      }
    }
    
    public static string DataMigration_Location41 {
      get {
        return ResourceManager.GetString("DataMigration_Location41", resourceCulture);
      }
    }
    
    public static string DataMigration_Location5 {
      get {
        return ResourceManager.GetString("DataMigration_Location5", resourceCulture);
      }
    }
    
    public static string DataMigration_Location51 {
      get {
        return ResourceManager.GetString("DataMigration_Location51", resourceCulture);
      }
    }
    
    public static string DataMigration_Location52 {
      get {
        return ResourceManager.GetString("DataMigration_Location52", resourceCulture);
      }
    }
    
    public static string DataMigration_NewResultValue {
      get {
        return ResourceManager.GetString("DataMigration_NewResultValue", resourceCulture);
      }
    }
    
    public static string DataMigration_OldResultValue {
      get {
        return ResourceManager.GetString("DataMigration_OldResultValue", resourceCulture);
      }
    }
    
    public static string DataMigration_OptionLabel {
      get {
        return ResourceManager.GetString("DataMigration_OptionLabel", resourceCulture);
      }
    }
    
    public static string DataMigration_OthersText {
      get {
        return ResourceManager.GetString("DataMigration_OthersText", resourceCulture);
      }
    }
    
    public static string DataMigration_Parameter1 {
      get {
        return ResourceManager.GetString("DataMigration_Parameter1", resourceCulture);
      }
    }
    
    public static string DataMigration_Parameter2 {
      get {
        return ResourceManager.GetString("DataMigration_Parameter2", resourceCulture);
      }
    }
    
    public static string DataMigration_Parameter3 {
      get {
        return ResourceManager.GetString("DataMigration_Parameter3", resourceCulture);
      }
    }
    
    public static string DataMigration_PassThreshold {
      get {
        return ResourceManager.GetString("DataMigration_PassThreshold", resourceCulture);
      }
    }
    
    public static string DataMigration_Product {
      get {
        return ResourceManager.GetString("DataMigration_Product", resourceCulture);
      }
    }
    
    public static string DataMigration_Result {
      get {
        return ResourceManager.GetString("DataMigration_Result", resourceCulture);
      }
    }
    
    public static string DataMigration_ResultComment {
      get {
        return ResourceManager.GetString("DataMigration_ResultComment", resourceCulture);
      }
    }
  }
}
