/*
 * Day choices for a yearly schedule, with the same members, values and Descriptions as
 * ScheduleDayWeekMonthly: Day 0, Saturday 1 through Friday 7, Weekday 8.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public enum ScheduleDayWeekYearly
    {
        [Description("Schedule_Day")]
        Day,

        [Description("Schedule_Sat")]
        Saturday,

        [Description("Schedule_Sun")]
        Sunday,

        /// <summary>
        /// Monday is 3, not System.DayOfWeek's 1, so a cast between the two shifts the day.
        /// </summary>
        [Description("Schedul_Mon")]
        Monday,

        [Description("Schedule_Tue")]
        Tuesday,

        [Description("Schedule_Wed")]
        Wednesday,

        [Description("Schedule_Thur")]
        Thursday,

        [Description("Schedule_Fri")]
        Friday,

        [Description("Schedule_Weekday")]
        Weekday
    }
}
