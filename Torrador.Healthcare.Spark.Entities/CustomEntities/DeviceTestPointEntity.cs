using System;
using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A test point of a sample plan as a luminometer downloads it.
    /// </summary>
    public class DeviceTestPointEntity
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
        /// The test point description.
        /// </summary>
        public string TestPointDescription { get; set; }

        /// <summary>
        /// The test point location id.
        /// </summary>
        public int TestPointLocationId { get; set; }

        /// <summary>
        /// The order.
        /// </summary>
        public Nullable<short> Order { get; set; }

        /// <summary>
        /// The is random.
        /// </summary>
        public bool IsRandom { get; set; }

        /// <summary>
        /// The import id.
        /// </summary>
        public Nullable<int> ImportId { get; set; }

        /// <summary>
        /// The image updated time.
        /// </summary>
        public Nullable<DateTime> ImageUpdatedTime { get; set; }

        /// <summary>
        /// The custom parameters.
        /// </summary>
        public List<DeviceCustomParameterEntity> CustomParameters { get; set; }

        /// <summary>
        /// The test methods of the point with their thresholds.
        /// </summary>
        public List<DeviceTestMethodEntity> TestInfo { get; set; }
    }
}
