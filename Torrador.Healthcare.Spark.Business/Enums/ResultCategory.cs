namespace Torrador.Healthcare.Spark.Common.Constant
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// The additional result filter codes of a saved report (as Common.TestResult).
    /// </summary>
    public enum ResultCategory
    {
        /// <summary>
        /// Passed results.
        /// </summary>
        AdjustedPass = TestResult.Pass,

        /// <summary>
        /// Caution results.
        /// </summary>
        AdjustedCaution = TestResult.Caution,

        /// <summary>
        /// Failed results.
        /// </summary>
        AdjustedFail = TestResult.Fail
    }
}
