namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// A schedule whose dates are previewed or saved.
    /// </summary>
    public class ScheduleDefinitionModel
    {
        /// <summary>
        /// Gets or sets the schedule id.
        /// </summary>
        public int ScheduleId { get; set; }

        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the frequency (see ScheduleFrequency).
        /// </summary>
        public short ScheduleFrequencyId { get; set; }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Gets or sets the time of day the schedule runs.
        /// </summary>
        public TimeSpan ExecutionTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the schedule is enabled.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the interval in days.
        /// </summary>
        public short? DailyInterval { get; set; }

        /// <summary>
        /// Gets or sets the days of the week, Monday first.
        /// </summary>
        public bool[] DayOfWeek { get; set; }

        /// <summary>
        /// Gets or sets how many times the schedule may run.
        /// </summary>
        public short? AllowedNoOfOccurrences { get; set; }

        /// <summary>
        /// Gets or sets how many times a day the schedule runs.
        /// </summary>
        public short? OccurrenceCount { get; set; }

        /// <summary>
        /// Gets or sets how many times the schedule has run.
        /// </summary>
        public short NumOfExecutions { get; set; }
    }
}
