namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// A role of a user in an organization.
    /// </summary>
    public class OrganizationRolesModel
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the organization name.
        /// </summary>
        public string OrganizationName { get; set; }

        /// <summary>
        /// Gets or sets the role id.
        /// </summary>
        public short RoleId { get; set; }

        /// <summary>
        /// Gets or sets the role name.
        /// </summary>
        public string RoleName { get; set; }

        /// <summary>
        /// Gets or sets the role level.
        /// </summary>
        public short RoleLevel { get; set; }

        /// <summary>
        /// Gets or sets the role level name.
        /// </summary>
        public string RoleLevelName { get; set; }

        /// <summary>
        /// Gets or sets the permissions of the role as XML.
        /// </summary>
        public string PermissionXML { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who created the role.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the last edit date.
        /// </summary>
        public DateTime? LastEditDate { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who last edited the role.
        /// </summary>
        public int? LastEditedBy { get; set; }
    }
}
