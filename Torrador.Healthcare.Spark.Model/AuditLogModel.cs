namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// One entry of the audit log list.
    /// </summary>
    public class AuditLogModel
    {
        /// <summary>
        /// Gets or sets the id of the audit log entry.
        /// </summary>
        public long AuditLogId { get; set; }

        /// <summary>
        /// Gets or sets the full name of the user who made the change.
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// Gets or sets the name of the changed module.
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// Gets or sets the date of the change.
        /// </summary>
        public DateTime Date { get; set; }
    }
}
