using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// One audit log entry as the audit log list shows it: who did what, and when.
    /// </summary>
    public class AuditLogEntity
    {
        /// <summary>
        /// The audit log entry's id.
        /// </summary>
        public long AuditLogId { get; set; }

        /// <summary>
        /// The first and last name of the user who made the change.
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// The module the change was made in (the entry's description).
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// When the change was made, in UTC.
        /// </summary>
        public DateTime Date { get; set; }
    }
}
