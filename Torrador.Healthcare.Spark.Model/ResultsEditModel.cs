namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A change made to a result on the edit result page.
    /// </summary>
    public class ResultsEditModel
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the result id.
        /// </summary>
        public long ResultId { get; set; }

        /// <summary>
        /// Gets or sets the measurement id.
        /// </summary>
        public int MeasurementId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the result is ad hoc.
        /// </summary>
        public bool IsAdhoc { get; set; }

        /// <summary>
        /// Gets or sets the reason for the change.
        /// </summary>
        public string ReasonForChange { get; set; }

        /// <summary>
        /// Gets or sets the edit date.
        /// </summary>
        public DateTime? EditDate { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who edits.
        /// </summary>
        public int? EditedBy { get; set; }

        /// <summary>
        /// Gets or sets the old result.
        /// </summary>
        public short? OldResult { get; set; }

        /// <summary>
        /// Gets or sets the new result.
        /// </summary>
        public short? NewResult { get; set; }

        /// <summary>
        /// Gets or sets the old result value.
        /// </summary>
        public double? OldResultValue { get; set; }

        /// <summary>
        /// Gets or sets the new result value.
        /// </summary>
        public double? NewResultValue { get; set; }

        /// <summary>
        /// Gets or sets the old CAPA comments.
        /// </summary>
        public string OldCapaComments { get; set; }

        /// <summary>
        /// Gets or sets the new CAPA comments.
        /// </summary>
        public string NewCapaComments { get; set; }

        /// <summary>
        /// Gets or sets the old tester.
        /// </summary>
        public string OldTester { get; set; }

        /// <summary>
        /// Gets or sets the new tester.
        /// </summary>
        public string NewTester { get; set; }

        /// <summary>
        /// Gets or sets the id of the newly assigned tester.
        /// </summary>
        public int AssignedUserId { get; set; }

        /// <summary>
        /// Gets or sets the name of the newly assigned tester.
        /// </summary>
        public string AssignedUserName { get; set; }

        /// <summary>
        /// Gets or sets the old custom parameters, keyed by category id.
        /// </summary>
        public Dictionary<string, string> SelectedOldCategoryParameterIds { get; set; }

        /// <summary>
        /// Gets or sets the new custom parameters, keyed by category id.
        /// </summary>
        public Dictionary<string, string> SelectedNewCategoryParameterIds { get; set; }
    }
}
