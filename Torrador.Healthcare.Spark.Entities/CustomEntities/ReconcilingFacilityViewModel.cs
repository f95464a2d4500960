using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A facility (plant) being reconciled, with its test types.
    /// </summary>
    public class ReconcilingFacilityViewModel
    {
        /// <summary>
        /// The organization id.
        /// </summary>
        public int OrgnizationId { get; set; }

        /// <summary>
        /// The location id.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// The location name.
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// The country id.
        /// </summary>
        public int CountryId { get; set; }

        /// <summary>
        /// The state id.
        /// </summary>
        public int StateId { get; set; }

        /// <summary>
        /// The city id.
        /// </summary>
        public int CityId { get; set; }

        /// <summary>
        /// The timezone.
        /// </summary>
        public string Timezone { get; set; }

        /// <summary>
        /// The child location ids.
        /// </summary>
        public List<int> ChildLocationIds { get; set; }

        /// <summary>
        /// The test types.
        /// </summary>
        public List<OrganizationTestMethodViewModel> TestTypes { get; set; }

        /// <summary>
        /// The criteria change required.
        /// </summary>
        public bool CriteriaChangeRequired { get; set; }

        /// <summary>
        /// The test types to change criteria.
        /// </summary>
        public List<string> TestTypesToChangeCriteria { get; set; }
    }
}
