/*
 * Whether a report is run manually (1) or automatically (2).
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public enum ScheduleType
    {
        [Description("Manual Report")]
        Manual = 1,
        [Description("Automatic Report")]
        Auto = 2
    }
}
