namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// One period of the trend chart.
    /// </summary>
    public class TrendChartNewModel
    {
        /// <summary>
        /// Gets or sets the date of the period.
        /// </summary>
        public DateTime RDate { get; set; }

        /// <summary>
        /// Gets or sets the period as text.
        /// </summary>
        public string TimePeriod { get; set; }

        /// <summary>
        /// Gets or sets the number of days of the period.
        /// </summary>
        public int dateDiff { get; set; }

        /// <summary>
        /// Gets or sets the first value of the period.
        /// </summary>
        public double? Open { get; set; }

        /// <summary>
        /// Gets or sets the last value of the period.
        /// </summary>
        public double? Close { get; set; }

        /// <summary>
        /// Gets or sets the highest value of the period.
        /// </summary>
        public double? High { get; set; }

        /// <summary>
        /// Gets or sets the lowest value of the period.
        /// </summary>
        public double? Low { get; set; }

        /// <summary>
        /// Gets or sets the number of results of the period.
        /// </summary>
        public double Volume { get; set; }

        /// <summary>
        /// Gets or sets the result of the period.
        /// </summary>
        public double? Result { get; set; }

        /// <summary>
        /// Gets or sets the passed count.
        /// </summary>
        public double? Green { get; set; }

        /// <summary>
        /// Gets or sets the caution count.
        /// </summary>
        public double? Gray { get; set; }

        /// <summary>
        /// Gets or sets the failed count.
        /// </summary>
        public double? Red { get; set; }

        /// <summary>
        /// Gets or sets the first test pass rate.
        /// </summary>
        public string FirstTestPassRate { get; set; }

        /// <summary>
        /// Gets or sets the trend in percent.
        /// </summary>
        public string PercentTrend { get; set; }

        /// <summary>
        /// Gets or sets the average value.
        /// </summary>
        public string ResultAvgValue { get; set; }

        /// <summary>
        /// Gets or sets the trend.
        /// </summary>
        public string TrendValue { get; set; }
    }
}
