namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// Sample plan ids with a fixed meaning.
    /// </summary>
    public enum ClientTestPlanType
    {
        /// <summary>
        /// The plan that holds unplanned tests.
        /// </summary>
        AdhocFakeTestPlanId = 1
    }
}
