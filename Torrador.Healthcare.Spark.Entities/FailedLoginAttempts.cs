/*
 * Holds one failed login as plain data: organization, login name, attempt type code and time.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class FailedLoginAttempts
    {
        public int Id { get; set; }
        public int OrganizationId { get; set; }
        public string LoginName { get; set; }
        public short AttemptType { get; set; }
        public System.DateTime LoginDateTime { get; set; }
    }
}
