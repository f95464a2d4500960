namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// The sample plans and testers a dashboard report covers.
    /// </summary>
    public class ReportInformationModel
    {
        /// <summary>
        /// Gets or sets the tester names.
        /// </summary>
        public List<string> Testers { get; set; }

        /// <summary>
        /// Gets or sets the sample plans (SamplePlanName is shown).
        /// </summary>
        public List<SamplePlanTestPointModel> SamplePlans { get; set; }
    }
}
