namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The outcome of saving a report.
    /// </summary>
    public class ReportSaveModel
    {
        /// <summary>
        /// Gets or sets the saved report filter id.
        /// </summary>
        public int ReportFilterId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the report mail was sent.
        /// </summary>
        public bool MailDispatchSuccess { get; set; }
    }
}
