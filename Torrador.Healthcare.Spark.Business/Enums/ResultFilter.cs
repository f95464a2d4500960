namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Result filter values the dashboard sends (as Common.DashboardResult).
    /// </summary>
    public enum ResultFilter
    {
        /// <summary>
        /// Every result.
        /// </summary>
        All = (int)DashboardResult.All,

        /// <summary>
        /// Caution results.
        /// </summary>
        Caution = (int)DashboardResult.Caution
    }
}
