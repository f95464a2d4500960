namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A schedule of a report or sample plan: pattern, dates, delivery and recipients.
    /// </summary>
    public class GenericScheduleModel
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
        /// Gets or sets the name of the schedule.
        /// </summary>
        public string ScheduleName { get; set; }

        /// <summary>
        /// Gets or sets the schedule type (see ScheduleType).
        /// </summary>
        public int ScheduleType { get; set; }

        /// <summary>
        /// Gets or sets the id of the scheduled report or plan.
        /// </summary>
        public int ScheduleSourceId { get; set; }

        /// <summary>
        /// Gets or sets the name of the scheduled report or plan.
        /// </summary>
        public string ScheduleSourceName { get; set; }

        /// <summary>
        /// Gets or sets the recurrence pattern (see SchedulePattern).
        /// </summary>
        public short SchedulePatternType { get; set; }

        /// <summary>
        /// Gets or sets the start of the schedule.
        /// </summary>
        public DateTime ScheduleStartDateTime { get; set; }

        /// <summary>
        /// Gets or sets the end of the schedule.
        /// </summary>
        public DateTime? ScheduleEndDateTime { get; set; }

        /// <summary>
        /// Gets or sets the days of the week as seven comma separated flags, Sunday first.
        /// </summary>
        public string ScheduleWeeklyPattern { get; set; }

        /// <summary>
        /// Gets or sets the week of the month.
        /// </summary>
        public int scheduleMonthlyOrder { get; set; }

        /// <summary>
        /// Gets or sets the day of the week in the month.
        /// </summary>
        public int ScheduleMonthlyDayWeek { get; set; }

        /// <summary>
        /// Gets or sets the month of a yearly schedule.
        /// </summary>
        public string ScheduleYearlyMonthPattern { get; set; }

        /// <summary>
        /// Gets or sets the recurrence in months of a yearly schedule.
        /// </summary>
        public short RecurrenceMonthYearly { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the schedule is on.
        /// </summary>
        public bool ScheduleIsEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the schedule runs once.
        /// </summary>
        public bool IsOnetime { get; set; }

        /// <summary>
        /// Gets or sets the file format(s) of the report.
        /// </summary>
        public string ScheduleFormat { get; set; }

        /// <summary>
        /// Gets or sets the delivery options, comma separated.
        /// </summary>
        public string DeliveryOption { get; set; }

        /// <summary>
        /// Gets or sets the sections of the PDF.
        /// </summary>
        public string PdfSection { get; set; }

        /// <summary>
        /// Gets or sets the ids of the recipients, comma separated.
        /// </summary>
        public string RecipientsId { get; set; }

        /// <summary>
        /// Gets or sets the recipients.
        /// </summary>
        public List<string> RecipientsList { get; set; }

        /// <summary>
        /// Gets or sets the folder the report is saved to.
        /// </summary>
        public string ScheduleReportPath { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who created the schedule.
        /// </summary>
        public int CreatedBy { get; set; }
    }
}
