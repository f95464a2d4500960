using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Values 1 to 3 match the members of the same name in TestMethodThresholdType.
    /// </summary>
    public enum TestTypeDefaultValue
    {
        [Description("Test_Pass_fail")]
        PassFail = 1,

        [Description("Test_Numeric_PassFail")]
        PassFailCaution = 2,

        [Description("Test_PassRange")]
        PassRange = 3,

        /// <summary>
        /// A value in nanomoles (not offered for pH test types).
        /// </summary>
        nMol = 4
    }
}
