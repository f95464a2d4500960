/*
 * Holds one grid row: a test point's failed and total test counts, its fail percentage, its plan
 * and test type names, and its trend. FailAverage can be null.
 */
namespace Torrador.Healthcare.Spark.Data.SchedulePdf
{
    public class FailureGridEntity
    {
        public int FailedCount { get; set; }
        public int TotalTest { get; set; }
        public double FailedPercentage { get; set; }
        public string TestPointName { get; set; }
        public string TestPlanName { get; set; }
        public string TestTypeName { get; set; }
        public double? FailAverage { get; set; }
        public string TrendValue { get; set; }
    }
}
