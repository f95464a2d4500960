namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// The first test counts of a PDF report.
    /// </summary>
    public class FirstTestSummaryEntity
    {
        /// <summary>
        /// The initial tests count.
        /// </summary>
        public int InitialTestsCount { get; set; }

        /// <summary>
        /// The initial pass tests count.
        /// </summary>
        public int InitialPassTestsCount { get; set; }

        /// <summary>
        /// The initial caution tests count.
        /// </summary>
        public int InitialCautionTestsCount { get; set; }

        /// <summary>
        /// The initial fail tests count.
        /// </summary>
        public int InitialFailTestsCount { get; set; }

        /// <summary>
        /// The retest fail count.
        /// </summary>
        public int RetestFailCount { get; set; }

        /// <summary>
        /// The total test.
        /// </summary>
        public int TotalTest { get; set; }
    }
}
