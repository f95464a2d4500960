using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// The counts of one test order of a PDF report.
    /// </summary>
    public class ResultOverviewEntity
    {
        /// <summary>
        /// The test order.
        /// </summary>
        public int TestOrder { get; set; }

        /// <summary>
        /// The test count.
        /// </summary>
        public int TestCount { get; set; }

        /// <summary>
        /// The pass count.
        /// </summary>
        public int PassCount { get; set; }

        /// <summary>
        /// The fail count.
        /// </summary>
        public int FailCount { get; set; }

        /// <summary>
        /// The caution count.
        /// </summary>
        public int CautionCount { get; set; }

        /// <summary>
        /// The untested count.
        /// </summary>
        public int UntestedCount { get; set; }

        /// <summary>
        /// The cumulative percentage.
        /// </summary>
        public Nullable<double> CumulativePercentage { get; set; }
    }
}
