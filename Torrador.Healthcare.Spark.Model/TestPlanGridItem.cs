namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// One sample plan of the dashboard's sample plan grid.
    /// </summary>
    public class TestPlanGridItem
    {
        /// <summary>
        /// Gets or sets the sample plan id.
        /// </summary>
        public int TestPlanId { get; set; }

        /// <summary>
        /// Gets or sets the sample plan name.
        /// </summary>
        public string TestPlanName { get; set; }

        /// <summary>
        /// Gets or sets the location id.
        /// </summary>
        public int? LocationId { get; set; }

        /// <summary>
        /// Gets or sets the full location path.
        /// </summary>
        public string HierarchicalLocation { get; set; }

        /// <summary>
        /// Gets or sets the scheduled date.
        /// </summary>
        public DateTime? ScheduleDate { get; set; }

        /// <summary>
        /// Gets or sets the number of test points.
        /// </summary>
        public int TotalTestpoints { get; set; }

        /// <summary>
        /// Gets or sets the number of tests.
        /// </summary>
        public int TotalTests { get; set; }

        /// <summary>
        /// Gets or sets the passed count.
        /// </summary>
        public int PassCount { get; set; }

        /// <summary>
        /// Gets or sets the caution count.
        /// </summary>
        public int CautionCount { get; set; }

        /// <summary>
        /// Gets or sets the failed count.
        /// </summary>
        public int FailCount { get; set; }

        /// <summary>
        /// Gets or sets the number of unplanned ATP tests.
        /// </summary>
        public int UnplannnedAtpCount { get; set; }

        /// <summary>
        /// Gets or sets the chart data.
        /// </summary>
        public List<StackedBarChartModel> TestPlanChart { get; set; }
    }
}
