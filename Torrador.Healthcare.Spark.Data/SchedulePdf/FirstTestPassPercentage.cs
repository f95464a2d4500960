/*
 * Pairs a month label with a pass rate, both held as text.
 */
namespace Torrador.Healthcare.Spark.Data.SchedulePdf
{
    public class FirstTestPassPercentage
    {
        public string MonthValue { get; set; }
        public string PassRate { get; set; }
    }
}
