namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// How report results are grouped by date (see DateGroupBy).
    /// </summary>
    public enum DateGroupingOption
    {
        /// <summary>
        /// A result for each day.
        /// </summary>
        ByDate = 1
    }
}
