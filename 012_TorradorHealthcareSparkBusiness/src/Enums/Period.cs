namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Dashboard time periods of the trend analysis (Day, Week, Month as Common.DashboardTimePeriod).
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
        /// A month.
        /// </summary>
        Month = 3,

        /// <summary>
        /// A quarter.
        /// </summary>
        Quarter = 4,

        /// <summary>
        /// Half a year.
        /// </summary>
        HalfYear = 5
    }
}
