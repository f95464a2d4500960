namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// One changed field of an audit log entry.
    /// </summary>
    public class AuditLogDetailModel
    {
        /// <summary>
        /// Gets or sets the date of the change (UTC).
        /// </summary>
        public DateTime ActionDate { get; set; }

        /// <summary>
        /// Gets or sets the date of the change as shown to the user.
        /// </summary>
        public string DisplayDate { get; set; }

        /// <summary>
        /// Gets or sets the name of the changed table.
        /// </summary>
        public string EntityName { get; set; }

        /// <summary>
        /// Gets or sets the name of the changed field.
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// Gets or sets the operation (insert, update, delete).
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

        /// <summary>
        /// Gets or sets the key field of the changed row.
        /// </summary>
        public string PrimaryField { get; set; }

        /// <summary>
        /// Gets or sets the root field of the audit log entry.
        /// </summary>
        public string RootField { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the change is shown.
        /// </summary>
        public bool Display { get; set; }
    }
}
