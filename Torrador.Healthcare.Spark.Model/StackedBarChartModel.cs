namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// One bar of a stacked bar chart: pass, caution, fail and undefined counts of a category.
    /// </summary>
    public class StackedBarChartModel
    {
        /// <summary>
        /// Gets or sets the id of the category.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the short name of the category.
        /// </summary>
        public string CategoryDisplayName { get; set; }

        /// <summary>
        /// Gets or sets the full name of the category.
        /// </summary>
        public string CategoryFullName { get; set; }

        /// <summary>
        /// Gets or sets the passed count.
        /// </summary>
        public int PassedCount { get; set; }

        /// <summary>
        /// Gets or sets the caution count.
        /// </summary>
        public int CautionCount { get; set; }

        /// <summary>
        /// Gets or sets the failed count.
        /// </summary>
        public int FailedCount { get; set; }

        /// <summary>
        /// Gets or sets the undefined count.
        /// </summary>
        public int UndefinedCount { get; set; }

        /// <summary>
        /// Gets or sets the passed share in percent.
        /// </summary>
        public double PassedPercentage { get; set; }

        /// <summary>
        /// Gets or sets the caution share in percent.
        /// </summary>
        public double CautionPercentage { get; set; }

        /// <summary>
        /// Gets or sets the failed share in percent.
        /// </summary>
        public double FailedPercentage { get; set; }

        /// <summary>
        /// Gets or sets the undefined share in percent.
        /// </summary>
        public double UndefinedPercentage { get; set; }
    }
}
