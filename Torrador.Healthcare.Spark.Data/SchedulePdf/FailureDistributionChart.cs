/*
 * Holds one test's point count and its failed and other counts, with matching percentages.
 */
namespace Torrador.Healthcare.Spark.Data.SchedulePdf
{
    public class FailureDistributionChart
    {
        public string TestName { get; set; }
        public int PointsCount { get; set; }
        public int FailedCount { get; set; }
        public int OtherCount { get; set; }
        public double FailedPercentage { get; set; }
        public double OtherPercentage { get; set; }
    }
}
