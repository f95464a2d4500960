/*
 * Marks the weekdays a schedule runs on, one nullable flag per day starting at Monday, linked to
 * its ScheduleDefinitionMaster by OrganizationId and ScheduleId and through its ScheduleDaysOfWeek
 * property.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class ScheduleDaysOfWeek
    {
        public int OrganizationId { get; set; }
        public int ScheduleId { get; set; }
        public Nullable<bool> Monday { get; set; }
        public Nullable<bool> Tuesday { get; set; }
        public Nullable<bool> Wednesday { get; set; }
        public Nullable<bool> Thursday { get; set; }
        public Nullable<bool> Friday { get; set; }
        public Nullable<bool> Saturday { get; set; }
        public Nullable<bool> Sunday { get; set; }
    }
}
