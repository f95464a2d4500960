using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Inactive is 0, so it is the default value; Active is 1 and Deleted is 2.
    /// </summary>
    public enum TestPlanStatus
    {
        [Description("TestPlanStatus_Inactive")]
        Inactive = 0,

        [Description("TestPlanStatus_Active")]
        Active = 1,

        [Description("TestPlanStatus_Deleted")]
        Deleted = 2,

        /// <summary>
        /// A sample plan not yet published; left out of the sample plan id lists.
        /// </summary>
        [Description("TestPlanStatus_Draft")]
        Draft = 3
    }
}
