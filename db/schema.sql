-- The application's database on SQLite, the stand-in for its SQL Server database: one table for
-- every DbSet of DataModelContainer (005) with the columns and keys of its entity (DashBoardView,
-- which the code only reads, is a view over the results, at the end), and the UserOrganizationRoleMapping
-- table behind UserMaster.OrganizationRoleMaster. Type names are the
-- ones the SQLite EF6 provider maps: int, smallint, integer (64-bit), bit, datetime, decimal,
-- float, nvarchar, blob, uniqueidentifier. create.sh runs this file, then seed.sql.
CREATE TABLE [AdhocEditMeasurement] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OrganizationId] int NOT NULL,
    [AdhocResultId] integer NOT NULL,
    [AdhocMeasurementId] smallint NOT NULL,
    [ReasonForChange] nvarchar,
    [EditDate] datetime NOT NULL,
    [EditedBy] int NOT NULL,
    [OldResult] smallint,
    [NewResult] smallint,
    [OldResultValue] float,
    [NewResultValue] float,
    [OldCapaComments] nvarchar,
    [NewCapaComments] nvarchar,
    [OldTester] nvarchar,
    [NewTester] nvarchar
);
CREATE TABLE [AdhocTestPlanResult] (
    [AdhocResultId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OrganizationId] int NOT NULL,
    [TestPlanId] int NOT NULL,
    [TestPlanVersion] smallint NOT NULL,
    [TestPlanName] nvarchar,
    [LocationId] int,
    [LocationVersion] smallint,
    [Status] smallint NOT NULL,
    [OpenedDate] datetime,
    [OpenedBy] int,
    [DeviceId] nvarchar
);
CREATE TABLE [AdhocTestPointResult] (
    [AdhocResultId] integer NOT NULL,
    [AdhocMeasurementId] smallint NOT NULL,
    [TestPointId] int NOT NULL,
    [TestPointVersion] smallint NOT NULL,
    [TestPointName] nvarchar,
    [TestPointLocationId] int NOT NULL,
    [LocationName] nvarchar,
    [TestMethodId] smallint NOT NULL,
    [TestMethodVersion] smallint NOT NULL,
    [TestMethodName] nvarchar,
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
    [ResultTakenByName] nvarchar,
    [OriginalAdhocMeasurementId] integer,
    [CapaComments] nvarchar,
    [CreatedDate] datetime,
    [CreatedBy] int,
    [LastEditDate] datetime,
    [LastEditedBy] int,
    [ATPPassThreshold] decimal,
    [ATPFailThreshold] decimal,
    [ThresholdType] smallint,
    [UnitId] int,
    [UnitName] nvarchar,
    [Is3MSwab] bit NOT NULL,
    [TimeZoneName] nvarchar,
    [UtcResultDate] datetime,
    [TimeZoneShortCode] nvarchar,
    PRIMARY KEY ([AdhocResultId], [AdhocMeasurementId])
);
CREATE TABLE [ApplicationInformation] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT,
    [HostName] nvarchar,
    [PackageVersion] nvarchar,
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
    [SamplePlan] nvarchar,
    [ArchivalStatus] smallint NOT NULL,
    [IsAlive] bit NOT NULL,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL
);
CREATE TABLE [AuditLogDetails] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT,
    [AuditLogId] integer NOT NULL,
    [TableName] nvarchar,
    [FieldName] nvarchar,
    [OperationType] nvarchar,
    [OldValue] nvarchar,
    [NewValue] nvarchar,
    [PrimaryField] nvarchar,
    [Display] bit NOT NULL
);
CREATE TABLE [AuditLogMaster] (
    [AuditLogId] integer NOT NULL,
    [KeyId] int NOT NULL,
    [Description] nvarchar,
    [RootField] nvarchar,
    [ActionDate] datetime NOT NULL,
    [ActionBy] int NOT NULL,
    PRIMARY KEY ([AuditLogId])
);
CREATE TABLE [CapaComments] (
    [CommentId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OrganizationId] int NOT NULL,
    [CommentText] nvarchar,
    [IsDeleted] bit,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [EditedDate] datetime,
    [EditedBy] int
);
CREATE TABLE [Cities_Master] (
    [CityID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] nvarchar,
    [StateCode] nvarchar,
    [StateId] int NOT NULL,
    [CountryCode] nvarchar,
    [CountryId] int NOT NULL
);
CREATE TABLE [CommonTasks] (
    [CommonTaskId] int NOT NULL,
    [FeatureGroupKey] smallint NOT NULL,
    [CommonTaskKey] nvarchar,
    [AddUrl] nvarchar,
    [ViewUrl] nvarchar,
    [ImageName] nvarchar,
    PRIMARY KEY ([CommonTaskId], [FeatureGroupKey])
);
CREATE TABLE [CountryMaster] (
    [CountryId] smallint NOT NULL,
    [CountryName] nvarchar,
    PRIMARY KEY ([CountryId])
);
CREATE TABLE [CountryTimezoneMapping] (
    [CountryId] smallint NOT NULL,
    [TimezoneId] smallint NOT NULL,
    PRIMARY KEY ([CountryId], [TimezoneId])
);
CREATE TABLE [CustomCategory] (
    [Id] int NOT NULL,
    [Category] nvarchar,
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
    [DeviceSerialNumber] nvarchar,
    [DeviceName] nvarchar,
    [LastSyncTime] datetime NOT NULL,
    [SyncMode] smallint NOT NULL,
    [SyncManagerIdentifier] nvarchar,
    [SyncBy] int,
    [IsAdminNotified] bit NOT NULL
);
CREATE TABLE [EditMeasurement] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OrganizationId] int NOT NULL,
    [ResultId] integer NOT NULL,
    [MeasurementId] smallint NOT NULL,
    [ReasonForChange] nvarchar,
    [EditDate] datetime NOT NULL,
    [EditedBy] int NOT NULL,
    [OldResult] smallint,
    [NewResult] smallint,
    [OldResultValue] float,
    [NewResultValue] float,
    [OldCapaComments] nvarchar,
    [NewCapaComments] nvarchar,
    [OldTester] nvarchar,
    [NewTester] nvarchar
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
    [LoginName] nvarchar,
    [AttemptType] smallint NOT NULL,
    [LoginDateTime] datetime NOT NULL
);
CREATE TABLE [FeatureGroup] (
    [Id] int NOT NULL,
    [FeatureGroupKey] smallint NOT NULL,
    [FeatureKey] nvarchar,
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
    [LevelName] nvarchar,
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
    [LocationName] nvarchar,
    [Description] nvarchar,
    [Level] smallint NOT NULL,
    [ParentLocationId] int,
    [Status] smallint NOT NULL,
    [IsCurrent] bit NOT NULL,
    [CountryId] int,
    [StateId] int,
    [CityId] int,
    [Timezone] nvarchar,
    [Notes] nvarchar,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [LastEditDate] datetime,
    [LastEditedBy] int,
    PRIMARY KEY ([OrganizationId], [LocationId])
);
CREATE TABLE [LocationPreference] (
    [OrganizationId] int NOT NULL,
    [LocationId] int NOT NULL,
    [DateFormat] nvarchar,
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
    [DeviceSerialNumber] nvarchar,
    [Name] nvarchar,
    [MacId] nvarchar,
    [OSVersion] nvarchar,
    [BuildVersion] nvarchar,
    [FirmwareVersion] nvarchar,
    [FirmwareVersionNew] nvarchar,
    [HardwareVersion] nvarchar,
    [CalibrationDate] datetime,
    [CreatedDate] datetime NOT NULL
);
CREATE TABLE [LuminometerPlantMapping] (
    [OrganizationId] int NOT NULL,
    [LuminometerId] int NOT NULL,
    [LocationId] int NOT NULL,
    [DeviceSerialNumber] nvarchar,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [CreatedOn] datetime,
    [UpdatedOn] datetime,
    [UserId] int,
    PRIMARY KEY ([OrganizationId], [LuminometerId], [LocationId])
);
CREATE TABLE [Menu] (
    [MenuId] smallint NOT NULL,
    [MenuKey] nvarchar,
    [Url] nvarchar,
    [ImageName] nvarchar,
    PRIMARY KEY ([MenuId])
);
CREATE TABLE [OrganizationCategoryMaster] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT,
    [OrganizationId] int NOT NULL,
    [OrganizationCategoryId] int NOT NULL,
    [CategoryName] nvarchar,
    [IsUserDefine] bit NOT NULL,
    [IsNumericType] bit NOT NULL
);
CREATE TABLE [OrganizationComments] (
    [CommentId] int NOT NULL,
    PRIMARY KEY ([CommentId])
);
CREATE TABLE [OrganizationConfiguration] (
    [OrganizationId] int NOT NULL,
    [TimezoneName] nvarchar,
    [CountryName] nvarchar,
    [DateFormat] nvarchar,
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
    [ParameterName] nvarchar,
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
    [LogoFileName] nvarchar,
    PRIMARY KEY ([OrganizationId])
);
CREATE TABLE [OrganizationMaster] (
    [OrganizationId] int NOT NULL,
    [OrganizationName] nvarchar,
    [Address] nvarchar,
    [ZipCode] nvarchar,
    [CountryId] smallint,
    [Fax] nvarchar,
    [PrimaryContact] int,
    [CurrentStep] smallint,
    [ConfigurationComplete] bit,
    [IsHavingMultiLocationSamplePlan] bit NOT NULL,
    [Status] smallint NOT NULL,
    [OrganizationKey] nvarchar,
    [OrganizationLocale] nvarchar,
    [CreatedDate] datetime NOT NULL,
    [LastEditDate] datetime,
    [LastEditedBy] int,
    PRIMARY KEY ([OrganizationId])
);
CREATE TABLE [OrganizationRoleMaster] (
    [OrganizationId] int NOT NULL,
    [RoleId] smallint NOT NULL,
    [RoleName] nvarchar,
    [RoleLevel] smallint NOT NULL,
    [CreatedDate] datetime NOT NULL,
    [CreatedBy] int NOT NULL,
    [PermissionXML] nvarchar,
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
    [TestMethodName] nvarchar,
    [IsCurrent] bit NOT NULL,
    [ShortName] nvarchar,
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
    [OrganizationTypeName] nvarchar,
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
    [RegionName] nvarchar,
    PRIMARY KEY ([RegionId])
);
CREATE TABLE [ReportFilterMaster] (
    [OrganizationId] int NOT NULL,
    [ReportFilterId] int NOT NULL,
    [FilterName] nvarchar,
    [ReportId] smallint NOT NULL,
    [IsFavorite] bit NOT NULL,
    [TimePeriod] smallint NOT NULL,
    [StartDate] datetime,
    [EndDate] datetime,
    [SamplePlans] nvarchar,
    [ResultFilter] smallint NOT NULL,
    [TestTypes] nvarchar,
    [IncludeRetest] bit NOT NULL,
    [Locations] nvarchar,
    [Parameters] nvarchar,
    [AdditionalResultFilter] nvarchar,
    [ResultValueMax] float,
    [ResultValueMin] float,
    [Testers] nvarchar,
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
    [ReportName] nvarchar,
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
    [FeatureName] nvarchar,
    [FeatureGroupId] int NOT NULL,
    [Order] int NOT NULL,
    PRIMARY KEY ([FeatureId])
);
CREATE TABLE [RoleFeaturesGroup] (
    [FeatureGroupId] int NOT NULL,
    [FeatureGroupName] nvarchar,
    [Order] int NOT NULL,
    PRIMARY KEY ([FeatureGroupId])
);
CREATE TABLE [RoleMaster] (
    [RoleId] smallint NOT NULL,
    [ApplicationId] smallint NOT NULL,
    [RoleName] nvarchar,
    [RoleLevel] smallint NOT NULL,
    [Only3M] bit NOT NULL,
    [DisplayLevelText] nvarchar,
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
    [ScheduleName] nvarchar,
    [ScheduleType] smallint NOT NULL,
    [ScheduleFrequencyId] smallint NOT NULL,
    [StartDate] datetime NOT NULL,
    [ExecutionTime] nvarchar NOT NULL,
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
    [ScheduleFormat] nvarchar,
    [DeliveryOption] nvarchar,
    [PdfSection] nvarchar,
    [RecipientsId] nvarchar,
    [ScheduleReportPath] nvarchar,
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
    [TimeOfDay] nvarchar,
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
    [ServiceIdentifier] nvarchar,
    [FirstRundate] datetime,
    [LastRunDate] datetime
);
CREATE TABLE [States_Master] (
    [StateId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] nvarchar,
    [StateCode] nvarchar,
    [ShortName] nvarchar,
    [CountryId] int NOT NULL,
    [CountryCode] nvarchar
);
CREATE TABLE [SupportedVersionMaster] (
    [VersionId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [ApplicationId] smallint NOT NULL,
    [Type] smallint NOT NULL,
    [BuildVersion] nvarchar,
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
    [SwabTypeName] nvarchar,
    PRIMARY KEY ([SwabTypeId])
);
CREATE TABLE [TestMethodMaster] (
    [TestMethodId] smallint NOT NULL,
    [ApplicationId] smallint NOT NULL,
    [TestMethodName] nvarchar,
    [ShortName] nvarchar,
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
    [TestPlanName] nvarchar,
    [LocationId] int,
    [Status] smallint NOT NULL,
    [IsCurrent] bit NOT NULL,
    [LockedBy] int,
    [IsImported] bit,
    [ImportId] int,
    [RandomPointCount] smallint NOT NULL,
    [IsNoRepeat] bit NOT NULL,
    [DBId] uniqueidentifier,
    [Description] nvarchar,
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
    [TestPlanName] nvarchar,
    [LocationId] int,
    [LocationVersion] smallint NOT NULL,
    [Status] smallint NOT NULL,
    [OpenedDate] datetime NOT NULL,
    [OpenedBy] int NOT NULL,
    [DeviceId] nvarchar,
    [LastEditDate] datetime,
    [LastEditedBy] int,
    [ImportId] nvarchar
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
    [TestPlanTypeName] nvarchar,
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
    [TestPointName] nvarchar,
    [Status] smallint NOT NULL,
    [IsCurrent] bit NOT NULL,
    [PassThreshold] int,
    [FailThreshold] int,
    [Description] nvarchar,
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
    [TestPointName] nvarchar,
    [TestPointLocationId] int NOT NULL,
    [LocationName] nvarchar,
    [TestMethodId] smallint NOT NULL,
    [TestMethodVersion] smallint NOT NULL,
    [TestMethodName] nvarchar,
    [TestType] smallint NOT NULL,
    [IsRetest] bit NOT NULL,
    [IsAdhoc] bit NOT NULL,
    [Status] smallint NOT NULL,
    [Result] smallint,
    [ResultValue] float,
    [ResultDate] datetime,
    [IsEdited] bit,
    [ResultTakenBy] int,
    [ResultTakenByName] nvarchar,
    [OriginalMeasurementId] int,
    [CapaComments] nvarchar,
    [CreatedDate] datetime,
    [CreatedBy] int,
    [LastEditDate] datetime,
    [LastEditedBy] int,
    [ATPPassThreshold] decimal,
    [ATPFailThreshold] decimal,
    [ThresholdType] smallint,
    [UnitId] int,
    [UnitName] nvarchar,
    [ReasonToAdd] nvarchar,
    [Is3MSwab] bit NOT NULL,
    [IsFinal] bit,
    [TestOrder] int,
    [MinRange] int,
    [MaxRange] int,
    [TimeZoneName] nvarchar,
    [UtcResultDate] datetime,
    [TimeZoneShortCode] nvarchar,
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
    [Timezone] nvarchar,
    [DisplayTimezone] nvarchar,
    [TimeZoneShortName] nvarchar,
    [CountryName] nvarchar,
    [UtcOffset] int,
    PRIMARY KEY ([TimezoneId])
);
CREATE TABLE [UnitMaster] (
    [UnitId] int NOT NULL,
    [ApplicationId] smallint NOT NULL,
    [UnitName] nvarchar,
    PRIMARY KEY ([UnitId])
);
CREATE TABLE [UserCountryMapping] (
    [UserId] int NOT NULL,
    [CountryId] smallint NOT NULL,
    PRIMARY KEY ([UserId], [CountryId])
);
CREATE TABLE [UserDashboardFilters] (
    [UserId] int NOT NULL,
    [DashboardFilterXml] nvarchar,
    [locationHierarchy] nvarchar,
    [IsSelectNone] bit,
    PRIMARY KEY ([UserId])
);
CREATE TABLE [UserDashboardPreferences] (
    [OrganizationId] int NOT NULL,
    [UserId] nvarchar NOT NULL,
    [PreferenceId] int NOT NULL,
    [DateSelection] smallint NOT NULL,
    [FromDate] datetime,
    [ToDate] datetime,
    [TestTypeSelection] smallint NOT NULL,
    PRIMARY KEY ([OrganizationId], [UserId], [PreferenceId])
);
CREATE TABLE [UserMaster] (
    [UserId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [LoginName] nvarchar,
    [Password] nvarchar,
    [FirstName] nvarchar,
    [LastName] nvarchar,
    [Email] nvarchar,
    [PhoneNo] nvarchar,
    [Pin] int,
    [Notes] nvarchar,
    [DomainName] nvarchar,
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
    [Title] nvarchar,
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
    [PreferredLocale] nvarchar,
    [SecretQuestion] smallint,
    [SecretAnswer] nvarchar,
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
    [ReportName] nvarchar,
    [Title] nvarchar,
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
    [DateSelectedFilter] nvarchar,
    PRIMARY KEY ([UserId])
);
CREATE TABLE [UserSelectedColumns] (
    [UserId] int NOT NULL,
    [SelectedColumns] nvarchar,
    [ColumnsOrder] nvarchar,
    PRIMARY KEY ([UserId])
);
CREATE TABLE [WorkFlowMaster] (
    [WorkFlowId] uniqueidentifier NOT NULL,
    [RequestorIdentifier] nvarchar,
    [ConsumerSource] nvarchar,
    [DeviceModelNumber] nvarchar,
    [OrganizationId] int,
    [OrganizationName] nvarchar,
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
