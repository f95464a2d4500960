/*
 * Months a schedule can run in, numbered 1 to 12 in calendar order.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public enum ScheduleMonth
    {
        /// <summary>
        /// Only January is set, and the rest follow by one, so December is 12 and each value
        /// matches DateTime.Month.
        /// </summary>
        [Description("Schedule_Jan")]
        January = 1,

        [Description("Schedule_Feb")]
        February,

        [Description("Schedule_Mar")]
        March,

        [Description("Schedul_Apr")]
        April,

        [Description("Schedule_May")]
        May,

        [Description("Schedule_Jun")]
        June,

        [Description("Schedule_Jul")]
        July,

        [Description("Schedule_Aug")]
        August,

        [Description("Schedule_Sep")]
        September,

        [Description("Schedule_Oct")]
        October,

        [Description("Schedule_Nov")]
        November,

        [Description("Schedule_Dec")]
        December
    }
}
