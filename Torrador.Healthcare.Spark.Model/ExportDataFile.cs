namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The files of a data export, keyed by file name.
    /// </summary>
    public class ExportDataFile
    {
        /// <summary>
        /// Gets or sets the file contents by file name.
        /// </summary>
        public Dictionary<string, byte[]> ContentsBasedOnKeyAndValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the sample plan file is empty.
        /// </summary>
        public bool IsSamplePlanEmpty { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the test point file is empty.
        /// </summary>
        public bool IsTestPointEmpty { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the result file is empty.
        /// </summary>
        public bool IsResultEmpty { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the archived result file is empty.
        /// </summary>
        public bool IsResultArchivalEmpty { get; set; }
    }
}
