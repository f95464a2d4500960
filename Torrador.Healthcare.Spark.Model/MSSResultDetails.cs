namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// One cell of the missed sample schedule grid: the result of a test point on a day.
    /// </summary>
    public class MSSResultDetails
    {
        /// <summary>
        /// Gets or sets the result (-1 when no test was done that day).
        /// </summary>
        public short Result { get; set; }

        /// <summary>
        /// Gets or sets the text shown in the cell.
        /// </summary>
        public string ResultValue { get; set; }
    }
}
