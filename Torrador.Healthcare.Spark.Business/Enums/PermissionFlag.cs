namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Permission of a common task (as Common.PermissionLevel).
    /// </summary>
    public enum PermissionFlag
    {
        /// <summary>
        /// The task may be changed.
        /// </summary>
        MANAGE = PermissionLevel.FullAccess,

        /// <summary>
        /// The task may be viewed.
        /// </summary>
        VIEW = PermissionLevel.ReadAccess
    }
}
