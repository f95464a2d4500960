namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// The first test summary of a report: initial tests by result, failed retests and all tests.
    /// </summary>
    public class FirstTestSummaryModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FirstTestSummaryModel"/> class.
        /// </summary>
        public FirstTestSummaryModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FirstTestSummaryModel"/> class with its counts.
        /// </summary>
        /// <param name="initialTestsCount">The number of first tests.</param>
        /// <param name="initialPassTestsCount">The number of passed first tests.</param>
        /// <param name="initialCautionTestsCount">The number of first tests in caution.</param>
        /// <param name="initialFailTestsCount">The number of failed first tests.</param>
        /// <param name="retestFailCount">The number of failed retests.</param>
        /// <param name="totalTest">The number of all tests.</param>
        public FirstTestSummaryModel(int initialTestsCount, int initialPassTestsCount, int initialCautionTestsCount, int initialFailTestsCount, int retestFailCount, int totalTest)
        {
            this.InitialTestsCount = initialTestsCount;
            this.InitialPassTestsCount = initialPassTestsCount;
            this.InitialCautionTestsCount = initialCautionTestsCount;
            this.InitialFailTestsCount = initialFailTestsCount;
            this.RetestFailCount = retestFailCount;
            this.TotalTest = totalTest;
        }

        /// <summary>
        /// Gets or sets the number of first tests.
        /// </summary>
        public int InitialTestsCount { get; set; }

        /// <summary>
        /// Gets or sets the number of passed first tests.
        /// </summary>
        public int InitialPassTestsCount { get; set; }

        /// <summary>
        /// Gets or sets the number of first tests in caution.
        /// </summary>
        public int InitialCautionTestsCount { get; set; }

        /// <summary>
        /// Gets or sets the number of failed first tests.
        /// </summary>
        public int InitialFailTestsCount { get; set; }

        /// <summary>
        /// Gets or sets the number of failed retests.
        /// </summary>
        public int RetestFailCount { get; set; }

        /// <summary>
        /// Gets or sets the number of all tests.
        /// </summary>
        public int TotalTest { get; set; }
    }
}
