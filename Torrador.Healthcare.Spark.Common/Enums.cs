namespace Torrador.Healthcare.Spark.Common
{
     
    using System.ComponentModel;

    /// <summary>
    /// Enum of Task applicable to
    /// </summary>
    public enum ApplicableTo
    {
        /// <summary>
        /// Role
        /// </summary>
        [Description("TaskApplicableTo_Role")]
        Role = 1,

        /// <summary>
        /// User
        /// </summary>
        [Description("TaskApplicableTo_User")]
        User
    }

    /// <summary>
    /// Enum of Authentication Modes.
    /// </summary>
    public enum AuthenticationMode
    {
        Ldap = 0,
        Forms,
        Ads,

        /// <summary>
        /// The web app's name for Ldap.
        /// </summary>
        WinLDAP = Ldap,

        /// <summary>
        /// The web app's name for Ads.
        /// </summary>
        Windows = Ads,

        /// <summary>
        /// The business services' name for Ldap.
        /// </summary>
        LDAP = Ldap,

        /// <summary>
        /// The business services' name for Forms: the application's own log-on.
        /// </summary>
        NonLDAP = Forms,

        /// <summary>
        /// The business services' mode when no AuthenticationMode is configured: users log on
        /// with a login name, which the new-user mails then carry.
        /// </summary>
        AT
    }

    public enum ChartType
    {
        [Description("Bar Chart")]
        Bar = 1,
        [Description("Pie Chart")]
        Pie = 2,
    }

    public enum CommonTask
    {
        SamplePlan=1,
        TestPoint=2,
        User=3,
        Result=4,
        SystemSetup=5,
        LuminometerDetail=6,
        PrintReport=7,
        ViewReport=8,
        ExportReport=9,
        DBManagement=10,
        Logs=11,
        OrgSettings=12,
        EditSamplePlan=13,
        EditTestPoint=14,
        Synchronization = 15,
        EditUser = 16,
        EditResult=17,
        Location=18,
        Variable=19,
        RolePermission=20,
        CapaComments=21,
        SaveReports=22,
        ScheduleReport=23,
        UserManual=24,
        LinkTo3M=25,
        About=26,
        FavoriteReport = 27,
        Dashboard =28,
        VariableDefault = 29,
        EditScheduleForSamplePlan=30,
        ApplyPassFailForSamplePlan=31,
        AssignUserForSamplePlan=32,
        ImportData=33,
        AddCapaComment = 34,
        AddTestPoint = 35,
        EmailReport = 36, 

    }

    /// <summary>
    /// Enum list for the Dashboard Date Filter options
    /// </summary>
    public enum DashboardDateFilterOption
    {
        Today = 1,
        Yesterday,
        ThisWeek,
        LastWeek,
        ThisMonth,
        LastMonth,
        ThisQuarter,
        LastQuarter,
        ThisYear,
        LastYear,
    }

    /// <summary>
    /// Enum list for Dashboard Reports type
    /// </summary>
    public enum DashboardReportType
    {
        Results = 0,
        MSS,
        Ranking,
        Trend,
    }
    
    /// <summary>
    /// Enum list for Dashboard MSS Result type
    /// </summary>
    public enum DashboardResult
    {
        All = 1,
        Passed,
        Caution,
        Failed,
    }
    
    /// <summary>
    /// Enum list for Dashboard MSS Test type
    /// </summary>
    public enum DashboardTestType
    {
        VI = 1,
        UXL100,
        AQF,
        AQT,
        pH,
        Temp,
        Chemical,
        ATP,
        Other
    }
    
    /// <summary>
    /// Enum list for MSS Time Period
    /// </summary>
    public enum DashboardTimePeriod
    {
        Day = 1,
        Week,
        Month,
        TwoMonth,
        DateRange
    }

    /// <summary>
    /// Enum list for Dashboard Trend
    /// </summary>
    public enum DashboardTrend
    {
        NoData = 0,
        LowUp,
        LowDown,
        LowNoChange,
        Up,
        Down,
        NoChange,
    }

    /// <summary>
    /// Enum list for Dashboard Widgets
    /// </summary>
    public enum DashboardWidget
    {
        //// Dashboard widgets and sub-widgets
        TestSummary = 1,
        ReportInformation,
        AllResultsOverview,
        AllResultDetails,
        DailyMSS,
        FailsSummary,
        FailsOverview,
        AllFailsDetails,
        TrendDetails,
        FavoritesGrid,
    }

    /// <summary>
    /// Date group by type
    /// option 1 and 2, 3 way check box option in Report
    /// </summary>
    public enum DateGroupBy
    {
        [Description("Date Grouping: RLU for each day")]
        RluByDate = 1,
        
        [Description("Date Grouping: Show averages")]
        AverageByDate
    }

    /// <summary>
    /// To diplay chart after selecting Trend by Date
    /// </summary>
    public enum DateGroupPeriod
    {
        [Description("over Week")]
        Week = 1,

        [Description("over Month")]
        Month,

        [Description("over Year")]
        Year
    }

    /// <summary>
    /// Enum for Export report
    /// </summary>
    public enum DeliveryOption
    {
        [Description("Save")]
        Save = 1,

        [Description("Email")]
        Email,

        /// <summary>
        /// The web app's name for Email (the schedule keeps its recipients for it).
        /// </summary>
        SharePoint = Email,

        /// <summary>
        /// The business services' name for Save.
        /// </summary>
        SaveToFile = Save,
    }

    /// <summary>
    /// Dimension of the report format 
    /// </summary>
    public enum Dimension
    {
        [Description("2 Dimensional")]
        TwoD = 1,

        [Description("3 Dimensional")]
        ThreeD
    }

    public enum DownloadReportsPdfDescription
    {

        [Description("SummariesAndoverview")]
        SummariesAndoverview = 1,

        [Description("FailuresFullPageDetails")]
        Failures,

        [Description("TrendsFullPageDetails")]
        Trends,

        [Description("FirstTestResultsListView")]
        FirstTestResultListView,

        [Description("FirstTestResultsCalendarView")]
        FirstTestResultCalendar,
    }

    public enum ErrorStatusCode
    {
        FirmwareNotCompatiable = 601,
        InterfaceVersionNotSupported,
        DeviceHardwareNotSupported,
        AuthenticationDetailIncorrect,
        OrganizationConfigurationNotCompleted,
        RootEventNotSupported,
        PlatformNotSupported,
        InternalServerError,
        WorkflowIdNotExist,
        WorkflowIdNotAuthenticated,
        ResultDataIncorrect,
        OriginalMeasurementIdNotProvided,

        TORRADORTechnicalSupportUser,
        ShowPasswordGenerationByDate,

        InputDataIncorrect,

        DeviceAlreadyRegistered,

        IncorrectTestPlanId,

        IncorrectTestPlanLocationId,

        IncorrectDeviceSerialNumber,

        IncorrectTestPointId,

        IncorrectTestId,

        DuplicateMeasurement,

        DeviceNotRegistered,

        ConnectionTimeNotProvided,

        OpenedDateNotProvided,

        TestPlanNameNotProvided,

        TestPointNameNotProvided,

        TestPointLocationNameNotProvided,

        DatabaseIdNotMatched,

        ScheduleDefinitionNotProvided,

        InactiveUserAccount,

        LockedUserAccount,

        IncorrectFormatOfWorkflowId,

        FailedLoginAttemptWarning,

        UnableToConnectWithDB,

        FileNotFound,

        FirstTimeLogin,

        //// added for Reset Password functionality 
        FailedForgotPasswordAttemptError,
        FailedForgotPasswordAttemptWarning,

        FailedForgotPasswordAttemptLimitExceeded,

        ResetPasswordUrlExpired,

        UserIdNotFound,

        ErrorInResetPassword,

        ErrorInResetUrlDecrypt,

        ErrorSecurityQstnNotSet,
        DeletedUserAccount
    }

    /// <summary>
    /// Add Individual templates here for downloading
    /// </summary>
    public enum ExcelTemplate
    {
        [Description("ExcelTemplate_TestPoint")]
        TestPoint = 1,

        [Description("ExcelTemplate_TestPlan")]
        TestPlan
    }

    public enum Feature
    {
        UserManagementFeature = 1,
        PlanManagementFeature,
        ResourceManagementFeature,
        LuminometerManagementFeature,
        ResultManagementFeature,
        DatabaseManagementFeature,
        ReportFeature,
        SynchronizationFeature,
        LogsFeature,
        OrganizationSettingsFeature,
    }

    public enum FeatureCategory
    {
        [Description("100")]
        Dashboard = 1,

        [Description("101")]
        PlanManagement,

        [Description("102")]
        ResourceManagement,

        [Description("103")]
        Reports
    }

    public enum FeatureType
    {
        ToggleAccess = 0,
        NRA,

        /// <summary>
        /// Feature group of the alert features (user permissions page).
        /// </summary>
        Alerts,

        /// <summary>
        /// Feature group of the device features (user permissions page).
        /// </summary>
        Devices,

        /// <summary>
        /// Feature group of the administration features (user permissions page).
        /// </summary>
        Admin
    }

    public enum FilterStatus
    {
        [Description("Status_01_On")]
        On = 1,
        [Description("Status_02_Off")]
        Off,
    }

    public enum ImportActivity
    {
        [Description("ImportActivity_Import")]
        Import = 1,

        [Description("ImportActivity_Migrate")]
        Migrate,
    }

    /// <summary>
    /// Location Level in Spark
    /// </summary>
    public enum LocationLevel
    {
        /// <summary>
        /// Above the first level: a first-level location has ParentLocationId 0.
        /// </summary>
        [Description("Root")]
        Root = 0,

        [Description("Level1")]
        Level1 = 1,

        [Description("Level2")]
        Level2,

        [Description("Level3")]
        Level3,

        [Description("Level4")]
        Level4
    }

    public enum LocationMapping
    {
        [Description("UserWiseMapping")]
        UserWise = 1,

        [Description("Test-Type Location Mapping")]
        TestType,

        [Description("Cleaning Variable Location Mapping")]
        CleaningVariable,

        [Description("Cappa Comments Location Mapping")]
        CapaComment
    }

    public enum LocationState
    {

        [Description("LocState_Original")]
        Original = 0,

        [Description("LocState_Add")]
        Add = 1,

        [Description("LocState_Edit")]
        Edit,

        [Description("LocState_Delete")]
        Delete,

        /// <summary>The business services' names for Add, Edit and Delete.</summary>
        New = Add,
        Edited = Edit,
        Deleted = Delete,
    }

    /// <summary>
    /// Status of location for Active or not
    /// Now added for 3 Way swipe in plan variable
    /// </summary>
    public enum LocationStatus
    {
        [Description("LocStatus_Active")]
        Active = 1,

        [Description("LocStatus_InActive")]
        Deleted,

        [Description("LocStatus_Locked")]
        Locked,

        /// <summary>
        /// Same value as Active; the data layer names it in upper case.
        /// </summary>
        [Description("LocStatus_Active")]
        ACTIVE = Active,

        /// <summary>
        /// Same value as Deleted; the data layer names it in upper case.
        /// </summary>
        [Description("LocStatus_InActive")]
        DELETED = Deleted
    }

    /// <summary>
    ///     Sample Plan defaut values 
    /// </summary>
    public enum NG3SamplePlanDefault
    {
        [Description("SP_PC_Name")]
        TestPlanName = 0,

        [Description("SP_ID")]
        TestPlanId = 1,

        [Description("Active")]
        IsActive
    }

    /// <summary>
    /// Test methods value  
    /// </summary>
    public enum NG3TestMethodsMapping
    {
        [Description("Aqua-Trace Free")]
        AQF = 0,

        [Description("Aqua-Trace Total")]
        AQT = 1,

        [Description("ATP")]
        UXL100
    }

    /// <summary>
    /// Test point for custom option 
    /// </summary>
    public enum NG3TestPointDefault
    {
        [Description("Test point name")]
        TestPointName = 0,

        [Description("Primary level 1")]
        Location1 = 1,

        [Description("Facility level 2")]
        Location2,

        [Description("Facility level 3")]
        Location3,

        [Description("Facility level 4")]
        Location4,

        [Description("Facility level 5")]
        Location5,

        [Description("Test type")]
        TestMethod = 6,

        [Description("Pass value")]
        PassThreshold = 7,

        [Description("Fail value")]
        FailThreshold = 8,

        [Description("Cleaning chemicals")]
        Parameter2 = 9,

        [Description("Status")]
        IsActive = 10,

        [Description("Sample plan name")]
        TestPlanName = 11,

        [Description("Sample order")]
        SampleOrder = 12,

        [Description("Sample plan ID")]
        SampleId = 13,

        [Description("Custom test point ID")]
        TestPointId = 14,
    }

    /// <summary>
    /// Default test result
    /// </summary>
    public enum NG3TestResultDefault
    {
        [Description("Test point name")]
        TestPointName = 0,

        [Description("Sample plan name")]
        TestPlanName,

        [Description("Pass value")]
        PassThreshold,

        [Description("Fail value")]
        FailThreshold,

        [Description("Test type")]
        TestMethod,

        [Description("Tools")]
        Parameter1,

        [Description("Cleaning chemicals")]
        Parameter2,

        [Description("Cleaning Method")]
        Parameter3,

        [Description("Primary level 1")]
        Location1,

        [Description("Facility level 2")]
        Location2,

        [Description("Facility level 3")]
        Location3,

        [Description("Facility level 4")]
        Location4,

        [Description("Facility level 5")]
        Location5,

        [Description("Result Status")]
        Result,

        [Description("Result value")]
        ResultValue,

        [Description("Result date and time")]
        ResultDate,

        [Description("Retest Status")]
        RetestResult,

        [Description("Re-test value")]
        RetestResultValue,

        [Description("Re-test date and time")]
        RetestResultDate,

        [Description("Result comments")]
        ResultComment,

        [Description("Sample plan ID")]
        SampleId,
    }

    public enum NotificationKey
    {
        Email = 0,
        NotificationDate = 1,
        NotificationMessage = 2,
        NotificationSentBy = 3,
        OrganizationId = 4,
        DeviceId = 5,
        SendTo = 6
    }

    public enum NotificationMode
    {
        Sms = 1,
        Email,
        InApp,
    }

    public enum NotificationPreference
    {
        [Description("Email")]
        Email = 1,
        [Description("SMS")]
        Sms,
        [Description("Application")]
        Application,
    }

    public enum NotificationPriority
    {
        High = 1,
        Low,
    }

    public enum NotificationStatus
    {
        Active = 1,
        Expired,
        Acknowledged,
        Unread,
        Read,
    }

    public enum NotificationType
    {
        [Description("Information")]
        Information = 1,
        [Description("Escalation")]
        Escalation,
        [Description("Alert")]
        Alert,

    }

    /// <summary>
    /// Enum of Number Format.
    /// </summary>
    public enum NumberFormat
    {
        /// <summary>
        /// US format.
        /// </summary>
        [Description("US_Format")]
        US = 1,

        /// <summary>
        /// European format.
        /// </summary>
        [Description("European_Format")]
        EU,

        /// <summary>The business services' names: comma grouping (US) and period grouping (EU).</summary>
        Comma = US,
        Period = EU
    }

    /// <summary>
    /// Enum of organization configuration steps
    /// </summary>
    public enum OrganizationConfigurationStep
    {
        /// <summary>
        /// current step is Introduction
        /// </summary>
        [Description("Introduction")]
        currentStepIntroduction = 0,

        /// <summary>
        /// current step is Configuration
        /// </summary>
        [Description("Configuration")]
        currentStepConfiguration = 1,

        /// <summary>
        /// current step is User
        /// </summary>
        [Description("User")]
        currentStepUser = 2,

        /// <summary>
        /// current step is Data Migration
        /// </summary>
        [Description("Data Migration")]
        currentStepDataMigration = 3,

        /// <summary>
        /// current step is Location
        /// </summary>
        [Description("Location")]
        currentStepLocation = 4,

        /// <summary>
        /// current step is Test Variables
        /// </summary>
        [Description("Test Variables")]
        currentStepCustomVariable = 5,

        /// <summary>
        /// current step is Default Values
        /// </summary>
        [Description("Default Values")]
        currentStepDefaultValues = 6,

        /// <summary>
        /// current step is Test Point
        /// </summary>
        [Description("Test Point")]
        currentStepTestPoint = 7,

        /// <summary>
        /// current step is Sample Plans
        /// </summary>
        [Description("Sample Plans")]
        currentStepSamplePlans = 8,

        /// <summary>
        /// current step is Dashboard
        /// </summary>
        [Description("Dashboard")]
        currentStepDashboard = 9
    }

    /// <summary>
    /// Enum of Organization types.
    /// </summary>
    public enum OrganizationType
    {
        /// <summary>
        /// Licensed
        /// </summary>
        [Description("OrganizationType_Licensed")]
        Licensed = 1,

        /// <summary>
        /// Demo
        /// </summary>
        [Description("OrganizationType_Demo")]
        Demo,

        /// <summary>
        /// Trial
        /// </summary>
        [Description("OrganizationType_Trial")]
        Trial,
    }

    public enum PermissionLevel   
    {
        NoAccess = 0,      
        FullAccess = 1,

        //// Others than full access and have only read permissions any other task can be added. 
        ReadAccess = 3,

        /// <summary>
        /// The web app's name for NoAccess (no permission found).
        /// </summary>
        None = NoAccess,

        /// <summary>
        /// The web app's name for FullAccess.
        /// </summary>
        Edit = FullAccess,

        /// <summary>
        /// The web app's name for ReadAccess.
        /// </summary>
        ReadOnly = ReadAccess,

        /// <summary>
        /// A feature explicitly refused to the role (the web app shows the log-on view).
        /// </summary>
        Deny = 2
    }

    public enum ReportDateSelection
    {
        [Description("Date Selection: 24 Hours")]
        TwentyFourHours = 1,

        [Description("Date Selection: 7 Days")]
        SevenDays,

        [Description("Date Selection: 30 Days")]
        ThirtyDays,

        [Description("Date Selection: 60 Days")]
        SixtyDays,

        [Description("Date Selection: Date Range")]
        DateRange,
    }
}
