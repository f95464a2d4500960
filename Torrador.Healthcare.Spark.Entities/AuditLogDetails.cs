/*
 * Holds one changed field of an audit log entry; ChangeTrack.GetChanges fills every field here but
 * Id and AuditLogId.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class AuditLogDetails
    {
        public long Id { get; set; }
        public long AuditLogId { get; set; }
        public string TableName { get; set; }
        public string FieldName { get; set; }
        public string OperationType { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        /// <summary>
        /// The key as its names, a "~" and its values, each list joined by commas.
        /// </summary>
        public string PrimaryField { get; set; }
        public bool Display { get; set; }
    }
}
