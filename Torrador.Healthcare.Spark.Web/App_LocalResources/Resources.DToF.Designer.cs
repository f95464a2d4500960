namespace Torrador.Healthcare.Spark.Web.App_LocalResources {
    public partial class Resources {
        
        public static string DataMigration_ResultDate {
            get {
                return ResourceManager.GetString("DataMigration_ResultDate", resourceCulture);
            }
        }
        
        public static string DataMigration_ResultHeading {
            get {
                return ResourceManager.GetString("DataMigration_ResultHeading", resourceCulture);
            }
        }
        
        public static string DataMigration_ResultTakenBy {
            get {
                return ResourceManager.GetString("DataMigration_ResultTakenBy", resourceCulture);
            }
        }
        
        public static string DataMigration_ResultValue {
            get {
                return ResourceManager.GetString("DataMigration_ResultValue", resourceCulture);
            }
        }
        
        public static string DataMigration_RetestComment {
            get {
                return ResourceManager.GetString("DataMigration_RetestComment", resourceCulture);
            }
        }
        
        public static string DataMigration_RetestResult {
            get {
                return ResourceManager.GetString("DataMigration_RetestResult", resourceCulture);
            }
        }
        
        public static string DataMigration_RetestResultDate {
            get {
                return ResourceManager.GetString("DataMigration_RetestResultDate", resourceCulture);
            }
        }
        
        public static string DataMigration_RetestResultValue {
            get {
                return ResourceManager.GetString("DataMigration_RetestResultValue", resourceCulture);
            }
        }
        
        public static string DataMigration_SampleId {
            get {
                return ResourceManager.GetString("DataMigration_SampleId", resourceCulture);
            }
        }
        
        public static string DataMigration_SampleOrder {
            get {
                return ResourceManager.GetString("DataMigration_SampleOrder", resourceCulture);
            }
        }
        
        public static string DataMigration_TestMethod {
            get {
                return ResourceManager.GetString("DataMigration_TestMethod", resourceCulture);
            }
        }
        
        public static string DataMigration_TestPlan {
            get {
                return ResourceManager.GetString("DataMigration_TestPlan", resourceCulture);
            }
        }
        
        public static string DataMigration_TestPlanId {
            get {
                return ResourceManager.GetString("DataMigration_TestPlanId", resourceCulture);
            }
        }
        
        public static string DataMigration_TestPlanName {
            get {
                return ResourceManager.GetString("DataMigration_TestPlanName", resourceCulture);
            }
        }
        
        public static string DataMigration_TestPoint {
            get {
                return ResourceManager.GetString("DataMigration_TestPoint", resourceCulture);
            }
        }
        
        public static string DataMigration_TestPointId {
            get {
                return ResourceManager.GetString("DataMigration_TestPointId", resourceCulture);
            }
        }
        
        public static string DataMigration_TestPointName {
            get {
                return ResourceManager.GetString("DataMigration_TestPointName", resourceCulture);
            }
        }
        
        public static string DataMigration_TestResult {
            get {
                return ResourceManager.GetString("DataMigration_TestResult", resourceCulture);
            }
        }
        
        public static string DataMigration_TestType {
            get {
                return ResourceManager.GetString("DataMigration_TestType", resourceCulture);
            }
        }
        
        public static string DataMigration_Text1 {
            get {
                return ResourceManager.GetString("DataMigration_Text1", resourceCulture);
            }
        }
        
        public static string DataMigration_Text2 {
            get {
                return ResourceManager.GetString("DataMigration_Text2", resourceCulture);
            }
        }
        
        public static string DataMustContainText {
            get {
                return ResourceManager.GetString("DataMustContainText", resourceCulture);
            }
        }
        
        public static string DataPartiallyImportedText {
            get {
                return ResourceManager.GetString("DataPartiallyImportedText", resourceCulture);
            }
        }
        
        public static string Dataxportto {
            get {
                return ResourceManager.GetString("Dataxportto", resourceCulture);
            }
        }
        
        public static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        public static string Date_Text {
            get {
                return ResourceManager.GetString("Date_Text", resourceCulture);
            }
        }
        
        public static string DateAndTime_Text {
            get {
                return ResourceManager.GetString("DateAndTime_Text", resourceCulture);
            }
        }
        
        public static string DateRange {
            get {
                return ResourceManager.GetString("DateRange", resourceCulture);
            }
        }
        
        public static string Day_Text {
            get {
                return ResourceManager.GetString("Day_Text", resourceCulture);
            }
        }
        
        public static string Dayof_theWeekText {
            get {
                return ResourceManager.GetString("Dayof_theWeekText", resourceCulture);
            }
        }
        
        public static string DayOftheMonth_Text {
            get {
                return ResourceManager.GetString("DayOftheMonth_Text", resourceCulture);
            }
        }
        
        public static string DayText {
            get {
                return ResourceManager.GetString("DayText", resourceCulture);
            }
        }
        
        public static string ddl_SelectText {
            get {
                return ResourceManager.GetString("ddl_SelectText", resourceCulture);
            }
        }
        
        public static string December {
            get {
                return ResourceManager.GetString("December", resourceCulture);
            }
        }
        
        public static string Decimal_comma_Text {
            get {
                return ResourceManager.GetString("Decimal_comma_Text", resourceCulture);
            }
        }
        
        public static string Decimal_point_Text {
            get {
                return ResourceManager.GetString("Decimal_point_Text", resourceCulture);
            }
        }
        
        public static string Defaultuser_text {
            get {
                return ResourceManager.GetString("Defaultuser_text", resourceCulture);
            }
        }
        
        public static string DefaultValue {
            get {
                return ResourceManager.GetString("DefaultValue", resourceCulture);
            }
        }
        
        public static string DefaultValue_FailValue {
            get {
                return ResourceManager.GetString("DefaultValue_FailValue", resourceCulture);
            }
        }
        
        public static string DefaultValue_PassValue {
            get {
                return ResourceManager.GetString("DefaultValue_PassValue", resourceCulture);
            }
        }
        
        public static string DefaultValues_AssignValuesChckBoxLblTxt {
            get {
                return ResourceManager.GetString("DefaultValues_AssignValuesChckBoxLblTxt", resourceCulture);
            }
        }
        
        public static string DefaultValues_Title {
            get {
                return ResourceManager.GetString("DefaultValues_Title", resourceCulture);
            }
        }
        
        public static string DefaultValues_Tooltip {
            get {
                return ResourceManager.GetString("DefaultValues_Tooltip", resourceCulture);
            }
        }
        
        public static string Delete_Facility_Gotit_Msg1 {
            get {
                return ResourceManager.GetString("Delete_Facility_Gotit_Msg1", resourceCulture);
            }
        }
        
        public static string Delete_Facility_Gotit_Msg2 {
            get {
                return ResourceManager.GetString("Delete_Facility_Gotit_Msg2", resourceCulture);
            }
        }
        
        public static string Delete_Facility_Gotit_Msg3 {
            get {
                return ResourceManager.GetString("Delete_Facility_Gotit_Msg3", resourceCulture);
            }
        }
        
        public static string Delete_Facility_Gotit_Msg4 {
            get {
                return ResourceManager.GetString("Delete_Facility_Gotit_Msg4", resourceCulture);
            }
        }
        
        public static string Delete_Luminometer_Message {
            get {
                return ResourceManager.GetString("Delete_Luminometer_Message", resourceCulture);
            }
        }
        
        public static string Delete_Photo {
            get {
                return ResourceManager.GetString("Delete_Photo", resourceCulture);
            }
        }
        
        public static string Delete_Report_Title {
            get {
                return ResourceManager.GetString("Delete_Report_Title", resourceCulture);
            }
        }
        
        public static string Delete_Report_txt {
            get {
                return ResourceManager.GetString("Delete_Report_txt", resourceCulture);
            }
        }
        
        public static string DeleteButtonText {
            get {
                return ResourceManager.GetString("DeleteButtonText", resourceCulture);
            }
        }
        
        public static string DeleteCommentHeading_Text {
            get {
                return ResourceManager.GetString("DeleteCommentHeading_Text", resourceCulture);
            }
        }
        
        public static string DeleteCommentMessage_Text1 {
            get {
                return ResourceManager.GetString("DeleteCommentMessage_Text1", resourceCulture);
            }
        }
        
        public static string DeleteCommentMessage_Text2 {
            get {
                return ResourceManager.GetString("DeleteCommentMessage_Text2", resourceCulture);
            }
        }
        
        public static string DeleteConfirm_title {
            get {
                return ResourceManager.GetString("DeleteConfirm_title", resourceCulture);
            }
        }
        
        public static string DeleteConfirmationDynamicHeadingUserText {
            get {
                return ResourceManager.GetString("DeleteConfirmationDynamicHeadingUserText", resourceCulture);
            }
        }
        
        public static string DeleteConfirmationHeadingUserText {
            get {
                return ResourceManager.GetString("DeleteConfirmationHeadingUserText", resourceCulture);
            }
        }
        
        public static string DeleteConfirmationMessage {
            get {
                return ResourceManager.GetString("DeleteConfirmationMessage", resourceCulture);
            }
        }
        
        public static string DeleteFacilities_Sure_Msg {
            get {
                return ResourceManager.GetString("DeleteFacilities_Sure_Msg", resourceCulture);
            }
        }
        
        public static string DeleteFacility_ConfirmationMessage1 {
            get {
                return ResourceManager.GetString("DeleteFacility_ConfirmationMessage1", resourceCulture);
            }
        }
        
        public static string DeleteFacility_ConfirmationMessage2 {
            get {
                return ResourceManager.GetString("DeleteFacility_ConfirmationMessage2", resourceCulture);
            }
        }
        
        public static string DeleteFacility_ConfirmBoxTitle {
            get {
                return ResourceManager.GetString("DeleteFacility_ConfirmBoxTitle", resourceCulture);
            }
        }
        
        public static string DeleteFacility_DotMsg {
            get {
                return ResourceManager.GetString("DeleteFacility_DotMsg", resourceCulture);
            }
        }
        
        public static string DeleteFacility_FailedButton {
            get {
                return ResourceManager.GetString("DeleteFacility_FailedButton", resourceCulture);
            }
        }
        
        public static string DeleteFacility_FailedMessage1 {
            get {
                return ResourceManager.GetString("DeleteFacility_FailedMessage1", resourceCulture);
            }
        }
        
        public static string DeleteFacility_FailedMessage2 {
            get {
                return ResourceManager.GetString("DeleteFacility_FailedMessage2", resourceCulture);
            }
        }
        
        public static string DeleteFacility_FailedMessage3 {
            get {
                return ResourceManager.GetString("DeleteFacility_FailedMessage3", resourceCulture);
            }
        }
        
        public static string DeleteFacility_question_symbol {
            get {
                return ResourceManager.GetString("DeleteFacility_question_symbol", resourceCulture);
            }
        }
        
        public static string DeleteFacility_TheMsg1 {
            get {
                return ResourceManager.GetString("DeleteFacility_TheMsg1", resourceCulture);
            }
        }
        
        public static string DeleteFacilty_gotit_Header {
            get {
                return ResourceManager.GetString("DeleteFacilty_gotit_Header", resourceCulture);
            }
        }
        
        public static string DeleteImageLink {
            get {
                return ResourceManager.GetString("DeleteImageLink", resourceCulture);
            }
        }
        
        public static string DeleteLastLevelFacilityName {
            get {
                return ResourceManager.GetString("DeleteLastLevelFacilityName", resourceCulture);
            }
        }
        
        public static string DeleteLevel_facility {
            get {
                return ResourceManager.GetString("DeleteLevel_facility", resourceCulture);
            }
        }
        
        public static string DeleteLevel_Facility_undone_msg {
            get {
                return ResourceManager.GetString("DeleteLevel_Facility_undone_msg", resourceCulture);
            }
        }
        
        public static string DeleteLevel1_Text {
            get {
                return ResourceManager.GetString("DeleteLevel1_Text", resourceCulture);
            }
        }
        
        public static string DeleteLevel1NoData_Text {
            get {
                return ResourceManager.GetString("DeleteLevel1NoData_Text", resourceCulture);
            }
        }
        
        public static string DeleteLevel1NoPermission_Text {
            get {
                return ResourceManager.GetString("DeleteLevel1NoPermission_Text", resourceCulture);
            }
        }
        
        public static string DeleteLuminometer {
            get {
                return ResourceManager.GetString("DeleteLuminometer", resourceCulture);
            }
        }
        
        public static string DeleteMiddleLastNoPermission {
            get {
                return ResourceManager.GetString("DeleteMiddleLastNoPermission", resourceCulture);
            }
        }
        
        public static string DeleteMiddleLevelFacilityMsg {
            get {
                return ResourceManager.GetString("DeleteMiddleLevelFacilityMsg", resourceCulture);
            }
        }
        
        public static string DeleteMiddleLevelFacilityName {
            get {
                return ResourceManager.GetString("DeleteMiddleLevelFacilityName", resourceCulture);
            }
        }
        
        public static string DeleteMiddleLevelFacilityPopupMsg {
            get {
                return ResourceManager.GetString("DeleteMiddleLevelFacilityPopupMsg", resourceCulture);
            }
        }
        
        public static string DeleteObjects_Text {
            get {
                return ResourceManager.GetString("DeleteObjects_Text", resourceCulture);
            }
        }
        
        public static string DeleteObjectsInfo_Text {
            get {
                return ResourceManager.GetString("DeleteObjectsInfo_Text", resourceCulture);
            }
        }
        
        public static string DeletePlant_Msg1 {
            get {
                return ResourceManager.GetString("DeletePlant_Msg1", resourceCulture);
            }
        }
        
        public static string DeletePlant_Msg2 {
            get {
                return ResourceManager.GetString("DeletePlant_Msg2", resourceCulture);
            }
        }
        
        public static string DeletePlant_Msg5 {
            get {
                return ResourceManager.GetString("DeletePlant_Msg5", resourceCulture);
            }
        }
        
        public static string DeleteReportToolTip {
            get {
                return ResourceManager.GetString("DeleteReportToolTip", resourceCulture);
            }
        }
        
        public static string DeleteSchedule {
            get {
                return ResourceManager.GetString("DeleteSchedule", resourceCulture);
            }
        }
        
        public static string DeleteScheduleBody {
            get {
                return ResourceManager.GetString("DeleteScheduleBody", resourceCulture);
            }
        }
        
        public static string DeleteScheduledReport {
            get {
                return ResourceManager.GetString("DeleteScheduledReport", resourceCulture);
            }
        }
        
        public static string DeleteScheduleHeader {
            get {
                return ResourceManager.GetString("DeleteScheduleHeader", resourceCulture);
            }
        }
        
        public static string DeleteTestTypes_Link {
            get {
                return ResourceManager.GetString("DeleteTestTypes_Link", resourceCulture);
            }
        }
        
        public static string DeleteTestVariable_Link {
            get {
                return ResourceManager.GetString("DeleteTestVariable_Link", resourceCulture);
            }
        }
        
        public static string DeleteUserLink {
            get {
                return ResourceManager.GetString("DeleteUserLink", resourceCulture);
            }
        }
        
        public static string DeleteUserMessage_Text1 {
            get {
                return ResourceManager.GetString("DeleteUserMessage_Text1", resourceCulture);
            }
        }
        
        public static string DeleteUserMessage_Text2 {
            get {
                return ResourceManager.GetString("DeleteUserMessage_Text2", resourceCulture);
            }
        }
        
        public static string DeletingFacilityMsgTestpoinAssociation {
            get {
                return ResourceManager.GetString("DeletingFacilityMsgTestpoinAssociation", resourceCulture);
            }
        }
        
        public static string DeliveryMethodText {
            get {
                return ResourceManager.GetString("DeliveryMethodText", resourceCulture);
            }
        }
        
        public static string DepartmentNameLabel {
            get {
                return ResourceManager.GetString("DepartmentNameLabel", resourceCulture);
            }
        }
        
        public static string Destination_text {
            get {
                return ResourceManager.GetString("Destination_text", resourceCulture);
            }
        }
        
        public static string Details_text {
            get {
                return ResourceManager.GetString("Details_text", resourceCulture);
            }
        }
        
        public static string DeviceSerial_No {
            get {
                return ResourceManager.GetString("DeviceSerial_No", resourceCulture);
            }
        }
        
        public static string Different_Search {
            get {
                return ResourceManager.GetString("Different_Search", resourceCulture);
            }
        }
        
        public static string Done_ButtonText {
            get {
                return ResourceManager.GetString("Done_ButtonText", resourceCulture);
            }
        }
        
        public static string DontSaveButtonText {
            get {
                return ResourceManager.GetString("DontSaveButtonText", resourceCulture);
            }
        }
        
        public static string dot {
            get {
                return ResourceManager.GetString("dot", resourceCulture);
            }
        }
        
        public static string Download_ReportTxt {
            get {
                return ResourceManager.GetString("Download_ReportTxt", resourceCulture);
            }
        }
        
        public static string Download_reporttxt1 {
            get {
                return ResourceManager.GetString("Download_reporttxt1", resourceCulture);
            }
        }
        
        public static string Download_reporttxt2 {
            get {
                return ResourceManager.GetString("Download_reporttxt2", resourceCulture);
            }
        }
        
        public static string Download_reporttxt3 {
            get {
                return ResourceManager.GetString("Download_reporttxt3", resourceCulture);
            }
        }
        
        public static string Download_reporttxt4 {
            get {
                return ResourceManager.GetString("Download_reporttxt4", resourceCulture);
            }
        }
        
        public static string Download_reporttxt5 {
            get {
                return ResourceManager.GetString("Download_reporttxt5", resourceCulture);
            }
        }
        
        public static string Download_reporttxt6 {
            get {
                return ResourceManager.GetString("Download_reporttxt6", resourceCulture);
            }
        }
        
        public static string Download_reporttxt7 {
            get {
                return ResourceManager.GetString("Download_reporttxt7", resourceCulture);
            }
        }
        
        public static string DownloadSyncManager_Text {
            get {
                return ResourceManager.GetString("DownloadSyncManager_Text", resourceCulture);
            }
        }
        
        public static string DoYouHaveDataToImport_Text {
            get {
                return ResourceManager.GetString("DoYouHaveDataToImport_Text", resourceCulture);
            }
        }
        
        public static string DoYouHaveDataToImportMsg1_Text {
            get {
                return ResourceManager.GetString("DoYouHaveDataToImportMsg1_Text", resourceCulture);
            }
        }
        
        public static string DoYouHaveDataToImportMsg2_Text {
            get {
                return ResourceManager.GetString("DoYouHaveDataToImportMsg2_Text", resourceCulture);
            }
        }
        
        public static string DoYouWishToContinue {
            get {
                return ResourceManager.GetString("DoYouWishToContinue", resourceCulture);
            }
        }
        
        public static string Duplicate_errorMsg {
            get {
                return ResourceManager.GetString("Duplicate_errorMsg", resourceCulture);
            }
        }
        
        public static string Duplicate_reportName {
            get {
                return ResourceManager.GetString("Duplicate_reportName", resourceCulture);
            }
        }
        
        public static string DuplicatePlantErrorMessage1 {
            get {
                return ResourceManager.GetString("DuplicatePlantErrorMessage1", resourceCulture);
            }
        }
        
        public static string DuplicatePlantErrorMessage2 {
            get {
                return ResourceManager.GetString("DuplicatePlantErrorMessage2", resourceCulture);
            }
        }
        
        public static string DuplicatePlantErrorMessage3 {
            get {
                return ResourceManager.GetString("DuplicatePlantErrorMessage3", resourceCulture);
            }
        }
        
        public static string DuplicatePlantErrorMessage4 {
            get {
                return ResourceManager.GetString("DuplicatePlantErrorMessage4", resourceCulture);
            }
        }
        
        public static string DuplicatePlantErrorTitle {
            get {
                return ResourceManager.GetString("DuplicatePlantErrorTitle", resourceCulture);
            }
        }
        
        public static string DuplicateUserError_Text {
            get {
                return ResourceManager.GetString("DuplicateUserError_Text", resourceCulture);
            }
        }
        
        public static string EB_Text {
            get {
                return ResourceManager.GetString("EB_Text", resourceCulture);
            }
        }
        
        public static string Edit_CV_title {
            get {
                return ResourceManager.GetString("Edit_CV_title", resourceCulture);
            }
        }
        
        public static string Edit_LuminometerDetails {
            get {
                return ResourceManager.GetString("Edit_LuminometerDetails", resourceCulture);
            }
        }
        
        public static string Edit_Schedule {
            get {
                return ResourceManager.GetString("Edit_Schedule", resourceCulture);
            }
        }
        
        public static string Edit_TestType_Text {
            get {
                return ResourceManager.GetString("Edit_TestType_Text", resourceCulture);
            }
        }
        
        public static string EditButtonText {
            get {
                return ResourceManager.GetString("EditButtonText", resourceCulture);
            }
        }
        
        public static string EditFacilitiesDecription {
            get {
                return ResourceManager.GetString("EditFacilitiesDecription", resourceCulture);
            }
        }
        
        public static string EditFacilitiesText {
            get {
                return ResourceManager.GetString("EditFacilitiesText", resourceCulture);
            }
        }
        
        public static string EditLevelText {
            get {
                return ResourceManager.GetString("EditLevelText", resourceCulture);
            }
        }
        
        public static string EditLocation_heading {
            get {
                return ResourceManager.GetString("EditLocation_heading", resourceCulture);
            }
        }
        
        public static string Editluminometer_text {
            get {
                return ResourceManager.GetString("Editluminometer_text", resourceCulture);
            }
        }
        
        public static string EditReportLeaveMsg {
            get {
                return ResourceManager.GetString("EditReportLeaveMsg", resourceCulture);
            }
        }
        
        public static string EditReportToolTip {
            get {
                return ResourceManager.GetString("EditReportToolTip", resourceCulture);
            }
        }
        
        public static string EditReportToolTipNew {
            get {
                return ResourceManager.GetString("EditReportToolTipNew", resourceCulture);
            }
        }
        
        public static string EditResult_AddRetest {
            get {
                return ResourceManager.GetString("EditResult_AddRetest", resourceCulture);
            }
        }
        
        public static string EditResult_AddTPMapping {
            get {
                return ResourceManager.GetString("EditResult_AddTPMapping", resourceCulture);
            }
        }
        
        public static string EditResult_AdhocResultText {
            get {
                return ResourceManager.GetString("EditResult_AdhocResultText", resourceCulture);
            }
        }
        
        public static string EditResult_ArchivedDataMsg {
            get {
                return ResourceManager.GetString("EditResult_ArchivedDataMsg", resourceCulture);
            }
        }
        
        public static string EditResult_DateRequired {
            get {
                return ResourceManager.GetString("EditResult_DateRequired", resourceCulture);
            }
        }
        
        public static string EditResult_DateValidation {
            get {
                return ResourceManager.GetString("EditResult_DateValidation", resourceCulture);
            }
        }
        
        public static string EditResult_FromDate {
            get {
                return ResourceManager.GetString("EditResult_FromDate", resourceCulture);
            }
        }
        
        public static string EditResult_InvalidDate {
            get {
                return ResourceManager.GetString("EditResult_InvalidDate", resourceCulture);
            }
        }
        
        public static string EditResult_IsApplicable {
            get {
                return ResourceManager.GetString("EditResult_IsApplicable", resourceCulture);
            }
        }
        
        public static string EditResult_NoFutureDate {
            get {
                return ResourceManager.GetString("EditResult_NoFutureDate", resourceCulture);
            }
        }
        
        public static string EditResult_NoPlanError {
            get {
                return ResourceManager.GetString("EditResult_NoPlanError", resourceCulture);
            }
        }
        
        public static string EditResult_NoTPExist {
            get {
                return ResourceManager.GetString("EditResult_NoTPExist", resourceCulture);
            }
        }
        
        public static string EditResult_NoTTExist {
            get {
                return ResourceManager.GetString("EditResult_NoTTExist", resourceCulture);
            }
        }
        
        public static string EditResult_PlannedResultText {
            get {
                return ResourceManager.GetString("EditResult_PlannedResultText", resourceCulture);
            }
        }
        
        public static string EditResult_ResultValueMandatory {
            get {
                return ResourceManager.GetString("EditResult_ResultValueMandatory", resourceCulture);
            }
        }
        
        public static string EditResult_ResultValueValidation {
            get {
                return ResourceManager.GetString("EditResult_ResultValueValidation", resourceCulture);
            }
        }
        
        public static string EditResult_RetestDateValidation {
            get {
                return ResourceManager.GetString("EditResult_RetestDateValidation", resourceCulture);
            }
        }
        
        public static string EditResult_SamplePlan {
            get {
                return ResourceManager.GetString("EditResult_SamplePlan", resourceCulture);
            }
        }
        
        public static string EditResult_SearchErrorMsg {
            get {
                return ResourceManager.GetString("EditResult_SearchErrorMsg", resourceCulture);
            }
        }
        
        public static string EditResult_SearchTitle {
            get {
                return ResourceManager.GetString("EditResult_SearchTitle", resourceCulture);
            }
        }
        
        public static string EditResult_StartDateValidation {
            get {
                return ResourceManager.GetString("EditResult_StartDateValidation", resourceCulture);
            }
        }
        
        public static string EditResult_TemperatureBoundNumeric {
            get {
                return ResourceManager.GetString("EditResult_TemperatureBoundNumeric", resourceCulture);
            }
        }
        
        public static string EditResult_TestType {
            get {
                return ResourceManager.GetString("EditResult_TestType", resourceCulture);
            }
        }
        
        public static string EditResult_ToDate {
            get {
                return ResourceManager.GetString("EditResult_ToDate", resourceCulture);
            }
        }
        
        public static string EditResult_User {
            get {
                return ResourceManager.GetString("EditResult_User", resourceCulture);
            }
        }
        
        public static string EditResults_Header {
            get {
                return ResourceManager.GetString("EditResults_Header", resourceCulture);
            }
        }
        
        public static string EditSamplePlan_Text {
            get {
                return ResourceManager.GetString("EditSamplePlan_Text", resourceCulture);
            }
        }
        
        public static string editSave_txt {
            get {
                return ResourceManager.GetString("editSave_txt", resourceCulture);
            }
        }
        
        public static string EditTestPoint_locationsMsg1 {
            get {
                return ResourceManager.GetString("EditTestPoint_locationsMsg1", resourceCulture);
            }
        }
        
        public static string EditTestPoint_locationsMsg2 {
            get {
                return ResourceManager.GetString("EditTestPoint_locationsMsg2", resourceCulture);
            }
        }
        
        public static string EditTestPoint_locationsMsg3 {
            get {
                return ResourceManager.GetString("EditTestPoint_locationsMsg3", resourceCulture);
            }
        }
        
        public static string EditTestPoint_ResultHeader {
            get {
                return ResourceManager.GetString("EditTestPoint_ResultHeader", resourceCulture);
            }
        }
        
        public static string EditUSerPlant_Change_Message1 {
            get {
                return ResourceManager.GetString("EditUSerPlant_Change_Message1", resourceCulture);
            }
        }
        
        public static string EditUSerPlant_Change_Message2 {
            get {
                return ResourceManager.GetString("EditUSerPlant_Change_Message2", resourceCulture);
            }
        }
        
        public static string EditUSerPlant_Change_Message3 {
            get {
                return ResourceManager.GetString("EditUSerPlant_Change_Message3", resourceCulture);
            }
        }
        
        public static string EditUSerPlant_Change_Message4 {
            get {
                return ResourceManager.GetString("EditUSerPlant_Change_Message4", resourceCulture);
            }
        }
        
        public static string EditUSerPlant_Change_NewMessage1 {
            get {
                return ResourceManager.GetString("EditUSerPlant_Change_NewMessage1", resourceCulture);
            }
        }
        
        public static string EditUSerPlant_Change_NewMessage2 {
            get {
                return ResourceManager.GetString("EditUSerPlant_Change_NewMessage2", resourceCulture);
            }
        }
        
        public static string EditUSerPlant_Change_NewMessage3 {
            get {
                return ResourceManager.GetString("EditUSerPlant_Change_NewMessage3", resourceCulture);
            }
        }
        
        public static string EditUSerPlant_Change_NewMessage4 {
            get {
                return ResourceManager.GetString("EditUSerPlant_Change_NewMessage4", resourceCulture);
            }
        }
        
        public static string EditUserPlant_Info_Title {
            get {
                return ResourceManager.GetString("EditUserPlant_Info_Title", resourceCulture);
            }
        }
        
        public static string eightMonth {
            get {
                return ResourceManager.GetString("eightMonth", resourceCulture);
            }
        }
        
        public static string elevenMonth {
            get {
                return ResourceManager.GetString("elevenMonth", resourceCulture);
            }
        }
        
        public static string EmailNotificationText {
            get {
                return ResourceManager.GetString("EmailNotificationText", resourceCulture);
            }
        }
        
        public static string EmailReportErrorMsg {
            get {
                return ResourceManager.GetString("EmailReportErrorMsg", resourceCulture);
            }
        }
        
        public static string EmailReportSuccessMsg {
            get {
                return ResourceManager.GetString("EmailReportSuccessMsg", resourceCulture);
            }
        }
        
        public static string EmailSentHeading {
            get {
                return ResourceManager.GetString("EmailSentHeading", resourceCulture);
            }
        }
        
        public static string EmailSentMessage {
            get {
                return ResourceManager.GetString("EmailSentMessage", resourceCulture);
            }
        }
        
        public static string Emptyexport_File {
            get {
                return ResourceManager.GetString("Emptyexport_File", resourceCulture);
            }
        }
        
        public static string EnableluminometersigninText {
            get {
                return ResourceManager.GetString("EnableluminometersigninText", resourceCulture);
            }
        }
        
        public static string End_After {
            get {
                return ResourceManager.GetString("End_After", resourceCulture);
            }
        }
        
        public static string EndByText {
            get {
                return ResourceManager.GetString("EndByText", resourceCulture);
            }
        }
        
        public static string EndOn_Text {
            get {
                return ResourceManager.GetString("EndOn_Text", resourceCulture);
            }
        }
        
        public static string EnterNameText {
            get {
                return ResourceManager.GetString("EnterNameText", resourceCulture);
            }
        }
        
        public static string EquipmentLevel {
            get {
                return ResourceManager.GetString("EquipmentLevel", resourceCulture);
            }
        }
        
        public static string EquipmentNameLabel {
            get {
                return ResourceManager.GetString("EquipmentNameLabel", resourceCulture);
            }
        }
        
        public static string ErrorPageMsg {
            get {
                return ResourceManager.GetString("ErrorPageMsg", resourceCulture);
            }
        }
        
        public static string EveryText {
            get {
                return ResourceManager.GetString("EveryText", resourceCulture);
            }
        }
        
        public static string Example_Text {
            get {
                return ResourceManager.GetString("Example_Text", resourceCulture);
            }
        }
        
        public static string Export {
            get {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }
        
        public static string ExportReport_SelectReport {
            get {
                return ResourceManager.GetString("ExportReport_SelectReport", resourceCulture);
            }
        }
        
        public static string FacilitySelectListText {
            get {
                return ResourceManager.GetString("FacilitySelectListText", resourceCulture);
            }
        }
        
        public static string Fahrenheit_Text {
            get {
                return ResourceManager.GetString("Fahrenheit_Text", resourceCulture);
            }
        }
        
        public static string Fails_Text {
            get {
                return ResourceManager.GetString("Fails_Text", resourceCulture);
            }
        }
        
        public static string FailText {
            get {
                return ResourceManager.GetString("FailText", resourceCulture);
            }
        }
        
        public static string FavoriteReportConfirmationMsg {
            get {
                return ResourceManager.GetString("FavoriteReportConfirmationMsg", resourceCulture);
            }
        }
        
        public static string FeaturePermission_Feature {
            get {
                return ResourceManager.GetString("FeaturePermission_Feature", resourceCulture);
            }
        }
        
        public static string FeaturePermission_FullAccess {
            get {
                return ResourceManager.GetString("FeaturePermission_FullAccess", resourceCulture);
            }
        }
        
        public static string FeaturePermission_NoAccess {
            get {
                return ResourceManager.GetString("FeaturePermission_NoAccess", resourceCulture);
            }
        }
        
        public static string FeaturePermission_ReadAccess {
            get {
                return ResourceManager.GetString("FeaturePermission_ReadAccess", resourceCulture);
            }
        }
        
        public static string FeaturePermission_Title {
            get {
                return ResourceManager.GetString("FeaturePermission_Title", resourceCulture);
            }
        }
        
        public static string February {
            get {
                return ResourceManager.GetString("February", resourceCulture);
            }
        }
        
        public static string FieldValue_ValidationMessage1 {
            get {
                return ResourceManager.GetString("FieldValue_ValidationMessage1", resourceCulture);
            }
        }
        
        public static string FieldValue_ValidationMessage2 {
            get {
                return ResourceManager.GetString("FieldValue_ValidationMessage2", resourceCulture);
            }
        }
        
        public static string FileNotContainHeader {
            get {
                return ResourceManager.GetString("FileNotContainHeader", resourceCulture);
            }
        }
    }
}
