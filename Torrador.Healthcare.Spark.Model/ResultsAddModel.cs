namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A result entered by hand on the edit result page.
    /// </summary>
    public class ResultsAddModel
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who adds the result.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// Gets or sets the result id the new measurement belongs to (0 for a new result).
        /// </summary>
        public long ResultId { get; set; }

        /// <summary>
        /// Gets or sets the measurement id.
        /// </summary>
        public int? MeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the sample plan id.
        /// </summary>
        public int TestPlanId { get; set; }

        /// <summary>
        /// Gets or sets the sample plan name.
        /// </summary>
        public string TestPlanName { get; set; }

        /// <summary>
        /// Gets or sets the test point id.
        /// </summary>
        public int TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the test point name.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// Gets or sets the test method id.
        /// </summary>
        public short TestMethodId { get; set; }

        /// <summary>
        /// Gets or sets the test method name.
        /// </summary>
        public string TestMethodName { get; set; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        public short? Result { get; set; }

        /// <summary>
        /// Gets or sets the result value.
        /// </summary>
        public double? ResultValue { get; set; }

        /// <summary>
        /// Gets or sets the result date.
        /// </summary>
        public DateTime ResultDate { get; set; }

        /// <summary>
        /// Gets or sets the display name of the time zone the date was entered in.
        /// </summary>
        public string TimeZoneDisplayName { get; set; }

        /// <summary>
        /// Gets or sets the CAPA comment.
        /// </summary>
        public string ResultCapaComment { get; set; }

        /// <summary>
        /// Gets or sets why the result is added.
        /// </summary>
        public string ReasonToAdd { get; set; }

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

        /// <summary>
        /// Gets or sets a value indicating whether the test point is to be mapped to the plan.
        /// </summary>
        public bool ForMapping { get; set; }

        /// <summary>
        /// Gets or sets the chosen custom parameters, keyed by category id.
        /// </summary>
        public Dictionary<string, string> SelectedCategoryParameterIds { get; set; }
    }
}
