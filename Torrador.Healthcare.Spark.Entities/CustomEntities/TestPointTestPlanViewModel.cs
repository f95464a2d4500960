namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A test point with the sample plans it is mapped to.
    /// </summary>
    public class TestPointTestPlanViewModel
    {
        /// <summary>
        /// The test point id.
        /// </summary>
        public int TestPointId { get; set; }

        /// <summary>
        /// The test point name.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// The test point description.
        /// </summary>
        public string TestPointDescription { get; set; }

        /// <summary>
        /// The status.
        /// </summary>
        public short Status { get; set; }

        /// <summary>
        /// The location id.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// The hierarchical location name.
        /// </summary>
        public string HierarchicalLocationName { get; set; }

        /// <summary>
        /// The sample plan name.
        /// </summary>
        public string SamplePlanName { get; set; }

        /// <summary>
        /// The associated test type name.
        /// </summary>
        public string AssociatedTestTypeName { get; set; }

        /// <summary>
        /// The plant id.
        /// </summary>
        public int PlantId { get; set; }

        /// <summary>
        /// The plant name.
        /// </summary>
        public string PlantName { get; set; }
    }
}
