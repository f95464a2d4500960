/*
 * Holds one scheduled archival run for an organization: the date range it covers, when it is
 * scheduled, the sample plan, its status and its creation stamps.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class ArchivalMaster
    {
        public int ArchivalId { get; set; }
        public int OrganizationId { get; set; }
        public System.DateTime StartDate { get; set; }
        public System.DateTime EndDate { get; set; }
        public System.DateTime ScheduleOn { get; set; }
        public string SamplePlan { get; set; }
        public short ArchivalStatus { get; set; }
        public bool IsAlive { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public int CreatedBy { get; set; }
    }
}
