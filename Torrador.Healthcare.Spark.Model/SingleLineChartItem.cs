namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// One point of a test point's line chart.
    /// </summary>
    public class SingleLineChartItem
    {
        /// <summary>
        /// Gets or sets the result date.
        /// </summary>
        public DateTime? ResultDate { get; set; }

        /// <summary>
        /// Gets or sets the result date as text.
        /// </summary>
        public string ResultDateString { get; set; }

        /// <summary>
        /// Gets or sets the result value.
        /// </summary>
        public double ResultValue { get; set; }
    }
}
