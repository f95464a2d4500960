namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A test point that can be added to a sample plan.
    /// </summary>
    public class TestPointTestPlanModel
    {
        /// <summary>
        /// Gets or sets the test point id.
        /// </summary>
        public int TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the test point name.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string TestPointDescription { get; set; }

        /// <summary>
        /// Gets or sets the location id.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Gets or sets the location id of the test point.
        /// </summary>
        public int TestPointLocationId { get; set; }

        /// <summary>
        /// Gets or sets the full location path.
        /// </summary>
        public string HierarchicalLocationName { get; set; }

        /// <summary>
        /// Gets or sets the first level location id.
        /// </summary>
        public int PlantId { get; set; }

        /// <summary>
        /// Gets or sets the first level location name.
        /// </summary>
        public string PlantName { get; set; }

        /// <summary>
        /// Gets or sets the sample plan name.
        /// </summary>
        public string SamplePlanName { get; set; }

        /// <summary>
        /// Gets or sets the names of the test types, comma separated.
        /// </summary>
        public string AssociatedTestTypeName { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public short Status { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the test point is chosen at random.
        /// </summary>
        public bool IsRandom { get; set; }

        /// <summary>
        /// Gets or sets the order in the plan.
        /// </summary>
        public int Order { get; set; }
    }
}
