namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The date options of a saved report filter (values of GetSelectedDateRange).
    /// </summary>
    public enum DateOptions
    {
        /// <summary>
        /// Today.
        /// </summary>
        Before1_Day = 1,

        /// <summary>
        /// The current week.
        /// </summary>
        Last_7_Days = 3,

        /// <summary>
        /// The current month.
        /// </summary>
        Last_30_Days = 5,

        /// <summary>
        /// The current quarter.
        /// </summary>
        Last_180_Days = 7,

        /// <summary>
        /// The saved date range itself.
        /// </summary>
        All = 11
    }
}
