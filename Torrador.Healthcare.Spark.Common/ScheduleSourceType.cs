using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Values match ReportScheduleType: SamplePlan is 1 and Report is 2.
    /// </summary>
    public enum ScheduleSourceType
    {
        [Description("SamplePlan")]
        SamplePlan = 1,

        [Description("Report")]
        Report = 2,

        /// <summary>The business services' name for Report (the reports ExecuteScheduler runs).</summary>
        CleanTraceReport = Report
    }
}
