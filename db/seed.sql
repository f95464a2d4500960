-- The plainest data the programs start with: one organization whose set-up wizard has not run
-- yet (with the configuration row an installed organization has: the log-on reads the user's
-- OrganizationConfiguration), its two built-in roles, one administrator able to log on, the menu
-- entries and the units the code reads by id.
--
-- Administrator: login name admin@spark.local, password Spark@123. Password holds what the
-- log-on check compares the sent password with: EncryptionHelper.Encrypt("Spark@123") (013).
-- UserId 2 is the organization's own administrator (several user lists leave out users 1 and 2);
-- CurrentRole holds its role id.

INSERT INTO [OrganizationMaster] ([OrganizationId], [OrganizationName], [PrimaryContact], [CurrentStep], [ConfigurationComplete], [IsHavingMultiLocationSamplePlan], [Status], [OrganizationKey], [OrganizationLocale], [CreatedDate])
VALUES (1, 'Spark', 2, 1, 0, 0, 1, 'SPARK', 'en-us', '2024-01-01 00:00:00');

-- Role levels as 013's RoleLevel: 1 technical support, 3 client super administrator.
INSERT INTO [OrganizationRoleMaster] ([OrganizationId], [RoleId], [RoleName], [RoleLevel], [CreatedDate], [CreatedBy], [InheritedFromParent])
VALUES (1, 1, 'Technical Support', 1, '2024-01-01 00:00:00', 2, 0),
       (1, 2, 'Super Administrator', 3, '2024-01-01 00:00:00', 2, 0);

INSERT INTO [UserMaster] ([UserId], [LoginName], [Password], [FirstName], [LastName], [Email], [Status], [DefaultOrganization], [CurrentRole], [ResetPassword], [IsLoginRequired], [IsEnableLuminometerPin], [PreferencesSet], [IsUserNotifiedForPasswordExpiry], [IsDashboardLoaded], [CreatedDate], [CreatedBy])
VALUES (2, 'admin@spark.local', 'pJs8vE+uZGqbp/QTGvDRWGplHSRC8iyrSvhqyGsGHeQ=', 'Spark', 'Administrator', 'admin@spark.local', 1, 1, 2, 0, 1, 0, 1, 0, 0, '2024-01-01 00:00:00', 2);

INSERT INTO [UserOrganizationRoleMapping] ([UserId], [OrganizationId], [RoleId]) VALUES (2, 1, 2);

INSERT INTO [UserPreferences] ([UserId], [PreferredLocale], [CreatedDate], [CreatedBy])
VALUES (2, 'en-us', '2024-01-01 00:00:00', 2);

-- The organization's settings (the set-up wizard's first step edits them): UTC+00:00 without
-- summer time (a zone the host lists, which UTC is not), US number format, degrees Celsius (013's
-- Unit 3), 20 minutes of session, 30 days of device data, 013's Constants.DefaultDateFormat.
INSERT INTO [OrganizationConfiguration] ([OrganizationId], [TimezoneName], [DateFormat], [NumberFormat], [IsMilitaryTime], [TemperatureUnit], [ChangeTestPointThreshold], [DeleteObjects], [SyncType], [SessionTimeout], [MobileDataStoragePeriod], [RequirePasswordForDevice], [RequireStrongPassword], [CreatedDate], [CreatedBy])
VALUES (1, 'Atlantic/Reykjavik', 'MM/dd/yyyy', 1, 0, 3, 0, 0, 1, 20, 30, 0, 0, '2024-01-01 00:00:00', 2);

-- The menu (UserModel.Menus; the web app's menu shows ids 1 to 4): resource key and address
-- relative to the web app's root.
INSERT INTO [Menu] ([MenuId], [MenuKey], [Url], [ImageName])
VALUES (1, 'Menu_ExecutiveSummary', 'Dashboard/Index', NULL),
       (2, 'Menu_PlanManagement', 'Masters/SamplePlan/List', NULL),
       (3, 'Menu_ResourceManagement', 'Masters/TestPoint/Index', NULL),
       (4, 'Menu_Reports', 'Masters/Report/Index', NULL);

-- Units: 1 to 4 as 013's Unit enum, 5 and 6 as Entities.Enum.UnitOfMeasurement.
INSERT INTO [UnitMaster] ([UnitId], [ApplicationId], [UnitName])
VALUES (1, 4, 'None'), (2, 4, 'RLU'), (3, 4, '°C'), (4, 4, '°F'), (5, 4, 'PSI'), (6, 4, '%');

-- Rows the data layer's tests (tests/Data.Tests) build on: the organization's first two location
-- levels, one plant at the first level, and the ATP test type (default test type 1 below, as a
-- plant's default test types are made) with its current version (pass 150, fail 300,
-- pass/fail/caution thresholds, unit RLU).
INSERT INTO [LocationLevelMaster] ([OrganizationId], [LevelId], [LevelName], [Order], [CreatedDate], [CreatedBy])
VALUES (1, 1, 'Plant', 1, '2024-01-01 00:00:00', 2), (1, 2, 'Area', 2, '2024-01-01 00:00:00', 2);

-- The plant is in the organization's time zone (a sample plan's save reads its plant's); it has
-- country, state and city ids, as a plant added from the pages has (0: none named).
INSERT INTO [LocationMaster] ([OrganizationId], [LocationId], [LocationVersion], [LocationName], [Description], [Level], [ParentLocationId], [Status], [IsCurrent], [CountryId], [StateId], [CityId], [Timezone], [CreatedDate], [CreatedBy])
VALUES (1, 1, 1, 'Main Plant', 'Main Plant', 1, 0, 1, 1, 0, 0, 0, 'Atlantic/Reykjavik', '2024-01-01 00:00:00', 2);

INSERT INTO [OrganizationTestMethodMaster] ([OrganizationId], [TestMethodId], [ApplicationId], [TestType], [IsApplicable], [CreatedDate], [CreatedBy], [Order], [IsDeleted], [LocationId])
VALUES (1, 1, 4, 0, 1, '2024-01-01 00:00:00', 2, 1, 0, 1);

INSERT INTO [OrganizationTestMethodVersions] ([OrganizationId], [TestMethodId], [TestMethodVersion], [TestMethodName], [IsCurrent], [ShortName], [PassThreshold], [FailThreshold], [ThresholdType], [UnitId], [CreatedDate], [CreatedBy], [MinRange], [MaxRange])
VALUES (1, 1, 1, 'UXL 100 (Surface ATP)', 1, 'UXL100', 150, 300, 2, 2, '2024-01-01 00:00:00', 2, 0, 1000);

-- The administrator's role (2, Super Administrator) has full access (013's PermissionLevel 1) to
-- each of the fourteen features (013's RoleFeature 1 to 14) the web app's screens check.
INSERT INTO [PermissionMaster] ([OrganizationId], [RoleId], [FeatureId], [Permission])
VALUES (1, 2, 1, 1), (1, 2, 2, 1), (1, 2, 3, 1), (1, 2, 4, 1), (1, 2, 5, 1), (1, 2, 6, 1), (1, 2, 7, 1),
       (1, 2, 8, 1), (1, 2, 9, 1), (1, 2, 10, 1), (1, 2, 11, 1), (1, 2, 12, 1), (1, 2, 13, 1), (1, 2, 14, 1);

-- The database's own GUID (SQL Server's sys.database_files.file_guid), made at random when the
-- database is created.
INSERT INTO [database_files] ([file_id], [file_guid])
SELECT 1, lower(substr(h, 1, 8) || '-' || substr(h, 9, 4) || '-4' || substr(h, 14, 3) || '-' || substr('89ab', 1 + abs(random()) % 4, 1) || substr(h, 18, 3) || '-' || substr(h, 21, 12))
FROM (SELECT hex(randomblob(16)) AS h);

-- The custom categories (master data) and the organization's copy of them, which a new
-- organization gets at its set-up wizard's step 0 (the seed starts at step 1): 012
-- DefaultDataService.InsertDefaultData copies every CustomCategory row, numbered 1, 2, ... in
-- order (OrganizationCategoryService.InsertDefaultOrganizationCategory). The sync manager sends
-- chemical, tool and cleaning method as categories 1, 2 and 3 (003 RetrieveSamplePlan); the web
-- names Cleaning Frequency beside them; 5 to 8 are the user-defined ones (the CSV export's UD1 to
-- UD4 headers), 8 the one test variables are added to (013 Constants.UDCategoryId).
INSERT INTO [CustomCategory] ([Id], [Category], [IsUserDefine], [IsNumericType])
VALUES (1, 'Chemical Name', 0, 0), (2, 'Tool Name', 0, 0), (3, 'Cleaning Method', 0, 0), (4, 'Cleaning Frequency', 0, 0),
       (5, 'UD1', 1, 0), (6, 'UD2', 1, 0), (7, 'UD3', 1, 0), (8, 'UD4', 1, 0);

INSERT INTO [OrganizationCategoryMaster] ([OrganizationId], [OrganizationCategoryId], [CategoryName], [IsUserDefine], [IsNumericType])
SELECT 1, [Id], [Category], [IsUserDefine], [IsNumericType] FROM [CustomCategory] ORDER BY [Id];

-- Sample plan 1 of the organization: the plan the results taken outside any plan belong to. The
-- sample plan lists leave it out, the dashboard's plan names always hold it, and the plans users
-- make are numbered after it.
INSERT INTO [TestPlanMaster] ([OrganizationId], [TestPlanId], [TestPlanVersion], [TestPlanTypeId], [TestPlanName], [Status], [IsCurrent], [RandomPointCount], [IsNoRepeat], [IsRandomizationApplicable], [IsScheduleApplicable], [CreatedDate], [CreatedBy], [IsDeleted], [IsScheduled])
VALUES (1, 1, 1, 1, 'Ad hoc', 1, 1, 0, 0, 0, 0, '2024-01-01 00:00:00', 2, 0, 0);

-- The default test types (011 DefaultData.InsertDefaultTestMethodData gives each new plant a copy
-- of methods 1 to 7, visual inspection first). Ids and short names as 013's TestTypeName (the
-- short names the dashboard, reports and imports match); ApplicationId 013's
-- DefaultApplicationId. TestType 0 is the ATP family (ATP range, unit RLU); 3 the other built-in
-- types, whose result kind is one of 013's TestTypeDefaultValue (the web's types of its own are 1
-- pass/fail and 2 numeric). ThresholdType: 1 pass/fail, 2 pass/fail/caution, 3 pass range.
INSERT INTO [TestMethodMaster] ([TestMethodId], [ApplicationId], [TestMethodName], [ShortName], [SwabTypeRequired], [PassThreshold], [FailThreshold], [ThresholdType], [TestType])
VALUES (1, 4, 'UXL 100 (Surface ATP)', 'UXL100', 1, 150, 300, 2, 0),
       (2, 4, 'AQF 100 (Free ATP in water)', 'AQF', 1, 150, 300, 2, 0),
       (3, 4, 'AQT 200 (Total ATP in water)', 'AQT', 1, 150, 300, 2, 0),
       (4, 4, 'Visual inspection', 'VI', 0, NULL, NULL, 1, 3),
       (5, 4, 'pH', 'pH', 0, NULL, NULL, 3, 3),
       (6, 4, 'Temperature', 'Temp', 0, NULL, NULL, 3, 3),
       (7, 4, 'Chemical residue', 'Chemical', 0, NULL, NULL, 1, 3);

-- Countries and time zones the location and organization forms offer. Time zone ids are the
-- host's (IANA) ids, which TimeZoneInfo finds here; UTC is the zone of results where no plant or
-- organization names one.
INSERT INTO [CountryMaster] ([CountryId], [CountryName])
VALUES (1, 'Australia'), (2, 'Brazil'), (3, 'Canada'), (4, 'China'), (5, 'France'), (6, 'Germany'),
       (7, 'India'), (8, 'Japan'), (9, 'Mexico'), (10, 'United Kingdom'), (11, 'United States');

INSERT INTO [TimezoneMaster] ([TimezoneId], [Timezone], [DisplayTimezone], [TimeZoneShortName], [CountryName], [UtcOffset])
VALUES (1, 'UTC', '(UTC) Coordinated Universal Time', 'UTC', NULL, 0),
       (2, 'America/New_York', '(UTC-05:00) Eastern Time (US & Canada)', 'EST', 'United States', -300),
       (3, 'America/Chicago', '(UTC-06:00) Central Time (US & Canada)', 'CST', 'United States', -360),
       (4, 'America/Denver', '(UTC-07:00) Mountain Time (US & Canada)', 'MST', 'United States', -420),
       (5, 'America/Los_Angeles', '(UTC-08:00) Pacific Time (US & Canada)', 'PST', 'United States', -480),
       (6, 'America/Mexico_City', '(UTC-06:00) Guadalajara, Mexico City, Monterrey', 'CST', 'Mexico', -360),
       (7, 'America/Sao_Paulo', '(UTC-03:00) Brasilia', 'BRT', 'Brazil', -180),
       (8, 'Europe/London', '(UTC+00:00) Dublin, Edinburgh, Lisbon, London', 'GMT', 'United Kingdom', 0),
       (9, 'Europe/Berlin', '(UTC+01:00) Amsterdam, Berlin, Bern, Rome, Stockholm, Vienna', 'CET', 'Germany', 60),
       (10, 'Europe/Paris', '(UTC+01:00) Brussels, Copenhagen, Madrid, Paris', 'CET', 'France', 60),
       (11, 'Asia/Kolkata', '(UTC+05:30) Chennai, Kolkata, Mumbai, New Delhi', 'IST', 'India', 330),
       (12, 'Asia/Shanghai', '(UTC+08:00) Beijing, Chongqing, Hong Kong, Urumqi', 'CST', 'China', 480),
       (13, 'Asia/Tokyo', '(UTC+09:00) Osaka, Sapporo, Tokyo', 'JST', 'Japan', 540),
       (14, 'Australia/Sydney', '(UTC+10:00) Canberra, Melbourne, Sydney', 'AEST', 'Australia', 600),
       (15, 'Atlantic/Reykjavik', '(UTC+00:00) Monrovia, Reykjavik', 'GMT', NULL, 0);

INSERT INTO [CountryTimezoneMapping] ([CountryId], [TimezoneId])
VALUES (1, 14), (2, 7), (3, 2), (3, 3), (3, 4), (3, 5), (4, 12), (5, 10), (6, 9), (7, 11), (8, 13), (9, 6),
       (10, 8), (11, 2), (11, 3), (11, 4), (11, 5);

-- The installed package (the set-up wizard writes a row at each installation): luminometer
-- registration compares its version with 1.2.4.4, from which the firmware version is kept whole.
INSERT INTO [ApplicationInformation] ([HostName], [PackageVersion], [InstallationDate])
VALUES ('localhost', '1.2.4.4', datetime('now'));

-- The role permission screen's features: 013's RoleFeature 1 to 14 in its four groups, each name
-- shown as it stands unless the services' resources hold it as a key.
INSERT INTO [RoleFeaturesGroup] ([FeatureGroupId], [FeatureGroupName], [Order])
VALUES (1, 'Configuration', 1), (2, 'Monitoring', 2), (3, 'Results', 3), (4, 'Administration', 4);

INSERT INTO [RoleFeatureMaster] ([FeatureId], [FeatureName], [FeatureGroupId], [Order])
VALUES (1, 'Test points', 1, 1), (2, 'Sample plans', 1, 2), (3, 'Test types', 1, 3), (4, 'Comments', 1, 4),
       (5, 'Cleaning chemicals', 1, 5), (6, 'Reports', 2, 1), (7, 'Results', 3, 1),
       (8, 'Data import, export and archival', 4, 1), (9, 'Activity log', 4, 2), (10, 'LM1 luminometer reset', 4, 3),
       (11, 'Organization preferences', 4, 4), (12, 'Locations and facilities', 4, 5), (13, 'Users and roles', 4, 6),
       (14, 'Luminometers', 4, 7);

-- The organization's administrator role (013's RoleLevel.Admin, 4), to which the locked-account
-- and schedule notices go, with full access to the fourteen features.
INSERT INTO [OrganizationRoleMaster] ([OrganizationId], [RoleId], [RoleName], [RoleLevel], [CreatedDate], [CreatedBy], [InheritedFromParent])
VALUES (1, 3, 'Administrator', 4, '2024-01-01 00:00:00', 2, 0);

INSERT INTO [PermissionMaster] ([OrganizationId], [RoleId], [FeatureId], [Permission])
SELECT 1, 3, [FeatureId], 1 FROM [RoleFeatureMaster];

-- Main Plant's other default test types, as DefaultData.InsertDefaultTestMethodData gives a plant
-- (the seeded ATP type 1 is its UXL100): in the order visual inspection first, only it switched
-- on, ranges and units as that method sets them (Temp in the organization's unit).
INSERT INTO [OrganizationTestMethodMaster] ([OrganizationId], [TestMethodId], [ApplicationId], [TestType], [IsApplicable], [CreatedDate], [CreatedBy], [Order], [IsDeleted], [LocationId])
VALUES (1, 2, 4, 3, 1, '2024-01-01 00:00:00', 2, 0, 0, 1), (1, 3, 4, 0, 0, '2024-01-01 00:00:00', 2, 2, 0, 1),
       (1, 4, 4, 0, 0, '2024-01-01 00:00:00', 2, 3, 0, 1), (1, 5, 4, 3, 0, '2024-01-01 00:00:00', 2, 4, 0, 1),
       (1, 6, 4, 3, 0, '2024-01-01 00:00:00', 2, 5, 0, 1), (1, 7, 4, 3, 0, '2024-01-01 00:00:00', 2, 6, 0, 1);

INSERT INTO [OrganizationTestMethodVersions] ([OrganizationId], [TestMethodId], [TestMethodVersion], [TestMethodName], [IsCurrent], [ShortName], [PassThreshold], [FailThreshold], [ThresholdType], [UnitId], [CreatedDate], [CreatedBy], [MinRange], [MaxRange])
SELECT 1, o.TestMethodId, 1, m.TestMethodName, 1, m.ShortName, m.PassThreshold, m.FailThreshold, m.ThresholdType,
       CASE WHEN m.TestType = 0 AND m.ThresholdType = 2 THEN 2 WHEN m.ShortName = 'Temp' THEN 3 ELSE 1 END, '2024-01-01 00:00:00', 2,
       CASE WHEN m.ShortName = 'VI' THEN NULL ELSE 0 END,
       CASE WHEN m.ShortName = 'VI' THEN NULL WHEN m.ShortName = 'pH' THEN 14 ELSE 1000 END
FROM (SELECT 2 AS TestMethodId, 'VI' AS ShortName UNION ALL SELECT 3, 'AQF' UNION ALL SELECT 4, 'AQT' UNION ALL SELECT 5, 'pH' UNION ALL SELECT 6, 'Temp' UNION ALL SELECT 7, 'Chemical') o
JOIN [TestMethodMaster] m ON m.ShortName = o.ShortName;

-- The application's template roles, 013's RoleLevel 4 to 8 named as their resource keys
-- (RoleLevel_Admin, _Director, _Manager, _AsstManager, _HouseKeeper), and the organization's
-- copies of them as OrganizationRole.AddDefaultRolesForOrganization makes them (ids after the
-- organization's highest: level 4's copy is role 3 above), each with full access to the
-- fourteen features as the administrator role.
INSERT INTO [RoleMaster] ([RoleId], [ApplicationId], [RoleName], [RoleLevel], [Only3M], [DisplayLevelText])
VALUES (1, 4, 'Administrator', 4, 0, 'RoleLevel_Admin'), (2, 4, 'Director', 5, 0, 'RoleLevel_Director'),
       (3, 4, 'Manager', 6, 0, 'RoleLevel_Manager'), (4, 4, 'Assistant Manager', 7, 0, 'RoleLevel_AsstManager'),
       (5, 4, 'Housekeeper', 8, 0, 'RoleLevel_HouseKeeper');

INSERT INTO [OrganizationRoleMaster] ([OrganizationId], [RoleId], [RoleName], [RoleLevel], [CreatedDate], [CreatedBy])
SELECT 1, [RoleId] + 2, [RoleName], [RoleLevel], '2024-01-01 00:00:00', 2 FROM [RoleMaster] WHERE [RoleLevel] > 4;

INSERT INTO [PermissionMaster] ([OrganizationId], [RoleId], [FeatureId], [Permission])
SELECT 1, r.[RoleId], f.[FeatureId], 1 FROM [OrganizationRoleMaster] r, [RoleFeatureMaster] f WHERE r.[RoleLevel] > 4;

-- Each role's last saved permissions, which 011 PermissionFeature.UpdateRolePermission compares a
-- role's save with for the audit log (the feature in FeatureGroupKey): the permissions above, so
-- a role's first change shows its old values and an unchanged save logs nothing.
INSERT INTO [RolePermissionsForAudit] ([OrganizationId], [RoleId], [FeatureGroupKey], [Permission], [CreatedBy], [SrNo])
SELECT [OrganizationId], [RoleId], [FeatureId], [Permission], 2, 0 FROM [PermissionMaster];
