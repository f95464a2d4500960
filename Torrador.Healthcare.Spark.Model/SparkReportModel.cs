namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// One result row of the printed dashboard report.
    /// </summary>
    public class SparkReportModel
    {
        /// <summary>
        /// Gets or sets the unique id of the row ("R" + result id + "_" + key).
        /// </summary>
        public string UniqueId { get; set; }

        /// <summary>
        /// Gets or sets the result id.
        /// </summary>
        public long ResultId { get; set; }

        /// <summary>
        /// Gets or sets the measurement id.
        /// </summary>
        public int? MeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the id of the first measurement the row retests.
        /// </summary>
        public int? OriginalMeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the location id.
        /// </summary>
        public int? LocationId { get; set; }

        /// <summary>
        /// Gets or sets the location name.
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// Gets or sets the sample plan id (the negated location id for unplanned results).
        /// </summary>
        public int? TestPlanid { get; set; }

        /// <summary>
        /// Gets or sets the sample plan name.
        /// </summary>
        public string TestPlanName { get; set; }

        /// <summary>
        /// Gets or sets the test point id.
        /// </summary>
        public int? TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the unique id of the test point.
        /// </summary>
        public string TestPointUniqueId { get; set; }

        /// <summary>
        /// Gets or sets the test point name (a leading * marks a non-brand swab).
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// Gets or sets the test method id.
        /// </summary>
        public short? TestTypeId { get; set; }

        /// <summary>
        /// Gets or sets the test method name.
        /// </summary>
        public string TestType { get; set; }

        /// <summary>
        /// Gets or sets the unit name.
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        public short? Result { get; set; }

        /// <summary>
        /// Gets or sets the result value.
        /// </summary>
        public double? ResultValue { get; set; }

        /// <summary>
        /// Gets or sets the result value capped for the chart.
        /// </summary>
        public decimal? NormalizedResultValue { get; set; }

        /// <summary>
        /// Gets or sets the pass threshold.
        /// </summary>
        public decimal? PassThreshold { get; set; }

        /// <summary>
        /// Gets or sets the fail threshold.
        /// </summary>
        public decimal? FailThreshold { get; set; }

        /// <summary>
        /// Gets or sets the result date.
        /// </summary>
        public DateTime? ResultDate { get; set; }

        /// <summary>
        /// Gets or sets the result date as text.
        /// </summary>
        public string ResultDateString { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the row is a retest.
        /// </summary>
        public bool ReTest { get; set; }

        /// <summary>
        /// Gets or sets the retest order.
        /// </summary>
        public int? ReTestOrder { get; set; }

        /// <summary>
        /// Gets or sets the tester id.
        /// </summary>
        public int? TesterId { get; set; }

        /// <summary>
        /// Gets or sets the tester name.
        /// </summary>
        public string TesterName { get; set; }

        /// <summary>
        /// Gets or sets the CAPA comments.
        /// </summary>
        public string CapaComments { get; set; }

        /// <summary>
        /// Gets or sets 1 when the result passed.
        /// </summary>
        public short passCol { get; set; }

        /// <summary>
        /// Gets or sets 1 when the result failed.
        /// </summary>
        public short failCol { get; set; }

        /// <summary>
        /// Gets or sets 1 when the result is a caution.
        /// </summary>
        public short CautionCol { get; set; }

        /// <summary>
        /// Gets or sets 1 when the point was not tested.
        /// </summary>
        public short UntestedCol { get; set; }

        /// <summary>
        /// Gets or sets 1 when the first test passed.
        /// </summary>
        public short passIntCol { get; set; }

        /// <summary>
        /// Gets or sets 1 when the first test failed.
        /// </summary>
        public short failIntCol { get; set; }

        /// <summary>
        /// Gets or sets 1 when the first test is a caution.
        /// </summary>
        public short CautionIntCol { get; set; }

        /// <summary>
        /// Gets or sets 1 when a retest failed.
        /// </summary>
        public short AdditionalfailCol { get; set; }

        /// <summary>
        /// Gets or sets 1 for a first test.
        /// </summary>
        public short TestIntCol { get; set; }

        /// <summary>
        /// Gets or sets 1 when the result passed.
        /// </summary>
        public short PassColIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the trend of the sample plan.
        /// </summary>
        public short TrendByTestPlan { get; set; }

        /// <summary>
        /// Gets or sets the fail trend of the test point.
        /// </summary>
        public short FailTrendByTestPoint { get; set; }
    }
}
