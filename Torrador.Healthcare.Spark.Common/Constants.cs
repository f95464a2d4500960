namespace Torrador.Healthcare.Spark.Common
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Contants object
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Key for session
        /// </summary>
        public const string LoggedUserSessionKey = "LoggedInUser";

        /// <summary>
        /// Default password key
        /// </summary>
        public const string DefaultPass = "<default-password>";

        /// <summary>
        /// Used in change password
        /// </summary>
        public const string str1 = "<default-password>";

        /// <summary>
        /// Torrador ts user key
        /// </summary>
        public const string MMMTSUserKey = "support.user@vendor.example";

        /// <summary>
        /// CLEAN TRACE Admin Email
        /// </summary>
        public const string CleanTraceEmailAdminUser = "admin@vendor-admin.example";

        /// <summary>
        /// Dashboard Feature Id
        /// </summary>
        public const int MenuDashboardId = 100;

        /// <summary>
        /// Plan Management Feature Id
        /// </summary>
        public const int MenuPlanManagementd = 101;

        /// <summary>
        /// Report Feature Id
        /// </summary>
        public const int MenuReportId = 103;

        /// <summary>
        /// Resource Management Feature Id
        /// </summary>
        public const int MenuResourceManagementId = 102;

        /// <summary>
        /// Maximum number of characters for JSON response.
        /// </summary>
        public const int MaxJsonLength = 2147483644;

        /// <summary>
        /// Label for Spark Instrument.
        /// </summary>
        public const string SparkInstrument = "SPARK_INSTRUMENT";

        /// <summary>
        /// Label for Spark Sync Manager.
        /// </summary>
        public const string SparkSyncManager = "SPARK_SM";

        /// <summary>
        /// Label for Spark WebApp.
        /// </summary>
        public const string SparkWebApp = "SPARK_WEBAPP";

        /// <summary>
        /// Session key WorkflowId
        /// </summary>
        public const string WorkflowSessionKey = "WorkFlowId";

        /// <summary>
        /// "Defult User" string used for sync
        /// </summary>
        public const string defaultUserString = "Default user";

        /// <summary>
        /// Defines the High value of the ATP point results
        /// </summary>
        public static int ATPHighThreshold = 10000000;

        /// <summary>
        /// Defines the Low value of the ATP point results
        /// </summary>
        public static int ATPLowThreshold = 1;

        /// <summary>
        /// Key for Authentication mode.
        /// </summary>
        public static string AuthenticationModeKey = "AuthenticationMode";

        /// <summary>
        /// Default number of items in Dashboard Watch List
        /// </summary>
        public static int DashboardWatchListItemCount = 3;

        /// <summary>
        /// Default number of items in Dashboard Top Testers List
        /// </summary>
        public static int DashboardTestersItemCount = 5;

        /// <summary>
        /// Default number of items in Dashboard Top Failures List
        /// </summary>
        public static int DashboardTopFailureCount = 3;

        /// <summary>
        /// Key for Organization type.
        /// </summary>
        public static string DefaultOrganizationKey = "DefaultOrganization";

        /// <summary>
        /// Use for encryption
        /// </summary>
        public static string EncryptionPass = "<encryption-passphrase>";

        /// <summary>
        /// Key for establishing connection
        /// </summary>
        public static string EstablishConnection = "EstablishConnection";

        /// <summary>
        /// Excel Template File Name
        /// </summary>
        public static string ExcelTemplateFileName = "SparkExcelTemplate.xml";

        /// <summary>
        /// Excel Template Folder Name
        /// </summary>
        public static string ExcelTemplateFolderName = "ExcelFileUpload";

        /// <summary>
        /// Key for global organization
        /// </summary>
        public static string GlobalOrganizationKey = "GlobalOrganization";

        /// <summary>
        /// Key for Incremental data on sync device.
        /// </summary>
        public static string IncreamentalDataFetchingKey = "RequireIncrementalData";

        /// <summary>
        /// Key for interface version.
        /// </summary>
        public static string InterfaceVersion = "0001.0000.0000.0000";

        /// <summary>
        /// Key for version of css and js file.
        /// </summary>
        public static string CssAndJSVersion = "1.0.9";

        /// <summary>
        /// Cell Validation Feature to genrate list
        /// </summary>
        public static string LISTVALIDATION = "ListValidationRange";

        /// <summary>
        /// DateTime max value in database
        /// </summary>
        public static DateTime DateTimeMaxValue = new DateTime(9999, 12, 31);

        /// <summary>
        /// Key for locale.
        /// </summary>
        public static string LocaleKey = "Locale";

        /// <summary>
        /// Key for log file base path.
        /// </summary>
        public static string LogFileBasePathKey = "logFileBasePath";

        /// <summary>
        /// Key for log file name.
        /// </summary>
        public static string LogFileNameKey = "logFileName";

        /// <summary>
        /// Key for Org Name for file importing.
        /// </summary>
        public static string OrganizationNameKey = "OrganizationName";

        /// <summary>
        /// Key for Service password.
        /// </summary>
        public static string ServicePass = "<service-password>";

        /// <summary>
        /// Key for Service user name.
        /// </summary>
        public static string ServiceUserName = "lumosuser";

        /// <summary>
        /// User Id used for sync
        /// </summary>
        public static int SparkUserId = 999999;

        /// <summary>
        /// Key for time zone.
        /// </summary>
        public static string TimeZoneNameKey = "TimeZoneName";

        /// <summary>
        /// Validation coulmn count max
        /// </summary>
        public static int ValidationColumn = 200;

        /// <summary>
        /// Validation row count max
        /// </summary>
        public static int ValidationRow = 1000;

        /// <summary>
        /// No fax available text
        /// </summary>
        public static string NoFaxText = "Fax not available";

        /// <summary>
        /// default food text
        /// </summary>
        public static string FoodText = "Food";

        /// <summary>
        /// Maximun characters for Test Plan Name
        /// </summary>
        public static short TestPlanNameMaxLength = 25;

        /// <summary>
        /// Maximun characters for Test Point Name
        /// </summary>
        public static short TestPointNameMaxLength = 30;

        /// <summary>
        /// Blank cell values used for data migration
        /// </summary>
        public static string[] DataMigrationBlankCell = new string[] { string.Empty, "---" };

        /// <summary>
        /// Defines the Max limit for Trend
        /// </summary>
        public static int TrendHighLimit = 7;

        /// <summary>
        /// Defines the Min limit for Trend
        /// </summary>
        public static int TrendLowLimit = 5;

        /// <summary>
        /// Pass Band Color For Chart
        /// </summary>
        public static string ChartPassBandColor = "#71B318";

        /// <summary>
        /// Fail Band Color For Chart
        /// </summary>
        public static string ChartFailBandColor = "#E31302";

        /// <summary>
        /// plant name
        /// </summary>
        public static string PlantDefaultName = "Plant";

        /// <summary>
        /// building name
        /// </summary>
        public static string BuildingDefaultName = "Building";

        /// <summary>
        /// department name
        /// </summary>
        public static string DepartmentDefaultName = "Department";

        /// <summary>
        /// line name
        /// </summary>
        public static string LineDefaultName = "Line";

        /// <summary>
        /// equipment name
        /// </summary>
        public static string EquipmentDefaultName = "Equipment";

        /// <summary>
        /// Level5  Name(Variable belongs to this location)
        /// </summary>
        public static string cLevel5Name = "Level5";

        /// <summary>
        /// Administrator String
        /// </summary>
        public static string Administrator_Text = "Administrator";

        /// <summary>
        /// Supervisor String
        /// </summary>
        public static string Supervisor_Text = "Supervisor";

        /// <summary>
        /// Technician String
        /// </summary>
        public static string Technician_Text = "Technician";

        /// <summary>
        /// The value is Pass
        /// </summary>
        public static string Pass_Text = "Pass";

        /// <summary>
        /// The value is Fail
        /// </summary>
        public static string Fail_Text = "Fail";

        /// <summary>
        /// The value is Caution
        /// </summary>
        public static string Caution_Text = "Caution";

        /// <summary>
        /// The value is Undefined
        /// </summary>
        public static string Undefined_Text = "Undefined";

        /// <summary>
        /// The name 
        /// </summary>
        public static string Chemical_Name = "Chemical Name";

        /// <summary>
        /// The name
        /// </summary>
        public static string ToolName = "Tool Name";

        /// <summary>
        /// The Name
        /// </summary>
        public static string Cleaning_Method = "Cleaning Method";

        /// <summary>
        /// The Name
        /// </summary>
        public static string Cleaning_Frequency = "Cleaning Frequency";

        /// <summary>
        /// Three-letter day labels, with Sunday first; the ScheduleDayWeekMonthly numbers further
        /// down start with Saturday instead.
        /// </summary>
        public static string Sunday = "Sun";

        /// <summary>
        /// Monday label; its position here has no tie to the schedule day numbers.
        /// </summary>
        public static string Monday = "Mon";

        /// <summary>
        /// Tuesday label.
        /// </summary>
        public static string Tuesday = "Tue";

        /// <summary>
        /// Wednesday label.
        /// </summary>
        public static string Wednesday = "Wed";

        /// <summary>
        /// Thursday label.
        /// </summary>
        public static string Thursday = "Thu";

        /// <summary>
        /// Friday label.
        /// </summary>
        public static string Friday = "Fri";

        /// <summary>
        /// Saturday label; it is last here but is day 1 in ScheduleDayWeekMonthlySaturday.
        /// </summary>
        public static string Saturday = "Sat";

        /// <summary>
        /// Min value for result from Rlu range type 1
        /// </summary>
        public static int MinPassRange1 = 200;

        /// <summary>
        /// Maximum value for result from Rlu range type 1
        /// </summary>
        public static int MaxPassRange1 = 400;

        /// <summary>
        /// Minimum value for result from Rlu range type 2
        /// </summary>
        public static int MinPassRange2 = 600;

        /// <summary>
        /// Maximum value for result from Rlu range type 2
        /// </summary>
        public static int MaxPassRange2 = 800;

        /// <summary>
        /// Range1 USEU value
        /// </summary>
        public static int PassRange = 200;

        /// <summary>
        /// Range1 max USEU value
        /// </summary>
        public static int MaxPassRange = 400;

        /// <summary>
        /// Range2 min USEU value
        /// </summary>
        public static int MinFailRange = 600;

        /// <summary>
        /// Range2 max USEU value
        /// </summary>
        public static int FailRange = 800;

        /// <summary>
        /// Pfc min
        /// </summary>
        public static int PfcMinRange = 1;

        /// <summary>
        /// Pfc max
        /// </summary>
        public static int PfcMaxRange = 1000;

        /// <summary>
        /// Pass Ph Min 1
        /// </summary>
        public static int PhMinPassRange1 = 1;

        /// <summary>
        /// Pass Ph Max 1
        /// </summary>
        public static int PhMaxPassRange1 = 6;

        /// <summary>
        /// Pass Ph Min 2
        /// </summary>
        public static int PhMinPassRange2 = 8;

        /// <summary>
        /// Pass Ph Max 2
        /// </summary>
        public static int PhMaxPassRange2 = 14;

        /// <summary>
        /// TempF Min Pass 1
        /// </summary>
        public static int TempFMinPassRange1 = -20;

        /// <summary>
        /// TempF Max Pass 1
        /// </summary>
        public static int TempFMaxPassRange1 = 10;

        /// <summary>
        /// TempF Min Pass 2
        /// </summary>
        public static int TempFMinPassRange2 = 100;

        /// <summary>
        /// TempF Max Pass 2
        /// </summary>
        public static int TempFMaxPassRange2 = 200;

        /// <summary>
        /// TempC Min Pass 1 for Cleaning task
        /// </summary>
        public static int TempCMinPassRange1 = -29;

        /// <summary>
        /// TempC Max Pass 1 for Cleaning task
        /// </summary>
        public static int TempCMaxPassRange1 = 10;

        /// <summary>
        /// TempC Min Pass 2 for Cleaning task
        /// </summary>
        public static int TempCMinPassRange2 = 70;

        /// <summary>
        /// TempC Max Pass 2 for Cleaning task
        /// </summary>
        public static int TempCMaxPassRange2 = 93;

        /// <summary>
        /// Pass Ph Min 1 for Cleaning
        /// </summary>
        public static int TemppHMinPassRange1 = 0;

        /// <summary>
        /// Pass Ph Max 1 for Cleaning
        /// </summary>
        public static int TemppHMaxPassRange1 = 5;

        /// <summary>
        /// Pass Ph Min 2 for Cleaning
        /// </summary>
        public static int TemppHMinPassRange2 = 8;

        /// <summary>
        /// Pass Ph Max 2 for Cleaning
        /// </summary>
        public static int TemppHMaxPassRange2 = 14;

        /// <summary>
        /// Ph Pfc min
        /// </summary>
        public static int PhPfcMinRange = 1;

        /// <summary>
        /// Ph Pfc max
        /// </summary>
        public static int PhPfcMaxRange = 14;

        /// <summary>
        /// Maximum user name characters
        /// </summary>
        public static int maxUserNameCharactor = 42;

        /// <summary>
        /// Outer limits for a pH range: its minimum may not go below 0 and its maximum not above
        /// 14, the same span as PhMinValue and PhMaxValue.
        /// </summary>
        public static int PhMinOfMinRange = 0;

        /// <summary>
        /// Upper pH limit; keep it equal to PhMaxValue and PhPfcMaxRange, which also hold 14.
        /// </summary>
        public static int PhMaxOfMaxRange = 14;

        /// <summary>
        /// Outer limits for a temperature range, -50 to 200. These are far narrower than
        /// TempMinValue and TempMaxValue (±10,000,000), so the two pairs are not interchangeable.
        /// </summary>
        public static int TpMinOfMinRange = -50;

        /// <summary>
        /// The cleaning-task Fahrenheit pass range (TempFMaxPassRange2) also ends at 200, right at
        /// this limit, so lowering this value puts that range outside it.
        /// </summary>
        public static int TpMaxOfMaxRange = 200;

        /// <summary>
        /// Outer limits for an ATP range, 0 to 10000. ATPMinValue and ATPMaxValue allow 1 to
        /// 10,000,000, so a value can be within those and still outside these.
        /// </summary>
        public static int ATPMinOfMinRange = 0;

        /// <summary>
        /// Upper ATP range limit; ATPDefaultMaxValue (1000) sits inside it.
        /// </summary>
        public static int ATPMaxOfMaxRange = 10000;

        /// <summary>
        /// Outer limits for any type that is not pH, temperature or ATP, 0 to 10000.
        /// </summary>
        public static int OtherMinOfMinRange = 0;

        /// <summary>
        /// Upper limit for other types; it matches ATPMaxOfMaxRange.
        /// </summary>
        public static int OtherMaxOfMaxRange = 10000;

        /// <summary>
        /// Decimal places accepted for pH; with 2, 7.25 is accepted and 7.255 is not.
        /// </summary>
        public static short allowedDecimalForPH = 2;

        /// <summary>
        /// Decimal places accepted for a temperature; with 1, 21.5 is accepted and 21.55 is not.
        /// </summary>
        public static short allowedDecimalForTemperature = 1;

        /// <summary>
        /// Decimal places accepted for a custom type, the same 2 as pH.
        /// </summary>
        public static short allowedDecimalForCustomType = 2;

        /// <summary>
        /// Default range of a custom type, 0 to 1000, the same span as OtherTypeDefaultMinValue and
        /// OtherTypeDefaultMaxValue.
        /// </summary>
        public static int customTypeMinRange = 0;

        /// <summary>
        /// Upper end of the custom type default range.
        /// </summary>
        public static int customTypeMaxRange = 1000;

        /// <summary>
        /// Default temperature range, 0 to 1000; it lies partly outside TpMaxOfMaxRange (200).
        /// </summary>
        public static int TempDefaultMinValue = 0;

        /// <summary>
        /// Upper end of the default temperature range.
        /// </summary>
        public static int TempDefaultMaxValue = 1000;

        /// <summary>
        /// Key for log file base path.
        /// </summary>
        public static string importlogFileBasePath = "importlogFileBasePath";

        /// <summary>
        /// Key for log file name.
        /// </summary>
        public static string importlogFileName = "importlogFileName";

        /// <summary>
        /// key for Hidden trending file, Ng2 method
        /// </summary>
        public static string hiddendataTrendingFileName = "hiddendataTrendingFileName";

        /// <summary>
        /// key for Hidden trending file ,Ng2 method
        /// </summary>
        public static string hiddentestPointFileName = "hiddentestPointFileName";

        /// <summary>
        /// key for Hidden trending file ,Ng2 method
        /// </summary>
        public static string hiddentestPlanFileName = "hiddentestPlanFileName";

        /// <summary>
        /// key for Hidden trending file ,Ng2 method
        /// </summary>
        public static string hiddentestResultFileName = "hiddentestResultFileName";

        /// <summary>
        /// key for Page size
        /// </summary>
        public static int PageSize = 40;

        /// <summary>
        /// key for Page size Report for large data
        /// </summary>
        public static int PageSizeForLargeData = 80;

        /// <summary>
        /// Maxiun number of test point in service call
        /// </summary>
        public static int testPointPerServiceCall = 100000;

        /// <summary>
        /// String forms of a boolean. "True" and "False" are what bool.ToString() gives, and
        /// bool.Parse reads them back.
        /// </summary>
        public static string BooleanTrueString = "True";

        /// <summary>
        /// Pairs with BooleanTrueString.
        /// </summary>
        public static string BooleanFalseString = "False";

        /// <summary>
        /// Integer forms of a boolean: "1" for true.
        /// </summary>
        public static string IntegerTrueString = "1";

        /// <summary>
        /// "0" for false; bool.Parse does not accept it, so reading it back needs a separate check.
        /// </summary>
        public static string IntegerFalseString = "0";

        /// <summary>
        /// user defined category id
        /// </summary>
        public static int UDCategoryId = 8;

        /// <summary>
        /// Maximum length of user name
        /// </summary>
        public static int MaxUserNameLength = 45;

        /// <summary>
        /// ATP min value
        /// </summary>
        public static int ATPDefaultMinValue = 0;

        /// <summary>
        /// ATP max value
        /// </summary>
        public static int ATPDefaultMaxValue = 1000;

        /// <summary>
        /// PH min value
        /// </summary>
        public static int PhDefaultMinValue = 0;

        /// <summary>
        /// PH max value
        /// </summary>
        public static int PhDefaultMaxValue = 14;

        /// <summary>
        /// Custom min value
        /// </summary>
        public static int OtherTypeDefaultMinValue = 0;

        /// <summary>
        /// Custom max value
        /// </summary>
        public static int OtherTypeDefaultMaxValue = 1000;

        /// <summary>
        /// UX is a default option for Test Point Application Id
        /// </summary>
        public static int DefaultApplicationId = 4;

        /// <summary>
        /// Custom is a default option for Test Point Test Type
        /// </summary>
        public static int DefaultTestType = 2;

        /// <summary>
        /// Min value of ATP in user defined variables
        /// </summary>
        public static int ATPMinValue = 1;

        /// <summary>
        /// Max value of ATP
        /// </summary>
        public static int ATPMaxValue = 10000000;

        /// <summary>
        /// Min value of PH
        /// </summary>
        public static int PhMinValue = 0;

        /// <summary>
        /// Max value of PH
        /// </summary>
        public static int PhMaxValue = 14;

        /// <summary>
        /// Min value of Temperature
        /// </summary>
        public static int TempMinValue = -10000000;

        /// <summary>
        /// Max value of Temperature
        /// </summary>
        public static int TempMaxValue = 10000000;

        /// <summary>
        /// Min value of Custom
        /// </summary>
        public static int CustomMinValue = -10000000;

        /// <summary>
        /// Max value of Custom
        /// </summary>
        public static int CustomMaxValue = 10000000;

        /// <summary>
        /// Unplanned is a default option for sample plan
        /// </summary>
        public static int UnplannedSamplePlanId = 1;

        /// <summary>
        /// Default date format.
        /// </summary>
        public static string DefaultDateFormat = "MM/dd/yyyy";

        /// <summary>
        /// Defines number format used in the result 
        /// </summary>
        public static short DefaultNumberFormat = (short)NumberFormat.US;

        /// <summary>
        /// Defines default value of temperature selected in drop dow box Temp
        /// </summary>
        public static short DefaultTempUnit = (short)NumberFormat.US + 3;

        /// <summary>
        /// Used for validation if user enter less than this it will be shown as OutOfRange
        /// </summary>
        public static int ATPDefaultMinResVal = 0;

        /// <summary>
        /// Used for validation if user enter more than this it will be shown as OutOfRange
        /// </summary>
        public static int ATPDefaultMaxResVal = 10000001;

        /// <summary>
        /// Used for validation if user enter less than this it will be shown as OutOfRange
        /// </summary>
        public static int TempDefaultMinResVal = -10000001;

        /// <summary>
        /// Used for validation if user enter more than this it will be shown as OutOfRange
        /// </summary>
        public static int TempDefaultMaxResVal = 10000001;

        /// <summary>
        /// Labels for the direction of a trend.
        /// </summary>
        public static string TrendEqual = "Equal";

        /// <summary>
        /// Trend label for a rise.
        /// </summary>
        public static string TrendHigh = "High";

        /// <summary>
        /// Trend label for a fall.
        /// </summary>
        public static string TrendLow = "Low";

        /// <summary>
        /// Days in the longest month, the upper bound for a day-of-month value.
        /// </summary>
        public static int MaxDaysOfMonth = 31;

        /// <summary>
        /// Error keys. Error_DateRangeAndRetest is its own key for both failures together. Because
        /// it starts with "DateRange" and ends with "Retest", a StartsWith or Contains test for
        /// either single key also matches it, so compare whole values.
        /// </summary>
        public static string Error_DateRange = "DateRange";

        /// <summary>
        /// Combined date range and retest error key.
        /// </summary>
        public static string Error_DateRangeAndRetest = "DateRange_Retest";

        /// <summary>
        /// Retest error key.
        /// </summary>
        public static string Error_Retest = "Retest";

        /// <summary>
        /// Separator between a user's first and last name.
        /// </summary>
        public const string SpaceSeparator = " ";

        /// <summary>
        /// Session key of the logged-in user: the web app's name for LoggedUserSessionKey.
        /// </summary>
        public const string LoggedInUser = LoggedUserSessionKey;

        /// <summary>
        /// Session key of the workflow id: the web app's name for WorkflowSessionKey.
        /// </summary>
        public const string WorkFlowId = WorkflowSessionKey;

        /// <summary>
        /// LoginUserModel.RequestType of a log-on (the log-on page sends 1).
        /// </summary>
        public const int RequestTypeLogOn = 1;

        /// <summary>
        /// Authentication status code of a user whose password is migrated (the log-on page's 613).
        /// </summary>
        public const int ManageTestKit = 613;

        /// <summary>
        /// Authentication status code that asks to show the generated password (the log-on page's 614).
        /// </summary>
        public const int ShowGeneratedPassword = 614;

        /// <summary>
        /// Id of the built-in "none" sample plan, which the data layer leaves out of plan lists.
        /// </summary>
        public const int TestPlanIdNone = 1;

        /// <summary>
        /// Error code shown with an unknown user name (the log-on page's 615).
        /// </summary>
        public const int ErrorUserValidationFailed = 615;

        /// <summary>
        /// Error code shown with a password reset link that cannot be read.
        /// </summary>
        public const int ErrorInvalidUrl = 640;

        /// <summary>
        /// Error code shown when the user has no secret question to recover the password with.
        /// </summary>
        public const int ErrorSecretQuestionNoSet = 641;

        /// <summary>
        /// Error code shown when the directory refuses the credentials.
        /// </summary>
        public const int ErrorLDAPAuthenticationFailed = 642;

        /// <summary>
        /// Reset link check: the account is locked or inactive (user status 2).
        /// </summary>
        public const int LockedOrInactive = 2;

        /// <summary>
        /// Reset link check: the account is locked for a while (user status 3).
        /// </summary>
        public const int LockedOrInactiveTemporary = 3;

        /// <summary>
        /// Reset link check: the user is not invited yet (user status 4).
        /// </summary>
        public const int NotInvited = 4;

        /// <summary>
        /// Reset link check: no account has the name.
        /// </summary>
        public const int UserAccountNotFound = 5;

        /// <summary>
        /// Reset link check: no user name was given.
        /// </summary>
        public const int UserNotFound = 6;

        /// <summary>
        /// Reset link check: the link is older than a day.
        /// </summary>
        public const int LinkExipred = 7;

        /// <summary>
        /// Reset link check: the check itself failed.
        /// </summary>
        public const int GeneralComException = 8;

        /// <summary>
        /// Outcome of a user update: updated (UserMessage.UserUpdated).
        /// </summary>
        public const int UserUpdated = 6;

        /// <summary>
        /// Outcome of a user update: failed (UserMessage.UserUpdateFailed).
        /// </summary>
        public const int Failed = 8;

        /// <summary>
        /// Outcome of a user update or password mail: done and the mail sent
        /// (UserMessage.UserUpdatedAndEmailSent; UserService answers 9).
        /// </summary>
        public const int SuccessAndAlsoEmailSent = 9;

        /// <summary>
        /// Outcome of a password mail that went out: the same as SuccessAndAlsoEmailSent.
        /// </summary>
        public const int Success = SuccessAndAlsoEmailSent;

        /// <summary>
        /// Outcome of a user update or password mail: the mail failed
        /// (UserMessage.UserUpdatedEmailFailed; UserService answers 10).
        /// </summary>
        public const int EmailSendingFailed = 10;

        /// <summary>
        /// Outcome of a user update: refused, as at least one administrator must stay
        /// (UserMessage.UserUpdateAtleastOneAdminUser).
        /// </summary>
        public const int InvitedUserNotUpdated = 11;

        /// <summary>
        /// Outcome of a user update: updated, but sending the mail threw
        /// (UserMessage.UserResetPasswordEmailFailed).
        /// </summary>
        public const int SendingEmailException = 13;

        // Names the business services (012) read.

        /// <summary>Resource key of the application data error message.</summary>
        public const string ApplicationData = "ApplicationData_GetApplicationData";

        /// <summary>Resource key of the generic error message.</summary>
        public const string Resource_Key_Generic = "GenericExceptionMessage";

        /// <summary>The Type of an authentication service answer.</summary>
        public const string AuthenticationServiceResponse = "AuthenticationServiceResponse";

        /// <summary>The Source of an answer to the web app.</summary>
        public const string SourceSPARK_WEBAPP = SparkWebApp;

        /// <summary>The technical support terminal's log-on name.</summary>
        public const string ThreeMTCUserID = MMMTSUserKey;

        /// <summary>The organization name used for logs and mail settings before a user is known.</summary>
        public const string DefaultOrganizationName = "Contoso";

        /// <summary>Common task keys (CommonTaskKey) whose display name depends on the permission.</summary>
        public const string CTTestPoint = "CTTestPoint";
        /// <summary>
        /// Each common task key is a string equal to its own field name.
        /// </summary>
        public const string CTUser = "CTUser";
        public const string CTResult = "CTResult";
        public const string CTLuminometerDetail = "CTLuminometerDetail";
        public const string CTLogs = "CTLogs";
        public const string CTOrgSetting = "CTOrgSetting";
        public const string CTCapaComment = "CTCapaComment";
        public const string CTApplyPassFail = "CTApplyPassFail";
        public const string CTEditSamplePlan = "CTEditSamplePlan";
        public const string CTSamplePlan = "CTSamplePlan";
        public const string CTEditResult = "CTEditResult";
        public const string CTDashBoard = "CTDashBoard";

        /// <summary>User outcome codes 9 and 10 (SuccessAndAlsoEmailSent, EmailSendingFailed).</summary>
        public const int ConstantNine = 9;
        /// <summary>
        /// Equals EmailSendingFailed (10), as ConstantNine equals SuccessAndAlsoEmailSent (9); each
        /// pair must change together.
        /// </summary>
        public const int ConstantTen = 10;

        /// <summary>The location id that stands for "no location".</summary>
        public const int ZeroValue = 0;

        /// <summary>Password expiry notice: beyond fifteen days none is given (zero).</summary>
        public const int FifteenDaysPasswordExpiry = 15;
        /// <summary>
        /// The notice value when the expiry is more than FifteenDaysPasswordExpiry days away; with
        /// 20 days left it is 0.
        /// </summary>
        public const int ZeroPasswordExpiry = 0;

        /// <summary>Report rendering format.</summary>
        public const string PDF = "PDF";

        /// <summary>Number format report parameter: comma (United States) or period (Europe) decimal grouping.</summary>
        public const string United_States = "en-US";
        /// <summary>
        /// With "de-DE", 1234.5 is formatted as "1.234,5"; with "en-US" (United_States) it is
        /// "1,234.5".
        /// </summary>
        public const string Europe = "de-DE";

        /// <summary>Report data source names.</summary>
        public const string dsSparkReport = "dsSparkReport";
        /// <summary>
        /// Like dsSparkReport, each of these names must match the data source name it is bound to
        /// in the report.
        /// </summary>
        public const string dsFirstTestSummary = "dsFirstTestSummary";
        /// <summary>
        /// Result overview data source name.
        /// </summary>
        public const string dsResultOverview = "dsResultOverview";
        /// <summary>
        /// Test plan trend data source name.
        /// </summary>
        public const string dsTestPlanTrend = "dsTestPlanTrend";
        /// <summary>
        /// Grid data source name.
        /// </summary>
        public const string dsMSSGrid = "dsMSSGrid";

        /// <summary>Report schedule frequencies (ScheduleDefinitionMaster.ScheduleFrequencyId; 1-3 as SchedulePattern).</summary>
        public const short ScheduleFrequencyDaily = 1;
        /// <summary>
        /// Weekly is 2, between daily and monthly; values 1 to 3 line up with SchedulePattern.
        /// </summary>
        public const short ScheduleFrequencyWeekly = 2;
        /// <summary>
        /// A monthly schedule also uses a ScheduleMonthlyOrder value and a ScheduleDayWeekMonthly
        /// value.
        /// </summary>
        public const short ScheduleFrequencyMonthly = 3;
        /// <summary>
        /// Once (4) and Quarterly (5) come after the three values shared with SchedulePattern and
        /// have no counterpart there.
        /// </summary>
        public const short ScheduleFrequencyOnce = 4;
        /// <summary>
        /// Quarterly is the highest frequency id.
        /// </summary>
        public const short ScheduleFrequencyQuarterly = 5;

        /// <summary>Week of the month of a monthly schedule (as ScheduleWeekMonthly).</summary>
        public const short ScheduleMonthlyOrderFirst = 0;
        /// <summary>
        /// The week order is zero-based: the nth week is n - 1, so the third week is 2.
        /// </summary>
        public const short ScheduleMonthlyOrderSecond = 1;
        /// <summary>
        /// Second week of the month.
        /// </summary>
        public const short ScheduleMonthlyOrderThird = 2;
        /// <summary>
        /// Third week of the month.
        /// </summary>
        public const short ScheduleMonthlyOrderFourth = 3;
        /// <summary>
        /// "Last" is a value of its own, not a fifth week; in a month with four of a weekday it is
        /// the fourth.
        /// </summary>
        public const short ScheduleMonthlyOrderLast = 4;

        /// <summary>Day of a monthly schedule (as ScheduleDayWeekMonthly).</summary>
        public const short ScheduleMonthlyPatternDay = 0;
        /// <summary>
        /// 0 means a numbered day of the month and not a weekday. Weekdays run from Saturday (1) to
        /// Friday (7), unlike DayOfWeek, which starts at Sunday = 0, so casting between the two
        /// gives the wrong day.
        /// </summary>
        public const short ScheduleDayWeekMonthlySaturday = 1;
        /// <summary>
        /// Sunday is 2 here; DayOfWeek.Sunday is 0.
        /// </summary>
        public const short ScheduleDayWeekMonthlySunday = 2;
        /// <summary>
        /// Monday is 3 here.
        /// </summary>
        public const short ScheduleDayWeekMonthlyMonday = 3;
        /// <summary>
        /// Tuesday is 4 here.
        /// </summary>
        public const short ScheduleDayWeekMonthlyTuesday = 4;
        /// <summary>
        /// Wednesday is 5 here.
        /// </summary>
        public const short ScheduleDayWeekMonthlyWednesday = 5;
        /// <summary>
        /// Thursday is 6 here.
        /// </summary>
        public const short ScheduleDayWeekMonthlyThursday = 6;
        /// <summary>
        /// Friday is 7, the last single day.
        /// </summary>
        public const short ScheduleDayWeekMonthlyFriday = 7;
        /// <summary>
        /// 8 comes after the seven days and is not one of them, so a check for 1 to 7 leaves it
        /// out.
        /// </summary>
        public const short ScheduleMonthlyPatternWeekday = 8;

        /// <summary>The dashboard's result filter when none is chosen.</summary>
        public enum DashboardResultFilter
        {
            /// <summary>
            /// Zero is default(DashboardResultFilter), so an unset filter reads as Default.
            /// </summary>
            Default = 0
        }
    }
}
