namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Spark RoleIds
    /// </summary>
    public enum RoleId
    {
        /// <summary>
        /// Numbering starts at 2, so no member has the value 0 or 1.
        /// </summary>
        Administrator = 2,
        Technician = 3,
        Supervisor = 4
    }
}
