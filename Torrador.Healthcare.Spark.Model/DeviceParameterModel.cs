namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A variable (custom parameter) as sent to a device.
    /// </summary>
    public class DeviceParameterModel
    {
        /// <summary>
        /// Gets or sets the id of the variable's category.
        /// </summary>
        public int CategoryId { get; set; }

        /// <summary>
        /// Gets or sets the id of the variable.
        /// </summary>
        public int ParameterId { get; set; }

        /// <summary>
        /// Gets or sets the name of the variable.
        /// </summary>
        public string ParameterName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the variable applies.
        /// </summary>
        public bool IsApplicable { get; set; }

        /// <summary>
        /// Gets or sets the ids of the first-level locations the variable is assigned to.
        /// </summary>
        public List<int> AssignedLevelOneLocation { get; set; }
    }
}
