namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Result status of a test (as Common.TestResult).
    /// </summary>
    public enum R12Status
    {
        /// <summary>
        /// Not tested.
        /// </summary>
        Untested = (int)TestResult.Undefined,

        /// <summary>
        /// Passed.
        /// </summary>
        Pass = (int)TestResult.Pass,

        /// <summary>
        /// Caution.
        /// </summary>
        Caution = (int)TestResult.Caution,

        /// <summary>
        /// Failed.
        /// </summary>
        Fail = (int)TestResult.Fail
    }
}
