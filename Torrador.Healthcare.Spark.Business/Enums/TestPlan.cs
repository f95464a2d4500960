namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Test plan ids that stand for no sample plan: results taken by location, and statistical samples.
    /// </summary>
    public enum TestPlan
    {
        /// <summary>
        /// Results taken at a location outside any sample plan.
        /// </summary>
        Location = 0,

        /// <summary>
        /// Statistical sample results.
        /// </summary>
        StatisticalSample = -1
    }
}
