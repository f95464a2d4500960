namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// One day column of the missed sample schedule grid.
    /// </summary>
    public class MSSColumnModel
    {
        /// <summary>
        /// Gets or sets the day of the column.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Gets or sets the number of days in the grid's range.
        /// </summary>
        public int DayDifference { get; set; }
    }
}
