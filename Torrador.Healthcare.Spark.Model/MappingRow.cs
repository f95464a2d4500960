namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// One column mapping of an import file: the application column and the file column(s) chosen for it.
    /// </summary>
    public class MappingRow
    {
        /// <summary>
        /// Gets or sets the application column name.
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// Gets or sets the file columns chosen for the column.
        /// </summary>
        public List<string> Choices { get; set; }

        /// <summary>
        /// Gets or sets the index of the chosen file column in the column list.
        /// </summary>
        public int SelectedValue { get; set; }
    }
}
