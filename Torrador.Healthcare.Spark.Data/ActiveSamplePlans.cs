namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Plain data shape pairing one sample plan's numeric id with its display name.
    /// </summary>
    public class ActiveSamplePlans
    {
        /// <summary>
        /// test plan id
        /// </summary>
        public int TestPlanId { get; set; }

        /// <summary>
        /// test plan name
        /// </summary>
        public string TestPlanName { get; set; }
    }
}
