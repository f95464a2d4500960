using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Starts at 1, while TestPlanStatus puts Inactive at 0.
    /// </summary>
    public enum TestPointStatus
    {

        [Description("TestPointStatus_Active")]
        Active = 1,


        [Description("TestPointStatus_Inactive")]
        Inactive = 2,

        [Description("TestPointStatus_Deleted")]
        Deleted = 3        

    }
}
