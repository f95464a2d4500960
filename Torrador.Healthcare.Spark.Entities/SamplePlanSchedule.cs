/*
 * Records one dated occurrence of a schedule definition for an organization, with flags for
 * whether its scheduled and missing notifications were sent.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class SamplePlanSchedule
    {
        public int ReportScheduleId { get; set; }
        public int OrganizationId { get; set; }
        public int ScheduleDefinitionMasterId { get; set; }
        public System.DateTime ScheduleDate { get; set; }
        public bool IsMissingNotificationSend { get; set; }
        public bool IsScheduledNotificationSend { get; set; }
    }
}
