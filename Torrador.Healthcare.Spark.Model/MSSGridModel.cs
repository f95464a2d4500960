namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// The missed sample schedule grid of the dashboard.
    /// </summary>
    public class MSSGridModel
    {
        /// <summary>
        /// Gets or sets the day columns.
        /// </summary>
        public List<MSSColumnModel> ColumnList { get; set; }

        /// <summary>
        /// Gets or sets the rows.
        /// </summary>
        public List<MSSRowModel> Rows { get; set; }

        /// <summary>
        /// Gets or sets the message shown instead of the grid when the filter does not allow it.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
