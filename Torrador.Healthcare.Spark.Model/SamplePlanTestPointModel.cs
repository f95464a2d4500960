namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// A test point of a sample plan.
    /// </summary>
    public class SamplePlanTestPointModel
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the test point id.
        /// </summary>
        public int TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the test point version.
        /// </summary>
        public int TestPointVersion { get; set; }

        /// <summary>
        /// Gets or sets the test point name.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// Gets or sets the test point description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the test point group id.
        /// </summary>
        public int TestPointGroupId { get; set; }

        /// <summary>
        /// Gets or sets the location id of the test point.
        /// </summary>
        public int TestPointLocationId { get; set; }

        /// <summary>
        /// Gets or sets the location name of the test point.
        /// </summary>
        public string TestPointLocationName { get; set; }

        /// <summary>
        /// Gets or sets the location status.
        /// </summary>
        public short LocationStatus { get; set; }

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
        /// Gets or sets the names of the test types of the point, comma separated.
        /// </summary>
        public string AssociatedTestTypeName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the test point is chosen at random.
        /// </summary>
        public bool IsRandom { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public short Status { get; set; }

        /// <summary>
        /// Gets or sets the order of the test point in the plan.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Gets or sets the test methods of the point with their thresholds.
        /// </summary>
        public List<ListTestMethodModel> TestMethods { get; set; }
    }
}
