namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A feature permission of a role.
    /// </summary>
    public class PermissionMasterModel
    {
        /// <summary>
        /// Gets or sets the feature id.
        /// </summary>
        public int FeatureId { get; set; }

        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the role id.
        /// </summary>
        public int RoleId { get; set; }

        /// <summary>
        /// Gets or sets the permission level (see PermissionLevel).
        /// </summary>
        public int Permission { get; set; }
    }
}
