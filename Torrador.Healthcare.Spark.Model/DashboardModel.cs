namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The data of the dashboard page: counts, lists for the filters, top failures, watch list and charts.
    /// </summary>
    public class DashboardModel
    {
        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Gets or sets the end date.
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
        /// Gets or sets the time period.
        /// </summary>
        public short TimePeriod { get; set; }

        /// <summary>
        /// Gets or sets the number of tested points.
        /// </summary>
        public int TotalPointsCount { get; set; }

        /// <summary>
        /// Gets or sets the number of passed points.
        /// </summary>
        public int PassedPointsCount { get; set; }

        /// <summary>
        /// Gets or sets the number of points in caution.
        /// </summary>
        public int CautionPointsCount { get; set; }

        /// <summary>
        /// Gets or sets the number of failed points.
        /// </summary>
        public int FailedPointsCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the data holds results of other swabs.
        /// </summary>
        public bool ContainsNon3MSwabData { get; set; }

        /// <summary>
        /// Gets or sets the plants to choose from.
        /// </summary>
        public List<KeyValuePair<int, string>> LocationPlantList { get; set; }

        /// <summary>
        /// Gets or sets the sample plans to choose from.
        /// </summary>
        public List<KeyValuePair<int, string>> SamplePlanList { get; set; }

        /// <summary>
        /// Gets or sets the test types to choose from.
        /// </summary>
        public List<KeyValuePair<int, string>> TestTypesList { get; set; }

        /// <summary>
        /// Gets or sets the time periods to choose from.
        /// </summary>
        public List<KeyValuePair<int, string>> TimeSpanList { get; set; }

        /// <summary>
        /// Gets or sets the users to choose from.
        /// </summary>
        public List<KeyValuePair<int, string>> UsersList { get; set; }

        /// <summary>
        /// Gets or sets the ids of the selected plants.
        /// </summary>
        public List<int> SelectedLocationPlants { get; set; }

        /// <summary>
        /// Gets or sets the ids of the selected sample plans.
        /// </summary>
        public List<int> SelectedSamplePlans { get; set; }

        /// <summary>
        /// Gets or sets the ids of the selected test types.
        /// </summary>
        public List<int> SelectedTestTypes { get; set; }

        /// <summary>
        /// Gets or sets the top failures.
        /// </summary>
        public List<TopFailuresModel> TopFailures { get; set; }

        /// <summary>
        /// Gets or sets all failures.
        /// </summary>
        public List<TopFailuresModel> AllTopFailures { get; set; }

        /// <summary>
        /// Gets or sets the watch list.
        /// </summary>
        public List<WatchListItem> WatchList { get; set; }

        /// <summary>
        /// Gets or sets the results per tester.
        /// </summary>
        public List<StackedBarChartModel> Testers { get; set; }

        /// <summary>
        /// Gets or sets the results per sample plan.
        /// </summary>
        public List<TestPlanGridItem> TestPlanData { get; set; }

        /// <summary>
        /// Gets or sets the selected date option.
        /// </summary>
        public string DateOptionSelected { get; set; }

        /// <summary>
        /// Gets or sets the ids of the selected users.
        /// </summary>
        public List<int> SelectedUsers { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether nothing is selected.
        /// </summary>
        public bool isSelectedNone { get; set; }

        /// <summary>
        /// Gets or sets the ids of the locations chosen in the additional filter.
        /// </summary>
        public List<int> SelectedMoreLocationPlants { get; set; }

        /// <summary>
        /// Gets or sets the locations to choose from in the additional filter.
        /// </summary>
        public List<LocationModel> ReportLocationList { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the global filter is applied.
        /// </summary>
        public bool isGlobalFilterApply { get; set; }
    }
}
