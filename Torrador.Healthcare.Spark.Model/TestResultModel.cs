namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A test result uploaded by a device.
    /// </summary>
    public class TestResultModel
    {
        /// <summary>
        /// Gets or sets the result id.
        /// </summary>
        public long ResultId { get; set; }

        /// <summary>
        /// Gets or sets the measurement id.
        /// </summary>
        public int MeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the id of the measurement a retest repeats.
        /// </summary>
        public int OriginalMeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the id of the device database.
        /// </summary>
        public string DatabaseId { get; set; }

        /// <summary>
        /// Gets or sets the serial number of the device.
        /// </summary>
        public string SerialNo { get; set; }

        /// <summary>
        /// Gets or sets the sample plan id.
        /// </summary>
        public int TestPlanId { get; set; }

        /// <summary>
        /// Gets or sets the sample plan name.
        /// </summary>
        public string TestPlanName { get; set; }

        /// <summary>
        /// Gets or sets the sample plan version.
        /// </summary>
        public short TestPlanVersion { get; set; }

        /// <summary>
        /// Gets or sets the location of the sample plan.
        /// </summary>
        public int PlanLocationId { get; set; }

        /// <summary>
        /// Gets or sets the location version of the sample plan.
        /// </summary>
        public short PlanLocationVersion { get; set; }

        /// <summary>
        /// Gets or sets the test point id.
        /// </summary>
        public int TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the test point name.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// Gets or sets the test point version.
        /// </summary>
        public short TestPointVersion { get; set; }

        /// <summary>
        /// Gets or sets the location of the test point.
        /// </summary>
        public int TestPointLocationId { get; set; }

        /// <summary>
        /// Gets or sets the location name of the test point.
        /// </summary>
        public string TestPointLocationName { get; set; }

        /// <summary>
        /// Gets or sets the test method id.
        /// </summary>
        public short TestId { get; set; }

        /// <summary>
        /// Gets or sets the test method name.
        /// </summary>
        public string TestMethodName { get; set; }

        /// <summary>
        /// Gets or sets the test method version.
        /// </summary>
        public short TestMethodVersion { get; set; }

        /// <summary>
        /// Gets or sets the threshold type.
        /// </summary>
        public short ThresholdType { get; set; }

        /// <summary>
        /// Gets or sets the pass threshold.
        /// </summary>
        public int PassThreshold { get; set; }

        /// <summary>
        /// Gets or sets the fail threshold.
        /// </summary>
        public int FailThreshold { get; set; }

        /// <summary>
        /// Gets or sets the unit id.
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// Gets or sets the unit name.
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        public short Result { get; set; }

        /// <summary>
        /// Gets or sets the result value.
        /// </summary>
        public double ResultValue { get; set; }

        /// <summary>
        /// Gets or sets the result date as sent by the device.
        /// </summary>
        public string ResultDate { get; set; }

        /// <summary>
        /// Gets or sets the date the device captured the result.
        /// </summary>
        public string CapturedLMResultDate { get; set; }

        /// <summary>
        /// Gets or sets the id of the tester.
        /// </summary>
        public int ResultTakenBy { get; set; }

        /// <summary>
        /// Gets or sets the name of the tester.
        /// </summary>
        public string ResultTakenByName { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who opened the sample plan.
        /// </summary>
        public int OpenedBy { get; set; }

        /// <summary>
        /// Gets or sets when the sample plan was opened.
        /// </summary>
        public string OpenedDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the result is a retest.
        /// </summary>
        public bool IsRetest { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the result is ad hoc.
        /// </summary>
        public bool IsAdhoc { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a brand swab was used.
        /// </summary>
        public bool Is3MSwab { get; set; }

        /// <summary>
        /// Gets or sets the time zone of the result.
        /// </summary>
        public string TimeZoneName { get; set; }

        /// <summary>
        /// Gets or sets the time zone abbreviation of the result.
        /// </summary>
        public string TimeZoneShortCode { get; set; }
    }
}
