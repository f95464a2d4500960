namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Schedule frequencies with a fixed time or week (ScheduleDefinition.ScheduleFrequencyId, as the Scheduler reads it).
    /// </summary>
    public enum ScheduleFrequenceType
    {
        /// <summary>
        /// One time only.
        /// </summary>
        FixedTime = 4,

        /// <summary>
        /// Weekly.
        /// </summary>
        FixedWeekly = 2
    }
}
