namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A test point of a sample plan as sent to a device.
    /// </summary>
    public class DeviceTestPointModel
    {
        /// <summary>
        /// Gets or sets the id of the test point.
        /// </summary>
        public int TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the version of the test point.
        /// </summary>
        public short TestPointVersion { get; set; }

        /// <summary>
        /// Gets or sets the location of the test point.
        /// </summary>
        public int TestPointLocationId { get; set; }

        /// <summary>
        /// Gets or sets the name of the test point.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// Gets or sets the description of the test point.
        /// </summary>
        public string TestPointDescription { get; set; }

        /// <summary>
        /// Gets or sets the id the test point was imported with.
        /// </summary>
        public int? ImportId { get; set; }

        /// <summary>
        /// Gets or sets the order of the test point in the plan.
        /// </summary>
        public short? Order { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the point is a random point.
        /// </summary>
        public bool IsRandom { get; set; }

        /// <summary>
        /// Gets or sets when the image of the test point last changed.
        /// </summary>
        public string ImageUpdatedTime { get; set; }

        /// <summary>
        /// Gets or sets the variables of the test point.
        /// </summary>
        public List<DeviceCustomParameterModel> CustomParameters { get; set; }

        /// <summary>
        /// Gets or sets the tests of the test point.
        /// </summary>
        public List<TestMethodModel> TestInfo { get; set; }
    }
}
