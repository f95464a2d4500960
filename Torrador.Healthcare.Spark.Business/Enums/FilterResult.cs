namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Result filter values the dashboard sends (as Common.DashboardResult).
    /// </summary>
    public enum FilterResult
    {
        /// <summary>
        /// Passed results.
        /// </summary>
        Pass = (short)DashboardResult.Passed,

        /// <summary>
        /// Caution results.
        /// </summary>
        Caution = (short)DashboardResult.Caution,

        /// <summary>
        /// Failed results.
        /// </summary>
        Fail = (short)DashboardResult.Failed
    }
}
