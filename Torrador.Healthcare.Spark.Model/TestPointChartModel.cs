namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// The line chart of one test point.
    /// </summary>
    public class TestPointChartModel
    {
        /// <summary>
        /// Gets or sets the sample plan id.
        /// </summary>
        public int SamplePlanId { get; set; }

        /// <summary>
        /// Gets or sets the unique id of the test point.
        /// </summary>
        public string TestPointUniqueId { get; set; }

        /// <summary>
        /// Gets or sets the chart points.
        /// </summary>
        public List<SingleLineChartItem> LineChartData { get; set; }
    }
}
