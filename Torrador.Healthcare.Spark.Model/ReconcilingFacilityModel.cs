namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// A reconciling facility (location) with its address, time zone and test types.
    /// </summary>
    public class ReconcilingFacilityModel
    {
        /// <summary>
        /// Gets or sets the location id.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Gets or sets the location name.
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrgnizationId { get; set; }

        /// <summary>
        /// Gets or sets the country id.
        /// </summary>
        public int CountryId { get; set; }

        /// <summary>
        /// Gets or sets the state id.
        /// </summary>
        public int StateId { get; set; }

        /// <summary>
        /// Gets or sets the state name.
        /// </summary>
        public string StateName { get; set; }

        /// <summary>
        /// Gets or sets the city id.
        /// </summary>
        public int CityId { get; set; }

        /// <summary>
        /// Gets or sets the city name.
        /// </summary>
        public string CityName { get; set; }

        /// <summary>
        /// Gets or sets the time zone.
        /// </summary>
        public string Timezone { get; set; }

        /// <summary>
        /// Gets or sets the child locations.
        /// </summary>
        public List<int> ChildLocationIds { get; set; }

        /// <summary>
        /// Gets or sets the test types of the facility.
        /// </summary>
        public List<OrganizationTestMethodMasterModel> TestTypes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether test type criteria must change.
        /// </summary>
        public bool CriteriaChangeRequired { get; set; }

        /// <summary>
        /// Gets or sets the test types whose criteria must change.
        /// </summary>
        public List<string> TestTypesToChangeCriteria { get; set; }
    }
}
