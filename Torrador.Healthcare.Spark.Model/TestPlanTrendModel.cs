namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The pass trend of a sample plan in the printed report.
    /// </summary>
    public class TestPlanTrendModel
    {
        /// <summary>
        /// Gets or sets the sample plan id.
        /// </summary>
        public int? TestPlanId { get; set; }

        /// <summary>
        /// Gets or sets the sample plan name.
        /// </summary>
        public string TestPlanName { get; set; }

        /// <summary>
        /// Gets or sets the pass percentage.
        /// </summary>
        public double PassPercentage { get; set; }

        /// <summary>
        /// Gets or sets the trend.
        /// </summary>
        public short TrendByTestPlan { get; set; }
    }
}
