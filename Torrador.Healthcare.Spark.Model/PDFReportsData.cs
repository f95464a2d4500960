namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The report details read for a PDF report.
    /// </summary>
    public class PDFReportsData
    {
        /// <summary>
        /// Gets or sets the report details.
        /// </summary>
        public ReportDetailsModel ReportDetails { get; set; }
    }
}
