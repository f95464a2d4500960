using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A role of an organization.
    /// </summary>
    public class OrganizationRolesViewModel
    {
        /// <summary>
        /// The organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// The organization name.
        /// </summary>
        public string OrganizationName { get; set; }

        /// <summary>
        /// The role id.
        /// </summary>
        public short RoleId { get; set; }

        /// <summary>
        /// The role name.
        /// </summary>
        public string RoleName { get; set; }

        /// <summary>
        /// The role level.
        /// </summary>
        public short RoleLevel { get; set; }

        /// <summary>
        /// The role level name.
        /// </summary>
        public string RoleLevelName { get; set; }

        /// <summary>
        /// The permission XML.
        /// </summary>
        public string PermissionXML { get; set; }

        /// <summary>
        /// The created date.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// The created by.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// The last edit date.
        /// </summary>
        public Nullable<DateTime> LastEditDate { get; set; }

        /// <summary>
        /// The last edited by.
        /// </summary>
        public Nullable<int> LastEditedBy { get; set; }
    }
}
