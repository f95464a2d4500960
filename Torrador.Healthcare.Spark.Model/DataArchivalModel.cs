namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// A data archival request and its state.
    /// </summary>
    public class DataArchivalModel
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the first result date to archive.
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Gets or sets the last result date to archive.
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Gets or sets when the archival runs.
        /// </summary>
        public DateTime ScheduleOn { get; set; }

        /// <summary>
        /// Gets or sets the ids of the sample plans to archive.
        /// </summary>
        public string SamplePlan { get; set; }

        /// <summary>
        /// Gets or sets the names of the sample plans to archive.
        /// </summary>
        public string SamplePlanName { get; set; }

        /// <summary>
        /// Gets or sets the status of the archival.
        /// </summary>
        public short ArchivalStatus { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the archival is still pending.
        /// </summary>
        public bool IsAlive { get; set; }

        /// <summary>
        /// Gets or sets the name of the user who asked for the archival.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who asked for the archival.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        public DateTime CreatedDate { get; set; }
    }
}
