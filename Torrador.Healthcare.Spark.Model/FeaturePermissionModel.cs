namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A role and its permissions on the features.
    /// </summary>
    public class FeaturePermissionModel
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the role id.
        /// </summary>
        public short RoleId { get; set; }

        /// <summary>
        /// Gets or sets the role name.
        /// </summary>
        public string RoleName { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who created the role.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who edits the permissions.
        /// </summary>
        public int editedBy { get; set; }

        /// <summary>
        /// Gets or sets the permissions per feature.
        /// </summary>
        public List<FeaturePermissionMapping> FeaturePermissions { get; set; }
    }
}
