/*
 * Holds the header of an audit log entry: the key of the changed item, a description, the root
 * field, and who acted and when.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class AuditLogMaster
    {
        public long AuditLogId { get; set; }
        public int KeyId { get; set; }
        public string Description { get; set; }
        public string RootField { get; set; }
        public System.DateTime ActionDate { get; set; }
        public int ActionBy { get; set; }
    }
}
