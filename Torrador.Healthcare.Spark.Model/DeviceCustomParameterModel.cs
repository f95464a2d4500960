namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// A variable (custom parameter) of a test point as sent to a device.
    /// </summary>
    public class DeviceCustomParameterModel
    {
        /// <summary>
        /// Gets or sets the id of the variable's category.
        /// </summary>
        public int categoryId { get; set; }

        /// <summary>
        /// Gets or sets the id of the variable.
        /// </summary>
        public int ParameterId { get; set; }
    }
}
