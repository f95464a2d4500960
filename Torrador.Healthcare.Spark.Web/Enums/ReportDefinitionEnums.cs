using Torrador.Healthcare.Spark.Common;

namespace Torrador.Healthcare.Spark.Web
{
    /// <summary>
    /// The report kinds a saved report definition holds (values as Common.ReportType).
    /// </summary>
    public enum ReportTypes
    {
        rt_SummaryReport = (int)ReportType.MSSReport,
        rt_Trending = (int)ReportType.TrendReport,
        rt_BasicReport = (int)ReportType.RankingReport,
        rt_RawdataReport = (int)ReportType.ResultReport
    }

    /// <summary>
    /// The chart kinds of a summary report (values as Common.ChartType).
    /// </summary>
    public enum ChartTypes
    {
        ct_BarChart = (int)ChartType.Bar,
        ct_PieChart = (int)ChartType.Pie
    }

    /// <summary>
    /// The chart dimensions of a summary report.
    /// </summary>
    public enum ChartDimensions
    {
        cd_2DChart = 1,
        cd_3DChart = 2
    }

    /// <summary>
    /// How a report picks its test points (values as Common.ReportTestPointSelection).
    /// </summary>
    public enum TestPointSelection
    {
        tps_AllTestPoints = (int)ReportTestPointSelection.AllTestPoint,
        tps_BasedOnSamplePlan = (int)ReportTestPointSelection.BySamplePlan,
        tps_BasedOnLocation = (int)ReportTestPointSelection.ByLocation
    }

    /// <summary>
    /// The period a report covers (values as Common.ReportDateSelection).
    /// </summary>
    public enum DateSelection
    {
        ds_24Hour = (int)Common.ReportDateSelection.TwentyFourHours,
        ds_07days = (int)Common.ReportDateSelection.SevenDays,
        ds_30days = (int)Common.ReportDateSelection.ThirtyDays,
        ds_60days = (int)Common.ReportDateSelection.SixtyDays,
        ds_range = (int)Common.ReportDateSelection.DateRange
    }

    /// <summary>
    /// How a report groups test points (values as Common.TestPointGroupBy).
    /// </summary>
    public enum TestPointGroupBy
    {
        tpgb_RLU = (int)Common.TestPointGroupBy.RluByTestPoint,
        tpgb_Average = (int)Common.TestPointGroupBy.AverageByTestPoint
    }

    /// <summary>
    /// How a report groups dates (values as Common.DateGroupBy).
    /// </summary>
    public enum DateGroupBy
    {
        dgb_RLU = (int)Common.DateGroupBy.RluByDate,
        dgb_Average = (int)Common.DateGroupBy.AverageByDate
    }

    /// <summary>
    /// The moving period of averaged dates (values as Common.DateGroupPeriod).
    /// </summary>
    public enum DateGroupPeriod
    {
        dgp_WeekMoving = (int)Common.DateGroupPeriod.Week,
        dgp_MonthMoving = (int)Common.DateGroupPeriod.Month,
        dgp_YearMoving = (int)Common.DateGroupPeriod.Year
    }

    /// <summary>
    /// Which results a report counts (values as Common.ResultCategory).
    /// </summary>
    public enum TestRetest
    {
        tr_All = (int)ResultCategory.AllTestIncludingRetest,
        tr_FirstTimeTest = (int)ResultCategory.FirstTimeTestOnly,
        tr_FirstTimeTestPass = (int)ResultCategory.FirstTimePassOnly
    }

    /// <summary>
    /// Whether a report runs by hand or on a schedule.
    /// </summary>
    public enum ReportScheduleType
    {
        rst_Manual = 1,
        rst_Automatic = 2
    }

    /// <summary>
    /// How often a scheduled report runs (values as Common.ScheduleFrequency).
    /// </summary>
    public enum SchedulingFrequency
    {
        sf_Daily = (int)ScheduleFrequency.Daily,
        sf_Weekly = (int)ScheduleFrequency.Weekly,
        sf_Monthly = (int)ScheduleFrequency.Monthly
    }
}
