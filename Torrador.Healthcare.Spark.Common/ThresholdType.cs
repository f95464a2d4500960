using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// ThresholdType enum
    /// </summary>
    public enum ThresholdType
    {
        /// <summary>
        /// TestTypeValues including Pass/Fail and Numeric values 
        /// </summary>
        [Description("TestTypeValues including Numeric and Pass/Fail values")]
        TestTypeValuesNumericAndPassFail = 0,

        /// <summary>
        /// TestTypeValues including Pass/Fail values
        /// </summary>
        [Description("TestTypeValues including Pass/Fail values")]
        OtherTestTypesPassFailValues,

        /// <summary>
        /// TestTypeValues including Numeric values
        /// </summary>
        [Description("TestTypeValues including numeric values")]
        OtherTestTypesNumericValues,

        /// <summary>
        /// Associate threshold pair of a test point's overridden thresholds: the threshold type
        /// the ATP test types hold (pass, caution and fail).
        /// </summary>
        [Description("ATP threshold")]
        ATPThreshold = (int)TestMethodThresholdType.PassFailCaution,

        /// <summary>
        /// Associate threshold pair under load.
        /// </summary>
        [Description("Loading ATP threshold")]
        LoadingATPThreshold = (int)TestMethodThresholdType.PassRangeInvert + 1,

        /// <summary>
        /// Threshold of a functional test, measured in PSI.
        /// </summary>
        [Description("Functional threshold")]
        FunctionalThreshold,

        /// <summary>
        /// Fall-off threshold under load, measured in percent.
        /// </summary>
        [Description("Loading fall-off threshold")]
        LoadingFalloffThreshold
    }

    /// <summary>
    /// Numeric is 2 and PassFail is 1, listed in the reverse of value order. These numbers do not
    /// line up with ThresholdType, which starts at 0.
    /// </summary>
    public enum ThresholdTypeDisplay
    {
        [Description("Numeric")]
        Numeric = 2,

        [Description("Pass/Fail")]
        PassFail = 1
    }
}
