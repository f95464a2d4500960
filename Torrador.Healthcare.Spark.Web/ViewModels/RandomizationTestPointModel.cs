namespace Torrador.Healthcare.Spark.Web
{
    /// <summary>
    /// A test point of a sample plan as the randomization screen lists it (copied to and from
    /// SamplePlanTestPointModel).
    /// </summary>
    public class RandomizationTestPointModel
    {
        /// <summary>Gets or sets the organization id.</summary>
        public int OrganizationId { get; set; }

        /// <summary>Gets or sets the test point id.</summary>
        public int TestPointId { get; set; }

        /// <summary>Gets or sets the test point version.</summary>
        public int TestPointVersion { get; set; }

        /// <summary>Gets or sets the test point name.</summary>
        public string TestPointName { get; set; }

        /// <summary>Gets or sets the test point description.</summary>
        public string TestPointDescription { get; set; }

        /// <summary>Gets or sets the id of the test point's location.</summary>
        public int TestPointLocationId { get; set; }

        /// <summary>Gets or sets the name of the test point's location.</summary>
        public string TestPointLocationName { get; set; }

        /// <summary>Gets or sets the status of the test point's location.</summary>
        public short TestPointLocationStatus { get; set; }

        /// <summary>Gets or sets the full location path.</summary>
        public string HierarchicalLocationName { get; set; }

        /// <summary>Gets or sets the sample plan name.</summary>
        public string SamplePlanName { get; set; }

        /// <summary>Gets or sets a value indicating whether the test point is tested at random.</summary>
        public bool IsRandom { get; set; }

        /// <summary>Gets or sets the test point status.</summary>
        public short Status { get; set; }

        /// <summary>Gets or sets the position in the plan.</summary>
        public int Order { get; set; }
    }
}
