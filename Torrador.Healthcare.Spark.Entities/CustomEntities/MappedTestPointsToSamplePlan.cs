using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A test point mapped to a sample plan, as the mapping procedure returns it.
    /// </summary>
    public class MappedTestPointsToSamplePlan
    {
        /// <summary>
        /// The test point id.
        /// </summary>
        public int TestPointId { get; set; }

        /// <summary>
        /// The test point version.
        /// </summary>
        public short TestPointVersion { get; set; }

        /// <summary>
        /// The test point group id.
        /// </summary>
        public int TestPointGroupId { get; set; }

        /// <summary>
        /// The test point name.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// The description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The order.
        /// </summary>
        public Nullable<short> Order { get; set; }

        /// <summary>
        /// The status.
        /// </summary>
        public short Status { get; set; }

        /// <summary>
        /// The is random.
        /// </summary>
        public bool IsRandom { get; set; }

        /// <summary>
        /// The test point location id.
        /// </summary>
        public int TestPointLocationId { get; set; }

        /// <summary>
        /// The test point location name.
        /// </summary>
        public string TestPointLocationName { get; set; }

        /// <summary>
        /// The test point location status.
        /// </summary>
        public short TestPointLocationStatus { get; set; }

        /// <summary>
        /// The plant id.
        /// </summary>
        public int PlantId { get; set; }

        /// <summary>
        /// The sample plan name.
        /// </summary>
        public string SamplePlanName { get; set; }

        /// <summary>
        /// The associated test type name.
        /// </summary>
        public string AssociatedTestTypeName { get; set; }
    }
}
