/*
 * Marks which weeks of the month a schedule runs in, with nullable flags named First, Second,
 * Third, Forth and Last.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class ScheduleWeeksOfMonth
    {
        public int OrganizationId { get; set; }
        public int ScheduleId { get; set; }
        public Nullable<bool> First { get; set; }
        public Nullable<bool> Second { get; set; }
        public Nullable<bool> Third { get; set; }
        public Nullable<bool> Forth { get; set; }
        public Nullable<bool> Last { get; set; }
    }
}
