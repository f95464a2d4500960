using System.Diagnostics.CodeAnalysis;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Model
{
    /// <summary>
    /// SamplePlan
    /// </summary>
    [ExcludeFromCodeCoverage]
    public sealed class SamplePlan
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets SamplePlanName.
        /// </summary>
        /// <value>
        /// The name of the sample plan.
        /// </value>
        public string SamplePlanName { get; set; }

        /// <summary>
        /// Gets or sets SamplePlanID.
        /// </summary>
        /// <value>
        /// The sample plan unique identifier.
        /// </value>
        public int SamplePlanID { get; set; }

        /// <summary>
        /// Gets or sets ResultSet.
        /// </summary>
        /// <value>
        /// The result set.
        /// </value>
        public int ResultSet { get; set; }

        /// <summary>
        /// Gets or sets ActualResultNum.
        /// </summary>
        /// <value>
        /// The actual result number.
        /// </value>
        public string ActualResultNum { get; set; }

        /// <summary>
        /// Gets or sets IsUploaded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the result is uploaded; otherwise, <c>false</c>.
        /// </value>
        public bool IsUploaded { get; set; }

        /// <summary>
        /// Gets or sets IsSelectedForUpload.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the result is selected for upload; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelectedForUpload { get; set; }

        /// <summary>
        /// Gets or sets ResultID.
        /// </summary>
        /// <value>
        /// The result identifier.
        /// </value>
        public long ResultID { get; set; }

        /// <summary>
        /// Gets or sets MeasurementID.
        /// </summary>
        /// <value>
        /// The measurement identifier.
        /// </value>
        public int MeasurementID { get; set; }

        /// <summary>
        /// Gets or sets DatabaseID.
        /// </summary>
        /// <value>
        /// The database identifier.
        /// </value>
        public string DatabaseID { get; set; }

        /// <summary>
        /// Gets or sets SamplePlanNumber.
        /// </summary>
        /// <value>
        /// The sample plan number.
        /// </value>
        public string SamplePlanNumber { get; set; }
        #endregion
    }
}
