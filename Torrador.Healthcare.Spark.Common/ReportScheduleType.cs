/*
 * Kind of item a schedule belongs to: a sample plan (1) or a report (2).
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public enum ReportScheduleType
    {
        [Description("SamplePlan")]
        SamplePlan = 1,

        [Description("Report")]
        Report = 2
    }
}
