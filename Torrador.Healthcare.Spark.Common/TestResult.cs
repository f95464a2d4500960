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
        Missed = 4,

        /// <summary>A result the device reported as good (not shown as a filter choice).</summary>
        [Description("Good")]
        Good = 5,

        /// <summary>A test point the technician bypassed.</summary>
        [Description("Bypass")]
        Bypass = 6,

        /// <summary>The business services' name for Missed.</summary>
        NotDone = Missed
    }
}
