/*
 * These facts drive the data layer's stored procedures and SQL statements through
 * ProcedureConnection, which runs them against the SQLite database DataLayerTests builds. The
 * helpers AddTestPoint, AddPlan and AddResult build the usual fixture of test point, plan and
 * results through the same service calls the application uses. Execute writes rows directly with
 * its own SQLite connection, for state the services cannot create. Results are dated Yesterday, so
 * that windows from Yesterday.Date to now include them and windows a few days earlier stay empty.
 */
namespace Data.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.IO;
    using System.Linq;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Data;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;
    using Xunit;

    /// <summary>
    /// The SQL Server stored procedures and statements the data layer issues, run by the database
    /// stand-in from their SQLite bodies (db/procedures), called as the services call them on a
    /// database made from db/.
    /// </summary>
    public class StoredProcedureTests
    {
        /// <summary>
        /// This is ten o'clock on the previous UTC day. It is computed once for the type, so every
        /// helper and assertion agrees on the same instant.
        /// </summary>
        private static readonly DateTime Yesterday = DateTime.UtcNow.Date.AddDays(-1).AddHours(10);

        public StoredProcedureTests()
        {
            // Makes the database from db/ and points DataDirectory at it.
            new DataLayerTests();
        }

        [Fact]
        public void EntityFrameworkQueriesSaveChangesAndTransactionsPassThroughTheStandIn()
        {
            using (var context = new DataModelContainer())
            {
                // Every context's connection is a ProcedureConnection, so the EF calls below go
                // through it.
                Assert.IsType<ProcedureConnection>(context.Database.Connection);
                using (var transaction = context.Database.BeginTransaction())
                {
                    context.Menu.Add(new Menu { MenuId = 9, MenuKey = "Rolled back" });
                    context.SaveChanges();
                    // The rollback must undo a row SaveChanges already wrote inside the
                    // transaction.
                    transaction.Rollback();
                }
            }

            using (var context = new DataModelContainer())
            {
                context.Menu.Add(new Menu { MenuId = 10, MenuKey = "Kept" });
                context.SaveChanges();
            }

            using (var context = new DataModelContainer())
            {
                // Seeded menus sit at ids up to 4, so only the committed row is found above them
                // and the rolled-back one is absent.
                Assert.Equal(new[] { "Kept" }, context.Menu.Where(menu => menu.MenuId > 4).Select(menu => menu.MenuKey).ToList());
            }

            // The database id must parse as a GUID that is not empty, and a second call must
            // return the same value.
            Guid databaseId = Guid.Parse(new DeviceManager().GetDatabaseId());
            Assert.NotEqual(Guid.Empty, databaseId);
            Assert.Equal(databaseId.ToString(), new DeviceManager().GetDatabaseId());
        }

        [Fact]
        public void FinishingTheWizardAssignsTheAdministratorToThePlantWhosePlansTheSamplePlanListThenShows()
        {
            int sink = AddTestPoint("Sink");
            AddPlan(2, "Daily", sink);
            var samplePlan = new SamplePlan();
            // The plan exists, but the list is empty until the wizard's last step assigns the
            // administrator to the plant.
            Assert.Empty(samplePlan.GetSamplePlansList(1, 2, null));

            // The third argument is true here, and moving to the dashboard step makes the plan
            // list non-empty for user 2.
            new Organization().UpdateCurrentStep(1, (short)OrganizationConfigurationStep.currentStepDashboard, true, 2, false);

            ListSamplePlanEntity plan = Assert.Single(samplePlan.GetSamplePlansList(1, 2, null));
            Assert.Equal("Daily", plan.TestPlanName);
            Assert.True(plan.IsAssociatedToTestPoint);
            Assert.True(samplePlan.GetSamplePlanListDetails(1, 2));
            // Level-one locations come back keyed by their id as a string.
            Assert.Equal("Main Plant", samplePlan.GetLeveOneLocations(1, 2)["1"]);
        }

        [Fact]
        public void APlanSavedWithItsTestPointsHoldsThemInTheGivenOrder()
        {
            int sink = AddTestPoint("Sink");
            int door = AddTestPoint("Door");

            // Door is passed first, so AddPlan marks it random and gives it order 1.
            AddPlan(2, "Daily", door, sink);

            List<MappedTestPointsToSamplePlan> mapped = new SamplePlan().GetTestPointsMappedListToSamplePlan(1, 2);
            Assert.Equal(new[] { "Door", "Sink" }, mapped.Select(point => point.TestPointName));
            // The order follows the DataTable rows, numbered from 1.
            Assert.Equal(new short?[] { 1, 2 }, mapped.Select(point => point.Order));
            Assert.True(mapped[0].IsRandom);
            Assert.False(mapped[1].IsRandom);
            Assert.All(mapped, point => Assert.Equal(1, point.PlantId));
            Assert.All(mapped, point => Assert.Equal("UXL 100 (Surface ATP)", point.AssociatedTestTypeName));
            Assert.All(mapped, point => Assert.Equal("Daily", point.SamplePlanName));
        }

        [Fact]
        public void AResultAndItsRetestShowOnTheDashboardInTheirOrder()
        {
            int sink = AddTestPoint("Sink");
            AddPlan(2, "Daily", sink);
            // This saves a failed first test at 500, then a passed retest five minutes later.
            AddResult(sink, 2, 500, TestResult.Fail);

            DashboardCustomEntity dashboard = new Dashboard().GetDashboardView(1, Yesterday.AddHours(-1), DateTime.UtcNow, new int[0], null, new[] { 1 }, null, null);

            Assert.Equal(new[] { 1 }, dashboard.LocationHierarchy);
            // Each row is rendered as result, retest flag and retest order. The failed first test
            // comes first with order 1, and the passing retest follows with order 2.
            Assert.Equal(new[] { "3 False 1", "1 True 2" }, dashboard.DashBoardView.Select(row => row.Result + " " + row.Retest + " " + row.ReTestOrder));
            Assert.All(dashboard.DashBoardView, row => Assert.Equal("Main Plant", row.HierarchicalLocationName));
            // A window ending two days before Yesterday holds neither measurement.
            Assert.Empty(new Dashboard().GetDashboardView(1, Yesterday.AddDays(-3), Yesterday.AddDays(-2), new int[0], null, new[] { 1 }, null, null).DashBoardView);
            using (var context = new DataModelContainer())
            {
                // Only the later measurement, the retest, is marked final.
                Assert.Equal(new bool?[] { false, true }, context.TestPointResult.OrderBy(result => result.MeasurementId).Select(result => result.IsFinal).ToList());
            }
        }

        [Fact]
        public void ThePlansDashboardViewShowsOnlyTheTestTypesAskedFor()
        {
            int sink = AddTestPoint("Sink");
            AddPlan(2, "Daily", sink);
            AddResult(sink, 2, 500, TestResult.Fail);
            // Only the retest is moved to test method 2, so the two rows differ by test type.
            Execute("UPDATE TestPointResult SET TestMethodId = 2 WHERE IsRetest = 1");

            // Asking for test type 2 alone must leave out the method 1 row.
            List<DashBoardView> rows = new Dashboard().GetDashboardViewForSamplePlan(1, Yesterday.AddHours(-1), DateTime.UtcNow, new[] { 2 }, 2, new[] { 1 }, null);

            Assert.Equal(new short[] { 2 }, rows.Select(row => row.TestMethodId));
        }

        [Fact]
        public void ATestPointsCountsAreOfTheDatesAskedForWhateverPassRateWasAskedBefore()
        {
            int sink = AddTestPoint("Sink");
            AddPlan(2, "Daily", sink);
            AddResult(sink, 2, 120, TestResult.Pass);
            var results = new Results();

            // Another request asks for the pass rate of days without results.
            Assert.Equal(0, results.GetPassRateForTestPointDetail(Yesterday.AddDays(-3), Yesterday.AddDays(-2), sink.ToString(), "ATP", 1));

            // Two measurements were saved, but the test point counts as one result. The retest
            // passed, so the pass count and a 100 percent pass rate follow.
            Assert.Equal(1, results.GetTotalCount(Yesterday.Date, DateTime.UtcNow, sink.ToString(), "ATP", 1));
            Assert.Equal(1, results.GetTotalPassCount(Yesterday.Date, DateTime.UtcNow, sink.ToString(), "ATP", 1));
            Assert.Equal(100, results.GetPassRateForTestPointDetail(Yesterday.Date, DateTime.UtcNow, sink.ToString(), "ATP", 1));
        }

        [Fact]
        public void ATestPointsCountsLeaveOutAnotherOrganizationsTestPointOfTheSameIdAndName()
        {
            int sink = AddTestPoint("Sink");
            AddPlan(2, "Daily", sink);
            AddResult(sink, 2, 120, TestResult.Pass);
            // Organization 2 numbers its test points from 1 too, and names its first one Sink.
            Execute("INSERT INTO TestPointMaster (OrganizationId, TestPointId, TestPointVersion, TestPointName, LocationId, Status, IsCurrent, TestPointGroupId, CreatedBy, CreatedDate) VALUES (2, " + sink + ", 1, 'Sink', 1, 1, 1, 1, 2, '2024-01-01 00:00:00')");
            var results = new Results();

            // The counts stay at 1, so organization 2's test point adds nothing.
            Assert.Equal(1, results.GetTotalCount(Yesterday.Date, DateTime.UtcNow, sink.ToString(), "ATP", 1));
            Assert.Equal(1, results.GetTotalPassCount(Yesterday.Date, DateTime.UtcNow, sink.ToString(), "ATP", 1));
        }

        [Fact]
        public void ADueArchivalMovesItsPlansResultsToTheArchive()
        {
            int sink = AddTestPoint("Sink");
            AddPlan(2, "Daily", sink);
            AddResult(sink, 2, 120, TestResult.Pass);
            // The archival covers Yesterday's date for plan "2", given as a string. It is due
            // because it was scheduled a minute ago and is still alive.
            new DataArchival().SaveArchivalData(new ArchivalMaster { OrganizationId = 1, StartDate = Yesterday.Date, EndDate = Yesterday.Date, ScheduleOn = DateTime.UtcNow.AddMinutes(-1), SamplePlan = "2", IsAlive = true, CreatedDate = DateTime.UtcNow, CreatedBy = 2 });

            // This runs every due archival. The assertions show it moved the results, flagged the
            // dashboard rows and retired the schedule.
            new DataArchival().PassParametersToSPToArchiveData();

            using (var context = new DataModelContainer())
            {
                // The live results are gone. Both dashboard rows remain, each marked archived, and
                // the archival is no longer alive.
                Assert.Empty(context.TestPointResult);
                Assert.All(context.DashBoardView, row => Assert.Equal("1", row.Archived));
                Assert.Equal(2, context.DashBoardView.Count());
                Assert.False(context.ArchivalMaster.Single().IsAlive);
            }
        }

        [Fact]
        public void ALevelIsDeletedOnlyWhenItsLocationsHoldNoTestPointAndItsChildrenMoveUp()
        {
            var locations = new Locations();
            // A third level is defined so that Pantry can be nested under Kitchen.
            Execute("INSERT INTO LocationLevelMaster (OrganizationId, LevelId, LevelName, [Order], CreatedDate, CreatedBy) VALUES (1, 3, 'Room', 3, '2024-01-01 00:00:00', 2)");
            locations.AddFacilityDetails(1, 2, 1, "Kitchen");
            int kitchen = locations.GetLocations(1, "Unspecified").Single(location => location.LocationName == "Kitchen").LocationId;
            locations.AddFacilityDetails(1, 2, kitchen, "Pantry");
            int sink = AddTestPoint("Sink", kitchen);

            // Deleting level 2 is refused with the Dublicate code while Kitchen holds an active
            // test point.
            Assert.Equal((int)ZoneLevelAddUpdateStatus.Dublicate, locations.DeleteLevelDetails(2, 2, 1));

            // With the test point's status changed, nothing blocks the level deletion.
            Execute("UPDATE TestPointMaster SET Status = 3 WHERE TestPointId = " + sink);
            Assert.Equal((int)ZoneLevelAddUpdateStatus.Success, locations.DeleteLevelDetails(2, 2, 1));
            LocationMaster pantry = locations.GetLocations(1, "Unspecified").Single(location => location.LocationName == "Pantry");
            // Pantry moves up to Kitchen's former parent, the plant, and takes level 2.
            Assert.Equal(1, pantry.ParentLocationId);
            Assert.Equal(2, pantry.Level);
            using (var context = new DataModelContainer())
            {
                // Levels 1 and 3 survive, and only level 2 is gone.
                Assert.Equal(new[] { "Plant", "Room" }, context.LocationLevelMaster.OrderBy(level => level.LevelId).Select(level => level.LevelName).ToList());
            }
        }

        [Fact]
        public void DeletingALocationDeletesItsTestPointsAndPlansInTheCallersTransaction()
        {
            int sink = AddTestPoint("Sink");
            AddPlan(2, "Daily", sink);

            // The lists name the location, its test points and its plans, all removed under the
            // caller's transaction.
            Assert.True(new Locations().CheckTestPtAndSamplePlanAssociatedWithLocIdAndDeleteIt(
                1,
                2,
                new List<LocationMaster> { new LocationMaster { OrganizationId = 1, LocationId = 1 } },
                new List<TestPointMaster> { new TestPointMaster { OrganizationId = 1, LocationId = 1 } },
                new List<TestPlanMaster> { new TestPlanMaster { OrganizationId = 1, TestPlanId = 2 } }));

            using (var context = new DataModelContainer())
            {
                // The test point and location are flagged deleted and plan 2 is marked deleted.
                // The seeded plan 1 stays active, so the delete was limited to the listed plan.
                Assert.Equal((short)TestPointStatus.Deleted, context.TestPointMaster.Single().Status);
                Assert.True(context.TestPlanMaster.Single(plan => plan.TestPlanId == 2).IsDeleted);
                Assert.Equal((short)LocationStatus.Deleted, context.LocationMaster.Single(location => location.LocationId == 1).Status);
                Assert.Equal((short)TestPlanStatus.Active, context.TestPlanMaster.Single(plan => plan.TestPlanId == 1).Status);
            }
        }

        [Fact]
        public void DeletingAPlanDeletesItsTestPointMappings()
        {
            AddPlan(2, "Daily", AddTestPoint("Sink"));

            // The plan and its mappings are removed as rows rather than flagged.
            new SamplePlan().DeleteSamplePlans(new[] { 2 }, 1, 2);

            using (var context = new DataModelContainer())
            {
                Assert.Empty(context.TestPlanMaster.Where(plan => plan.TestPlanId == 2));
                Assert.Empty(context.TestPlanTestPointMapping.Where(mapping => mapping.TestPlanId == 2));
            }
        }

        [Fact]
        public void AMissedCollectionIsFlaggedInItsOwnOrganizationOnly()
        {
            AddPlan(2, "Daily", AddTestPoint("Sink"));
            // The plan must be schedule-applicable for its missed collections to count.
            Execute("UPDATE TestPlanMaster SET IsScheduleApplicable = 1 WHERE TestPlanId = 2");
            // Organization 2's rows go in first with the same ids organization 1 uses next. The
            // organization id is spliced into the day of ScheduleDate, so the two rows differ.
            foreach (int organizationId in new[] { 2, 1 })
            {
                // Each organization numbers its plans, schedules and collections from its own 1.
                Execute("INSERT INTO ScheduleDefinitionMaster (OrganizationId, ScheduleId, ScheduleType, ScheduleFrequencyId, StartDate, ExecutionTime, IsEnabled, NextScheduleDateTime, ScheduleSourceId, IsOneTimeOnly, CreatedDate, CreatedBy, NoOfExecutions) VALUES (" + organizationId + ", 1, 1, 1, '2024-01-01 10:00:00', '10:00:00', 1, '2024-01-01 10:00:00', 2, 0, '2024-01-01 00:00:00', 2, 0)");
                Execute("INSERT INTO SamplePlanSchedule (OrganizationId, ReportScheduleId, ScheduleDefinitionMasterId, ScheduleDate, IsMissingNotificationSend, IsScheduledNotificationSend) VALUES (" + organizationId + ", 1, 1, '2024-01-0" + organizationId + " 10:00:00', 0, 0)");
            }

            var schedule = new Schedule();
            // Only organization 1's collection is reported as missed.
            List<MissedScheduleDetailEntity> missed = schedule.GetMissedSchedule(1);
            Assert.Single(missed);
            // Flagging the notification as sent removes the collection from the next query.
            schedule.UpdateIsMissingNotificationSend(missed);

            Assert.Empty(schedule.GetMissedSchedule(1));
            using (var context = new DataModelContainer())
            {
                // Organization 2's row with the same ids is left unflagged.
                Assert.False(context.SamplePlanSchedule.Single(row => row.OrganizationId == 2).IsMissingNotificationSend);
            }
        }

        [Fact]
        public void RenamingATestPointKeepingItsSiteAddsNoSecondRow()
        {
            int sink = AddTestPoint("Sink");
            var renamed = new TestPointViewModel { OrganizationId = 1, TestPointId = sink, TestPointVersion = 1, TestPointName = "Basin", Status = (short)TestPointStatus.Active, IsCurrent = true, SelectedLocationIds = new List<int> { 1 }, CustomParameterList = new List<TestPointCustomParameterMapping>(), SelectedTestTypes = new List<int> { 1 }, IsThresholdOverridden = new Dictionary<string, bool> { { "1", false } } };
            var master = new TestPointMaster { OrganizationId = 1, TestPointId = sink, TestPointVersion = 1, TestPointName = "Basin", Status = (short)TestPointStatus.Active, IsCurrent = true };

            // Renaming with the same location and test type returns 1.
            Assert.Equal(1, new TestPoint().UpdateTestPointDetailsWithLocations(master, 2, false, renamed, 1));

            using (var context = new DataModelContainer())
            {
                // Only one row outside status 3 remains, and it carries the new name.
                Assert.Equal(new[] { "Basin" }, context.TestPointMaster.Where(point => point.Status != 3).Select(point => point.TestPointName).ToList());
            }
        }

        /// <summary>
        /// DatabaseStandInTests uses this helper too. It adds a test point for organization 1 and
        /// user 2 at the given location with test type 1, and returns its id.
        /// </summary>
        internal static int AddTestPoint(string name, int locationId = 1)
        {
            var model = new TestPointViewModel
            {
                TestPointName = name,
                TestPointVersion = 1,
                Status = (short)TestPointStatus.Active,
                IsCurrent = true,
                CreatedDate = DateTime.UtcNow,
                SelectedLocationIds = new List<int> { locationId },
                SelectedTestTypes = new List<int> { 1 }
            };
            return new TestPoint().AddTestPointWithDetails(model, 1, 2).Single();
        }

        /// <summary>
        /// A plan whose test points are saved as the service saves them; the first is random.
        /// </summary>
        private static void AddPlan(int planId, string name, params int[] testPointIds)
        {
            // The plan row goes in directly as version 1, with randomization and scheduling off.
            // Tests switch fields on afterwards with Execute.
            Execute("INSERT INTO TestPlanMaster (OrganizationId, TestPlanId, TestPlanVersion, TestPlanTypeId, TestPlanName, Status, IsCurrent, RandomPointCount, IsNoRepeat, IsRandomizationApplicable, IsScheduleApplicable, CreatedDate, CreatedBy, IsDeleted, IsScheduled) VALUES (1, " + planId + ", 1, 1, '" + name + "', 1, 1, 0, 0, 0, 0, '2024-01-01 00:00:00', 2, 0, 0)");
            // The table carries the two columns SaveSamplePlanTestPointDetails reads, and the row
            // order gives each test point's order.
            var testPoints = new DataTable();
            testPoints.Columns.Add("TestPointId", typeof(int));
            testPoints.Columns.Add("IsRandom", typeof(bool));
            for (int i = 0; i < testPointIds.Length; i++)
            {
                // Only the first test point is random.
                testPoints.Rows.Add(testPointIds[i], i == 0);
            }

            new SamplePlan().SaveSamplePlanTestPointDetails(1, planId, 1, 2, testPoints);
        }

        /// <summary>
        /// A result of the plan taken yesterday: a first test, then a passed retest.
        /// </summary>
        private static void AddResult(int testPointId, int planId, double value, TestResult result)
        {
            // The plan result is saved first, because each measurement needs its generated
            // ResultId.
            long resultId;
            using (var context = new DataModelContainer())
            {
                var planResult = new TestPlanResult { OrganizationId = 1, TestPlanId = planId, TestPlanVersion = 1, TestPlanName = "Daily", LocationId = 1, LocationVersion = 1, Status = 1, OpenedDate = Yesterday, OpenedBy = 2 };
                context.TestPlanResult.Add(planResult);
                context.SaveChanges();
                resultId = planResult.ResultId;
            }

            var results = new Results();
            // The first measurement uses the caller's result and value. The second is always a
            // passing retest at 90.
            foreach (var measurement in new[] { new { Result = result, Value = value, Retest = false }, new { Result = TestResult.Pass, Value = 90.0, Retest = true } })
            {
                results.AddTestPointResult(new TestPointResult
                {
                    ResultId = resultId,
                    TestPointId = testPointId,
                    TestPointVersion = 1,
                    TestPointName = "Sink",
                    TestPointLocationId = 1,
                    TestMethodId = 1,
                    TestMethodVersion = 1,
                    TestMethodName = "ATP",
                    TestType = (short)TestType.ATP,
                    IsRetest = measurement.Retest,
                    Status = 1,
                    Result = (short)measurement.Result,
                    ResultValue = measurement.Value,
                    ResultDate = Yesterday.AddMinutes(measurement.Retest ? 5 : 0),
                    ResultTakenBy = 2,
                    Is3MSwab = true
                });
            }
        }

        private static void Execute(string sql)
        {
            // The helper reads the DataDirectory set by the DataLayerTests constructor, and opens
            // its own connection outside the data layer, so each statement commits on its own.
            string database = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "spark.db");
            using (var connection = new SQLiteConnection("Data Source=" + database))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
