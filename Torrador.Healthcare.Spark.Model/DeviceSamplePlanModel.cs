namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A sample plan as sent to a device, with its test points.
    /// </summary>
    public class DeviceSamplePlanModel
    {
        /// <summary>
        /// Gets or sets the id of the sample plan in the database.
        /// </summary>
        public string DatabaseId { get; set; }

        /// <summary>
        /// Gets or sets the id of the sample plan.
        /// </summary>
        public int TestPlanId { get; set; }

        /// <summary>
        /// Gets or sets the version of the sample plan.
        /// </summary>
        public short TestPlanVersion { get; set; }

        /// <summary>
        /// Gets or sets the location of the sample plan.
        /// </summary>
        public int? TestPlanLocationId { get; set; }

        /// <summary>
        /// Gets or sets the name of the sample plan.
        /// </summary>
        public string TestPlanName { get; set; }

        /// <summary>
        /// Gets or sets the status of the sample plan.
        /// </summary>
        public short TestPlanStatus { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether random points do not repeat.
        /// </summary>
        public bool RandomPointNoRepeat { get; set; }

        /// <summary>
        /// Gets or sets the number of random points.
        /// </summary>
        public short TotalRandomPoints { get; set; }

        /// <summary>
        /// Gets or sets the ids of the assigned users.
        /// </summary>
        public List<int> AssignedUsers { get; set; }

        /// <summary>
        /// Gets or sets the ids of the assigned plants.
        /// </summary>
        public List<int> AssignedPlants { get; set; }

        /// <summary>
        /// Gets or sets the number of test points.
        /// </summary>
        public int TestPointCount { get; set; }

        /// <summary>
        /// Gets or sets the test points.
        /// </summary>
        public List<DeviceTestPointModel> TestPoints { get; set; }
    }
}
