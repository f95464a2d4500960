namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// When a saved report is sent.
    /// </summary>
    public class ReportScheduleModel
    {
        /// <summary>
        /// Gets or sets the schedule id.
        /// </summary>
        public int ScheduleId { get; set; }

        /// <summary>
        /// Gets or sets the report filter id.
        /// </summary>
        public int ReportFilterId { get; set; }

        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the period type.
        /// </summary>
        public short PeriodType { get; set; }

        /// <summary>
        /// Gets or sets the day of the month.
        /// </summary>
        public short? DayOfMonth { get; set; }

        /// <summary>
        /// Gets or sets the days of the week.
        /// </summary>
        public bool[] DaysOfWeek { get; set; }

        /// <summary>
        /// Gets or sets the time of day.
        /// </summary>
        public DateTime? TimeOfDay { get; set; }
    }
}
