namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// A month of the first-pass trend with its pass rate: one row of the report's table.
    /// </summary>
    public class MonthPassRate<TMonthValue, TPassRate>
    {
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public MonthPassRate(TMonthValue monthValue, TPassRate passRate)
        {
            this.MonthValue = monthValue;
            this.PassRate = passRate;
        }

        /// <summary>
        /// Gets the month's label.
        /// </summary>
        public TMonthValue MonthValue { get; private set; }

        /// <summary>
        /// Gets the pass rate.
        /// </summary>
        public TPassRate PassRate { get; private set; }
    }
}
