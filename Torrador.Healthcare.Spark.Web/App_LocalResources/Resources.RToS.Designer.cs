namespace Torrador.Healthcare.Spark.Web.App_LocalResources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Summary Section Data.
        /// </summary>
        public static string Report_Summary {
            get {
                return ResourceManager.GetString("Report_Summary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Summary Report.
        /// </summary>
        public static string Report_SummaryReport {
            get {
                return ResourceManager.GetString("Report_SummaryReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include ALL Test Point Types.
        /// </summary>
        public static string Report_TestPointGrouping {
            get {
                return ResourceManager.GetString("Report_TestPointGrouping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ATP.
        /// </summary>
        public static string Report_TestPointGrouping_Avg {
            get {
                return ResourceManager.GetString("Report_TestPointGrouping_Avg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RLU.
        /// </summary>
        public static string Report_TestPointGrouping_RLU {
            get {
                return ResourceManager.GetString("Report_TestPointGrouping_RLU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test Points.
        /// </summary>
        public static string Report_TestPoints {
            get {
                return ResourceManager.GetString("Report_TestPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Test Points.
        /// </summary>
        public static string Report_TestPointSelection_All {
            get {
                return ResourceManager.GetString("Report_TestPointSelection_All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose A Location.
        /// </summary>
        public static string Report_TestPointSelection_Location {
            get {
                return ResourceManager.GetString("Report_TestPointSelection_Location", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sample Plan.
        /// </summary>
        public static string Report_TestPointSelection_SamplePlan {
            get {
                return ResourceManager.GetString("Report_TestPointSelection_SamplePlan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test &amp; Retest.
        /// </summary>
        public static string Report_TestRetest {
            get {
                return ResourceManager.GetString("Report_TestRetest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Results.
        /// </summary>
        public static string Report_TestRetest_All {
            get {
                return ResourceManager.GetString("Report_TestRetest_All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1st Test Passes.
        /// </summary>
        public static string Report_TestRetest_FirstTimePasses {
            get {
                return ResourceManager.GetString("Report_TestRetest_FirstTimePasses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1st Test Result.
        /// </summary>
        public static string Report_TestRetest_FirstTimeTest {
            get {
                return ResourceManager.GetString("Report_TestRetest_FirstTimeTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1st Test.
        /// </summary>
        public static string ReportDashboard_1stTest {
            get {
                return ResourceManager.GetString("ReportDashboard_1stTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1st Tests.
        /// </summary>
        public static string ReportDashboard_1stTest1 {
            get {
                return ResourceManager.GetString("ReportDashboard_1stTest1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1st Test Results.
        /// </summary>
        public static string ReportDashboard_1stTestSummary {
            get {
                return ResourceManager.GetString("ReportDashboard_1stTestSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1st Time Fail.
        /// </summary>
        public static string ReportDashboard_1stTimeFails {
            get {
                return ResourceManager.GetString("ReportDashboard_1stTimeFails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1st Time.
        /// </summary>
        public static string ReportDashboard_1stTimeTests {
            get {
                return ResourceManager.GetString("ReportDashboard_1stTimeTests", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additional Fails.
        /// </summary>
        public static string ReportDashboard_AdditionalFails {
            get {
                return ResourceManager.GetString("ReportDashboard_AdditionalFails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Fails Details.
        /// </summary>
        public static string ReportDashboard_AllFailsDetails {
            get {
                return ResourceManager.GetString("ReportDashboard_AllFailsDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Results Details.
        /// </summary>
        public static string ReportDashboard_AllResultsDetails {
            get {
                return ResourceManager.GetString("ReportDashboard_AllResultsDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Results Overview.
        /// </summary>
        public static string ReportDashboard_AllResultsOverview {
            get {
                return ResourceManager.GetString("ReportDashboard_AllResultsOverview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Test Points.
        /// </summary>
        public static string ReportDashboard_AllTestPointsHeading {
            get {
                return ResourceManager.GetString("ReportDashboard_AllTestPointsHeading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Created.
        /// </summary>
        public static string ReportDashboard_Created {
            get {
                return ResourceManager.GetString("ReportDashboard_Created", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Daily Master Sanitation Schedule.
        /// </summary>
        public static string ReportDashboard_DailyMasterSanitationSchedule {
            get {
                return ResourceManager.GetString("ReportDashboard_DailyMasterSanitationSchedule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dates.
        /// </summary>
        public static string ReportDashboard_Dates {
            get {
                return ResourceManager.GetString("ReportDashboard_Dates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fails.
        /// </summary>
        public static string ReportDashboard_Fails {
            get {
                return ResourceManager.GetString("ReportDashboard_Fails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fails.
        /// </summary>
        public static string ReportDashboard_FailsCount {
            get {
                return ResourceManager.GetString("ReportDashboard_FailsCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fails Overview.
        /// </summary>
        public static string ReportDashboard_FailsOverview {
            get {
                return ResourceManager.GetString("ReportDashboard_FailsOverview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fails Summary.
        /// </summary>
        public static string ReportDashboard_FailsSummary {
            get {
                return ResourceManager.GetString("ReportDashboard_FailsSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Favorites.
        /// </summary>
        public static string ReportDashboard_Favorites {
            get {
                return ResourceManager.GetString("ReportDashboard_Favorites", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Final Retest.
        /// </summary>
        public static string ReportDashboard_FinalRetest {
            get {
                return ResourceManager.GetString("ReportDashboard_FinalRetest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Final Test.
        /// </summary>
        public static string ReportDashboard_FinalTest {
            get {
                return ResourceManager.GetString("ReportDashboard_FinalTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to # Value.
        /// </summary>
        public static string ReportDashboard_FValue {
            get {
                return ResourceManager.GetString("ReportDashboard_FValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measure(Value).
        /// </summary>
        public static string ReportDashboard_Measurements {
            get {
                return ResourceManager.GetString("ReportDashboard_Measurements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MSS.
        /// </summary>
        public static string ReportDashboard_MSS {
            get {
                return ResourceManager.GetString("ReportDashboard_MSS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point Retests.
        /// </summary>
        public static string ReportDashboard_PointRetests {
            get {
                return ResourceManager.GetString("ReportDashboard_PointRetests", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Points.
        /// </summary>
        public static string ReportDashboard_PointsCount {
            get {
                return ResourceManager.GetString("ReportDashboard_PointsCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Points.
        /// </summary>
        public static string ReportDashboard_PointsPercent {
            get {
                return ResourceManager.GetString("ReportDashboard_PointsPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to % Value.
        /// </summary>
        public static string ReportDashboard_PValue {
            get {
                return ResourceManager.GetString("ReportDashboard_PValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ranking.
        /// </summary>
        public static string ReportDashboard_Ranking {
            get {
                return ResourceManager.GetString("ReportDashboard_Ranking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Information.
        /// </summary>
        public static string ReportDashboard_ReportInformation {
            get {
                return ResourceManager.GetString("ReportDashboard_ReportInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Results.
        /// </summary>
        public static string ReportDashboard_Results {
            get {
                return ResourceManager.GetString("ReportDashboard_Results", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retest.
        /// </summary>
        public static string ReportDashboard_Retest {
            get {
                return ResourceManager.GetString("ReportDashboard_Retest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retests.
        /// </summary>
        public static string ReportDashboard_Retest1 {
            get {
                return ResourceManager.GetString("ReportDashboard_Retest1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test.
        /// </summary>
        public static string ReportDashboard_Test {
            get {
                return ResourceManager.GetString("ReportDashboard_Test", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test History.
        /// </summary>
        public static string ReportDashboard_TestHistory {
            get {
                return ResourceManager.GetString("ReportDashboard_TestHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test Name.
        /// </summary>
        public static string ReportDashboard_TestName {
            get {
                return ResourceManager.GetString("ReportDashboard_TestName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total Tests.
        /// </summary>
        public static string ReportDashboard_TotalTests {
            get {
                return ResourceManager.GetString("ReportDashboard_TotalTests", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trend.
        /// </summary>
        public static string ReportDashboard_Trend {
            get {
                return ResourceManager.GetString("ReportDashboard_Trend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trend Details.
        /// </summary>
        public static string ReportDashboard_TrendDetails {
            get {
                return ResourceManager.GetString("ReportDashboard_TrendDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trends.
        /// </summary>
        public static string ReportDashboard_Trends {
            get {
                return ResourceManager.GetString("ReportDashboard_Trends", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select a location, sample plan, or both..
        /// </summary>
        public static string ReportDashBoardConfig_ErrMessage {
            get {
                return ResourceManager.GetString("ReportDashBoardConfig_ErrMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reports/.
        /// </summary>
        public static string ReportDownloadPath {
            get {
                return ResourceManager.GetString("ReportDownloadPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email List.
        /// </summary>
        public static string ReportEmailListHeader {
            get {
                return ResourceManager.GetString("ReportEmailListHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string ReportName {
            get {
                return ResourceManager.GetString("ReportName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to
        ///Saved reports will not display a graph. To view graphs, please go to the main and select Results &gt; Graphical.
        /// </summary>
        public static string Reports_HintMessage {
            get {
                return ResourceManager.GetString("Reports_HintMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saved reports.
        /// </summary>
        public static string ReportSavedLabel {
            get {
                return ResourceManager.GetString("ReportSavedLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reports/Saved/.
        /// </summary>
        public static string ReportSavedPath {
            get {
                return ResourceManager.GetString("ReportSavedPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reports-Saved-.
        /// </summary>
        public static string ReportSavedPathSlashEscape {
            get {
                return ResourceManager.GetString("ReportSavedPathSlashEscape", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to / update.
        /// </summary>
        public static string ReportScheduleUpdate {
            get {
                return ResourceManager.GetString("ReportScheduleUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Indicates required field.
        /// </summary>
        public static string Required_field {
            get {
                return ResourceManager.GetString("Required_field", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Indicates required information.
        /// </summary>
        public static string Required_info {
            get {
                return ResourceManager.GetString("Required_info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Password.
        /// </summary>
        public static string Reset_password_popup {
            get {
                return ResourceManager.GetString("Reset_password_popup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to reset the password for this &lt;strong&gt;&apos;.
        /// </summary>
        public static string Reset_password_popup_message1 {
            get {
                return ResourceManager.GetString("Reset_password_popup_message1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;/strong&gt;? user be logged out and sent a password reset email.
        /// </summary>
        public static string Reset_password_popup_message2 {
            get {
                return ResourceManager.GetString("Reset_password_popup_message2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset.
        /// </summary>
        public static string ResetButtonText {
            get {
                return ResourceManager.GetString("ResetButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset to default value.
        /// </summary>
        public static string ResetDefaultValueLink {
            get {
                return ResourceManager.GetString("ResetDefaultValueLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NOTE: In case if you do not receive any email notifications from this websiteplease check out Safe senders list in yourmailbox to ensure that email notifications from this website isnt blocked.
        /// </summary>
        public static string ResetPassword_WarningText {
            get {
                return ResourceManager.GetString("ResetPassword_WarningText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter your new password below.
        /// </summary>
        public static string ResetPasswordMessage_Text {
            get {
                return ResourceManager.GetString("ResetPasswordMessage_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To reset your password please enter your new password below..
        /// </summary>
        public static string ResetPasswordParaText {
            get {
                return ResourceManager.GetString("ResetPasswordParaText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your new password was set.
        /// </summary>
        public static string ResetPasswordSuccessMessage_Text {
            get {
                return ResourceManager.GetString("ResetPasswordSuccessMessage_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This url has expired. Please request a new reset password email.
        /// </summary>
        public static string ResetPasswordUrlExpired {
            get {
                return ResourceManager.GetString("ResetPasswordUrlExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset to defaults.
        /// </summary>
        public static string ResetToDefault_Link {
            get {
                return ResourceManager.GetString("ResetToDefault_Link", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New 1st test added.
        /// </summary>
        public static string Result_AddSuccess {
            get {
                return ResourceManager.GetString("Result_AddSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Archived test results are older than 60 days and can take up to 48 hours to load.
        /// </summary>
        public static string Result_archival {
            get {
                return ResourceManager.GetString("Result_archival", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assigned To.
        /// </summary>
        public static string Result_AssignedUser {
            get {
                return ResourceManager.GetString("Result_AssignedUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Result calendar widget.
        /// </summary>
        public static string Result_CalenderView {
            get {
                return ResourceManager.GetString("Result_CalenderView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to #1 Test Item added.
        /// </summary>
        public static string Result_DateValid {
            get {
                return ResourceManager.GetString("Result_DateValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Columns.
        /// </summary>
        public static string Result_EditColumns {
            get {
                return ResourceManager.GetString("Result_EditColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to #1 Test Item updated.
        /// </summary>
        public static string Result_EditSuccess {
            get {
                return ResourceManager.GetString("Result_EditSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to List widget.
        /// </summary>
        public static string Result_ListView {
            get {
                return ResourceManager.GetString("Result_ListView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please set the test point type for the plan point.
        /// </summary>
        public static string Result_PlanPointTypeValid {
            get {
                return ResourceManager.GetString("Result_PlanPointTypeValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Range.
        /// </summary>
        public static string Result_range {
            get {
                return ResourceManager.GetString("Result_range", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Result test mapping failure.
        /// </summary>
        public static string Result_TestPointMap {
            get {
                return ResourceManager.GetString("Result_TestPointMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test Result validated and saved successfully.
        /// </summary>
        public static string Result_TestPointMappingSuccess {
            get {
                return ResourceManager.GetString("Result_TestPointMappingSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test Item Result updated.
        /// </summary>
        public static string ResultAdhoc_EditSuccess {
            get {
                return ResourceManager.GetString("ResultAdhoc_EditSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Downloading result is limited to 50,000 records. For further download please refine the search results.
        /// </summary>
        public static string Resultlimitmsg {
            get {
                return ResourceManager.GetString("Resultlimitmsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Result Note.
        /// </summary>
        public static string ResultNote {
            get {
                return ResourceManager.GetString("ResultNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Result(s) obtained.
        /// </summary>
        public static string Resultobtain {
            get {
                return ResourceManager.GetString("Resultobtain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pass/Caution.
        /// </summary>
        public static string ResultRange {
            get {
                return ResourceManager.GetString("ResultRange", resourceCulture);
            }
        }
        
        public static string ResultReportText {
            get {
                return ResourceManager.GetString("ResultReportText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retest added successfully.
        /// </summary>
        public static string ResultRetest_AddSuccess {
            get {
                return ResourceManager.GetString("ResultRetest_AddSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Result.
        /// </summary>
        public static string Results_Small_Case {
            get {
                return ResourceManager.GetString("Results_Small_Case", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Graphical.
        /// </summary>
        public static string Resultsgraph_Text {
            get {
                return ResourceManager.GetString("Resultsgraph_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Result Overview.
        /// </summary>
        public static string ResultsOverview_Text {
            get {
                return ResourceManager.GetString("ResultsOverview_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Results for.
        /// </summary>
        public static string ResultTemplate {
            get {
                return ResourceManager.GetString("ResultTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RLU.
        /// </summary>
        public static string RLU_text {
            get {
                return ResourceManager.GetString("RLU_text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RLUs.
        /// </summary>
        public static string Rlus_Text {
            get {
                return ResourceManager.GetString("Rlus_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auditor.
        /// </summary>
        public static string RoleLevel_3 {
            get {
                return ResourceManager.GetString("RoleLevel_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Account Manager.
        /// </summary>
        public static string RoleLevel_6 {
            get {
                return ResourceManager.GetString("RoleLevel_6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Administrator.
        /// </summary>
        public static string RoleLevel_7 {
            get {
                return ResourceManager.GetString("RoleLevel_7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Permissions Summary.
        /// </summary>
        public static string RolePermissionHeaderText {
            get {
                return ResourceManager.GetString("RolePermissionHeaderText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to #.
        /// </summary>
        public static string RowNo_Text {
            get {
                return ResourceManager.GetString("RowNo_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create New password.
        /// </summary>
        public static string RstPass_Heading {
            get {
                return ResourceManager.GetString("RstPass_Heading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create New Password.
        /// </summary>
        public static string RstPass_PageTitle {
            get {
                return ResourceManager.GetString("RstPass_PageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TPlan_Text_RPassword.
        /// </summary>
        public static string RstPass_RePassword {
            get {
                return ResourceManager.GetString("RstPass_RePassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your new password was set.
        /// </summary>
        public static string RstPass_Success {
            get {
                return ResourceManager.GetString("RstPass_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Runs.
        /// </summary>
        public static string Runs_Text {
            get {
                return ResourceManager.GetString("Runs_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Displays the number of times the ATP Instrument 
        ///has correlated this Sampling Point and the given serial number.
        /// </summary>
        public static string Runs_TooltipMsg {
            get {
                return ResourceManager.GetString("Runs_TooltipMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to s.
        /// </summary>
        public static string S_multiple {
            get {
                return ResourceManager.GetString("S_multiple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The 01 test point name already exist for selected location.
        /// </summary>
        public static string SameTpName_WarningMsg {
            get {
                return ResourceManager.GetString("SameTpName_WarningMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SANITATION CONTROL &amp;amp; AUDIT — Sample Report &amp;gt; Advanced Report.
        /// </summary>
        public static string sampledataText {
            get {
                return ResourceManager.GetString("sampledataText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SamplePlan_AddMsg.
        /// </summary>
        public static string SamplePlan_AddMsg {
            get {
                return ResourceManager.GetString("SamplePlan_AddMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assigned Management.
        /// </summary>
        public static string SamplePlan_AssignedUsers {
            get {
                return ResourceManager.GetString("SamplePlan_AssignedUsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assign users management levels.
        /// </summary>
        public static string SamplePlan_AssignUsers {
            get {
                return ResourceManager.GetString("SamplePlan_AssignUsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available test points.
        /// </summary>
        public static string SamplePlan_AvailableTestPoints {
            get {
                return ResourceManager.GetString("SamplePlan_AvailableTestPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available Users.
        /// </summary>
        public static string SamplePlan_AvailableUsers {
            get {
                return ResourceManager.GetString("SamplePlan_AvailableUsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BACK TO SAMPLE PLANS.
        /// </summary>
        public static string SamplePlan_Back {
            get {
                return ResourceManager.GetString("SamplePlan_Back", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Management.
        /// </summary>
        public static string SamplePlan_Byrole_Text {
            get {
                return ResourceManager.GetString("SamplePlan_Byrole_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create.
        /// </summary>
        public static string SamplePlan_Create {
            get {
                return ResourceManager.GetString("SamplePlan_Create", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete?.
        /// </summary>
        public static string SamplePlan_delete_info {
            get {
                return ResourceManager.GetString("SamplePlan_delete_info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Sample Plan.
        /// </summary>
        public static string SamplePlan_DeleteLink {
            get {
                return ResourceManager.GetString("SamplePlan_DeleteLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Details.
        /// </summary>
        public static string SamplePlan_Details {
            get {
                return ResourceManager.GetString("SamplePlan_Details", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit.
        /// </summary>
        public static string SamplePlan_Edit {
            get {
                return ResourceManager.GetString("SamplePlan_Edit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Location.
        /// </summary>
        public static string SamplePlan_EmptyDropDownLabel {
            get {
                return ResourceManager.GetString("SamplePlan_EmptyDropDownLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additions complete.
        /// </summary>
        public static string SamplePlan_err_msg {
            get {
                return ResourceManager.GetString("SamplePlan_err_msg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reductions complete.
        /// </summary>
        public static string SamplePlan_err_msg1 {
            get {
                return ResourceManager.GetString("SamplePlan_err_msg1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide Inactive Sample Plans.
        /// </summary>
        public static string SamplePlan_HideInactiveLink {
            get {
                return ResourceManager.GetString("SamplePlan_HideInactiveLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Does not show, please make it active to show.
        /// </summary>
        public static string SamplePlan_InactiveStatusErrMsg {
            get {
                return ResourceManager.GetString("SamplePlan_InactiveStatusErrMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Sync Date.
        /// </summary>
        public static string SamplePlan_LastSyncDate {
            get {
                return ResourceManager.GetString("SamplePlan_LastSyncDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sample Plan Management.
        /// </summary>
        public static string SamplePlan_Management {
            get {
                return ResourceManager.GetString("SamplePlan_Management", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sample Plan.
        /// </summary>
        public static string SamplePlan_Name {
            get {
                return ResourceManager.GetString("SamplePlan_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next Scheduled Date.
        /// </summary>
        public static string SamplePlan_NextScheduledDate {
            get {
                return ResourceManager.GetString("SamplePlan_NextScheduledDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No future date planned.
        /// </summary>
        public static string SamplePlan_NoFutureSchedule {
            get {
                return ResourceManager.GetString("SamplePlan_NoFutureSchedule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No users are currently assigned to the sample plan.
        /// </summary>
        public static string SamplePlan_NoUsersAssigned {
            get {
                return ResourceManager.GetString("SamplePlan_NoUsersAssigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string SamplePlan_OK {
            get {
                return ResourceManager.GetString("SamplePlan_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Daily Test Randomization.
        /// </summary>
        public static string SamplePlan_Randomization {
            get {
                return ResourceManager.GetString("SamplePlan_Randomization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ongoing.
        /// </summary>
        public static string SamplePlan_schedule {
            get {
                return ResourceManager.GetString("SamplePlan_schedule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 5th.
        /// </summary>
        public static string SamplePlan_Schedule_FifthWeek {
            get {
                return ResourceManager.GetString("SamplePlan_Schedule_FifthWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1st.
        /// </summary>
        public static string SamplePlan_Schedule_FirstWeek {
            get {
                return ResourceManager.GetString("SamplePlan_Schedule_FirstWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 4th.
        /// </summary>
        public static string SamplePlan_Schedule_FourthWeek {
            get {
                return ResourceManager.GetString("SamplePlan_Schedule_FourthWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last.
        /// </summary>
        public static string SamplePlan_Schedule_LastWeek {
            get {
                return ResourceManager.GetString("SamplePlan_Schedule_LastWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2nd.
        /// </summary>
        public static string SamplePlan_Schedule_SecondWeek {
            get {
                return ResourceManager.GetString("SamplePlan_Schedule_SecondWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 6th.
        /// </summary>
        public static string SamplePlan_Schedule_SixthWeek {
            get {
                return ResourceManager.GetString("SamplePlan_Schedule_SixthWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 3rd.
        /// </summary>
        public static string SamplePlan_Schedule_ThirdWeek {
            get {
                return ResourceManager.GetString("SamplePlan_Schedule_ThirdWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schedule Details.
        /// </summary>
        public static string SamplePlan_ScheduleDetals {
            get {
                return ResourceManager.GetString("SamplePlan_ScheduleDetals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schedule for.
        /// </summary>
        public static string SamplePlan_ScheduleFor {
            get {
                return ResourceManager.GetString("SamplePlan_ScheduleFor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schedule Pattern.
        /// </summary>
        public static string SamplePlan_SchedulePattern {
            get {
                return ResourceManager.GetString("SamplePlan_SchedulePattern", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Inactive Sample Plans.
        /// </summary>
        public static string SamplePlan_ShowInactiveLink {
            get {
                return ResourceManager.GetString("SamplePlan_ShowInactiveLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test Point details.
        /// </summary>
        public static string SamplePlan_TestPointDetails {
            get {
                return ResourceManager.GetString("SamplePlan_TestPointDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string SamplePlan_TestPointName {
            get {
                return ResourceManager.GetString("SamplePlan_TestPointName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test points in plan.
        /// </summary>
        public static string SamplePlan_TestPointsInPlan {
            get {
                return ResourceManager.GetString("SamplePlan_TestPointsInPlan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On Change.
        /// </summary>
        public static string SamplePlan_TestType_Caution {
            get {
                return ResourceManager.GetString("SamplePlan_TestType_Caution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On Change.
        /// </summary>
        public static string SamplePlan_TestType_Fail {
            get {
                return ResourceManager.GetString("SamplePlan_TestType_Fail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Never.
        /// </summary>
        public static string SamplePlan_TestType_Pass {
            get {
                return ResourceManager.GetString("SamplePlan_TestType_Pass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test Type.
        /// </summary>
        public static string SamplePlan_TestType_Text {
            get {
                return ResourceManager.GetString("SamplePlan_TestType_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plan.
        /// </summary>
        public static string SamplePlan_Text {
            get {
                return ResourceManager.GetString("SamplePlan_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sample Plans.
        /// </summary>
        public static string SamplePlan_Title {
            get {
                return ResourceManager.GetString("SamplePlan_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Points always Tested.
        /// </summary>
        public static string SamplePlan_TPAlwaysTested {
            get {
                return ResourceManager.GetString("SamplePlan_TPAlwaysTested", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Points Randomized.
        /// </summary>
        public static string SamplePlan_TPRandomized {
            get {
                return ResourceManager.GetString("SamplePlan_TPRandomized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UserNames.
        /// </summary>
        public static string SamplePlan_UserNames {
            get {
                return ResourceManager.GetString("SamplePlan_UserNames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to F.
        /// </summary>
        public static string SamplePlan_Week_FText {
            get {
                return ResourceManager.GetString("SamplePlan_Week_FText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to M.
        /// </summary>
        public static string SamplePlan_Week_MText {
            get {
                return ResourceManager.GetString("SamplePlan_Week_MText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sa.
        /// </summary>
        public static string SamplePlan_Week_SaText {
            get {
                return ResourceManager.GetString("SamplePlan_Week_SaText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Su.
        /// </summary>
        public static string SamplePlan_Week_SuText {
            get {
                return ResourceManager.GetString("SamplePlan_Week_SuText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Th.
        /// </summary>
        public static string SamplePlan_Week_ThText {
            get {
                return ResourceManager.GetString("SamplePlan_Week_ThText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to T.
        /// </summary>
        public static string SamplePlan_Week_TText {
            get {
                return ResourceManager.GetString("SamplePlan_Week_TText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to W.
        /// </summary>
        public static string SamplePlan_Week_WText {
            get {
                return ResourceManager.GetString("SamplePlan_Week_WText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Week.
        /// </summary>
        public static string SamplePlan_WeekText {
            get {
                return ResourceManager.GetString("SamplePlan_WeekText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Association with users.
        /// </summary>
        public static string SamplePlanAssociationWithUsers {
            get {
                return ResourceManager.GetString("SamplePlanAssociationWithUsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sample Plan deleted successfully.
        /// </summary>
        public static string SamplePlanDeleted_Text {
            get {
                return ResourceManager.GetString("SamplePlanDeleted_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assigned to.
        /// </summary>
        public static string SamplePlanHeader_AssignedToText {
            get {
                return ResourceManager.GetString("SamplePlanHeader_AssignedToText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sample Plan.
        /// </summary>
        public static string SamplePlanHeader_NameText {
            get {
                return ResourceManager.GetString("SamplePlanHeader_NameText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next schedule.
        /// </summary>
        public static string SamplePlanHeader_NextScheduleText {
            get {
                return ResourceManager.GetString("SamplePlanHeader_NextScheduleText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schedule.
        /// </summary>
        public static string SamplePlanHeader_RecurrenceScheduleText {
            get {
                return ResourceManager.GetString("SamplePlanHeader_RecurrenceScheduleText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        public static string SamplePlanHeader_StatusText {
            get {
                return ResourceManager.GetString("SamplePlanHeader_StatusText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Test Points.
        /// </summary>
        public static string SamplePlanList_ImportData {
            get {
                return ResourceManager.GetString("SamplePlanList_ImportData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sample Plans.
        /// </summary>
        public static string SamplePlanNavigationLink {
            get {
                return ResourceManager.GetString("SamplePlanNavigationLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - Select -.
        /// </summary>
        public static string SamplePlanSelect {
            get {
                return ResourceManager.GetString("SamplePlanSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sample Plans.
        /// </summary>
        public static string SamplePlansPage_Text {
            get {
                return ResourceManager.GetString("SamplePlansPage_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plan updated successfully.
        /// </summary>
        public static string SamplePlanUpdation_SuccessMessage {
            get {
                return ResourceManager.GetString("SamplePlanUpdation_SuccessMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users.
        /// </summary>
        public static string SamplePlanUsers_text {
            get {
                return ResourceManager.GetString("SamplePlanUsers_text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sample Plans.
        /// </summary>
        public static string SamplePlanViewInactiveText {
            get {
                return ResourceManager.GetString("SamplePlanViewInactiveText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sa.
        /// </summary>
        public static string SAText {
            get {
                return ResourceManager.GetString("SAText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sa.
        /// </summary>
        public static string Saturday_Abbreviation_MSS_Report {
            get {
                return ResourceManager.GetString("Saturday_Abbreviation_MSS_Report", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saturday.
        /// </summary>
        public static string Saturday_Text {
            get {
                return ResourceManager.GetString("Saturday_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Changes.
        /// </summary>
        public static string save_changes_txt {
            get {
                return ResourceManager.GetString("save_changes_txt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save as PDF.
        /// </summary>
        public static string SaveasPDF_Text {
            get {
                return ResourceManager.GetString("SaveasPDF_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save.
        /// </summary>
        public static string SaveButtonText {
            get {
                return ResourceManager.GetString("SaveButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Changes.
        /// </summary>
        public static string SaveChangesButton {
            get {
                return ResourceManager.GetString("SaveChangesButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Report.
        /// </summary>
        public static string saved_reporttxt {
            get {
                return ResourceManager.GetString("saved_reporttxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Report.
        /// </summary>
        public static string saved_reporttxt1 {
            get {
                return ResourceManager.GetString("saved_reporttxt1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saved.
        /// </summary>
        public static string saved_txt {
            get {
                return ResourceManager.GetString("saved_txt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saved Reports.
        /// </summary>
        public static string SavedReports {
            get {
                return ResourceManager.GetString("SavedReports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Report.
        /// </summary>
        public static string savereport_txt {
            get {
                return ResourceManager.GetString("savereport_txt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Report.
        /// </summary>
        public static string saverreport_txt1 {
            get {
                return ResourceManager.GetString("saverreport_txt1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schedule and Share.
        /// </summary>
        public static string SaveScheduleReport {
            get {
                return ResourceManager.GetString("SaveScheduleReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Test Point.
        /// </summary>
        public static string SaveTestPoint_Text {
            get {
                return ResourceManager.GetString("SaveTestPoint_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schedule.
        /// </summary>
        public static string Schedule {
            get {
                return ResourceManager.GetString("Schedule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please include at least one test point in this sample plan.
        /// </summary>
        public static string Schedule_IncludedTestPointsValidation {
            get {
                return ResourceManager.GetString("Schedule_IncludedTestPointsValidation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select a date.
        /// </summary>
        public static string Schedule_StartDateValidation {
            get {
                return ResourceManager.GetString("Schedule_StartDateValidation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to the end date is after the max recurrences..
        /// </summary>
        public static string Schedule_ValidateEndAfterOccurence {
            get {
                return ResourceManager.GetString("Schedule_ValidateEndAfterOccurence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to the end date is before the start date.
        /// </summary>
        public static string Schedule_ValidateEndDate {
            get {
                return ResourceManager.GetString("Schedule_ValidateEndDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duration.
        /// </summary>
        public static string ScheduleDurationText {
            get {
                return ResourceManager.GetString("ScheduleDurationText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Daily.
        /// </summary>
        public static string SchedulePattern_Daily {
            get {
                return ResourceManager.GetString("SchedulePattern_Daily", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monthly.
        /// </summary>
        public static string SchedulePattern_Monthly {
            get {
                return ResourceManager.GetString("SchedulePattern_Monthly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not Defined.
        /// </summary>
        public static string SchedulePattern_NoSchedule {
            get {
                return ResourceManager.GetString("SchedulePattern_NoSchedule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weekly.
        /// </summary>
        public static string SchedulePattern_Weekly {
            get {
                return ResourceManager.GetString("SchedulePattern_Weekly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pattern.
        /// </summary>
        public static string SchedulePatternText {
            get {
                return ResourceManager.GetString("SchedulePatternText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Occurrences.
        /// </summary>
        public static string ScheduleRecurrenceText {
            get {
                return ResourceManager.GetString("ScheduleRecurrenceText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schedule report.
        /// </summary>
        public static string ScheduleReportTitle {
            get {
                return ResourceManager.GetString("ScheduleReportTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Some widgets have their own recurring schedule settings so are not available for sample plan schedule..
        /// </summary>
        public static string ScheduleReportToolTipText {
            get {
                return ResourceManager.GetString("ScheduleReportToolTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sample Plan Management.
        /// </summary>
        public static string ScheduleSamplePlan_Text {
            get {
                return ResourceManager.GetString("ScheduleSamplePlan_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schedule.
        /// </summary>
        public static string ScheduleText {
            get {
                return ResourceManager.GetString("ScheduleText", resourceCulture);
            }
        }
    }
}
