namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// One row of the result overview of a report: the counts of one test round.
    /// </summary>
    public class AllResultOverviewModel
    {
        /// <summary>
        /// Gets or sets the test round (1 is the first test).
        /// </summary>
        public int TestOrder { get; set; }

        /// <summary>
        /// Gets or sets the display name of the round.
        /// </summary>
        public string TestName { get; set; }

        /// <summary>
        /// Gets or sets the number of tests.
        /// </summary>
        public int TestCount { get; set; }

        /// <summary>
        /// Gets or sets the number of passed tests.
        /// </summary>
        public int PassCount { get; set; }

        /// <summary>
        /// Gets or sets the number of tests in caution.
        /// </summary>
        public int CautionCount { get; set; }

        /// <summary>
        /// Gets or sets the number of failed tests.
        /// </summary>
        public int FailCount { get; set; }

        /// <summary>
        /// Gets or sets the number of untested points.
        /// </summary>
        public int UntestedCount { get; set; }

        /// <summary>
        /// Gets or sets the cumulative percentage of the round.
        /// </summary>
        public double? CumulativePercentage { get; set; }
    }
}
