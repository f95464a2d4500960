namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The test counts of the dashboard.
    /// </summary>
    public class TestSummaryModel
    {
        /// <summary>
        /// Gets or sets the number of tests.
        /// </summary>
        public int TestedCount { get; set; }

        /// <summary>
        /// Gets or sets the passed count.
        /// </summary>
        public int PasssedCount { get; set; }

        /// <summary>
        /// Gets or sets the caution count.
        /// </summary>
        public int CautionCount { get; set; }

        /// <summary>
        /// Gets or sets the failed count.
        /// </summary>
        public int FailedCount { get; set; }
    }
}
