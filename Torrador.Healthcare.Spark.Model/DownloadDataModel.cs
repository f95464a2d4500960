namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// One result row of a favorite report's data download.
    /// </summary>
    public class DownloadDataModel
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganiaztionId { get; set; }

        /// <summary>
        /// Gets or sets the result id.
        /// </summary>
        public int ResultId { get; set; }

        /// <summary>
        /// Gets or sets the measurement id.
        /// </summary>
        public int MeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the id of the measurement an edit replaced.
        /// </summary>
        public int? OriginalMeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the id of the sample plan.
        /// </summary>
        public int SamplePlanId { get; set; }

        /// <summary>
        /// Gets or sets the name of the sample plan.
        /// </summary>
        public string SamplePlanName { get; set; }

        /// <summary>
        /// Gets or sets the id of the location.
        /// </summary>
        public int? LocationId { get; set; }

        /// <summary>
        /// Gets or sets the name of the location.
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// Gets or sets the id of the test point.
        /// </summary>
        public int? TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the name of the test point.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// Gets or sets the id of the test.
        /// </summary>
        public short TestMethodId { get; set; }

        /// <summary>
        /// Gets or sets the version of the test.
        /// </summary>
        public short TestMethodVersion { get; set; }

        /// <summary>
        /// Gets or sets the name of the test.
        /// </summary>
        public string TestMethodName { get; set; }

        /// <summary>
        /// Gets or sets the id of the tester.
        /// </summary>
        public int? TesterId { get; set; }

        /// <summary>
        /// Gets or sets the name of the tester.
        /// </summary>
        public string TesterName { get; set; }

        /// <summary>
        /// Gets or sets the result (pass, caution, fail).
        /// </summary>
        public short? Result { get; set; }

        /// <summary>
        /// Gets or sets the value of the result.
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
        /// Gets or sets the date of the result.
        /// </summary>
        public DateTime? ResultDate { get; set; }

        /// <summary>
        /// Gets or sets when the sample plan was opened on the device.
        /// </summary>
        public DateTime? OpenedDate { get; set; }

        /// <summary>
        /// Gets or sets when the result was stored.
        /// </summary>
        public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the result is a retest.
        /// </summary>
        public bool IsRetest { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the result was edited.
        /// </summary>
        public bool? IsEdited { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the result is mapped to a test point.
        /// </summary>
        public bool IsMapped { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the test was unplanned.
        /// </summary>
        public bool Unplanned { get; set; }

        /// <summary>
        /// Gets or sets the CAPA comments.
        /// </summary>
        public string CapaComments { get; set; }

        /// <summary>
        /// Gets or sets the date of the last edit.
        /// </summary>
        public DateTime? LastEditDate { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who last edited the result.
        /// </summary>
        public int? LastEditedBy { get; set; }
    }
}
