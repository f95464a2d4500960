namespace Torrador.Healthcare.Spark.Common.Constant
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// The result filter of a saved report (DEFAULT when none; the others as Common.DashboardResult).
    /// </summary>
    public enum ResultIndicator
    {
        /// <summary>
        /// No result filter.
        /// </summary>
        DEFAULT = 0,

        /// <summary>
        /// Every result.
        /// </summary>
        ALL = DashboardResult.All,

        /// <summary>
        /// Passed results.
        /// </summary>
        PASS = DashboardResult.Passed,

        /// <summary>
        /// Caution results.
        /// </summary>
        CAUTION = DashboardResult.Caution,

        /// <summary>
        /// Failed results.
        /// </summary>
        FAIL = DashboardResult.Failed
    }
}
