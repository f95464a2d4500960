/*
 * Describes a role as one organization sets it up: its name, level, permission XML and audit
 * fields, plus optional parent organization and role ids for a role taken from a parent.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class OrganizationRoleMaster
    {
        public OrganizationRoleMaster()
        {
            // A new role starts as not inherited, so this flag is false rather than null until it
            // is set.
            this.InheritedFromParent = false;
        }

        public int OrganizationId { get; set; }
        public short RoleId { get; set; }
        public string RoleName { get; set; }
        public short RoleLevel { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public int CreatedBy { get; set; }
        public string PermissionXML { get; set; }
        public Nullable<System.DateTime> LastEditDate { get; set; }
        public Nullable<int> LastEditedBy { get; set; }
        public Nullable<bool> InheritedFromParent { get; set; }
        public Nullable<int> ParentOrganizationId { get; set; }
        public Nullable<short> ParentRoleId { get; set; }
    }
}
