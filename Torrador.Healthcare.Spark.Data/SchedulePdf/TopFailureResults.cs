/*
 * Holds one test point's failed and total test counts, its fail percentage, its trend text, a
 * nullable fail average and its plan name.
 */
namespace Torrador.Healthcare.Spark.Data.SchedulePdf
{
    public class TopFailureResults
    {
        public string TestPointName { get; set; }
        public int FailedCount { get; set; }
        public int TotalTest { get; set; }
        public double FailedPercentage { get; set; }
        public string TrendValue{ get; set; }
        public double? FailAverage { get; set; }
        public string TestPlanName { get; set; }
    }
}
