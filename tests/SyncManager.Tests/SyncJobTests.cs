/*
 * Runs the sync manager end to end against the SQLite database the shared services fixture points
 * at. A StandInSpark connects to a started BluetoothCommunicationService and exchanges messages
 * with it, and the test then reads what was stored and what the device was told. The first test
 * covers three things: ad hoc uploads, the upgrade a USB sync offers on each platform, and a
 * planned upload graded by each point's own limits. The second test checks that completing a sync
 * leaves another organization's result as it was. Both tests start with FinishSetUp and an
 * administrator sign-in, and the Sql and Rows helpers open a new connection for every statement.
 */
namespace SyncManager.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Spark.Tests;
    using Torrador.Healthcare.CleanTrace.SyncManager.Business;
    using Torrador.Healthcare.CleanTrace.SyncManager.Model;
    using Torrador.Healthcare.CleanTrace.SyncManager.Services;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using Torrador.Healthcare.Spark.Web.App_Code;
    using Xunit;

    /// <summary>
    /// A registered Spark syncs over the Bluetooth stand-in through the sync manager's listener
    /// and messages against the services.
    /// </summary>
    [Collection(SyncManagerCollection.Name)]
    public class SyncJobTests
    {
        private readonly ServicesFixture services;

        /// <summary>
        /// xUnit passes in the collection's shared ServicesFixture, so this test writes to the same
        /// database as the other tests of SyncManagerCollection.
        /// </summary>
        public SyncJobTests(ServicesFixture services)
        {
            this.services = services;
        }

        [Fact]
        public async Task AnAcceptedResultSetIsStoredAndARefusedOneIsReportedRefusedToTheDevice()
        {
            // The device registered for the plant as the add-luminometer screen registers it.
            SignInTests.FinishSetUp(this.services);
            SignInTests.SignInAdministrator();
            var session = DeviceSession.GetInstance();
            session.VersionInformation = new DevVersionInfo { strInstSerialNumber = "SPK3003", strLMFullVersionName = "1.0.9.15", strInstHardwareRevision = "2", PlatformModelNo = "Spark", LuminometerName = "Line 3" };
            session.IsPlantMapped = true;
            session.MappedLocations = new List<int> { 1 };
            Assert.Equal(200, (await new DeviceCommunicationService().RegisterDeviceService()).StatusCode);

            // Two ad hoc result sets; the second's measurement has no test point name (627).
            var spark = new StandInSpark("SPK3003");
            // Each result set is a (plan id, plan name, measurements) triple. Here plan 1 with the
            // name Ad hoc is used for ad hoc uploads, while the planned set below uses 700 and
            // Kitchen.
            spark.ResultSets.Add(Tuple.Create(1, "Ad hoc", new[] { Measurement("Sink", "2020-03-02T08:00:00.000Z") }));
            spark.ResultSets.Add(Tuple.Create(1, "Ad hoc", new[] { Measurement(string.Empty, "2020-03-02T09:00:00.000Z") }));
            var bluetooth = new BluetoothCommunicationService();
            // The listener must be started before the device connects. It is disposed in finally,
            // and the planned sync below starts a new one.
            bluetooth.Start();
            try
            {
                await spark.ConnectTo(38399);
            }
            finally
            {
                bluetooth.Dispose();
            }

            // There is one MarkResultUploaded message per result set, in upload order. The first
            // set is accepted with 200, and the second, whose point has no name, is refused with
            // 627.
            Assert.Equal(new[] { 200, 627 }, spark.All("MarkResultUploaded").Select(message => (int)message["MessageDetail"]["StatusCode"]));
            // The device then gets exactly one Disconnect message, carrying the same 627.
            Assert.Equal(627, (int)spark.All("Disconnect").Single()["StatusCode"]);
            // No application data is sent in this connection, whereas the planned sync below
            // expects exactly one such message.
            Assert.Empty(spark.All("ApplicationDataRequest"));
            using (var database = new SQLiteConnection("Data Source=" + this.services.DatabasePath))
            using (var command = new SQLiteCommand("SELECT p.DeviceId || ' ' || r.TestPointName || ' ' || r.ResultValue FROM AdhocTestPlanResult p JOIN AdhocTestPointResult r ON r.AdhocResultId = p.AdhocResultId", database))
            {
                database.Open();
                // The stored ResultValue 20 reads back as 20.0 in the concatenation. ExecuteScalar
                // reads only the first joined row.
                Assert.Equal("SPK3003 Sink 20.0", command.ExecuteScalar());
            }

            // The upgrade a USB sync then offers (CheckCurrentSoftwareRequest): the current
            // application's package, the Linux one to a device whose software runs on Linux.
            var client = new WebServiceClass(session);
            // Select is lazy, so the ToList below runs both offers while the static IsLinuxApp
            // flag holds each value in turn. The flag is set back to false afterwards because it
            // is static and shared.
            var packages = new[] { false, true }.Select(linux =>
            {
                USB_Interface_global.IsLinuxApp = linux;
                var offer = client.CheckSoftwareUpdate("1.0.0", "0.9.0", "1.0.0", "1.0.0");
                // The downloaded bytes must equal the package file under the business project's
                // folder in the fixture root.
                Assert.Equal(File.ReadAllBytes(Path.Combine(this.services.Root, "Torrador.Healthcare.Spark.Business", offer.ApplicationFileName)), client.DownloadFile(offer.ApplicationFileName));
                return offer.ApplicationVersionNumber + " " + offer.ApplicationFileName;
            }).ToList();
            USB_Interface_global.IsLinuxApp = false;
            Assert.Equal(new[] { "1.0.0 Packages/SparkApplication-1.0.0.pkg", "1.0.0 Packages/SparkApplication-1.0.0-linux.pkg" }, packages);

            // A plan of two points the test point page adds (UXL 100, whose limits are 150 and
            // 300): Drain at its test type's limits, Door with its own, 50 and 200. The device
            // gets each point's limits with the master data and grades its next results by them.
            var points = new[] { Tuple.Create("Drain", false, "150", "300"), Tuple.Create("Door", true, "50", "200") }.Select(point => ServiceHelper.GetServiceChannel<ITestPointService>().AddTestPoint(
                new MessageDetail { Source = UserSession.GetInstance().SessionWorkflowID },
                new TestPointModel { TestPointName = point.Item1, Status = 1, IsCurrent = true, TestPointVersion = 1, SelectedLocationIds = new List<int> { 1 }, SelectedTestTypes = new List<int> { 1 }, SelectedTestTypePassValues = new Dictionary<string, string> { { "1", point.Item3 } }, SelectedTestTypeFailValues = new Dictionary<string, string> { { "1", point.Item4 } }, IsThresholdOverridden = new Dictionary<string, bool> { { "1", point.Item2 } } },
                "en-US").Single()).ToList();
            // This GUID is stored as the plan's DBId and is sent back as each result's DatabaseId.
            var planId = Guid.NewGuid().ToString();
            Sql("INSERT INTO TestPlanMaster (OrganizationId, TestPlanId, TestPlanVersion, TestPlanTypeId, TestPlanName, Status, IsCurrent, RandomPointCount, IsNoRepeat, IsRandomizationApplicable, IsScheduleApplicable, CreatedDate, CreatedBy, IsDeleted, IsScheduled, DBId) VALUES (1, 700, 1, 1, 'Kitchen', 1, 1, 0, 0, 0, 0, '2024-01-01', 2, 0, 0, @p0)", planId);
            // Values bind by position to @p0 and @p1, so points[0] (Drain) gets order 1 and
            // points[1] (Door) gets order 2.
            Sql("INSERT INTO TestPlanTestPointMapping (OrganizationId, TestPlanId, TestPlanVersion, TestPointId, TestPointVersion, [Order], IsRandom, CreatedBy, LocationId) VALUES (1, 700, 1, @p0, 1, 1, 0, 2, 1), (1, 700, 1, @p1, 1, 2, 0, 2, 1)", points[0], points[1]);
            // A new device and listener are used for the same serial. The first connection only
            // downloads data, and the second, made after ResultSets is filled from that data,
            // uploads.
            var planned = new StandInSpark("SPK3003");
            bluetooth = new BluetoothCommunicationService();
            bluetooth.Start();
            try
            {
                await planned.ConnectTo(38399);
                Assert.Equal("Main Plant", (string)planned.All("ApplicationDataRequest").Single()["ApplicationData"]["LMPlantMapping"].Single()["LocationName"]);
                var plan = planned.All("MasterDataRequest").Single()["MasterData"]["SamplePlans"].Single(p => (string)p["TestPlanName"] == "Kitchen");
                // ToDictionary needs each point name to appear only once in the plan. TestInfo
                // holds a single entry because each point has only test type 1.
                var limits = plan["TestPoints"].ToDictionary(p => (string)p["TestPointName"], p => p["TestInfo"].Single());
                Assert.Equal(new[] { "Drain 150 300", "Door 50 200" }, limits.Select(p => p.Key + " " + (decimal)p.Value["PassThreshold"] + " " + (decimal)p.Value["FailThreshold"]));
                var ids = plan["TestPoints"].ToDictionary(p => (string)p["TestPointName"], p => (int)p["TestPointId"]);
                // Drain gets 85 and 180, and Door gets 85 and 250, so each point's two results
                // fall on different sides of a limit.
                planned.ResultSets.Add(Tuple.Create(700, "Kitchen", new[] { Tuple.Create("Drain", 85), Tuple.Create("Drain", 180), Tuple.Create("Door", 85), Tuple.Create("Door", 250) }.Select((m, i) =>
                {
                    // The index gives hours 00 to 03, which keeps the results in upload order when
                    // they are sorted by date. This only works for fewer than ten results.
                    var result = Measurement(m.Item1, "2020-03-03T0" + i + ":00:00.000Z");
                    result.IsAdhoc = false;
                    result.TestPlanId = 700;
                    result.TestPlanName = "Kitchen";
                    result.DatabaseId = planId;
                    result.TestPointId = ids[m.Item1];
                    result.ResultValue = m.Item2;
                    // The JSON token is read as a decimal and then cast to int for the model's
                    // threshold fields.
                    result.PassThreshold = (int)(decimal)limits[m.Item1]["PassThreshold"];
                    result.FailThreshold = (int)(decimal)limits[m.Item1]["FailThreshold"];
                    // Results are graded the way the device grades them: below pass is 1, below
                    // fail is 2, anything else is 3. Drain 180 against 150/300 gives 2, and Door
                    // 85 against 50/200 gives 2, although 85 passes at Drain.
                    result.Result = (short)(m.Item2 < result.PassThreshold ? 1 : m.Item2 < result.FailThreshold ? 2 : 3);
                    return result;
                }).ToArray()));
                await planned.ConnectTo(38399);
            }
            finally
            {
                bluetooth.Dispose();
            }

            // Each stored row keeps the limits its result was graded by, so Door shows its
            // overridden 50/200 rather than the test type's 150/300.
            Assert.Equal(new[] { "Drain 85.0 150 300 1", "Drain 180.0 150 300 2", "Door 85.0 50 200 2", "Door 250.0 50 200 3" }, Rows("SELECT TestPointName || ' ' || ResultValue || ' ' || ATPPassThreshold || ' ' || ATPFailThreshold || ' ' || Result FROM TestPointResult WHERE TestMethodId = 1 ORDER BY UtcResultDate"));
        }

        [Fact]
        public void CompletingASyncLeavesAResultOfAnotherOrganizationUnmarked()
        {
            // A result of organization 2 not yet synchronized (status 0); the sync manager is
            // signed in to organization 1 and completes the sync of that result's id.
            SignInTests.FinishSetUp(this.services);
            SignInTests.SignInAdministrator();
            // Status 0 is the unsynchronized state the test needs, and organization 2 is not the
            // signed-in organization 1.
            Sql("INSERT INTO TestPlanResult (OrganizationId, TestPlanId, TestPlanVersion, TestPlanName, LocationId, LocationVersion, Status, OpenedDate, OpenedBy) VALUES (2, 1, 1, 'Other', 1, 1, 0, '2024-01-01', 1)");
            // Rows reads column 0 as a string, so the id is cast to text. MAX picks the row just
            // inserted.
            long resultId = long.Parse(Rows("SELECT CAST(MAX(ResultId) AS TEXT) FROM TestPlanResult WHERE OrganizationId = 2").Single());

            // The call still answers 200, so only the unchanged status shows that this row was
            // left alone.
            Assert.Equal(200, new WebServiceClass(UserSession.GetInstance()).CompleteTestResultSynchronization(resultId, false).StatusCode);
            Assert.Equal("0", Rows("SELECT CAST(Status AS TEXT) FROM TestPlanResult WHERE ResultId = " + resultId).Single());
        }

        private void Sql(string sql, params object[] values)
        {
            using (var database = new SQLiteConnection("Data Source=" + this.services.DatabasePath))
            using (var command = new SQLiteCommand(sql, database))
            {
                database.Open();
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }

                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Collects column 0 of every row with GetString, which is why the queries here cast
        /// numbers to text.
        /// </summary>
        private List<string> Rows(string sql)
        {
            using (var database = new SQLiteConnection("Data Source=" + this.services.DatabasePath))
            using (var command = new SQLiteCommand(sql, database))
            {
                database.Open();
                var rows = new List<string>();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        rows.Add(reader.GetString(0));
                    }
                }

                return rows;
            }
        }

        /// <summary>
        /// Builds an ad hoc result at location 1 with value 20 and result 1, using the given date
        /// for the result, capture and opening times. Callers overwrite fields to make planned
        /// results.
        /// </summary>
        private static TestResultModel Measurement(string testPoint, string date)
        {
            return new TestResultModel { IsAdhoc = true, SerialNo = "SPK3003", TestPlanName = "Ad hoc", TestPointName = testPoint, TestPointLocationId = 1, TestPointLocationName = "Main Plant", PlanLocationId = 1, TestId = 1, Result = 1, ResultValue = 20, ResultDate = date, CapturedLMResultDate = date, OpenedDate = date, ResultTakenBy = 2, OpenedBy = 2, TimeZoneName = "UTC" };
        }
    }
}
