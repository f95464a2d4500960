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
        public Nullable<System.DateTime> LastRunDate { get; set; }
        public int CreatedBy { get; set; }
        public System.DateTime CreatedDate { get; set; }
    
        public virtual OrganizationMaster OrganizationMaster { get; set; }
    }
}
