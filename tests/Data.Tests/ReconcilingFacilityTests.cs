namespace Data.Tests
{
    using System.Collections.Generic;
    using System.Linq;
    using Torrador.Healthcare.Spark.Data;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;
    using Xunit;

    /// <summary>
    /// The test types a reconciled facility takes from the buildings moved under it.
    /// </summary>
    public class ReconcilingFacilityTests
    {
        public ReconcilingFacilityTests()
        {
            // Makes the database from db/ and points DataDirectory at it.
            new DataLayerTests();
        }

        [Fact]
        public void EachCatalogueTestTypeComesFromTheFirstBuildingHavingItAndDifferingCriteriaAreNamed()
        {
            // Main Plant (1) holds UXL100 at pass 150; a plant added now holds every catalogue
            // type, its UXL100 at pass 100.
            int plant = new Locations().AddLocation(new LocationMaster { OrganizationId = 1, LocationName = "North", Description = "North", Level = 1, ParentLocationId = 0, Status = 1, IsCurrent = true, LocationVersion = 1 }, 2);
            using (var context = new DataModelContainer())
            {
                var plantTypes = context.OrganizationTestMethodMaster.Where(m => m.LocationId == plant).Select(m => m.TestMethodId).ToList();
                context.OrganizationTestMethodVersions.Single(v => plantTypes.Contains(v.TestMethodId) && v.ShortName == "UXL100").PassThreshold = 100;
                context.SaveChanges();
            }

            var facility = new ReconcilingFacilityViewModel { LocationName = "Campus", ChildLocationIds = new List<int> { 1, plant } };
            new ReconcilingFacility().GetTestTypeValuesForNewLocations(1, new List<ReconcilingFacilityViewModel> { facility });

            Assert.True(facility.CriteriaChangeRequired);
            Assert.Equal(new[] { "UXL100" }, facility.TestTypesToChangeCriteria);
            Assert.Equal(150, facility.TestTypes.Single(t => t.OrganizationTestMethodVersions.ShortName == "UXL100").OrganizationTestMethodVersions.PassThreshold);
            Assert.Equal(new[] { "AQF", "AQT", "Chemical", "Temp", "UXL100", "VI", "pH" }, facility.TestTypes.Select(t => t.OrganizationTestMethodVersions.ShortName).OrderBy(n => n, System.StringComparer.Ordinal));
        }
    }
}
