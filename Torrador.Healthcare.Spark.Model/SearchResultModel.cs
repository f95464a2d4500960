namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// One result found on the edit result page.
    /// </summary>
    public class SearchResultModel
    {
        /// <summary>
        /// Gets or sets the unique id of the row.
        /// </summary>
        public string UniqueId { get; set; }

        /// <summary>
        /// Gets or sets the result id.
        /// </summary>
        public long ResultId { get; set; }

        /// <summary>
        /// Gets or sets the measurement id.
        /// </summary>
        public int MeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the test point id.
        /// </summary>
        public int TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the test point name.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// Gets or sets the location name.
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// Gets or sets the test method id.
        /// </summary>
        public int TestMethodId { get; set; }

        /// <summary>
        /// Gets or sets the test method name.
        /// </summary>
        public string TestMethodName { get; set; }

        /// <summary>
        /// Gets or sets the threshold type.
        /// </summary>
        public short ThresholdType { get; set; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        public short? Result { get; set; }

        /// <summary>
        /// Gets or sets the result value.
        /// </summary>
        public double? ResultValue { get; set; }

        /// <summary>
        /// Gets or sets the result as text.
        /// </summary>
        public string ResultStatus { get; set; }

        /// <summary>
        /// Gets or sets the result date.
        /// </summary>
        public DateTime? ResultDate { get; set; }

        /// <summary>
        /// Gets or sets the result date as text.
        /// </summary>
        public string ResultDateString { get; set; }

        /// <summary>
        /// Gets or sets the result date as 24 hour text.
        /// </summary>
        public string ResultMilitaryDateString { get; set; }

        /// <summary>
        /// Gets or sets the CAPA comment.
        /// </summary>
        public string ResultComment { get; set; }

        /// <summary>
        /// Gets or sets the tester id.
        /// </summary>
        public int? TesterId { get; set; }

        /// <summary>
        /// Gets or sets the tester name.
        /// </summary>
        public string TesterName { get; set; }

        /// <summary>
        /// Gets or sets the name of the user who last edited the result.
        /// </summary>
        public string EditedByName { get; set; }

        /// <summary>
        /// Gets or sets the lowest allowed value.
        /// </summary>
        public int? MinRange { get; set; }

        /// <summary>
        /// Gets or sets the highest allowed value.
        /// </summary>
        public int? MaxRange { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the result is a retest.
        /// </summary>
        public bool IsRetest { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the result is ad hoc.
        /// </summary>
        public bool IsAdhoc { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the test point is mapped to the plan.
        /// </summary>
        public bool IsMapped { get; set; }
    }
}
