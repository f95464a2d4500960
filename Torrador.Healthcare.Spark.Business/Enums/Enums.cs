namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Enumerations of the scheduled PDF reports.
    /// </summary>
    public static class Enums
    {
        /// <summary>
        /// Result filter values of a scheduled PDF report (as Common.DashboardResult).
        /// </summary>
        public enum SPResultFilterID
        {
            /// <summary>
            /// Passed results.
            /// </summary>
            Pass = DashboardResult.Passed,

            /// <summary>
            /// Caution results.
            /// </summary>
            Caution = DashboardResult.Caution,

            /// <summary>
            /// Failed results.
            /// </summary>
            Fail = DashboardResult.Failed
        }
    }
}
