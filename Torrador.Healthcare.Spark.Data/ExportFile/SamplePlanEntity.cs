using Torrador.Healthcare.Spark.Data.ExportFile.CustomAttributeForExport;

namespace Torrador.Healthcare.Spark.Data.ExportFile
{
    /// <summary>
    /// Sample Plan Entity class
    /// </summary>
    public class SamplePlanEntity
    {
        /// <summary>
        /// Gets or sets the sample plan id.
        /// </summary>
        /// <value>
        /// The sample plan id.
        /// </value>
        public string SamplePlanId { get; set; }

        /// <summary>
        /// Gets or sets the name of the sample plan.
        /// </summary>
        /// <value>
        /// The name of the sample plan.
        /// </value>
        public string SamplePlanName { get; set; }

        /// <summary>
        /// Gets or sets the sample plan created date.
        /// </summary>
        /// <value>
        /// The sample plan created date.
        /// </value>
        public string SpCreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the sample plan created by.
        /// </summary>
        /// <value>
        /// The sample plan created by.
        /// </value>
        public string SpCreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the sample plan schedule.
        /// </summary>
        /// <value>
        /// The sample plan schedule.
        /// </value>
        public string SpSchedule { get; set; }

        /// <summary>
        /// Gets or sets the sample plan status.
        /// </summary>
        /// <value>
        /// The sample plan status.
        /// </value>
        [MapSamplePlanStatus(true)]
        public string Status { get; set; }
    }
}
