using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// The filter of a result search, and a sample plan or tester of its lists.
    /// </summary>
    public class ResultsViewModel
    {
        /// <summary>
        /// The test plan id.
        /// </summary>
        public int TestPlanId { get; set; }

        /// <summary>
        /// The test plan name.
        /// </summary>
        public string TestPlanName { get; set; }

        /// <summary>
        /// The tester id.
        /// </summary>
        public int TesterId { get; set; }

        /// <summary>
        /// The tester name.
        /// </summary>
        public string TesterName { get; set; }

        /// <summary>
        /// The test method id.
        /// </summary>
        public short TestMethodId { get; set; }

        /// <summary>
        /// The test method name.
        /// </summary>
        public string TestMethodName { get; set; }

        /// <summary>
        /// The location id.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// The start date.
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// The end date.
        /// </summary>
        public DateTime EndDate { get; set; }
    }
}
