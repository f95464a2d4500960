namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// The dashboard and report filter: organization, dates, plants, sample plans, test types and users.
    /// </summary>
    public class DashboardFilter
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the id of the user.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// Gets or sets the time period (1 today, 2 past 7 days, 3 past 30 days, 4 past 60 days, 5 custom).
        /// </summary>
        public short TimePeriod { get; set; }

        /// <summary>
        /// Gets or sets the selected date option.
        /// </summary>
        public string DateOptionSelected { get; set; }

        /// <summary>
        /// Gets or sets the start date of a custom period.
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Gets or sets the end date of a custom period.
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Gets or sets the start date as text.
        /// </summary>
        public string FinalStartDate { get; set; }

        /// <summary>
        /// Gets or sets the end date as text.
        /// </summary>
        public string FinalEndDate { get; set; }

        /// <summary>
        /// Gets or sets the time offset of the browser in minutes.
        /// </summary>
        public int ClientTimeOffset { get; set; }

        /// <summary>
        /// Gets or sets the id of the time zone.
        /// </summary>
        public string TimeZoneName { get; set; }

        /// <summary>
        /// Gets or sets the ids of the selected plants (first-level locations).
        /// </summary>
        public int[] LocationPlantArray { get; set; }

        /// <summary>
        /// Gets or sets the ids of the selected sample plans.
        /// </summary>
        public int[] SamplePlanArray { get; set; }

        /// <summary>
        /// Gets or sets the ids of the selected test types.
        /// </summary>
        public int[] TestTypeArray { get; set; }

        /// <summary>
        /// Gets or sets the ids of the selected users.
        /// </summary>
        public int[] UsersArray { get; set; }

        /// <summary>
        /// Gets or sets the result filter.
        /// </summary>
        public short ResultFilter { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether all plants are selected.
        /// </summary>
        public bool SelectedAllPlants { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether all sample plans are selected.
        /// </summary>
        public bool SelectAllSamplePlans { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether all test types are selected.
        /// </summary>
        public bool SelectdAllTestTypes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether all users are selected.
        /// </summary>
        public bool SelectAllUser { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether nothing is selected.
        /// </summary>
        public bool isSelectedNone { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether no sample plan is selected.
        /// </summary>
        public bool isSamplePlanSelectNone { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the test types were changed.
        /// </summary>
        public bool isTestTypeUpdated { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the test types of a report were changed.
        /// </summary>
        public bool isReportTestTypeUpdated { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the trend was calculated.
        /// </summary>
        public bool isTrendCalculated { get; set; }

        /// <summary>
        /// Gets or sets the additional filter.
        /// </summary>
        public AdditionalDashboardFilter AdditionalFilter { get; set; }

        /// <summary>
        /// Gets the time zone named by TimeZoneName.
        /// </summary>
        public TimeZoneInfo TimeZone
        {
            get { return TimeZoneInfo.FindSystemTimeZoneById(this.TimeZoneName); }
        }

        /// <summary>
        /// Gets the start date turned from the filter's time zone into UTC.
        /// </summary>
        public DateTime? UtcStartDate
        {
            get { return this.StartDate.HasValue ? TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(this.StartDate.Value, DateTimeKind.Unspecified), this.TimeZone) : (DateTime?)null; }
        }

        /// <summary>
        /// Gets the end date turned from the filter's time zone into UTC.
        /// </summary>
        public DateTime? UtcEndDate
        {
            get { return this.EndDate.HasValue ? TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(this.EndDate.Value, DateTimeKind.Unspecified), this.TimeZone) : (DateTime?)null; }
        }
    }
}
