using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A scheduled sample plan date that was missed.
    /// </summary>
    public class MissedScheduleDetailEntity
    {
        /// <summary>
        /// The schedule id.
        /// </summary>
        public int ScheduleId { get; set; }

        /// <summary>
        /// The schedule date.
        /// </summary>
        public DateTime ScheduleDate { get; set; }

        /// <summary>
        /// The sample plan id.
        /// </summary>
        public int SamplePlanId { get; set; }

        /// <summary>
        /// The sample plan name.
        /// </summary>
        public string SamplePlanName { get; set; }
    }
}
