using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// The heading details of a report.
    /// </summary>
    public class ReportDetailsEntity
    {
        /// <summary>
        /// The report name.
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        /// The created by.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// The created date.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// The sample plans.
        /// </summary>
        public string SamplePlans { get; set; }

        /// <summary>
        /// The locations.
        /// </summary>
        public string Locations { get; set; }

        /// <summary>
        /// The users.
        /// </summary>
        public string Users { get; set; }

        /// <summary>
        /// The testtypes.
        /// </summary>
        public string Testtypes { get; set; }

        /// <summary>
        /// The result range.
        /// </summary>
        public string ResultRange { get; set; }

        /// <summary>
        /// The date range.
        /// </summary>
        public string DateRange { get; set; }

        /// <summary>
        /// The cleaning chemicals.
        /// </summary>
        public string CleaningChemicals { get; set; }

        /// <summary>
        /// The results.
        /// </summary>
        public string Results { get; set; }

        /// <summary>
        /// The tests.
        /// </summary>
        public string Tests { get; set; }

        /// <summary>
        /// The test title.
        /// </summary>
        public string TestTitle { get; set; }

        /// <summary>
        /// The results title.
        /// </summary>
        public string ResultsTitle { get; set; }
    }
}
