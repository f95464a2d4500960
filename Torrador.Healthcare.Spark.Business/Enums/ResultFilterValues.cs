namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Result modes of the final-test filter: every test, caution, or passed and caution together.
    /// </summary>
    public enum ResultFilterValues
    {
        /// <summary>
        /// Every test.
        /// </summary>
        AllTest = 0,

        /// <summary>
        /// Caution results.
        /// </summary>
        Caution = (short)TestResult.Caution,

        /// <summary>
        /// Passed and caution results together.
        /// </summary>
        PassedandCaution = 12
    }
}
