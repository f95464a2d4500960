namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A report: its filter (dates, sample plans, test methods, locations, results), its chart
    /// settings and its schedule. The Get methods give the filter values as report parameter text.
    /// </summary>
    public class ReportDefinitionModel
    {
        /// <summary>
        /// Gets or sets the report id.
        /// </summary>
        public int ReportId { get; set; }

        /// <summary>
        /// Gets or sets the report name.
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        /// Gets or sets the report type (see ReportType).
        /// </summary>
        public short ReportType { get; set; }

        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the id of the user the report belongs to.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// Gets or sets the name of the user the report belongs to.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the page mode (new or edit).
        /// </summary>
        public string Mode { get; set; }

        /// <summary>
        /// Gets or sets the start of the report period.
        /// </summary>
        public DateTime? FromDate { get; set; }

        /// <summary>
        /// Gets or sets the end of the report period.
        /// </summary>
        public DateTime? ToDate { get; set; }

        /// <summary>
        /// Gets or sets how the report period is chosen (see ReportDateSelection).
        /// </summary>
        public short ReportDateSelection { get; set; }

        /// <summary>
        /// Gets or sets the date option chosen on the page.
        /// </summary>
        public int? DateOptionSelected { get; set; }

        /// <summary>
        /// Gets or sets how results are grouped by date.
        /// </summary>
        public short DateGroupBy { get; set; }

        /// <summary>
        /// Gets or sets the period of a date group.
        /// </summary>
        public short DateGroupPeriod { get; set; }

        /// <summary>
        /// Gets or sets how test points are chosen (see ReportTestPointSelection).
        /// </summary>
        public short ReportTestPointSelection { get; set; }

        /// <summary>
        /// Gets or sets how test points are grouped (see TestPointGroupBy).
        /// </summary>
        public short TestPointGroupBy { get; set; }

        /// <summary>
        /// Gets or sets the result category (see ResultCategory).
        /// </summary>
        public short ResultCategory { get; set; }

        /// <summary>
        /// Gets or sets the result the report is filtered on.
        /// </summary>
        public int ResultValue { get; set; }

        /// <summary>
        /// Gets or sets the lowest result value of the filter.
        /// </summary>
        public double ResultValueStart { get; set; }

        /// <summary>
        /// Gets or sets the highest result value of the filter.
        /// </summary>
        public double ResultValueEnd { get; set; }

        /// <summary>
        /// Gets or sets the chart type.
        /// </summary>
        public short ChartType { get; set; }

        /// <summary>
        /// Gets or sets the chart dimension.
        /// </summary>
        public short ChartDimension { get; set; }

        /// <summary>
        /// Gets or sets the sample plans of the filter.
        /// </summary>
        public int[] SamplePlanId { get; set; }

        /// <summary>
        /// Gets or sets the test methods of the filter.
        /// </summary>
        public int[] TestMethodId { get; set; }

        /// <summary>
        /// Gets or sets the testers of the filter.
        /// </summary>
        public int[] TestersId { get; set; }

        /// <summary>
        /// Gets or sets the custom parameter (variable) of the filter.
        /// </summary>
        public string Variable { get; set; }

        /// <summary>
        /// Gets or sets the chosen locations.
        /// </summary>
        public List<int> SelectedLocationIds { get; set; }

        /// <summary>
        /// Gets or sets the locations of the report.
        /// </summary>
        public List<LocationModel> MappedLocations { get; set; }

        /// <summary>
        /// Gets or sets the location names of the report.
        /// </summary>
        public List<string> LocationNames { get; set; }

        /// <summary>
        /// Gets or sets the schedule type (see ScheduleType).
        /// </summary>
        public short ScheduleType { get; set; }

        /// <summary>
        /// Gets or sets the schedule frequency (see ScheduleFrequency).
        /// </summary>
        public short ScheduleFrequency { get; set; }

        /// <summary>
        /// Gets or sets the schedule of the report.
        /// </summary>
        public GenericScheduleModel ScheduleDetail { get; set; }

        /// <summary>
        /// Gets or sets who receives the scheduled report.
        /// </summary>
        public string RecipientList { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the last edit date.
        /// </summary>
        public DateTime? EditedDate { get; set; }

        /// <summary>
        /// Gets or sets when the report was last viewed.
        /// </summary>
        public DateTime? LastViewedDate { get; set; }

        /// <summary>
        /// Gets the organization id as report parameter text.
        /// </summary>
        /// <returns>The organization id.</returns>
        public string GetOrganizationId()
        {
            return this.OrganizationId.ToString();
        }

        /// <summary>
        /// Gets the test methods as report parameter text.
        /// </summary>
        /// <returns>The ids, comma separated, or null when there are none.</returns>
        public string GetTestMethodId()
        {
            return JoinIds(this.TestMethodId);
        }

        /// <summary>
        /// Gets the sample plans as report parameter text.
        /// </summary>
        /// <returns>The ids, comma separated, or null when there are none.</returns>
        public string GetSamplePlanId()
        {
            return JoinIds(this.SamplePlanId);
        }

        /// <summary>
        /// Gets the user id as report parameter text.
        /// </summary>
        /// <returns>The user id.</returns>
        public string GetUserId()
        {
            return this.UserId.ToString();
        }

        /// <summary>
        /// Gets the start of the period as report parameter text.
        /// </summary>
        /// <returns>The start date, or null when there is none.</returns>
        public string GetStartDate()
        {
            return this.FromDate.HasValue ? this.FromDate.Value.ToString() : null;
        }

        /// <summary>
        /// Gets the end of the period as report parameter text.
        /// </summary>
        /// <returns>The end date, or null when there is none.</returns>
        public string GetEndDate()
        {
            return this.ToDate.HasValue ? this.ToDate.Value.ToString() : null;
        }

        /// <summary>
        /// Gets the result of the filter as report parameter text.
        /// </summary>
        /// <returns>The result.</returns>
        public string GetResultValue()
        {
            return this.ResultValue.ToString();
        }

        /// <summary>
        /// Gets the lowest result value as report parameter text.
        /// </summary>
        /// <returns>The lowest result value.</returns>
        public string GetResultValueStart()
        {
            return this.ResultValueStart.ToString();
        }

        /// <summary>
        /// Gets the highest result value as report parameter text.
        /// </summary>
        /// <returns>The highest result value.</returns>
        public string GetResultValueEnd()
        {
            return this.ResultValueEnd.ToString();
        }

        /// <summary>
        /// Gets the chart type as report parameter text.
        /// </summary>
        /// <returns>The chart type.</returns>
        public string GetChartType()
        {
            return this.ChartType.ToString();
        }

        /// <summary>
        /// Gets the chart dimension as report parameter text.
        /// </summary>
        /// <returns>The chart dimension.</returns>
        public string GetChartDimension()
        {
            return this.ChartDimension.ToString();
        }

        /// <summary>
        /// Gets the report name as report parameter text.
        /// </summary>
        /// <returns>The report name.</returns>
        public string GetReportName()
        {
            return this.ReportName;
        }

        /// <summary>
        /// Joins ids with commas.
        /// </summary>
        /// <param name="ids">The ids.</param>
        /// <returns>The ids, comma separated, or null when there are none.</returns>
        private static string JoinIds(int[] ids)
        {
            return ids == null || ids.Length == 0 ? null : string.Join(",", ids);
        }
    }
}
