namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// User status values (as Common.UserStatus).
    /// </summary>
    public enum UserStatusesEnum
    {
        /// <summary>
        /// Locked.
        /// </summary>
        Locked = (short)UserStatus.Locked
    }
}
