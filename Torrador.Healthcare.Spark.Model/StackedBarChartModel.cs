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
        /// Gets the passed share in percent.
        /// </summary>
        public double PassedPercentage
        {
            get { return this.Share(this.PassedCount); }
        }

        /// <summary>
        /// Gets the caution share in percent.
        /// </summary>
        public double CautionPercentage
        {
            get { return this.Share(this.CautionCount); }
        }

        /// <summary>
        /// Gets the failed share in percent.
        /// </summary>
        public double FailedPercentage
        {
            get { return this.Share(this.FailedCount); }
        }

        /// <summary>
        /// Gets the undefined share in percent.
        /// </summary>
        public double UndefinedPercentage
        {
            get { return this.Share(this.UndefinedCount); }
        }

        private double Share(int count)
        {
            int total = this.PassedCount + this.CautionCount + this.FailedCount + this.UndefinedCount;
            return total == 0 ? 0 : count * 100.0 / total;
        }
    }
}
