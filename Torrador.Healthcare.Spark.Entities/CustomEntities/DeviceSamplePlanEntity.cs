using System;
using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A sample plan as a luminometer downloads it, with its test points.
    /// </summary>
    public class DeviceSamplePlanEntity
    {
        /// <summary>
        /// The plan's database id (TestPlanMaster.DBId) as text.
        /// </summary>
        public string DatabaseId { get; set; }

        /// <summary>
        /// The test plan id.
        /// </summary>
        public int TestPlanId { get; set; }

        /// <summary>
        /// The test plan location id.
        /// </summary>
        public Nullable<int> TestPlanLocationId { get; set; }

        /// <summary>
        /// The test plan name.
        /// </summary>
        public string TestPlanName { get; set; }

        /// <summary>
        /// The test plan status.
        /// </summary>
        public short TestPlanStatus { get; set; }

        /// <summary>
        /// The test plan version.
        /// </summary>
        public short TestPlanVersion { get; set; }

        /// <summary>
        /// The random point no repeat.
        /// </summary>
        public bool RandomPointNoRepeat { get; set; }

        /// <summary>
        /// The total random points.
        /// </summary>
        public short TotalRandomPoints { get; set; }

        /// <summary>
        /// The ids of the users the plan is assigned to.
        /// </summary>
        public List<int> AssignedUsers { get; set; }

        /// <summary>
        /// The ids of the plants of the plan.
        /// </summary>
        public List<int> AssignedPlants { get; set; }

        /// <summary>
        /// The test points.
        /// </summary>
        public List<DeviceTestPointEntity> TestPoints { get; set; }
    }
}
