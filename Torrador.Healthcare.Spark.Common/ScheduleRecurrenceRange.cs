/*
 * When a recurring schedule stops: never (1), after a count of occurrences (2), or on a given end
 * date (3).
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public enum ScheduleRecurrenceRange
    {
        [Description("ScheduleRecurrenceRange_EndNever")]
        EndNever = 1,

        [Description("ScheduleRecurrenceRange_EndAfterOccurences")]
        EndAfterOccurences,

        [Description("ScheduleRecurrenceRange_EndByDate")]
        EndByDate
    }
}
