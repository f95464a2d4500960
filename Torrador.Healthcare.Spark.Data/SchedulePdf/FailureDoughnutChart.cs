/*
 * Holds the total result count and the fail counts for first tests and retests.
 */
namespace Torrador.Healthcare.Spark.Data.SchedulePdf
{
    public class FailureDoughnutChart
    {
        public int TotalResults { get; set; }
        public int TotalFirstTestFailResults { get; set; }
        public int TotalRetestFailResults { get; set; }
    }
}
