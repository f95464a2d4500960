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
        Deleted = 3,

        /// <summary>
        /// Same value as Deleted; the data layer calls a deleted test point trashed.
        /// </summary>
        [Description("TestPointStatus_Deleted")]
        Trashed = Deleted,

        /// <summary>
        /// A copy of a test point moved out of its group when its location is taken off the point
        /// (TestPoint.UpdateTestPointsLocation).
        /// </summary>
        [Description("TestPointStatus_Removed")]
        Removed = 4,

        /// <summary>
        /// A copy of a test point left in its group when its location is taken off the point
        /// (TestPoint.UpdateTestPointsLocation).
        /// </summary>
        [Description("TestPointStatus_Declined")]
        Declined = 5,

        /// <summary>
        /// A test point not yet made active; counted with the active ones when test types are
        /// checked for associated test points.
        /// </summary>
        [Description("TestPointStatus_Draft")]
        Draft = 6

    }
}
