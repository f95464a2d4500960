using System;
using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A saved report definition with its locations and schedule.
    /// </summary>
    public class ReportDefinitionEntity
    {
        /// <summary>
        /// The organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// The user id.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// The report id.
        /// </summary>
        public int ReportId { get; set; }

        /// <summary>
        /// The report name.
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        /// The report type.
        /// </summary>
        public short ReportType { get; set; }

        /// <summary>
        /// The chart type.
        /// </summary>
        public short ChartType { get; set; }

        /// <summary>
        /// The chart dimension.
        /// </summary>
        public short ChartDimension { get; set; }

        /// <summary>
        /// The report date selection.
        /// </summary>
        public short ReportDateSelection { get; set; }

        /// <summary>
        /// The from date.
        /// </summary>
        public Nullable<DateTime> FromDate { get; set; }

        /// <summary>
        /// The to date.
        /// </summary>
        public Nullable<DateTime> ToDate { get; set; }

        /// <summary>
        /// The report test point selection.
        /// </summary>
        public short ReportTestPointSelection { get; set; }

        /// <summary>
        /// The test point group by.
        /// </summary>
        public short TestPointGroupBy { get; set; }

        /// <summary>
        /// The date group by.
        /// </summary>
        public short DateGroupBy { get; set; }

        /// <summary>
        /// The date group period.
        /// </summary>
        public Nullable<short> DateGroupPeriod { get; set; }

        /// <summary>
        /// The result category.
        /// </summary>
        public short ResultCategory { get; set; }

        /// <summary>
        /// The schedule type.
        /// </summary>
        public short ScheduleType { get; set; }

        /// <summary>
        /// The schedule frequency.
        /// </summary>
        public Nullable<short> ScheduleFrequency { get; set; }

        /// <summary>
        /// The date option selected.
        /// </summary>
        public Nullable<int> DateOptionSelected { get; set; }

        /// <summary>
        /// The created date.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// The last viewed date.
        /// </summary>
        public Nullable<DateTime> LastViewedDate { get; set; }

        /// <summary>
        /// The mapped locations.
        /// </summary>
        public List<ReportLocationMappingViewModel> MappedLocations { get; set; }

        /// <summary>
        /// The schedule detail.
        /// </summary>
        public ScheduleDefinitionMaster ScheduleDetail { get; set; }

        /// <summary>
        /// The recipient list.
        /// </summary>
        public string RecipientList { get; set; }
    }
}
