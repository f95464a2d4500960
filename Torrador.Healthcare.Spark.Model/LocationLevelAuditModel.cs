namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// An audit entry for a change to a location level.
    /// </summary>
    public class LocationLevelAuditModel
    {
        /// <summary>
        /// Gets or sets the changed table.
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// Gets or sets the changed field.
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// Gets or sets the operation.
        /// </summary>
        public string OperationType { get; set; }

        /// <summary>
        /// Gets or sets the value before the change.
        /// </summary>
        public string OldValue { get; set; }

        /// <summary>
        /// Gets or sets the value after the change.
        /// </summary>
        public string NewValue { get; set; }
    }
}
