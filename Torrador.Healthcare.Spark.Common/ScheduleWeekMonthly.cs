/*
 * Week of the month a schedule runs in, zero-based from First 0 through Fourth 3 to Last 4.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public enum ScheduleWeekMonthly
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
