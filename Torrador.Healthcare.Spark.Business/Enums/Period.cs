namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Dashboard time periods, numbered as Common.DashboardTimePeriod: 24 hours, 7 days, 30 days,
    /// 60 days, and Month for the dates the filter gives (DateRange), which GetDateRange also
    /// takes for a filter with no period (0).
    /// </summary>
    public enum Period
    {
        /// <summary>
        /// A day.
        /// </summary>
        Day = 1,

        /// <summary>
        /// A week.
        /// </summary>
        Week = 2,

        /// <summary>
        /// 30 days.
        /// </summary>
        Quarter = 3,

        /// <summary>
        /// 60 days.
        /// </summary>
        HalfYear = 4,

        /// <summary>
        /// The filter's own dates (DateRange).
        /// </summary>
        Month = 5
    }
}
