using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// TestTypeSelection enum
    /// </summary>
    public enum TestTypeSelection
    {
        /// <summary>
        /// ATP type TestTypes
        /// </summary>
        [Description("ATP type TestTypes")]
        ATP = 0,

        /// <summary>
        /// Visual Inspection test type
        /// </summary>
        [Description("Visual Inspection test type")]
        VI,

        /// <summary>
        /// other test type
        /// </summary>
        [Description("Other test type")]
        OtherTestType
    }
}
