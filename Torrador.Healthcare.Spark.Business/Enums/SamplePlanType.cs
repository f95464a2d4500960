namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// The sample plan id that stands for every sample plan.
    /// </summary>
    public enum SamplePlanType
    {
        /// <summary>
        /// Every sample plan.
        /// </summary>
        All = 0
    }
}
