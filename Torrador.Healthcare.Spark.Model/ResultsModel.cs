namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// The search criteria of the edit result page.
    /// </summary>
    public class ResultsModel
    {
        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Gets or sets the location id.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Gets or sets the tester id.
        /// </summary>
        public int TesterId { get; set; }

        /// <summary>
        /// Gets or sets the test method id.
        /// </summary>
        public short TestMethodId { get; set; }

        /// <summary>
        /// Gets or sets the test method name.
        /// </summary>
        public string TestMethodName { get; set; }

        /// <summary>
        /// Gets or sets the sample plan id.
        /// </summary>
        public int TestPlanId { get; set; }
    }
}
