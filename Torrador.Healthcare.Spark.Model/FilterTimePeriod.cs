namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The time periods of the dashboard filter (DashboardFilter.TimePeriod).
    /// </summary>
    public enum FilterTimePeriod
    {
        /// <summary>
        /// The last 24 hours.
        /// </summary>
        TODAY = 1,

        /// <summary>
        /// The past 7 days.
        /// </summary>
        PAST_7_DAYS = 2,

        /// <summary>
        /// The past 30 days.
        /// </summary>
        PAST_30_DAYS = 3,

        /// <summary>
        /// The past 60 days.
        /// </summary>
        PAST_60_DAYS = 4,

        /// <summary>
        /// The custom date range.
        /// </summary>
        CUSTOM = 5
    }
}
