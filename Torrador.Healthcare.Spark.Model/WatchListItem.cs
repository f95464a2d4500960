namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A test point on the dashboard's watch list.
    /// </summary>
    public class WatchListItem
    {
        /// <summary>
        /// Gets or sets the test point name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the number of failures.
        /// </summary>
        public int Count { get; set; }
    }
}
