/*
 * Week choice for a yearly schedule, with the same zero-based values as ScheduleWeekMonthly: First
 * 0 to Last 4.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public enum ScheduleWeekYearly
    {
        [Description("ScheduleWeek_First")]
        First = 0,

        [Description("ScheduleWeek_Second")]
        Second,

        [Description("ScheduleWeek_Third")]
        Third,

        [Description("ScheduleWeek_Fourth")]
        Fourth,

        [Description("ScheduleWeek_Last")]
        Last
    }
}
