/*
 * Holds one row of result overview counts per test: pass, caution, fail and untested, along with
 * the pass rate and cumulative percentage.
 */
namespace Torrador.Healthcare.Spark.Data.SchedulePdf
{
    public class ResultsOverviewEntity
    {
        public string TestOrder { get; set; }
        public int TestCount { get; set; }
        public int PassCount { get; set; }
        public int CautionCount { get; set; }
        public int FailCount { get; set; }
        public int UntestedCount { get; set; }
        public double CumulativePercentage { get; set; }
        public double PassRate { get; set; }
        public string TestName { get; set; } 
    }
}
