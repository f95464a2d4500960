namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    using System;

    /// <summary>
    /// A schedule as the business Scheduler reads it to work out the next execution date
    /// (ScheduleService fills it from a ScheduleDefinitionModel).
    /// </summary>
    public class ScheduleDefinition
    {
        /// <summary>The schedule.</summary>
        public int ScheduleId { get; set; }

        /// <summary>The organization.</summary>
        public int OrganizationId { get; set; }

        /// <summary>1 daily, 2 weekly, 3 monthly, 4 one time only.</summary>
        public short ScheduleFrequencyId { get; set; }

        /// <summary>The first execution date.</summary>
        public DateTime StartDate { get; set; }

        /// <summary>The last date, if any.</summary>
        public DateTime? EndDate { get; set; }

        /// <summary>The time of day of an execution.</summary>
        public TimeSpan ExecutionTime { get; set; }

        /// <summary>Whether the schedule runs.</summary>
        public bool IsEnabled { get; set; }

        /// <summary>Days (daily), weeks (weekly) or months (monthly) between executions.</summary>
        public short? DailyInterval { get; set; }

        /// <summary>The weekdays of a weekly schedule.</summary>
        public ScheduleDaysOfWeek DaysOfWeek { get; set; }

        /// <summary>The number of executions allowed; null or 0 for no limit.</summary>
        public short? AllowedNoOfOccurrances { get; set; }

        /// <summary>The number of executions within one interval of a daily schedule.</summary>
        public int OccuranceCount { get; set; }

        /// <summary>The number of executions so far.</summary>
        public short NumOfExecutions { get; set; }
    }
}
