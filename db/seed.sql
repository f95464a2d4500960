-- The plainest data the programs start with: one organization whose set-up wizard has not run
-- yet (so it has no configuration row: the wizard adds it at its end), its two built-in roles,
-- one administrator able to log on, and the units the code reads by id.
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

-- Units: 1 to 4 as 013's Unit enum, 5 and 6 as Entities.Enum.UnitOfMeasurement.
INSERT INTO [UnitMaster] ([UnitId], [ApplicationId], [UnitName])
VALUES (1, 4, 'None'), (2, 4, 'RLU'), (3, 4, '°C'), (4, 4, '°F'), (5, 4, 'PSI'), (6, 4, '%');
