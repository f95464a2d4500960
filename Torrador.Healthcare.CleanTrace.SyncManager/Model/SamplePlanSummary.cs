using System.Collections.Generic;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Model
{
    /// <summary>
    /// SamplePlan Summary
    /// </summary>
    public class SamplePlanSummary
    {
        #region Properties
        /// <summary>
        /// Gets/sets SamplePlanCount.
        /// </summary>
        /// <value>
        /// The sample plan count.
        /// </value>
        public int SamplePlanCount { get; set; }

        /// <summary>
        /// Gets/sets SamplePlans
        /// </summary>
        /// <value>
        /// The sample plans.
        /// </value>
        public List<SamplePlanModel> SamplePlans { get; set; }

        /// <summary>
        /// Gets/sets ResponseMessage.
        /// </summary>
        /// <value>
        /// The response message.
        /// </value>
        public SamplePlanResponse ResponseMessage { get; set; }
        #endregion
    }
}
