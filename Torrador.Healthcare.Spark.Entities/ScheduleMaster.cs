using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class ScheduleMaster
    {
        public int OrganizationId { get; set; }
        public int ScheduleId { get; set; }
        public int ReportFilterId { get; set; }
        public short PeriodType { get; set; }
        /// <summary>
        /// DaysOfWeek is a byte array, unlike the per-day flags in ScheduleDaysOfWeek. It may be
        /// null or of any length.
        /// </summary>
        public byte[] DaysOfWeek { get; set; }
        /// <summary>
        /// DayOfMonth is a nullable short. Nothing here limits it to 1 through 31.
        /// </summary>
        public Nullable<short> DayOfMonth { get; set; }
        public Nullable<System.TimeSpan> TimeOfDay { get; set; }
        /// <summary>
        /// TimeOfDay as the database keeps it, "hh:mm:ss" text or null, since the SQLite stand-in
        /// has no time type. DataModelContainer maps this to the TimeOfDay column.
        /// </summary>
        public string TimeOfDayText
        {
            get { return this.TimeOfDay.HasValue ? this.TimeOfDay.Value.ToString("c") : null; }
            set { this.TimeOfDay = value == null ? (TimeSpan?)null : TimeSpan.Parse(value, System.Globalization.CultureInfo.InvariantCulture); }
        }
        public Nullable<System.DateTime> LastRunDate { get; set; }
        public int CreatedBy { get; set; }
        public System.DateTime CreatedDate { get; set; }
    
        public virtual OrganizationMaster OrganizationMaster { get; set; }
    }
}
