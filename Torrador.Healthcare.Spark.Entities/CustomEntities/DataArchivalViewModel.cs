using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A data archival request as the archival list shows it.
    /// </summary>
    public class DataArchivalViewModel
    {
        /// <summary>
        /// The start date.
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// The end date.
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// The schedule on.
        /// </summary>
        public DateTime ScheduleOn { get; set; }

        /// <summary>
        /// The first and last name of the user who asked for it.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// The archival status.
        /// </summary>
        public short ArchivalStatus { get; set; }

        /// <summary>
        /// The is alive.
        /// </summary>
        public bool IsAlive { get; set; }

        /// <summary>
        /// The names of the archived sample plans.
        /// </summary>
        public string SamplePlanName { get; set; }

        /// <summary>
        /// The created date.
        /// </summary>
        public DateTime CreatedDate { get; set; }
    }
}
