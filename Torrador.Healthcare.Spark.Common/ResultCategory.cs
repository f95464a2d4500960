/*
 * Which test results a report counts: every test with retests (1), first tests only (2), or
 * first-time passes only (3).
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Result category
    /// </summary>
    public enum ResultCategory
    {
        [Description("All tests, including retests")]
        AllTestIncludingRetest = 1,

        [Description("First time test only")]
        FirstTimeTestOnly,

        [Description("First time passes only")]
        FirstTimePassOnly
    }
}
