/*
 * Defines one recurring or one-time schedule for an organization: start and end dates, run time,
 * frequency, counts of allowed and done runs, and report format and delivery. Day choices live in
 * the linked ScheduleDaysOfWeek and ScheduleDaysOfMonth rows, and ExecutionTime is stored through
 * ExecutionTimeText.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class ScheduleDefinitionMaster
    {
        public int OrganizationId { get; set; }
        public int ScheduleId { get; set; }
        public string ScheduleName { get; set; }
        public short ScheduleType { get; set; }
        public short ScheduleFrequencyId { get; set; }
        public System.DateTime StartDate { get; set; }
        public System.TimeSpan ExecutionTime { get; set; }
        /// <summary>
        /// ExecutionTime as the database keeps it, "hh:mm:ss" text, since the SQLite stand-in has
        /// no time type. DataModelContainer maps this to the ExecutionTime column.
        /// </summary>
        public string ExecutionTimeText
        {
            // The "c" format writes the invariant constant form, so 9 hours 30 minutes reads back
            // as "09:30:00".
            get { return this.ExecutionTime.ToString("c"); }
            // Parsing with the invariant culture accepts the text the getter writes; a null or
            // malformed value throws, so the column must hold a valid time.
            set { this.ExecutionTime = TimeSpan.Parse(value, System.Globalization.CultureInfo.InvariantCulture); }
        }
        public bool IsEnabled { get; set; }
        public System.DateTime NextScheduleDateTime { get; set; }
        public long ScheduleSourceId { get; set; }
        public Nullable<int> ScheduleSourceSubId { get; set; }
        public bool IsOneTimeOnly { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public int CreatedBy { get; set; }
        public Nullable<int> AreaId { get; set; }
        public Nullable<int> RoomId { get; set; }
        public Nullable<System.DateTime> EndDate { get; set; }
        public Nullable<short> NoOfOccurrances { get; set; }
        /// <summary>
        /// Unlike NoOfOccurrances this count is not nullable, so it always holds a number, zero on
        /// a new object.
        /// </summary>
        public short NoOfExecutions { get; set; }
        public Nullable<short> DailyInterval { get; set; }
        public Nullable<System.DateTime> LastEditDate { get; set; }
        public Nullable<int> LastEditedBy { get; set; }
        public Nullable<short> OccuranceCount { get; set; }
        public Nullable<short> ScheduleMonthlyOrder { get; set; }
        public Nullable<short> ScheduleMonthlyPattern { get; set; }
        public string ScheduleFormat { get; set; }
        public string DeliveryOption { get; set; }
        public string PdfSection { get; set; }
        public string RecipientsId { get; set; }
        public string ScheduleReportPath { get; set; }
        public Nullable<int> MonthOfYear { get; set; }
        public Nullable<int> RecurrenceInMonth { get; set; }
    
        public virtual ScheduleDaysOfMonth ScheduleDaysOfMonth { get; set; }
        public virtual ScheduleDaysOfWeek ScheduleDaysOfWeek { get; set; }
    }
}
