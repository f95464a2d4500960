namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// this is to check if  a specific plan's location matches any other plans with same name
    /// </summary>
    public class checkMultipleSamplePlans
    {
        /// <summary>
        /// Defaults to null, like the two string properties below, until a caller sets it.
        /// </summary>
        public int? SamplePlanId { get; set; }
        public string SamplePlanName { get; set; }
        public string Location { get; set; }
    }
}
