namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Trend of the pass rate that the logistic regression finds.
    /// </summary>
    public enum QualityTrend
    {
        /// <summary>
        /// Passes grow more likely.
        /// </summary>
        Improving = 1,

        /// <summary>
        /// Passes grow less likely.
        /// </summary>
        Worsening = 2,

        /// <summary>
        /// No significant change.
        /// </summary>
        Stable = 3
    }
}
