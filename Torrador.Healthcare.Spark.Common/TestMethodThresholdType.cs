using System;
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// PassFail is 1 and the rest follow implicitly, ending with PassRangeInvert at 4. The first
    /// three share values with TestTypeDefaultValue.
    /// </summary>
    public enum TestMethodThresholdType
    {
        /// <summary>
        /// No threshold type known, for a result whose test method has no version.
        /// </summary>
        [Description("Undefined")]
        Undefined = 0,

        [Description("TestTypeValues Pass/Fail values")]
        PassFail = 1,

        [Description("TestTypeValues Pass/Fail/Caution values")]
        PassFailCaution,

        [Description("TestTypeValues PassRange values")]
        PassRange,

        [Description("TestTypeValues Pass Range Invert values")]
        PassRangeInvert
    }
}
