namespace Torrador.Healthcare.Spark.Web.Enums
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// The kind of values a test type records (OrganizationTestMethodMasterModel.TestType), as
    /// Common.ThresholdTypeDisplay.
    /// </summary>
    public enum TestType
    {
        /// <summary>
        /// Pass or fail.
        /// </summary>
        PassFail = (int)ThresholdTypeDisplay.PassFail,

        /// <summary>
        /// A number.
        /// </summary>
        Numeric = (int)ThresholdTypeDisplay.Numeric
    }
}
