namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A column of a table read from an MDB import file.
    /// </summary>
    public class MdbColumnAttributes
    {
        /// <summary>
        /// Gets or sets the column position.
        /// </summary>
        public int Ordinal { get; set; }

        /// <summary>
        /// Gets or sets the column name.
        /// </summary>
        public string ColumnName { get; set; }
    }
}
