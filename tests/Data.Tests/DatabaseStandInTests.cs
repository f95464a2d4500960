/*
 * These facts check the seeded rows the data layer reads, the queries and transactions it runs,
 * and its text comparison, all against the database DataLayerTests builds. They cover the default
 * test types a new plant receives, the luminometer listings with their last sync, and reconciled
 * facilities saved across contexts. They also check that one organization's upgrade leaves another
 * organization's rows at the same ids alone, and that country lookups ignore case.
 */
namespace Data.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Torrador.Healthcare.Spark.Data;
    using Torrador.Healthcare.Spark.Data.Masters;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;
    using Xunit;

    /// <summary>
    /// What the jobs rest on in the database stand-in: the seeded rows the code reads, queries
    /// SQLite cannot run as EF writes them, transactions and text comparison as SQL Server's.
    /// </summary>
    public class DatabaseStandInTests
    {
        /// <summary>
        /// DataLayerTests is constructed only for its side effect of building the database and
        /// setting DataDirectory. The instance is discarded.
        /// </summary>
        public DatabaseStandInTests()
        {
            // Makes the database from db/ and points DataDirectory at it.
            new DataLayerTests();
        }

        [Fact]
        public void NewPlantGetsTheDefaultTestTypesVisualInspectionFirst()
        {
            // AddLocation returns the new plant's id. The final 2 is the acting user.
            int plantId = new Locations().AddLocation(new LocationMaster { OrganizationId = 1, LocationName = "North Plant", Description = "North Plant", Level = 1, ParentLocationId = 0, Status = 1, IsCurrent = true, LocationVersion = 1 }, 2);

            using (var context = new DataModelContainer())
            {
                // Test type masters and versions are joined on organization and method id
                // together, so that another organization's version with the same method id cannot
                // match.
                var types = (from t in context.OrganizationTestMethodMaster
                             join v in context.OrganizationTestMethodVersions on new { t.OrganizationId, t.TestMethodId } equals new { v.OrganizationId, v.TestMethodId }
                             where t.OrganizationId == 1 && t.LocationId == plantId
                             orderby t.Order
                             select new { t.IsApplicable, v.ShortName }).ToList();
                // All seven defaults are created, in this order of their Order column.
                Assert.Equal(new[] { "VI", "UXL100", "AQF", "AQT", "pH", "Temp", "Chemical" }, types.Select(t => t.ShortName));
                // Of the seven defaults, only visual inspection is switched on.
                Assert.Equal(new[] { "VI" }, types.Where(t => t.IsApplicable).Select(t => t.ShortName));
            }
        }

        [Fact]
        public void LuminometerListsShowTheLastSyncAndItsUserBesideEachDevice()
        {
            var devices = new DeviceManager();
            devices.RegisterDevice(new LuminometerMaster { OrganizationId = 1, DeviceSerialNumber = "SN-1", Name = "Kitchen", CreatedDate = DateTime.UtcNow });
            devices.RegisterDevice(new LuminometerMaster { OrganizationId = 1, DeviceSerialNumber = "SN-2", Name = "Dock", CreatedDate = DateTime.UtcNow });
            // Only SN-1 is mapped to a plant and synced. SN-2 stays bare, which shows how a device
            // without either is listed.
            devices.AddLuminometerPlantMapping(1, "SN-1", 2);
            devices.AddDeviceSyncDetail(new DeviceSyncDetails { OrganizationId = 1, DeviceSerialNumber = "SN-1", LastSyncTime = new DateTime(2024, 3, 1), SyncMode = 2, SyncBy = 2 });

            var kitchen = devices.GetLuminometerDetails(1).First();
            Assert.Equal(new DateTime(2024, 3, 1), kitchen.LastSyncTime);
            Assert.Equal("Spark Administrator", kitchen.SyncBy);
            Assert.Equal((short?)2, devices.GetLuminometerData(1, "SN-1").SyncMode);
            var listed = devices.GetLuminometerDetailList(1, new PageViewModel { PageNumber = 1 }, new List<int> { 1 }).Item1;
            // Ordering by the boolean puts Kitchen (false) before Dock (true). Dock has no plant,
            // so its plant list name is empty rather than null.
            Assert.Equal(new[] { "Main Plant", "" }, listed.OrderBy(l => l.Name == "Dock").Select(l => l.PlantListName));
        }

        [Fact]
        public void ReconciledFacilityIsSavedWithItsPlantsThroughContextsOfOneTransaction()
        {
            // The facility gets no LocationId here. The upgrade assigns one, and the assertions
            // read it back from this object.
            var facility = new ReconcilingFacilityViewModel { LocationName = "Site A", Timezone = "UTC", ChildLocationIds = new List<int> { 1 } };

            // The arguments are organization 1, user 2, a location-kind string and the facilities.
            // Each child plant is moved under its new facility.
            Assert.True(new ReconcilingFacility().UpgradeWithNewLocationData(1, 2, "Location", new List<ReconcilingFacilityViewModel> { facility }));

            using (var context = new DataModelContainer())
            {
                var plant = context.LocationMaster.Single(l => l.OrganizationId == 1 && l.LocationId == 1);
                Assert.Equal(facility.LocationId, plant.ParentLocationId);
                // The plant's description becomes the path from the facility, with the two names
                // joined by '>'.
                Assert.Equal("Site A>Main Plant", plant.Description);
                // The facility itself receives all seven default test types.
                Assert.Equal(7, context.OrganizationTestMethodMaster.Count(t => t.LocationId == facility.LocationId));
            }
        }

        [Fact]
        public void UpgradingOneOrganizationLeavesAnotherOrganizationsTestTypesPreferencesAndResults()
        {
            // Organization 2 numbers its plant, test type and test point from 1, as organization 1
            // does (Sink is its test point 1).
            StoredProcedureTests.AddTestPoint("Sink");
            // Organization 2's rows reuse the ids organization 1 uses: location 1, test method 1
            // and test point 1.
            using (var context = new DataModelContainer())
            {
                context.OrganizationTestMethodMaster.Add(new OrganizationTestMethodMaster { OrganizationId = 2, TestMethodId = 1, ApplicationId = 4, IsApplicable = true, IsDeleted = false, CreatedDate = DateTime.UtcNow, CreatedBy = 2, LocationId = 1 });
                context.LocationPreference.Add(new LocationPreference { OrganizationId = 2, LocationId = 1, NumberFormat = 1, TemperatureUnit = 1, IsMilitaryTime = false });
                var planResult = new TestPlanResult { OrganizationId = 2, TestPlanId = 1, TestPlanVersion = 1, LocationId = 1, LocationVersion = 1, Status = 1, OpenedDate = DateTime.UtcNow, OpenedBy = 2 };
                planResult.TestPointResult.Add(new TestPointResult { MeasurementId = 1, TestPointId = 1, TestPointVersion = 1, TestPointLocationId = 1, TestMethodId = 1, TestMethodVersion = 1, Status = 1 });
                context.TestPlanResult.Add(planResult);
                context.SaveChanges();
            }

            // Only organization 1 is upgraded. The assertions below check that none of
            // organization 2's rows changed.
            new ReconcilingFacility().UpgradeWithNewLocationData(1, 2, "Location", new List<ReconcilingFacilityViewModel> { new ReconcilingFacilityViewModel { LocationName = "Site A", Timezone = "UTC", ChildLocationIds = new List<int> { 1 } } });

            using (var context = new DataModelContainer())
            {
                Assert.False(context.OrganizationTestMethodMaster.Single(t => t.OrganizationId == 2).IsDeleted);
                Assert.True(context.LocationPreference.Any(p => p.OrganizationId == 2 && p.LocationId == 1));
                Assert.Equal(1, context.TestPointResult.Single().TestMethodId);
            }
        }

        [Fact]
        public void CountryAndItsTimeZonesAreFoundWithoutRegardToCase()
        {
            var timeZones = new ApplicationTimeZone();

            // A partial country name typed in a different case still finds the country, which is
            // returned with its id.
            Assert.Equal(new[] { new KeyValuePair<int, string>(7, "India") }, timeZones.GetCountryNames("Ind"));
            // The time zones are looked up by the country name in lower case.
            Assert.Equal(new[] { "(UTC+05:30) Chennai, Kolkata, Mumbai, New Delhi" }, timeZones.GetCountryWiseTimeZones("india"));
        }
    }
}
