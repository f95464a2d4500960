/*
 * Recurrence patterns a schedule can use, numbered from NoSchedule 0 through Yearly 4.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public enum SchedulePattern
    {
        /// <summary>
        /// Daily to Yearly follow implicitly, so 0 (NoSchedule or None) is the only value meaning
        /// no recurrence.
        /// </summary>
        [Description("SchedulePattern_NoSchedule")]
        NoSchedule = 0,

        [Description("SchedulePattern_Daily")]
        Daily,

        [Description("SchedulePattern_Weekly")]
        Weekly,

        [Description("SchedulePattern_Monthly")]
        Monthly,

        [Description("SchedulePattern_Yearly")]
        Yearly,

        /// <summary>
        /// The web app's name for NoSchedule.
        /// </summary>
        None = NoSchedule
    }
}
