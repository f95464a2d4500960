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
    using Xunit;

    /// <summary>
    /// A registered Spark syncs over the Bluetooth stand-in through the sync manager's listener
    /// and messages against the services.
    /// </summary>
    [Collection(SyncManagerCollection.Name)]
    public class SyncJobTests
    {
        private readonly ServicesFixture services;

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
            spark.ResultSets.Add(Tuple.Create(1, "Ad hoc", new[] { Measurement("Sink", "2020-03-02T08:00:00.000Z") }));
            spark.ResultSets.Add(Tuple.Create(1, "Ad hoc", new[] { Measurement(string.Empty, "2020-03-02T09:00:00.000Z") }));
            var bluetooth = new BluetoothCommunicationService();
            bluetooth.Start();
            try
            {
                await spark.ConnectTo(38399);
            }
            finally
            {
                bluetooth.Dispose();
            }

            Assert.Equal(new[] { 200, 627 }, spark.All("MarkResultUploaded").Select(message => (int)message["MessageDetail"]["StatusCode"]));
            Assert.Equal(627, (int)spark.All("Disconnect").Single()["StatusCode"]);
            Assert.Empty(spark.All("ApplicationDataRequest"));
            using (var database = new SQLiteConnection("Data Source=" + this.services.DatabasePath))
            using (var command = new SQLiteCommand("SELECT p.DeviceId || ' ' || r.TestPointName || ' ' || r.ResultValue FROM AdhocTestPlanResult p JOIN AdhocTestPointResult r ON r.AdhocResultId = p.AdhocResultId", database))
            {
                database.Open();
                Assert.Equal("SPK3003 Sink 20.0", command.ExecuteScalar());
            }

            // The upgrade a USB sync then offers (CheckCurrentSoftwareRequest): the current
            // application's package, the Linux one to a device whose software runs on Linux.
            var client = new WebServiceClass(session);
            var packages = new[] { false, true }.Select(linux =>
            {
                USB_Interface_global.IsLinuxApp = linux;
                var offer = client.CheckSoftwareUpdate("1.0.0", "0.9.0", "1.0.0", "1.0.0");
                Assert.Equal(File.ReadAllBytes(Path.Combine(this.services.Root, "012_TorradorHealthcareSparkBusiness/src", offer.ApplicationFileName)), client.DownloadFile(offer.ApplicationFileName));
                return offer.ApplicationVersionNumber + " " + offer.ApplicationFileName;
            }).ToList();
            USB_Interface_global.IsLinuxApp = false;
            Assert.Equal(new[] { "1.0.0 Packages/SparkApplication-1.0.0.pkg", "1.0.0 Packages/SparkApplication-1.0.0-linux.pkg" }, packages);
        }

        private static TestResultModel Measurement(string testPoint, string date)
        {
            return new TestResultModel { IsAdhoc = true, SerialNo = "SPK3003", TestPlanName = "Ad hoc", TestPointName = testPoint, TestPointLocationId = 1, TestPointLocationName = "Main Plant", PlanLocationId = 1, TestId = 1, Result = 1, ResultValue = 20, ResultDate = date, CapturedLMResultDate = date, OpenedDate = date, ResultTakenBy = 2, OpenedBy = 2, TimeZoneName = "UTC" };
        }
    }
}
