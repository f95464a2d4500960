namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The header details printed on a report.
    /// </summary>
    public class ReportDetailsModel
    {
        /// <summary>
        /// Gets or sets the report name.
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who created the report.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets when the report was created.
        /// </summary>
        public string CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the sample plans of the report.
        /// </summary>
        public string SamplePlans { get; set; }

        /// <summary>
        /// Gets or sets the locations of the report.
        /// </summary>
        public string Locations { get; set; }

        /// <summary>
        /// Gets or sets the users of the report.
        /// </summary>
        public string Users { get; set; }

        /// <summary>
        /// Gets or sets the test types of the report.
        /// </summary>
        public string Testtypes { get; set; }

        /// <summary>
        /// Gets or sets the result range of the report.
        /// </summary>
        public string ResultRange { get; set; }

        /// <summary>
        /// Gets or sets the date range of the report.
        /// </summary>
        public string DateRange { get; set; }

        /// <summary>
        /// Gets or sets the cleaning chemicals of the report.
        /// </summary>
        public string CleaningChemicals { get; set; }

        /// <summary>
        /// Gets or sets the results of the report.
        /// </summary>
        public string Results { get; set; }

        /// <summary>
        /// Gets or sets the tests of the report.
        /// </summary>
        public string Tests { get; set; }

        /// <summary>
        /// Gets or sets the results title.
        /// </summary>
        public string ResultsTitle { get; set; }

        /// <summary>
        /// Gets or sets the test title.
        /// </summary>
        public string TestTitle { get; set; }
    }
}
