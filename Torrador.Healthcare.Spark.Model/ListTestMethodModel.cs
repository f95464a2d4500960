namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// A test of a test point in a sample plan, with its thresholds.
    /// </summary>
    public class ListTestMethodModel
    {
        /// <summary>
        /// Gets or sets the id of the test point.
        /// </summary>
        public int TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the name of the test point.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// Gets or sets the id of the test.
        /// </summary>
        public short TestMethodId { get; set; }

        /// <summary>
        /// Gets or sets the name of the test.
        /// </summary>
        public string TestMethodName { get; set; }

        /// <summary>
        /// Gets or sets the pass threshold.
        /// </summary>
        public string PassThreshold { get; set; }

        /// <summary>
        /// Gets or sets the fail threshold.
        /// </summary>
        public string FailThreshold { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the test point overrides the thresholds.
        /// </summary>
        public bool IsThresholdOverridden { get; set; }
    }
}
