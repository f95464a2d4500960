/*
 * Marks which months a schedule runs in, one nullable flag per month from January to December,
 * keyed by OrganizationId and ScheduleId like the other schedule pattern rows.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class ScheduleMonthsOfYear
    {
        public int OrganizationId { get; set; }
        public int ScheduleId { get; set; }
        /// <summary>
        /// For each month, null and false are distinct values.
        /// </summary>
        public Nullable<bool> January { get; set; }
        public Nullable<bool> February { get; set; }
        public Nullable<bool> March { get; set; }
        public Nullable<bool> April { get; set; }
        public Nullable<bool> May { get; set; }
        public Nullable<bool> June { get; set; }
        public Nullable<bool> July { get; set; }
        public Nullable<bool> August { get; set; }
        public Nullable<bool> September { get; set; }
        public Nullable<bool> October { get; set; }
        public Nullable<bool> November { get; set; }
        public Nullable<bool> December { get; set; }
    }
}
