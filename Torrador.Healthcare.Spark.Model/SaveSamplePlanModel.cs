namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// The outcome of saving a sample plan.
    /// </summary>
    public class SaveSamplePlanModel
    {
        /// <summary>
        /// Gets or sets the saved sample plan id.
        /// </summary>
        public int SamplePlanId { get; set; }

        /// <summary>
        /// Gets or sets the test points of the plan.
        /// </summary>
        public List<SamplePlanTestPointModel> TestPoints { get; set; }
    }
}
