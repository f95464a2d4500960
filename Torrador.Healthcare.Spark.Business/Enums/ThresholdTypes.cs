namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Threshold kinds of a test method.
    /// </summary>
    public enum ThresholdTypes
    {
        /// <summary>
        /// Thresholds set per test point.
        /// </summary>
        Individual = 1
    }
}
