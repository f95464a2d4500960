namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// A data export request: the organization, the locations and the files wanted.
    /// </summary>
    public class ExportDataFileModel
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrgId { get; set; }

        /// <summary>
        /// Gets or sets the organization name.
        /// </summary>
        public string OrgnizationName { get; set; }

        /// <summary>
        /// Gets or sets the ids of the locations to export.
        /// </summary>
        public string Locations { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the sample plan file is wanted.
        /// </summary>
        public bool IsSampleFileExpected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the test point file is wanted.
        /// </summary>
        public bool IsTestPointFileExpected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the result file is wanted.
        /// </summary>
        public bool IsMainResultsExpected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the archived result file is wanted.
        /// </summary>
        public bool IsArchiveResultsExpected { get; set; }
    }
}
