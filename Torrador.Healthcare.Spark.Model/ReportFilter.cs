namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The report the signed-in user is about to print or e-mail.
    /// </summary>
    public class ReportFilter
    {
        /// <summary>
        /// Gets or sets the report id.
        /// </summary>
        public int ReportId { get; set; }

        /// <summary>
        /// Gets or sets the report name.
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        /// Gets or sets the report type.
        /// </summary>
        public short ReportType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the report is printed.
        /// </summary>
        public bool IsReportToPrint { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the report is attached to a mail.
        /// </summary>
        public bool IsToAttachWithMail { get; set; }

        /// <summary>
        /// Gets or sets the x axis label.
        /// </summary>
        public string LabelOfXAxis { get; set; }

        /// <summary>
        /// Gets or sets the y axis label.
        /// </summary>
        public string LabelOfYAxis { get; set; }
    }
}
