using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A test point of a sample plan.
    /// </summary>
    public class ListTestPointEntity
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
        public int Order { get; set; }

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
        /// The associated sample plan name.
        /// </summary>
        public string AssociatedSamplePlanName { get; set; }

        /// <summary>
        /// The test methods.
        /// </summary>
        public List<ListTestMethodEntity> TestMethods { get; set; }
    }
}
