namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A test point added to a sample plan.
    /// </summary>
    public class SamplePlanTestPointAddModel
    {
        /// <summary>
        /// Gets or sets the test point id.
        /// </summary>
        public int TestPointId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the test point is chosen at random.
        /// </summary>
        public bool IsRandom { get; set; }

        /// <summary>
        /// Gets or sets the order of the test point in the plan.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Gets or sets the test point version.
        /// </summary>
        public int TestPointVersion { get; set; }

        /// <summary>
        /// Gets or sets the first level location of the test point.
        /// </summary>
        public int PlantId { get; set; }
    }
}
