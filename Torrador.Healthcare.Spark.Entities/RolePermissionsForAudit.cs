/*
 * Keeps a role's permission for a feature group in an organization, with who created and last
 * edited it, numbered by SrNo.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class RolePermissionsForAudit
    {
        public int Id { get; set; }
        public int OrganizationId { get; set; }
        public short RoleId { get; set; }
        public short FeatureGroupKey { get; set; }
        public short Permission { get; set; }
        public int CreatedBy { get; set; }
        public Nullable<int> LastEditedBy { get; set; }
        public int SrNo { get; set; }
    }
}
