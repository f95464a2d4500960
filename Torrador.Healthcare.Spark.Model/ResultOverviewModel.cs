namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// One bar of the result overview chart.
    /// </summary>
    public class ResultOverviewModel
    {
        /// <summary>
        /// Gets or sets the test number (first or final test).
        /// </summary>
        public short TestNumber { get; set; }

        /// <summary>
        /// Gets or sets the test name.
        /// </summary>
        public string TestName { get; set; }

        /// <summary>
        /// Gets or sets the number of test points.
        /// </summary>
        public int PointsCount { get; set; }

        /// <summary>
        /// Gets or sets the share of test points in percent.
        /// </summary>
        public double PointsPercentage { get; set; }

        /// <summary>
        /// Gets or sets the chart data.
        /// </summary>
        public List<StackedBarChartModel> ResultGraph { get; set; }
    }
}
