/*
 * Status of a test; Active is 1, and Inactive and Deleted take 2 and 3 implicitly.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public enum TestStatus
    {
        [Description("Status_01_Active")]
        Active = 1,

        [Description("Status_02_Inactive")]
        Inactive,

        [Description("Status_04_Deleted")]
        Deleted
    }
}
