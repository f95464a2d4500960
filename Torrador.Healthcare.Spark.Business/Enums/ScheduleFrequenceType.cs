namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Schedule frequencies with a fixed time or week (ScheduleDefinition.ScheduleFrequencyId, as the Scheduler reads it).
    /// </summary>
    public enum ScheduleFrequenceType
    {
        /// <summary>
        /// Daily, at fixed times of the day (the Scheduler steps back an hour and on by the times' span).
        /// </summary>
        FixedTime = 1,

        /// <summary>
        /// Weekly.
        /// </summary>
        FixedWeekly = 2
    }
}
