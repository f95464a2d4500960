/*
 * Each instance builds a fresh SQLite database in its own temporary folder from the schema and
 * seed scripts, then points the AppDomain's DataDirectory key at that folder. xUnit creates a new
 * instance for every fact, so each test starts from the seeded rows alone. The facts call the
 * data-layer classes the way the services do. They check the outcome through those classes, or by
 * reading DataModelContainer directly where the service returns nothing to assert on. The other
 * test classes construct this class only to get the same setup.
 */
namespace Data.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.IO;
    using System.Linq;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Data;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;
    using Xunit;

    /// <summary>
    /// The data layer's LINQ jobs, called as the services call them, on a SQLite database made
    /// from db/ (organization 1 with its administrator, plant 1 and the ATP test type).
    /// </summary>
    public class DataLayerTests
    {
        public DataLayerTests()
        {
            // The "N" format gives a GUID with no hyphens, so each instance gets its own folder
            // and no test sees another's rows.
            string folder = Path.Combine(Path.GetTempPath(), "data-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // System.Data.SQLite creates spark.db on open when it does not exist, so the scripts
            // below run against an empty file.
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(folder, "spark.db")))
            {
                connection.Open();
                // The schema script must run before the seed script, because the seed inserts into
                // tables the schema creates.
                foreach (string script in new[] { "schema.sql", "seed.sql" })
                {
                    using (var command = connection.CreateCommand())
                    {
                        // The scripts are read from the db folder beside the test assembly. Each
                        // whole script runs as one command text holding many statements.
                        command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "db", script));
                        command.ExecuteNonQuery();
                    }
                }
            }

            // The key is set only after the database is complete. Execute in StoredProcedureTests
            // reads it back to find spark.db, and the data layer's contexts are used against the
            // same folder.
            AppDomain.CurrentDomain.SetData("DataDirectory", folder);
        }

        [Fact]
        public void LogOnFindsTheUserByLoginNameAndPassword()
        {
            // The second argument is empty. The key returned is the organization id, and the value
            // is a pipe-separated string whose leading fields the next assertion pins.
            KeyValuePair<int, string> organization = new User().ValidateUser("admin@spark.local", string.Empty);

            Assert.Equal(1, organization.Key);
            Assert.StartsWith("SPARK|Spark|1|", organization.Value);
            // Authenticate receives the password already run through EncryptionHelper.Encrypt, as
            // its callers pass it. A password differing by one character must fail.
            Assert.True(new ApplicationAuthentication().Authenticate("admin@spark.local", EncryptionHelper.Encrypt("Spark@123")));
            Assert.False(new ApplicationAuthentication().Authenticate("admin@spark.local", EncryptionHelper.Encrypt("Spark@124")));
        }

        [Fact]
        public void LogOnOfAnUnknownLoginFindsNoOrganizationAndFails()
        {
            // An unknown login yields key 0, the int default, rather than an exception.
            Assert.Equal(0, new User().ValidateUser("nobody@spark.local", string.Empty).Key);
            Assert.False(new ApplicationAuthentication().Authenticate("nobody@spark.local", EncryptionHelper.Encrypt("Spark@123")));
        }

        [Fact]
        public void OrganizationDetailsAreReadAndItsConfigurationStepMovesOnlyForwardUnlessForced()
        {
            var organization = new Organization();
            Assert.Equal("Spark", organization.GetOrganizationDetails(1).OrganizationName);

            // The fourth argument is the acting user (2) and the fifth is the force flag. Here the
            // step moves to location.
            organization.UpdateCurrentStep(1, (short)OrganizationConfigurationStep.currentStepLocation, false, 2, false);
            Assert.Equal((short)OrganizationConfigurationStep.currentStepLocation, organization.GetOrganizationDetails(1).CurrentStep);

            // The request is not forced and the step stays at location, so this update counts as a
            // move backwards.
            organization.UpdateCurrentStep(1, (short)OrganizationConfigurationStep.currentStepUser, false, 2, false);
            Assert.Equal((short)OrganizationConfigurationStep.currentStepLocation, organization.GetOrganizationDetails(1).CurrentStep);

            // The same request with the last argument true overrides the forward-only rule.
            organization.UpdateCurrentStep(1, (short)OrganizationConfigurationStep.currentStepUser, false, 2, true);
            Assert.Equal((short)OrganizationConfigurationStep.currentStepUser, organization.GetOrganizationDetails(1).CurrentStep);
        }

        [Fact]
        public void LocationAddedUnderThePlantIsListed()
        {
            var locations = new Locations();

            // The arguments are organization 1, user 2, parent location 1 (the seeded plant) and
            // the name. A return of 4 marks the add as done.
            Assert.Equal(4, locations.AddFacilityDetails(1, 2, 1, "Kitchen"));

            // Assert.Single with a predicate fails unless exactly one listed location is named
            // Kitchen. It returns that one. Its level is one below its parent's.
            var kitchen = Assert.Single(locations.GetLocations(1, "Unspecified"), location => location.LocationName == "Kitchen");
            Assert.Equal(2, kitchen.Level);
            Assert.Equal(1, kitchen.ParentLocationId);
        }

        [Fact]
        public void LocationIsNotAddedTwiceNorBelowTheLastDefinedLevelNorUnderAMissingParent()
        {
            var locations = new Locations();
            Assert.Equal(4, locations.AddFacilityDetails(1, 2, 1, "Kitchen"));
            // Kitchen's generated id is read back so it can serve as a parent in the call below.
            int kitchenId = locations.GetLocations(1, "Unspecified").Single(location => location.LocationName == "Kitchen").LocationId;

            // A return of 1 means the same name under the same parent was refused as a duplicate.
            Assert.Equal(1, locations.AddFacilityDetails(1, 2, 1, "Kitchen"));
            // A child of Kitchen would sit on level 3, which the seed does not define, and the
            // call returns 2. StoredProcedureTests adds a third level before nesting under
            // Kitchen.
            Assert.Equal(2, locations.AddFacilityDetails(1, 2, kitchenId, "Sink"));
            // A return of 0 means parent 99 is not a seeded location.
            Assert.Equal(0, locations.AddFacilityDetails(1, 2, 99, "Sink"));
            // The test expects two rows, so none of the three refused calls wrote one.
            Assert.Equal(2, locations.GetLocations(1, "Unspecified").Count);
        }

        [Fact]
        public void TestPointIsSavedWithItsTestTypeAndReadBack()
        {
            var testPoint = new TestPoint();
            var model = new TestPointViewModel
            {
                TestPointName = "Door handle",
                TestPointVersion = 1,
                Status = (short)TestPointStatus.Active,
                IsCurrent = true,
                CreatedDate = DateTime.UtcNow,
                SelectedLocationIds = new List<int> { 1 },
                SelectedTestTypes = new List<int> { 1 }
            };

            // One selected location gives exactly one new test point id, which Assert.Single
            // extracts.
            int testPointId = Assert.Single(testPoint.AddTestPointWithDetails(model, 1, 2));

            var saved = testPoint.GetTestPointDetails(1, testPointId);
            Assert.Equal("Door handle", saved.TestPointName);
            Assert.Equal(1, saved.LocationId);
            Assert.Equal((short)TestPointStatus.Active, saved.Status);
            // The test-method mapping is not returned by the service, so it is read straight from
            // the context.
            using (var context = new Torrador.Healthcare.Spark.Entities.DataModelContainer())
            {
                var mapping = context.TestPointTestMethodMapping.Single(m => m.TestPointId == testPointId);
                Assert.Equal(1, mapping.TestMethodId);
                // The add stores the threshold type passed as the third argument of
                // AddTestPointWithDetails.
                Assert.Equal(2, mapping.ThresholdType);
            }

            // GetAllTestTypes flags each test type by whether any test point uses it. Type 1 was
            // just mapped and type 2 was not.
            var testTypes = new CustomParameter().GetAllTestTypes(1, null);
            Assert.True(testTypes.Single(testType => testType.TestMethodId == 1).IsAssociatedToTestPoint);
            Assert.False(testTypes.Single(testType => testType.TestMethodId == 2).IsAssociatedToTestPoint);
        }

        [Fact]
        public void AVariableRenamedBeforeIsRenamedAgainByTheVariablesPage()
        {
            using (var context = new Torrador.Healthcare.Spark.Entities.DataModelContainer())
            {
                // Raw SQL seeds master row 9 for category 3 and parameter 1, which the update
                // below refers to by CustomParameterMasterId.
                context.Database.ExecuteSqlCommand("INSERT INTO OrganizationCustomParameterMaster (Id, OrganizationId, OrganizationCategoryId, ParameterId, IsApplicable, CreatedDate, CreatedBy) VALUES (9, 1, 3, 1, 1, '2024-01-01', 2)");
                // Two versions exist and only version 2 is current. This is the state a parameter
                // is in after one earlier rename.
                context.Database.ExecuteSqlCommand("INSERT INTO OrganizationCustomParameterVersions (OrganizationId, OrganizationCategoryId, ParameterId, ParameterVersion, ParameterName, Status, IsCurrent, CreatedDate, CreatedBy) VALUES (1, 3, 1, 1, 'Wet', 1, 0, '2024-01-01', 2), (1, 3, 1, 2, 'Damp', 1, 1, '2024-01-01', 2)");
            }

            // The dictionary maps the category id, as a string, to its display name. The final 2
            // is the acting user.
            new CustomParameter().UpdateCustomParameters(new List<CustomParameterViewModel> { new CustomParameterViewModel { OrganizationId = 1, CustomParameterMasterId = 9, CategoryId = 3, ParameterId = 1, ParameterName = "Dry", Status = 1, IsApplicable = true, ParametesBtwLevelId = 1 } }, new Dictionary<string, string> { { "3", "Cleaning Method" } }, 2);

            using (var context = new Torrador.Healthcare.Spark.Entities.DataModelContainer())
            {
                // The rename must append version 3 as the only current row and keep both older
                // names. ToList runs before the string building, so the concatenation happens in
                // memory rather than in the query.
                Assert.Equal(new[] { "1 Wet", "2 Damp", "3 Dry current" }, context.OrganizationCustomParameterVersions.Where(v => v.OrganizationCategoryId == 3).OrderBy(v => v.ParameterVersion).ToList().Select(v => v.ParameterVersion + " " + v.ParameterName + (v.IsCurrent ? " current" : string.Empty)));
            }
        }

        /// <summary>
        /// The last argument is the filter, as test type ids in string form. Only the type with id
        /// 1 may come back, under its display name.
        /// </summary>
        [Fact]
        public void TheTestTypeSearchKeepsOnlyTheTestTypesOfTheFilter()
        {
            // Main Plant (1) holds the seven default test types, the ATP type 1 among them.
            Assert.Equal(new[] { "UXL 100 (Surface ATP)" }, new CustomParameter().GetTestTypeSearchResults(1, new PageViewModel(), null, new[] { "1" }));
        }

        [Fact]
        public void DeletingAPlantsCleaningVariablesKeepsAnotherOrganizationsAtTheSameLocationId()
        {
            using (var context = new Torrador.Healthcare.Spark.Entities.DataModelContainer())
            {
                // Location 1 is marked deleted, and both organizations get a mapping at that same
                // location id.
                context.LocationMaster.Single(l => l.LocationId == 1).Status = (short)LocationStatus.Deleted;
                context.CustomParameterLocationMapping.Add(new Torrador.Healthcare.Spark.Entities.CustomParameterLocationMapping { OrganizationId = 1, CategoryId = 3, ParameterId = 1, LocationId = 1 });
                context.CustomParameterLocationMapping.Add(new Torrador.Healthcare.Spark.Entities.CustomParameterLocationMapping { OrganizationId = 2, CategoryId = 3, ParameterId = 1, LocationId = 1 });
                context.SaveChanges();
            }

            // The arguments are the location ids, organization 1 and user 2.
            new Locations().DeleteCleaningVariables(new List<int> { 1 }, 1, 2);

            using (var context = new Torrador.Healthcare.Spark.Entities.DataModelContainer())
            {
                // Only organization 2's mapping survives, so the delete was limited to the
                // caller's organization.
                Assert.Equal(new[] { 2 }, context.CustomParameterLocationMapping.Select(m => m.OrganizationId).ToList());
            }
        }

        [Fact]
        public void AnAdHocImportWhoseSecondBatchFailsSavesNothingAndThrows()
        {
            // With 31 results, the one at index 30 falls into a second batch, while the first
            // batch on its own would save.
            var import = Enumerable.Range(1, 31).Select(n => new Torrador.Healthcare.Spark.Entities.AdhocTestPlanResult { OrganizationId = 1, TestPlanName = "Unplanned Test", Status = 1 }).ToList();
            // The 31st, in the second batch, holds two measurements numbered alike.
            import[30].AdhocTestPointResult = new[] { 1, 1 }.Select(n => new Torrador.Healthcare.Spark.Entities.AdhocTestPointResult { AdhocMeasurementId = (short)n, TestPointLocationId = 1, TestMethodId = 1 }).ToList();

            // The duplicate measurement number in the last result has to make the import throw.
            // Each result is paired with an empty parameter list.
            Assert.ThrowsAny<Exception>(() => new DataMigration().AddBulkAdHocTestPlanResult(import.Select(r => new KeyValuePair<Torrador.Healthcare.Spark.Entities.AdhocTestPlanResult, List<Torrador.Healthcare.Spark.Entities.TestResultCustomParameterMapping>>(r, new List<Torrador.Healthcare.Spark.Entities.TestResultCustomParameterMapping>())).ToList(), 1));

            using (var context = new Torrador.Healthcare.Spark.Entities.DataModelContainer())
            {
                // No row at all may remain, so the first batch was undone together with the
                // failing one.
                Assert.Empty(context.AdhocTestPlanResult);
            }
        }

        [Fact]
        public void SavingAUsersPlantsKeepsHisPlantsOfAnotherOrganization()
        {
            using (var context = new Torrador.Healthcare.Spark.Entities.DataModelContainer())
            {
                // User 2 already holds location 5 in organization 2.
                context.EntityLocationMapping.Add(new Torrador.Healthcare.Spark.Entities.EntityLocationMapping { OrganizationId = 2, EntityType = 1, EntityID = 2, LocationId = 5 });
                context.SaveChanges();
            }

            // Saving user 2's plants for organization 1 must not clear the organization 2 row
            // added above.
            Assert.True(new Torrador.Healthcare.Spark.Data.Masters.EntityLocationMappings().InsertFacilityUserMapping(new[] { 1 }, 1, 2, 1));

            using (var context = new Torrador.Healthcare.Spark.Entities.DataModelContainer())
            {
                // Both mappings are expected, ordered by organization: location 1 under
                // organization 1 and location 5 under organization 2.
                Assert.Equal(new[] { "1:1", "2:5" }, context.EntityLocationMapping.Where(m => m.EntityType == 1 && m.EntityID == 2).OrderBy(m => m.OrganizationId).ToList().Select(m => m.OrganizationId + ":" + m.LocationId));
            }
        }

        [Fact]
        public void TheLuminometerListsNameTheUserOfTheDevicesLatestSync()
        {
            // The administrator synced the device first, a second user of the organization last.
            using (var context = new Torrador.Healthcare.Spark.Entities.DataModelContainer())
            {
                // User 3 is inserted with every column the table needs, so that it can be named as
                // the later syncer.
                context.Database.ExecuteSqlCommand("INSERT INTO UserMaster (UserId, LoginName, FirstName, LastName, Email, Status, DefaultOrganization, CurrentRole, ResetPassword, IsLoginRequired, IsEnableLuminometerPin, PreferencesSet, IsUserNotifiedForPasswordExpiry, IsDashboardLoaded, CreatedDate, CreatedBy) VALUES (3, 'second@spark.local', 'Second', 'Syncer', 'second@spark.local', 1, 1, 2, 0, 1, 0, 1, 0, 0, '2024-01-01 00:00:00', 2)");
            }

            var devices = new DeviceManager();
            devices.RegisterDevice(new Torrador.Healthcare.Spark.Entities.LuminometerMaster { OrganizationId = 1, DeviceSerialNumber = "SN-7", Name = "Lab", CreatedDate = DateTime.UtcNow });
            devices.AddDeviceSyncDetail(new Torrador.Healthcare.Spark.Entities.DeviceSyncDetails { OrganizationId = 1, DeviceSerialNumber = "SN-7", LastSyncTime = new DateTime(2024, 3, 1), SyncMode = 1, SyncBy = 2 });
            // This sync is a day later than the one above and by user 3, so it is the latest.
            devices.AddDeviceSyncDetail(new Torrador.Healthcare.Spark.Entities.DeviceSyncDetails { OrganizationId = 1, DeviceSerialNumber = "SN-7", LastSyncTime = new DateTime(2024, 3, 2), SyncMode = 2, SyncBy = 3 });

            // An empty plant filter still lists the device. Item1 holds the page of rows.
            var listed = devices.GetLuminometerDetailList(1, new PageViewModel { PageNumber = 1 }, new List<int>()).Item1.Single();
            // Distinct collapses the four values read by three different calls. One remaining name
            // means that every call shows the latest syncer's full name, not the first syncer's.
            Assert.Equal(new[] { "Second Syncer" }, new[] { devices.GetLuminometerDetails(1).Single().SyncBy, devices.GetLuminometerData(1, "SN-7").SyncBy, listed.SyncBy, listed.SyncByName }.Distinct());
        }
    }
}
