using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Undefined is 0, so a result that was never set reads as Undefined.
    /// </summary>
    public enum TestResult
    {
        [Description("Undefined")]
        Undefined = 0,

        [Description("Pass")]
        Pass = 1,

        [Description("Caution")]
        Caution = 2,

        [Description("Fail")]
        Fail = 3,

        [Description("Missed")]
        Missed = 4
    }
}
