namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// The contents of the files uploaded for a data import.
    /// </summary>
    public class ExcelFileUploadModel
    {
        /// <summary>
        /// Gets or sets the test point Excel file.
        /// </summary>
        public byte[] testPointData { get; set; }

        /// <summary>
        /// Gets or sets the sample plan Excel file.
        /// </summary>
        public byte[] testPlanData { get; set; }

        /// <summary>
        /// Gets or sets the test result Excel file.
        /// </summary>
        public byte[] testResultData { get; set; }

        /// <summary>
        /// Gets or sets the MDB (Access) file.
        /// </summary>
        public byte[] mdbFileData { get; set; }
    }
}
