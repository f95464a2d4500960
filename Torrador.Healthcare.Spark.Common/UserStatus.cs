using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// UserStatus
    /// </summary>
    public enum UserStatus
    {
        /// <summary>
        /// Status = Active
        /// </summary>
        [Description("UsrStatus_Active")]
        Active = 1,

        /// <summary>
        /// Status = Inactive.
        /// </summary>
        [Description("UsrStatus_InActive")]
        Inactive = 2,

        /// <summary>
        /// Status = Locked
        /// </summary>
        [Description("UsrStatus_Locked")]
        Locked = 3,

        /// <summary>
        /// Status = Deleted
        /// </summary>
        [Description("Deleted")]
        Deleted = 4,

        /// <summary>
        /// Same value as Deleted; the data layer names it in upper case.
        /// </summary>
        [Description("Deleted")]
        DELETED = Deleted,

        /// <summary>
        /// The user's password was reset; the log-on lookup (User.ValidateUser) skips such users.
        /// </summary>
        [Description("ResetPassword")]
        ResetPassword = 5
    }
}
