namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// A test point with its failures, for the top failures chart and report.
    /// </summary>
    public class TopFailuresModel
    {
        /// <summary>
        /// Gets or sets the row id.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the result id.
        /// </summary>
        public long ResultId { get; set; }

        /// <summary>
        /// Gets or sets the unique id of the test point.
        /// </summary>
        public string TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the test point name.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// Gets or sets the test type name.
        /// </summary>
        public string TestTypeName { get; set; }

        /// <summary>
        /// Gets or sets the display order of the test type.
        /// </summary>
        public int? TestTypeOrder { get; set; }

        /// <summary>
        /// Gets or sets the location id.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Gets or sets the first level location name.
        /// </summary>
        public string LevelOneLocationName { get; set; }

        /// <summary>
        /// Gets or sets the full location path.
        /// </summary>
        public string HierarchicalLocationName { get; set; }

        /// <summary>
        /// Gets or sets the sample plan names.
        /// </summary>
        public string TestPlanName { get; set; }

        /// <summary>
        /// Gets or sets the sample plan names.
        /// </summary>
        public List<string> SpNames { get; set; }

        /// <summary>
        /// Gets or sets the number of tests.
        /// </summary>
        public int TotalTest { get; set; }

        /// <summary>
        /// Gets or sets the failed count.
        /// </summary>
        public int FailedCount { get; set; }

        /// <summary>
        /// Gets the failed share of the tests in percent, to two decimals.
        /// </summary>
        public double FailedPercentage
        {
            get { return this.TotalTest == 0 ? 0 : System.Math.Round(this.FailedCount * 100.0 / this.TotalTest, 2); }
        }

        /// <summary>
        /// Gets or sets the average failed value.
        /// </summary>
        public double? FailAverage { get; set; }

        /// <summary>
        /// Gets or sets the fail threshold.
        /// </summary>
        public decimal? FailThreshold { get; set; }

        /// <summary>
        /// Gets or sets the threshold type.
        /// </summary>
        public short ThresholdType { get; set; }

        /// <summary>
        /// Gets or sets the trend.
        /// </summary>
        public string TrendValue { get; set; }

        /// <summary>
        /// Gets or sets the first test results for the chart.
        /// </summary>
        public List<short?> firstTestGraphResult { get; set; }

        /// <summary>
        /// Gets or sets the first test values for the chart.
        /// </summary>
        public List<double?> firstTestGraphResultValue { get; set; }
    }
}
