using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// One changed field of an audit log entry.
    /// </summary>
    public class AuditLogDetailEntity
    {
        /// <summary>
        /// When the change was made, in UTC.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// The table the changed row belongs to.
        /// </summary>
        public string EntityName { get; set; }

        /// <summary>
        /// The changed field.
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// The kind of change (added, modified or deleted).
        /// </summary>
        public string OperationType { get; set; }

        /// <summary>
        /// The value before the change.
        /// </summary>
        public string OldValue { get; set; }

        /// <summary>
        /// The value after the change.
        /// </summary>
        public string NewValue { get; set; }

        /// <summary>
        /// The entry's root field.
        /// </summary>
        public string RootField { get; set; }

        /// <summary>
        /// The key of the changed row.
        /// </summary>
        public string PrimaryField { get; set; }

        /// <summary>
        /// Whether the change is shown to users.
        /// </summary>
        public bool Display { get; set; }
    }
}
