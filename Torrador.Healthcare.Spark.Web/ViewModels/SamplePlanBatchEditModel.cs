namespace Torrador.Healthcare.Spark.Web
{
    /// <summary>
    /// A sample plan picked for batch editing (kept in Session["SamplePlansToEdit"]).
    /// </summary>
    public class SamplePlanBatchEditModel
    {
        /// <summary>Gets or sets the sample plan id.</summary>
        public int SamplePlanId { get; set; }

        /// <summary>Gets or sets the sample plan name.</summary>
        public string SamplePlanName { get; set; }

        /// <summary>Gets or sets the sample plan status.</summary>
        public short Status { get; set; }
    }
}
