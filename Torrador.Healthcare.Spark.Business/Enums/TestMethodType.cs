namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Test types of test methods (as Common.TestType).
    /// </summary>
    public enum TestMethodType
    {
        /// <summary>
        /// ATP.
        /// </summary>
        ATP = (int)TestType.ATP
    }
}
