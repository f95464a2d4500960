/*
 * How often a schedule repeats: daily (1), weekly (2) or monthly (3).
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public enum ScheduleFrequency
    {
        [Description("Daily")]
        Daily = 1,
        [Description("Weekly")]
        Weekly = 2,
        [Description("Monthly")]
        Monthly = 3
    }
}
