/*
 * Holds one user's saved settings for a report in an organization: title, report and chart types,
 * date choice and range, test point selection and grouping, result category, scheduling, and
 * created and edited dates.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class UserReportPreferences
    {
        public int OrganizationId { get; set; }
        public int ReportId { get; set; }
        public int UserId { get; set; }
        public string ReportName { get; set; }
        public string Title { get; set; }
        public short Type { get; set; }
        public short ChartType { get; set; }
        public short ChartDimension { get; set; }
        public short DateSelection { get; set; }
        /// <summary>
        /// FromDate and ToDate are nullable, so a saved report can carry no fixed date range.
        /// </summary>
        public Nullable<System.DateTime> FromDate { get; set; }
        public Nullable<System.DateTime> ToDate { get; set; }
        public short TestPointSelection { get; set; }
        public short TestPointGrouping { get; set; }
        public short DateGrouping { get; set; }
        public Nullable<short> GroupPeriod { get; set; }
        public short ResultCategory { get; set; }
        public short SchedulingType { get; set; }
        public Nullable<short> ScheduleFrequency { get; set; }
        public System.DateTime CreatedDate { get; set; }
        /// <summary>
        /// Nullable, unlike CreatedDate, so a row can have no edit date.
        /// </summary>
        public Nullable<System.DateTime> EditedDate { get; set; }
    }
}
