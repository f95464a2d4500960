-- The application's database on SQLite, the stand-in for its SQL Server database: one table for
-- every DbSet of DataModelContainer (005) with the columns and keys of its entity (DashBoardView,
-- which the code only reads, is a view over the results, at the end), and the UserOrganizationRoleMapping
-- table behind UserMaster.OrganizationRoleMaster. Type names are the
-- ones the SQLite EF6 provider maps: int, smallint, integer (64-bit), bit, datetime, decimal,
-- float, nvarchar, blob, uniqueidentifier. Text columns compare without regard to case (COLLATE
-- NOCASE; the one 005's ProcedureConnection registers also ignores trailing blanks), as SQL
-- Server's default collation does (=, IN, ORDER BY, and CHARINDEX, which EF's Contains and
-- StartsWith become); give new ones the same. create.sh runs this file, then seed.sql.
CREATE TABLE [AdhocEditMeasurement] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OrganizationId] int NOT NULL,
    [AdhocResultId] integer NOT NULL,
    [AdhocMeasurementId] smallint NOT NULL,
    [ReasonForChange] nvarchar COLLATE NOCASE,
    [EditDate] datetime NOT NULL,
    [EditedBy] int NOT NULL,
    [OldResult] smallint,
    [NewResult] smallint,
    [OldResultValue] float,
    [NewResultValue] float,
    [OldCapaComments] nvarchar COLLATE NOCASE,
    [NewCapaComments] nvarchar COLLATE NOCASE,
    [OldTester] nvarchar COLLATE NOCASE,
    [NewTester] nvarchar COLLATE NOCASE
);
CREATE TABLE [AdhocTestPlanResult] (
    [AdhocResultId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OrganizationId] int NOT NULL,
    [TestPlanId] int NOT NULL,
    [TestPlanVersion] smallint NOT NULL,
    [TestPlanName] nvarchar COLLATE NOCASE,
    [LocationId] int,
    [LocationVersion] smallint,
    [Status] smallint NOT NULL,
    [OpenedDate] datetime,
    [OpenedBy] int,
    [DeviceId] nvarchar COLLATE NOCASE
);
CREATE TABLE [AdhocTestPointResult] (
    [AdhocResultId] integer NOT NULL,
    [AdhocMeasurementId] smallint NOT NULL,
    [TestPointId] int NOT NULL,
    [TestPointVersion] smallint NOT NULL,
    [TestPointName] nvarchar COLLATE NOCASE,
    [TestPointLocationId] int NOT NULL,
    [LocationName] nvarchar COLLATE NOCASE,
    [TestMethodId] smallint NOT NULL,
    [TestMethodVersion] smallint NOT NULL,
    [TestMethodName] nvarchar COLLATE NOCASE,
    [TestType] smallint NOT NULL,
    [IsRetest] bit NOT NULL,
    [IsAdhoc] bit NOT NULL,
    [IsMapped] bit NOT NULL,
    [Status] smallint NOT NULL,
    [Result] smallint,
    [ResultValue] float,
    [ResultDate] datetime,
    [IsEdited] bit,
    [ResultTakenBy] int,
    [ResultTakenByName] nvarchar COLLATE NOCASE,
    [OriginalAdhocMeasurementId] integer,
    [CapaComments] nvarchar COLLATE NOCASE,
    [CreatedDate] datetime,
    [CreatedBy] int,
    [LastEditDate] datetime,
    [LastEditedBy] int,
    [ATPPassThreshold] decimal,
    [ATPFailThreshold] decimal,
    [ThresholdType] smallint,
    [UnitId] int,
    [UnitName] nvarchar COLLATE NOCASE,
    [Is3MSwab] bit NOT NULL,
    [TimeZoneName] nvarchar COLLATE NOCASE,
    [UtcResultDate] datetime,
    [TimeZoneShortCode] nvarchar COLLATE NOCASE,
    PRIMARY KEY ([AdhocResultId], [AdhocMeasurementId])
);
CREATE TABLE [ApplicationInformation] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT,
    [HostName] nvarchar COLLATE NOCASE,
    [PackageVersion] nvarchar COLLATE NOCASE,
    [InstallationDate] datetime NOT NULL
);
CREATE TABLE [ApplicationMaster] (
    [ApplicationId] smallint NOT NULL,
    PRIMARY KEY ([ApplicationId])
);
CREATE TABLE [ArchivalMaster] (
    [ArchivalId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OrganizationId] int NOT NULL,
    [StartDate] datetime NOT NULL,
    [EndDate] datetime NOT NULL,
    [ScheduleOn] datetime NOT NULL,
    [SamplePlan] nvarchar COLLATE NOCASE,
    [ArchivalStatus] smallint NOT NULL,
    [IsAlive] bit NOT NULL,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL
);
CREATE TABLE [AuditLogDetails] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT,
    [AuditLogId] integer NOT NULL,
    [TableName] nvarchar COLLATE NOCASE,
    [FieldName] nvarchar COLLATE NOCASE,
    [OperationType] nvarchar COLLATE NOCASE,
    [OldValue] nvarchar COLLATE NOCASE,
    [NewValue] nvarchar COLLATE NOCASE,
    [PrimaryField] nvarchar COLLATE NOCASE,
    [Display] bit NOT NULL
);
CREATE TABLE [AuditLogMaster] (
    [AuditLogId] integer NOT NULL,
    [KeyId] int NOT NULL,
    [Description] nvarchar COLLATE NOCASE,
    [RootField] nvarchar COLLATE NOCASE,
    [ActionDate] datetime NOT NULL,
    [ActionBy] int NOT NULL,
    PRIMARY KEY ([AuditLogId])
);
CREATE TABLE [CapaComments] (
    [CommentId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OrganizationId] int NOT NULL,
    [CommentText] nvarchar COLLATE NOCASE,
    [IsDeleted] bit,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [EditedDate] datetime,
    [EditedBy] int
);
CREATE TABLE [Cities_Master] (
    [CityID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] nvarchar COLLATE NOCASE,
    [StateCode] nvarchar COLLATE NOCASE,
    [StateId] int NOT NULL,
    [CountryCode] nvarchar COLLATE NOCASE,
    [CountryId] int NOT NULL
);
CREATE TABLE [CommonTasks] (
    [CommonTaskId] int NOT NULL,
    [FeatureGroupKey] smallint NOT NULL,
    [CommonTaskKey] nvarchar COLLATE NOCASE,
    [AddUrl] nvarchar COLLATE NOCASE,
    [ViewUrl] nvarchar COLLATE NOCASE,
    [ImageName] nvarchar COLLATE NOCASE,
    PRIMARY KEY ([CommonTaskId], [FeatureGroupKey])
);
CREATE TABLE [CountryMaster] (
    [CountryId] smallint NOT NULL,
    [CountryName] nvarchar COLLATE NOCASE,
    PRIMARY KEY ([CountryId])
);
CREATE TABLE [CountryTimezoneMapping] (
    [CountryId] smallint NOT NULL,
    [TimezoneId] smallint NOT NULL,
    PRIMARY KEY ([CountryId], [TimezoneId])
);
CREATE TABLE [CustomCategory] (
    [Id] int NOT NULL,
    [Category] nvarchar COLLATE NOCASE,
    [IsUserDefine] bit NOT NULL,
    [IsNumericType] bit NOT NULL,
    PRIMARY KEY ([Id])
);
CREATE TABLE [CustomParameterLocationMapping] (
    [OrganizationId] int NOT NULL,
    [CategoryId] int NOT NULL,
    [ParameterId] int NOT NULL,
    [LocationId] int NOT NULL,
    PRIMARY KEY ([OrganizationId], [CategoryId], [ParameterId], [LocationId])
);
CREATE TABLE [DashboardSPMapping] (
    [Id] int NOT NULL,
    PRIMARY KEY ([Id])
);
CREATE TABLE [DeviceSyncDetails] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OrganizationId] int NOT NULL,
    [DeviceSerialNumber] nvarchar COLLATE NOCASE,
    [DeviceName] nvarchar COLLATE NOCASE,
    [LastSyncTime] datetime NOT NULL,
    [SyncMode] smallint NOT NULL,
    [SyncManagerIdentifier] nvarchar COLLATE NOCASE,
    [SyncBy] int,
    [IsAdminNotified] bit NOT NULL
);
CREATE TABLE [EditMeasurement] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OrganizationId] int NOT NULL,
    [ResultId] integer NOT NULL,
    [MeasurementId] smallint NOT NULL,
    [ReasonForChange] nvarchar COLLATE NOCASE,
    [EditDate] datetime NOT NULL,
    [EditedBy] int NOT NULL,
    [OldResult] smallint,
    [NewResult] smallint,
    [OldResultValue] float,
    [NewResultValue] float,
    [OldCapaComments] nvarchar COLLATE NOCASE,
    [NewCapaComments] nvarchar COLLATE NOCASE,
    [OldTester] nvarchar COLLATE NOCASE,
    [NewTester] nvarchar COLLATE NOCASE
);
CREATE TABLE [EditTestResultCustomParameterMapping] (
    [Id] int NOT NULL,
    [NewOrganizationCategoryId] int NOT NULL,
    [OldOrganizationCategoryId] int NOT NULL,
    [OldParameterId] smallint NOT NULL,
    [NewParameterId] smallint NOT NULL,
    [EditedDate] datetime,
    [EditedBy] int,
    PRIMARY KEY ([Id], [NewOrganizationCategoryId])
);
CREATE TABLE [EntityLocationMapping] (
    [OrganizationId] int NOT NULL,
    [EntityType] int NOT NULL,
    [EntityID] int NOT NULL,
    [LocationId] int NOT NULL,
    [PrimaryLocationId] int,
    PRIMARY KEY ([OrganizationId], [EntityType], [EntityID], [LocationId])
);
CREATE TABLE [FailedLoginAttempts] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OrganizationId] int NOT NULL,
    [LoginName] nvarchar COLLATE NOCASE,
    [AttemptType] smallint NOT NULL,
    [LoginDateTime] datetime NOT NULL
);
CREATE TABLE [FeatureGroup] (
    [Id] int NOT NULL,
    [FeatureGroupKey] smallint NOT NULL,
    [FeatureKey] nvarchar COLLATE NOCASE,
    [PermissionType] smallint NOT NULL,
    PRIMARY KEY ([Id])
);
CREATE TABLE [FeatureMaster] (
    [FeatureId] int NOT NULL,
    PRIMARY KEY ([FeatureId])
);
CREATE TABLE [LicenseTypeMaster] (
    [LicenseTypeId] smallint NOT NULL,
    PRIMARY KEY ([LicenseTypeId])
);
CREATE TABLE [LocationLevelMaster] (
    [OrganizationId] int NOT NULL,
    [LevelId] smallint NOT NULL,
    [LevelName] nvarchar COLLATE NOCASE,
    [Order] smallint NOT NULL,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [EditedDate] datetime,
    [EditedBy] int,
    PRIMARY KEY ([OrganizationId], [LevelId])
);
CREATE TABLE [LocationMaster] (
    [OrganizationId] int NOT NULL,
    [LocationId] int NOT NULL,
    [LocationVersion] smallint NOT NULL,
    [LocationName] nvarchar COLLATE NOCASE,
    [Description] nvarchar COLLATE NOCASE,
    [Level] smallint NOT NULL,
    [ParentLocationId] int,
    [Status] smallint NOT NULL,
    [IsCurrent] bit NOT NULL,
    [CountryId] int,
    [StateId] int,
    [CityId] int,
    [Timezone] nvarchar COLLATE NOCASE,
    [Notes] nvarchar COLLATE NOCASE,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [LastEditDate] datetime,
    [LastEditedBy] int,
    PRIMARY KEY ([OrganizationId], [LocationId])
);
CREATE TABLE [LocationPreference] (
    [OrganizationId] int NOT NULL,
    [LocationId] int NOT NULL,
    [DateFormat] nvarchar COLLATE NOCASE,
    [NumberFormat] smallint NOT NULL,
    [TemperatureUnit] smallint NOT NULL,
    [IsMilitaryTime] bit NOT NULL,
    [SessionTimeout] int,
    [MobileDataStoragePeriod] int,
    [RequirePasswordForDevice] bit NOT NULL,
    PRIMARY KEY ([OrganizationId], [LocationId])
);
CREATE TABLE [LuminometerMaster] (
    [LuminometerId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OrganizationId] int NOT NULL,
    [DeviceSerialNumber] nvarchar COLLATE NOCASE,
    [Name] nvarchar COLLATE NOCASE,
    [MacId] nvarchar COLLATE NOCASE,
    [OSVersion] nvarchar COLLATE NOCASE,
    [BuildVersion] nvarchar COLLATE NOCASE,
    [FirmwareVersion] nvarchar COLLATE NOCASE,
    [FirmwareVersionNew] nvarchar COLLATE NOCASE,
    [HardwareVersion] nvarchar COLLATE NOCASE,
    [CalibrationDate] datetime,
    [CreatedDate] datetime NOT NULL
);
CREATE TABLE [LuminometerPlantMapping] (
    [OrganizationId] int NOT NULL,
    [LuminometerId] int NOT NULL,
    [LocationId] int NOT NULL,
    [DeviceSerialNumber] nvarchar COLLATE NOCASE,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [CreatedOn] datetime,
    [UpdatedOn] datetime,
    [UserId] int,
    PRIMARY KEY ([OrganizationId], [LuminometerId], [LocationId])
);
CREATE TABLE [Menu] (
    [MenuId] smallint NOT NULL,
    [MenuKey] nvarchar COLLATE NOCASE,
    [Url] nvarchar COLLATE NOCASE,
    [ImageName] nvarchar COLLATE NOCASE,
    PRIMARY KEY ([MenuId])
);
CREATE TABLE [OrganizationCategoryMaster] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OrganizationId] int NOT NULL,
    [OrganizationCategoryId] int NOT NULL,
    [CategoryName] nvarchar COLLATE NOCASE,
    [IsUserDefine] bit NOT NULL,
    [IsNumericType] bit NOT NULL
);
CREATE TABLE [OrganizationComments] (
    [CommentId] int NOT NULL,
    PRIMARY KEY ([CommentId])
);
CREATE TABLE [OrganizationConfiguration] (
    [OrganizationId] int NOT NULL,
    [TimezoneName] nvarchar COLLATE NOCASE,
    [CountryName] nvarchar COLLATE NOCASE,
    [DateFormat] nvarchar COLLATE NOCASE,
    [NumberFormat] smallint,
    [IsMilitaryTime] bit NOT NULL,
    [TemperatureUnit] smallint NOT NULL,
    [ATPPassThreshold] decimal,
    [ATPFailThreshold] decimal,
    [ChangeTestPointThreshold] bit NOT NULL,
    [DeleteObjects] bit NOT NULL,
    [SyncType] smallint NOT NULL,
    [SessionTimeout] int,
    [MobileDataStoragePeriod] int NOT NULL,
    [RequirePasswordForDevice] bit NOT NULL,
    [RequireStrongPassword] bit NOT NULL,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [LastEditDate] datetime,
    [LastEditedBy] int,
    PRIMARY KEY ([OrganizationId])
);
CREATE TABLE [OrganizationCustomParameterMaster] (
    [OrganizationId] int NOT NULL,
    [OrganizationCategoryId] int NOT NULL,
    [ParameterId] int NOT NULL,
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT,
    [IsApplicable] bit NOT NULL,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [LastEditDate] datetime,
    [LastEditedBy] int,
    UNIQUE ([OrganizationId], [OrganizationCategoryId], [ParameterId])
);
CREATE TABLE [OrganizationCustomParameterVersions] (
    [OrganizationId] int NOT NULL,
    [OrganizationCategoryId] int NOT NULL,
    [ParameterId] int NOT NULL,
    [ParameterVersion] smallint NOT NULL,
    [ParameterName] nvarchar COLLATE NOCASE,
    [ParameterNumericValue] decimal,
    [Status] smallint NOT NULL,
    [IsCurrent] bit NOT NULL,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    PRIMARY KEY ([OrganizationId], [OrganizationCategoryId], [ParameterId], [ParameterVersion])
);
CREATE TABLE [OrganizationImageMaster] (
    [OrganizationId] int NOT NULL,
    [Logo] blob,
    [LogoFileName] nvarchar COLLATE NOCASE,
    PRIMARY KEY ([OrganizationId])
);
CREATE TABLE [OrganizationMaster] (
    [OrganizationId] int NOT NULL,
    [OrganizationName] nvarchar COLLATE NOCASE,
    [Address] nvarchar COLLATE NOCASE,
    [ZipCode] nvarchar COLLATE NOCASE,
    [CountryId] smallint,
    [Fax] nvarchar COLLATE NOCASE,
    [PrimaryContact] int,
    [CurrentStep] smallint,
    [ConfigurationComplete] bit,
    [IsHavingMultiLocationSamplePlan] bit NOT NULL,
    [Status] smallint NOT NULL,
    [OrganizationKey] nvarchar COLLATE NOCASE,
    [OrganizationLocale] nvarchar COLLATE NOCASE,
    [CreatedDate] datetime NOT NULL,
    [LastEditDate] datetime,
    [LastEditedBy] int,
    PRIMARY KEY ([OrganizationId])
);
CREATE TABLE [OrganizationRoleMaster] (
    [OrganizationId] int NOT NULL,
    [RoleId] smallint NOT NULL,
    [RoleName] nvarchar COLLATE NOCASE,
    [RoleLevel] smallint NOT NULL,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [PermissionXML] nvarchar COLLATE NOCASE,
    [LastEditDate] datetime,
    [LastEditedBy] int,
    [InheritedFromParent] bit,
    [ParentOrganizationId] int,
    [ParentRoleId] smallint,
    PRIMARY KEY ([OrganizationId], [RoleId])
);
CREATE TABLE [OrganizationTestMethodMaster] (
    [OrganizationId] int NOT NULL,
    [TestMethodId] smallint NOT NULL,
    [ApplicationId] smallint NOT NULL,
    [TestType] smallint NOT NULL,
    [IsApplicable] bit NOT NULL,
    [EditedBy] int,
    [EditedDate] datetime,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [Order] int,
    [IsDeleted] bit,
    [LocationId] int,
    PRIMARY KEY ([OrganizationId], [TestMethodId])
);
CREATE TABLE [OrganizationTestMethodVersions] (
    [OrganizationId] int NOT NULL,
    [TestMethodId] smallint NOT NULL,
    [TestMethodVersion] smallint NOT NULL,
    [TestMethodName] nvarchar COLLATE NOCASE,
    [IsCurrent] bit NOT NULL,
    [ShortName] nvarchar COLLATE NOCASE,
    [PassThreshold] decimal,
    [FailThreshold] decimal,
    [ThresholdType] smallint NOT NULL,
    [UnitId] int NOT NULL,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [PassThresholdMax] decimal,
    [FailThresholdMin] decimal,
    [MinRange] int,
    [MaxRange] int,
    PRIMARY KEY ([OrganizationId], [TestMethodId], [TestMethodVersion])
);
CREATE TABLE [OrganizationTypeMaster] (
    [OrganizationTypeId] smallint NOT NULL,
    [ApplicationId] smallint NOT NULL,
    [OrganizationTypeName] nvarchar COLLATE NOCASE,
    PRIMARY KEY ([OrganizationTypeId])
);
CREATE TABLE [PermissionMaster] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OrganizationId] int NOT NULL,
    [RoleId] int NOT NULL,
    [FeatureId] int NOT NULL,
    [Permission] int NOT NULL
);
CREATE TABLE [RegionMaster] (
    [RegionId] smallint NOT NULL,
    [RegionName] nvarchar COLLATE NOCASE,
    PRIMARY KEY ([RegionId])
);
CREATE TABLE [ReportFilterMaster] (
    [OrganizationId] int NOT NULL,
    [ReportFilterId] int NOT NULL,
    [FilterName] nvarchar COLLATE NOCASE,
    [ReportId] smallint NOT NULL,
    [IsFavorite] bit NOT NULL,
    [TimePeriod] smallint NOT NULL,
    [StartDate] datetime,
    [EndDate] datetime,
    [SamplePlans] nvarchar COLLATE NOCASE,
    [ResultFilter] smallint NOT NULL,
    [TestTypes] nvarchar COLLATE NOCASE,
    [IncludeRetest] bit NOT NULL,
    [Locations] nvarchar COLLATE NOCASE,
    [Parameters] nvarchar COLLATE NOCASE,
    [AdditionalResultFilter] nvarchar COLLATE NOCASE,
    [ResultValueMax] float,
    [ResultValueMin] float,
    [Testers] nvarchar COLLATE NOCASE,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [DateOptionSelected] int,
    [includeFirstTest] bit,
    [includeFinalTest] bit,
    [LastViewedDate] datetime,
    [ReportStatus] int NOT NULL,
    PRIMARY KEY ([OrganizationId], [ReportFilterId])
);
CREATE TABLE [ReportLocationMapping] (
    [ReportId] int NOT NULL,
    [LocationId] int NOT NULL,
    [LocationVersion] smallint NOT NULL,
    PRIMARY KEY ([ReportId], [LocationId], [LocationVersion])
);
CREATE TABLE [ReportMaster] (
    [ReportId] smallint NOT NULL,
    [ApplicationId] smallint NOT NULL,
    [ReportName] nvarchar COLLATE NOCASE,
    PRIMARY KEY ([ReportId])
);
CREATE TABLE [ResultScheduleMapping] (
    [OrganizationId] int NOT NULL,
    [ReportScheduleId] int NOT NULL,
    [ResultId] integer NOT NULL,
    PRIMARY KEY ([OrganizationId], [ReportScheduleId], [ResultId])
);
CREATE TABLE [RoleFeatureMaster] (
    [FeatureId] int NOT NULL,
    [FeatureName] nvarchar COLLATE NOCASE,
    [FeatureGroupId] int NOT NULL,
    [Order] int NOT NULL,
    PRIMARY KEY ([FeatureId])
);
CREATE TABLE [RoleFeaturesGroup] (
    [FeatureGroupId] int NOT NULL,
    [FeatureGroupName] nvarchar COLLATE NOCASE,
    [Order] int NOT NULL,
    PRIMARY KEY ([FeatureGroupId])
);
CREATE TABLE [RoleMaster] (
    [RoleId] smallint NOT NULL,
    [ApplicationId] smallint NOT NULL,
    [RoleName] nvarchar COLLATE NOCASE,
    [RoleLevel] smallint NOT NULL,
    [Only3M] bit NOT NULL,
    [DisplayLevelText] nvarchar COLLATE NOCASE,
    PRIMARY KEY ([RoleId])
);
CREATE TABLE [RolePermissions] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OrganizationId] int NOT NULL,
    [RoleId] smallint NOT NULL,
    [MenuId] smallint NOT NULL,
    [CommonTaskId] int NOT NULL,
    [FeatureGroupKey] smallint NOT NULL,
    [Permission] smallint NOT NULL,
    [Order] smallint NOT NULL,
    [Display] bit NOT NULL,
    [OpeningMode] smallint NOT NULL
);
CREATE TABLE [RolePermissionsForAudit] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OrganizationId] int NOT NULL,
    [RoleId] smallint NOT NULL,
    [FeatureGroupKey] smallint NOT NULL,
    [Permission] smallint NOT NULL,
    [CreatedBy] int NOT NULL,
    [LastEditedBy] int,
    [SrNo] int NOT NULL
);
CREATE TABLE [SamplePlanSchedule] (
    [OrganizationId] int NOT NULL,
    [ReportScheduleId] int NOT NULL,
    [ScheduleDefinitionMasterId] int NOT NULL,
    [ScheduleDate] datetime NOT NULL,
    [IsMissingNotificationSend] bit NOT NULL,
    [IsScheduledNotificationSend] bit NOT NULL,
    PRIMARY KEY ([OrganizationId], [ReportScheduleId])
);
CREATE TABLE [ScheduleDaysOfMonth] (
    [OrganizationId] int NOT NULL,
    [ScheduleId] int NOT NULL,
    [Day1] bit,
    [Day2] bit,
    [Day3] bit,
    [Day4] bit,
    [Day5] bit,
    [Day6] bit,
    [Day7] bit,
    [Day8] bit,
    [Day9] bit,
    [Day10] bit,
    [Day11] bit,
    [Day12] bit,
    [Day13] bit,
    [Day14] bit,
    [Day15] bit,
    [Day16] bit,
    [Day17] bit,
    [Day18] bit,
    [Day19] bit,
    [Day20] bit,
    [Day21] bit,
    [Day22] bit,
    [Day23] bit,
    [Day24] bit,
    [Day25] bit,
    [Day26] bit,
    [Day27] bit,
    [Day28] bit,
    [Day29] bit,
    [Day30] bit,
    [Day31] bit,
    [Last] bit,
    PRIMARY KEY ([OrganizationId], [ScheduleId])
);
CREATE TABLE [ScheduleDaysOfWeek] (
    [OrganizationId] int NOT NULL,
    [ScheduleId] int NOT NULL,
    [Monday] bit,
    [Tuesday] bit,
    [Wednesday] bit,
    [Thursday] bit,
    [Friday] bit,
    [Saturday] bit,
    [Sunday] bit,
    PRIMARY KEY ([OrganizationId], [ScheduleId])
);
CREATE TABLE [ScheduleDefinitionMaster] (
    [OrganizationId] int NOT NULL,
    [ScheduleId] int NOT NULL,
    [ScheduleName] nvarchar COLLATE NOCASE,
    [ScheduleType] smallint NOT NULL,
    [ScheduleFrequencyId] smallint NOT NULL,
    [StartDate] datetime NOT NULL,
    [ExecutionTime] nvarchar NOT NULL COLLATE NOCASE,
    [IsEnabled] bit NOT NULL,
    [NextScheduleDateTime] datetime NOT NULL,
    [ScheduleSourceId] integer NOT NULL,
    [ScheduleSourceSubId] int,
    [IsOneTimeOnly] bit NOT NULL,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [AreaId] int,
    [RoomId] int,
    [EndDate] datetime,
    [NoOfOccurrances] smallint,
    [NoOfExecutions] smallint NOT NULL,
    [DailyInterval] smallint,
    [LastEditDate] datetime,
    [LastEditedBy] int,
    [OccuranceCount] smallint,
    [ScheduleMonthlyOrder] smallint,
    [ScheduleMonthlyPattern] smallint,
    [ScheduleFormat] nvarchar COLLATE NOCASE,
    [DeliveryOption] nvarchar COLLATE NOCASE,
    [PdfSection] nvarchar COLLATE NOCASE,
    [RecipientsId] nvarchar COLLATE NOCASE,
    [ScheduleReportPath] nvarchar COLLATE NOCASE,
    [MonthOfYear] int,
    [RecurrenceInMonth] int,
    PRIMARY KEY ([OrganizationId], [ScheduleId])
);
CREATE TABLE [ScheduleMaster] (
    [OrganizationId] int NOT NULL,
    [ScheduleId] int NOT NULL,
    [ReportFilterId] int NOT NULL,
    [PeriodType] smallint NOT NULL,
    [DaysOfWeek] blob,
    [DayOfMonth] smallint,
    [TimeOfDay] nvarchar COLLATE NOCASE,
    [LastRunDate] datetime,
    [CreatedBy] int NOT NULL,
    [CreatedDate] datetime NOT NULL,
    PRIMARY KEY ([OrganizationId], [ScheduleId])
);
CREATE TABLE [ScheduleMonthsOfYear] (
    [OrganizationId] int NOT NULL,
    [ScheduleId] int NOT NULL,
    [January] bit,
    [February] bit,
    [March] bit,
    [April] bit,
    [May] bit,
    [June] bit,
    [July] bit,
    [August] bit,
    [September] bit,
    [October] bit,
    [November] bit,
    [December] bit,
    PRIMARY KEY ([OrganizationId], [ScheduleId])
);
CREATE TABLE [ScheduleWeeksOfMonth] (
    [OrganizationId] int NOT NULL,
    [ScheduleId] int NOT NULL,
    [First] bit,
    [Second] bit,
    [Third] bit,
    [Forth] bit,
    [Last] bit,
    PRIMARY KEY ([OrganizationId], [ScheduleId])
);
CREATE TABLE [ServiceRunLog] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT,
    [ServiceIdentifier] nvarchar COLLATE NOCASE,
    [FirstRundate] datetime,
    [LastRunDate] datetime
);
CREATE TABLE [States_Master] (
    [StateId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] nvarchar COLLATE NOCASE,
    [StateCode] nvarchar COLLATE NOCASE,
    [ShortName] nvarchar COLLATE NOCASE,
    [CountryId] int NOT NULL,
    [CountryCode] nvarchar COLLATE NOCASE
);
CREATE TABLE [SupportedVersionMaster] (
    [VersionId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [ApplicationId] smallint NOT NULL,
    [Type] smallint NOT NULL,
    [BuildVersion] nvarchar COLLATE NOCASE,
    [IsSupported] bit NOT NULL,
    [IsCurrent] bit NOT NULL,
    [ReleaseDate] datetime NOT NULL,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [LastEditedDate] datetime NOT NULL,
    [LastEditedBy] int NOT NULL
);
CREATE TABLE [SwabTypeMaster] (
    [SwabTypeId] smallint NOT NULL,
    [ApplicationId] smallint NOT NULL,
    [SwabTypeName] nvarchar COLLATE NOCASE,
    PRIMARY KEY ([SwabTypeId])
);
CREATE TABLE [TestMethodMaster] (
    [TestMethodId] smallint NOT NULL,
    [ApplicationId] smallint NOT NULL,
    [TestMethodName] nvarchar COLLATE NOCASE,
    [ShortName] nvarchar COLLATE NOCASE,
    [SwabTypeRequired] bit NOT NULL,
    [PassThreshold] int,
    [FailThreshold] int,
    [ThresholdType] smallint NOT NULL,
    [TestType] smallint NOT NULL,
    PRIMARY KEY ([TestMethodId])
);
CREATE TABLE [TestPlanMaster] (
    [OrganizationId] int NOT NULL,
    [TestPlanId] int NOT NULL,
    [TestPlanVersion] smallint NOT NULL,
    [TestPlanTypeId] smallint NOT NULL,
    [TestPlanName] nvarchar COLLATE NOCASE,
    [LocationId] int,
    [Status] smallint NOT NULL,
    [IsCurrent] bit NOT NULL,
    [LockedBy] int,
    [IsImported] bit,
    [ImportId] int,
    [RandomPointCount] smallint NOT NULL,
    [IsNoRepeat] bit NOT NULL,
    [DBId] uniqueidentifier,
    [Description] nvarchar COLLATE NOCASE,
    [IsRandomizationApplicable] bit NOT NULL,
    [IsScheduleApplicable] bit NOT NULL,
    [LastResultSyncDate] datetime,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [LastEditDate] datetime,
    [LastEditedBy] int,
    [IsDeleted] bit NOT NULL,
    [IsScheduled] bit NOT NULL,
    [StatusOld] smallint,
    [UserIdUpdated] int,
    [DateUpdated] datetime,
    PRIMARY KEY ([OrganizationId], [TestPlanId], [TestPlanVersion])
);
CREATE TABLE [TestPlanResult] (
    [ResultId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OrganizationId] int NOT NULL,
    [TestPlanId] int NOT NULL,
    [TestPlanVersion] smallint NOT NULL,
    [TestPlanName] nvarchar COLLATE NOCASE,
    [LocationId] int,
    [LocationVersion] smallint NOT NULL,
    [Status] smallint NOT NULL,
    [OpenedDate] datetime NOT NULL,
    [OpenedBy] int NOT NULL,
    [DeviceId] nvarchar COLLATE NOCASE,
    [LastEditDate] datetime,
    [LastEditedBy] int,
    [ImportId] nvarchar COLLATE NOCASE
);
CREATE TABLE [TestPlanTestPointMapping] (
    [OrganizationId] int NOT NULL,
    [TestPlanId] int NOT NULL,
    [TestPlanVersion] smallint NOT NULL,
    [TestPointId] int NOT NULL,
    [TestPointVersion] smallint NOT NULL,
    [Order] smallint,
    [IsRandom] bit NOT NULL,
    [CreatedBy] int NOT NULL,
    [LastEditedBy] int,
    [LocationId] int,
    PRIMARY KEY ([OrganizationId], [TestPlanId], [TestPlanVersion], [TestPointId], [TestPointVersion])
);
CREATE TABLE [TestPlanTypeMaster] (
    [TestPlanTypeId] smallint NOT NULL,
    [ApplicationId] smallint NOT NULL,
    [TestPlanTypeName] nvarchar COLLATE NOCASE,
    [ForReports] bit NOT NULL,
    PRIMARY KEY ([TestPlanTypeId])
);
CREATE TABLE [TestPlanUserMapping] (
    [OrganizationId] int NOT NULL,
    [UserId] int NOT NULL,
    [TestPlanId] int NOT NULL,
    [TestPlanVersion] smallint NOT NULL,
    [CreatedBy] int NOT NULL,
    [LastEditedBy] int,
    PRIMARY KEY ([OrganizationId], [UserId], [TestPlanId], [TestPlanVersion])
);
CREATE TABLE [TestPointCustomParameterMapping] (
    [OrganizationId] int NOT NULL,
    [TestPointId] int NOT NULL,
    [TestPointVersion] smallint NOT NULL,
    [CategoryId] int NOT NULL,
    [ParameterId] int NOT NULL,
    [ParameterVersion] smallint,
    PRIMARY KEY ([OrganizationId], [TestPointId], [TestPointVersion], [CategoryId])
);
CREATE TABLE [TestPointMaster] (
    [OrganizationId] int NOT NULL,
    [TestPointId] int NOT NULL,
    [TestPointVersion] smallint NOT NULL,
    [LocationId] int NOT NULL,
    [TestPointName] nvarchar COLLATE NOCASE,
    [Status] smallint NOT NULL,
    [IsCurrent] bit NOT NULL,
    [PassThreshold] int,
    [FailThreshold] int,
    [Description] nvarchar COLLATE NOCASE,
    [TestPointImage] blob,
    [IsImported] bit,
    [ImportId] int,
    [TestPointGroupId] int NOT NULL,
    [ImageLastEditedDate] datetime,
    [CreatedBy] int NOT NULL,
    [CreatedDate] datetime NOT NULL,
    [LastEditedBy] int,
    [LastEditDate] datetime,
    PRIMARY KEY ([OrganizationId], [TestPointId], [TestPointVersion])
);
CREATE TABLE [TestPointResult] (
    [ResultId] integer NOT NULL,
    [MeasurementId] int NOT NULL,
    [TestPointId] int NOT NULL,
    [TestPointVersion] smallint NOT NULL,
    [TestPointName] nvarchar COLLATE NOCASE,
    [TestPointLocationId] int NOT NULL,
    [LocationName] nvarchar COLLATE NOCASE,
    [TestMethodId] smallint NOT NULL,
    [TestMethodVersion] smallint NOT NULL,
    [TestMethodName] nvarchar COLLATE NOCASE,
    [TestType] smallint NOT NULL,
    [IsRetest] bit NOT NULL,
    [IsAdhoc] bit NOT NULL,
    [Status] smallint NOT NULL,
    [Result] smallint,
    [ResultValue] float,
    [ResultDate] datetime,
    [IsEdited] bit,
    [ResultTakenBy] int,
    [ResultTakenByName] nvarchar COLLATE NOCASE,
    [OriginalMeasurementId] int,
    [CapaComments] nvarchar COLLATE NOCASE,
    [CreatedDate] datetime,
    [CreatedBy] int,
    [LastEditDate] datetime,
    [LastEditedBy] int,
    [ATPPassThreshold] decimal,
    [ATPFailThreshold] decimal,
    [ThresholdType] smallint,
    [UnitId] int,
    [UnitName] nvarchar COLLATE NOCASE,
    [ReasonToAdd] nvarchar COLLATE NOCASE,
    [Is3MSwab] bit NOT NULL,
    [IsFinal] bit,
    [TestOrder] int,
    [MinRange] int,
    [MaxRange] int,
    [TimeZoneName] nvarchar COLLATE NOCASE,
    [UtcResultDate] datetime,
    [TimeZoneShortCode] nvarchar COLLATE NOCASE,
    PRIMARY KEY ([ResultId], [MeasurementId])
);
CREATE TABLE [TestPointTestMethodMapping] (
    [OrganizationId] int NOT NULL,
    [TestPointId] int NOT NULL,
    [TestPointVersion] smallint NOT NULL,
    [TestMethodId] smallint NOT NULL,
    [IsThresholdOverridden] bit NOT NULL,
    [ATPPassThreshold] decimal,
    [ATPFailThreshold] decimal,
    [ThresholdType] smallint NOT NULL,
    [PassThresholdMax] decimal,
    [FailThresholdMin] decimal,
    [MinRange] int,
    [MaxRange] int,
    PRIMARY KEY ([OrganizationId], [TestPointId], [TestPointVersion], [TestMethodId])
);
CREATE TABLE [TestResultCustomParameterMapping] (
    [ResultId] integer NOT NULL,
    [MeasurementId] int NOT NULL,
    [OrganizationCategoryId] int NOT NULL,
    [ParameterId] smallint NOT NULL,
    [ParameterVersion] smallint NOT NULL,
    [EditedBy] int,
    [EditedDate] datetime,
    PRIMARY KEY ([ResultId], [MeasurementId], [OrganizationCategoryId])
);
CREATE TABLE [TimezoneMaster] (
    [TimezoneId] smallint NOT NULL,
    [Timezone] nvarchar COLLATE NOCASE,
    [DisplayTimezone] nvarchar COLLATE NOCASE,
    [TimeZoneShortName] nvarchar COLLATE NOCASE,
    [CountryName] nvarchar COLLATE NOCASE,
    [UtcOffset] int,
    PRIMARY KEY ([TimezoneId])
);
CREATE TABLE [UnitMaster] (
    [UnitId] int NOT NULL,
    [ApplicationId] smallint NOT NULL,
    [UnitName] nvarchar COLLATE NOCASE,
    PRIMARY KEY ([UnitId])
);
CREATE TABLE [UserCountryMapping] (
    [UserId] int NOT NULL,
    [CountryId] smallint NOT NULL,
    PRIMARY KEY ([UserId], [CountryId])
);
CREATE TABLE [UserDashboardFilters] (
    [UserId] int NOT NULL,
    [DashboardFilterXml] nvarchar COLLATE NOCASE,
    [locationHierarchy] nvarchar COLLATE NOCASE,
    [IsSelectNone] bit,
    PRIMARY KEY ([UserId])
);
CREATE TABLE [UserDashboardPreferences] (
    [OrganizationId] int NOT NULL,
    [UserId] nvarchar NOT NULL COLLATE NOCASE,
    [PreferenceId] int NOT NULL,
    [DateSelection] smallint NOT NULL,
    [FromDate] datetime,
    [ToDate] datetime,
    [TestTypeSelection] smallint NOT NULL,
    PRIMARY KEY ([OrganizationId], [UserId], [PreferenceId])
);
CREATE TABLE [UserMaster] (
    [UserId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [LoginName] nvarchar COLLATE NOCASE,
    [Password] nvarchar COLLATE NOCASE,
    [FirstName] nvarchar COLLATE NOCASE,
    [LastName] nvarchar COLLATE NOCASE,
    [Email] nvarchar COLLATE NOCASE,
    [PhoneNo] nvarchar COLLATE NOCASE,
    [Pin] int,
    [Notes] nvarchar COLLATE NOCASE,
    [DomainName] nvarchar COLLATE NOCASE,
    [Status] smallint NOT NULL,
    [DefaultOrganization] int NOT NULL,
    [CurrentRole] smallint NOT NULL,
    [ContractOrganization] int,
    [ResetPassword] bit NOT NULL,
    [IsLoginRequired] bit NOT NULL,
    [IsEnableLuminometerPin] bit NOT NULL,
    [PreferencesSet] bit NOT NULL,
    [IsUserNotifiedForPasswordExpiry] bit NOT NULL,
    [LastChangePasswordDate] datetime,
    [LastLoginDateTime] datetime,
    [Title] nvarchar COLLATE NOCASE,
    [IsDashboardLoaded] bit NOT NULL,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [LastEditDate] datetime,
    [LastEditedBy] int
);
CREATE TABLE [UserOrganizationRoleMapping] (
    [UserId] int NOT NULL,
    [OrganizationId] int NOT NULL,
    [RoleId] smallint NOT NULL,
    PRIMARY KEY ([UserId], [OrganizationId], [RoleId])
);
CREATE TABLE [UserPreferences] (
    [UserId] int NOT NULL,
    [PreferredLocale] nvarchar COLLATE NOCASE,
    [SecretQuestion] smallint,
    [SecretAnswer] nvarchar COLLATE NOCASE,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [LastEditDate] datetime,
    [LastEditedBy] int,
    PRIMARY KEY ([UserId])
);
CREATE TABLE [UserReportPreferences] (
    [OrganizationId] int NOT NULL,
    [ReportId] int NOT NULL,
    [UserId] int NOT NULL,
    [ReportName] nvarchar COLLATE NOCASE,
    [Title] nvarchar COLLATE NOCASE,
    [Type] smallint NOT NULL,
    [ChartType] smallint NOT NULL,
    [ChartDimension] smallint NOT NULL,
    [DateSelection] smallint NOT NULL,
    [FromDate] datetime,
    [ToDate] datetime,
    [TestPointSelection] smallint NOT NULL,
    [TestPointGrouping] smallint NOT NULL,
    [DateGrouping] smallint NOT NULL,
    [GroupPeriod] smallint,
    [ResultCategory] smallint NOT NULL,
    [SchedulingType] smallint NOT NULL,
    [ScheduleFrequency] smallint,
    [CreatedDate] datetime NOT NULL,
    [EditedDate] datetime,
    PRIMARY KEY ([OrganizationId], [ReportId])
);
CREATE TABLE [UserTestPointFilters] (
    [UserId] int NOT NULL,
    [DateSelectedFilter] nvarchar COLLATE NOCASE,
    PRIMARY KEY ([UserId])
);
CREATE TABLE [UserSelectedColumns] (
    [UserId] int NOT NULL,
    [SelectedColumns] nvarchar COLLATE NOCASE,
    [ColumnsOrder] nvarchar COLLATE NOCASE,
    PRIMARY KEY ([UserId])
);
CREATE TABLE [WorkFlowMaster] (
    [WorkFlowId] uniqueidentifier NOT NULL,
    [RequestorIdentifier] nvarchar COLLATE NOCASE,
    [ConsumerSource] nvarchar COLLATE NOCASE,
    [DeviceModelNumber] nvarchar COLLATE NOCASE,
    [OrganizationId] int,
    [OrganizationName] nvarchar COLLATE NOCASE,
    [UserId] int,
    [IsAuthenticated] bit NOT NULL,
    [CreatedDate] datetime NOT NULL,
    [LastUsedDate] datetime NOT NULL,
    PRIMARY KEY ([WorkFlowId])
);
-- Stands for SQL Server's catalog view sys.database_files: the GUID that tells this database from
-- others (db/procedures/sys.database_files.sql reads it; seed.sql makes it).
CREATE TABLE [database_files] (
    [file_id] int NOT NULL,
    [file_guid] uniqueidentifier NOT NULL,
    PRIMARY KEY ([file_id])
);
-- Each location's top-level location (plant) and its path from there ("Plant > Area > Room"), as
-- several procedure bodies (db/procedures) read them.
CREATE VIEW [LocationPath] AS
WITH RECURSIVE Up(OrganizationId, LocationId, AncestorId, ParentLocationId, Path) AS (
    SELECT OrganizationId, LocationId, LocationId, ParentLocationId, LocationName FROM LocationMaster
    UNION ALL
    SELECT u.OrganizationId, u.LocationId, l.LocationId, l.ParentLocationId, l.LocationName || ' > ' || u.Path
    FROM Up u
    JOIN LocationMaster l ON l.OrganizationId = u.OrganizationId AND l.LocationId = u.ParentLocationId
)
SELECT u.OrganizationId, u.LocationId, u.AncestorId AS PlantId, p.LocationName AS PlantName, u.Path AS HierarchicalLocationName
FROM Up u
JOIN LocationMaster p ON p.OrganizationId = u.OrganizationId AND p.LocationId = u.AncestorId
WHERE u.ParentLocationId = 0 OR u.ParentLocationId IS NULL;
-- Each location's names by level (1 to 5) up its hierarchy, as the data export's procedure bodies
-- read them (its own level's name among them).
CREATE VIEW [LocationLevels] AS
WITH RECURSIVE Up(OrganizationId, StartId, LocationId, ParentLocationId, Level, LocationName) AS (
    SELECT OrganizationId, LocationId, LocationId, ParentLocationId, Level, LocationName FROM LocationMaster
    UNION ALL
    SELECT u.OrganizationId, u.StartId, l.LocationId, l.ParentLocationId, l.Level, l.LocationName
    FROM Up u JOIN LocationMaster l ON l.OrganizationId = u.OrganizationId AND l.LocationId = u.ParentLocationId
)
SELECT OrganizationId, StartId AS LocationId,
       MAX(CASE WHEN Level = 1 THEN LocationName END) AS Level1, MAX(CASE WHEN Level = 2 THEN LocationName END) AS Level2,
       MAX(CASE WHEN Level = 3 THEN LocationName END) AS Level3, MAX(CASE WHEN Level = 4 THEN LocationName END) AS Level4,
       MAX(CASE WHEN Level = 5 THEN LocationName END) AS Level5
FROM Up GROUP BY OrganizationId, StartId;
-- Results moved out of the main tables by the data archival (db/procedures/ArchiveData.sql), with
-- the columns of the tables they come from.
CREATE TABLE [ArchiveTestPlanResult] AS SELECT * FROM [TestPlanResult] WHERE 0;
CREATE TABLE [ArchiveTestPointResult] AS SELECT * FROM [TestPointResult] WHERE 0;
-- DashBoardView (a set of DataModelContainer the code only reads, and the rows of the dashboard
-- procedures): one row per measurement of a sample plan's result, main and archived (Archived
-- "1"), with its plan, test point, test type and location path ("Plant>Area>Room").
CREATE VIEW [DashBoardView] AS
SELECT m.ResultId, m.MeasurementId, m.TestMethodId, r.OrganizationId, r.TestPlanId, m.TestPointLocationId AS LocationId,
       m.TestPointName, CAST(m.TestPointId AS TEXT) AS TestPointUniqueId, m.TestMethodName, m.TestMethodName AS MethodName,
       m.TestMethodName AS TestTypeName, m.Result, m.ResultValue, m.ResultDate, m.IsRetest AS Retest, m.IsAdhoc AS Adhoc, 1 AS Mapped,
       r.Archived, m.TestOrder AS ReTestOrder, m.TestMethodVersion, m.OriginalMeasurementId, r.OpenedDate, m.IsEdited AS Edited,
       m.CreatedDate, m.ResultTakenBy AS TesterId, COALESCE(m.CreatedBy, r.OpenedBy) AS RecordCreatorId,
       m.ATPPassThreshold AS PassThreshold, m.ATPFailThreshold AS FailThreshold, r.TestPlanName, m.TestPointId,
       t.Description AS TestPointDescription, replace(lp.HierarchicalLocationName, ' > ', '>') AS HierarchicalLocationName,
       m.LocationName, v.ShortName AS TestMethodShortName, m.UnitName, m.ThresholdType, m.ResultTakenByName AS TesterName,
       m.CapaComments, m.Is3MSwab, m.TimeZoneName, m.TimeZoneShortCode AS TimeZoneShortName, m.LastEditDate, m.LastEditedBy
FROM (SELECT *, '0' AS Archived FROM [TestPlanResult] UNION ALL SELECT *, '1' FROM [ArchiveTestPlanResult]) r
JOIN (SELECT * FROM [TestPointResult] UNION ALL SELECT * FROM [ArchiveTestPointResult]) m ON m.ResultId = r.ResultId
LEFT JOIN [TestPointMaster] t ON t.OrganizationId = r.OrganizationId AND t.TestPointId = m.TestPointId AND t.TestPointVersion = m.TestPointVersion
LEFT JOIN [OrganizationTestMethodVersions] v ON v.OrganizationId = r.OrganizationId AND v.TestMethodId = m.TestMethodId AND v.TestMethodVersion = m.TestMethodVersion
LEFT JOIN [LocationPath] lp ON lp.OrganizationId = r.OrganizationId AND lp.LocationId = m.TestPointLocationId;
