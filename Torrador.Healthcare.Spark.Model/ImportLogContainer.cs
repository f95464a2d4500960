namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// One message of a data import: the row, column and file it concerns and whether it stops the import.
    /// </summary>
    public class ImportLogContainer
    {
        /// <summary>
        /// Gets or sets the file the message concerns.
        /// </summary>
        public string FileType { get; set; }

        /// <summary>
        /// Gets or sets the row the message concerns.
        /// </summary>
        public int? RowNo { get; set; }

        /// <summary>
        /// Gets or sets the column the message concerns.
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the details written to the import log.
        /// </summary>
        public string LoggingInformation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the message stops the import.
        /// </summary>
        public bool IsFatal { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the row was imported.
        /// </summary>
        public bool ImportAction { get; set; }
    }
}
