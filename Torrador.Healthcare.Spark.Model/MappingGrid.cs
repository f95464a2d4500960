namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// The column mappings of one import file.
    /// </summary>
    public class MappingGrid
    {
        /// <summary>
        /// Gets or sets the uploaded file name.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the column mappings.
        /// </summary>
        public List<MappingRow> MappingEntry { get; set; }
    }
}
