namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The built-in roles (UserMaster.CurrentRole; see RoleId).
    /// </summary>
    public enum DefaultRoleTypes
    {
        /// <summary>
        /// The client administrator (RoleId.Administrator).
        /// </summary>
        CA = 2
    }
}
