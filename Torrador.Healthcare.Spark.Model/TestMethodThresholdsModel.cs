namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The thresholds of a test method at a test point.
    /// </summary>
    public class TestMethodThresholdsModel
    {
        /// <summary>
        /// Gets or sets the test method id.
        /// </summary>
        public int TestMethodId { get; set; }

        /// <summary>
        /// Gets or sets the test method name.
        /// </summary>
        public string TestMethodName { get; set; }

        /// <summary>
        /// Gets or sets the test type.
        /// </summary>
        public int TestType { get; set; }

        /// <summary>
        /// Gets or sets the threshold type.
        /// </summary>
        public int ThresholdType { get; set; }

        /// <summary>
        /// Gets or sets the pass threshold.
        /// </summary>
        public decimal? PassThreshold { get; set; }

        /// <summary>
        /// Gets or sets the fail threshold.
        /// </summary>
        public decimal? FailThreshold { get; set; }
    }
}
