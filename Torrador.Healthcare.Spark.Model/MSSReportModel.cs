namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// One cell of the missed sample schedule grid of the printed report.
    /// </summary>
    public class MSSReportModel
    {
        /// <summary>
        /// Gets or sets the day of the cell.
        /// </summary>
        public DateTime ReportDate { get; set; }

        /// <summary>
        /// Gets or sets the day of the month.
        /// </summary>
        public int Day { get; set; }

        /// <summary>
        /// Gets or sets the short day name.
        /// </summary>
        public string DayOfWeek { get; set; }

        /// <summary>
        /// Gets or sets the test point id.
        /// </summary>
        public int? TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the test point name and location.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// Gets or sets the unique id of the test point.
        /// </summary>
        public string TestPointUniqueId { get; set; }

        /// <summary>
        /// Gets or sets the result value.
        /// </summary>
        public double? ResultValue { get; set; }

        /// <summary>
        /// Gets or sets the pass threshold.
        /// </summary>
        public decimal? PassThreshold { get; set; }

        /// <summary>
        /// Gets or sets the fail threshold.
        /// </summary>
        public decimal? FailThreshold { get; set; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        public short? Result { get; set; }

        /// <summary>
        /// Gets or sets the sample plan id.
        /// </summary>
        public int? TestPlanId { get; set; }

        /// <summary>
        /// Gets or sets the sample plan name.
        /// </summary>
        public string TestPlanName { get; set; }

        /// <summary>
        /// Gets or sets the result date.
        /// </summary>
        public DateTime? ResultDate { get; set; }

        /// <summary>
        /// Gets or sets the test method id.
        /// </summary>
        public short? TestMethodId { get; set; }

        /// <summary>
        /// Gets or sets the test method name.
        /// </summary>
        public string TestMethodName { get; set; }

        /// <summary>
        /// Gets or sets the unit name.
        /// </summary>
        public string UnitName { get; set; }
    }
}
