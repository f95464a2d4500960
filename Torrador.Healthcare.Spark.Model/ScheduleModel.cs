namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The schedule of a sample plan as shown on its page.
    /// </summary>
    public class ScheduleModel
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
        /// Gets or sets the schedule name.
        /// </summary>
        public string ScheduleName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the schedule is enabled.
        /// </summary>
        public bool ScheduleIsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the pattern (daily, weekly, monthly).
        /// </summary>
        public short SchedulePatternType { get; set; }

        /// <summary>
        /// Gets or sets the daily interval in days.
        /// </summary>
        public int ScheduleDailyPatternDays { get; set; }

        /// <summary>
        /// Gets or sets how many times a day the plan is done.
        /// </summary>
        public int ScheduleDailyPatternTimes { get; set; }

        /// <summary>
        /// Gets or sets the days of the week, Monday first.
        /// </summary>
        public bool[] ScheduleWeeklyPattern { get; set; }

        /// <summary>
        /// Gets or sets the weekly interval.
        /// </summary>
        public int ScheduleWeeklyPatternRecurrCount { get; set; }

        /// <summary>
        /// Gets or sets the monthly interval.
        /// </summary>
        public int ScheduleMonthlyPatternRecurrCount { get; set; }

        /// <summary>
        /// Gets or sets the day of the week of a monthly pattern.
        /// </summary>
        public int ScheduleMonthlyDayWeek { get; set; }

        /// <summary>
        /// Gets or sets the week of the month of a monthly pattern.
        /// </summary>
        public int scheduleMonthlyOrder { get; set; }

        /// <summary>
        /// Gets or sets the day of the month of a monthly pattern.
        /// </summary>
        public short scheduleMonthlyPatternDayOfRecurrence { get; set; }

        /// <summary>
        /// Gets or sets the start date and time.
        /// </summary>
        public DateTime ScheduleStartDateTime { get; set; }

        /// <summary>
        /// Gets or sets the end date and time.
        /// </summary>
        public DateTime? ScheduleEndDateTime { get; set; }

        /// <summary>
        /// Gets or sets how the schedule ends (see ScheduleRecurrenceRange).
        /// </summary>
        public int ScheduleRecurrenceRangeType { get; set; }

        /// <summary>
        /// Gets or sets after how many occurrences the schedule ends.
        /// </summary>
        public int ScheduleEndAfterOccurrenceCount { get; set; }

        /// <summary>
        /// Gets or sets the dates the schedule gives.
        /// </summary>
        public List<DateTime> ScheduleDates { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether test points are chosen at random.
        /// </summary>
        public bool IsRandomizationApplicable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a randomly chosen test point is not repeated.
        /// </summary>
        public bool IsNoRepeat { get; set; }

        /// <summary>
        /// Gets or sets how many test points are chosen at random.
        /// </summary>
        public short TotalRandomPoints { get; set; }
    }
}
