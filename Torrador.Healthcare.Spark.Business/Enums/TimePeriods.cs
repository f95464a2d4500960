namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Report time periods (OneDay, OneWeek, OneMonth as Common.DashboardTimePeriod).
    /// </summary>
    public enum TimePeriods
    {
        /// <summary>
        /// No limit.
        /// </summary>
        All = 0,

        /// <summary>
        /// A day.
        /// </summary>
        OneDay = 1,

        /// <summary>
        /// A week.
        /// </summary>
        OneWeek = 2,

        /// <summary>
        /// A month.
        /// </summary>
        OneMonth = 3,

        /// <summary>
        /// Six months.
        /// </summary>
        SixMonths = 6
    }
}
