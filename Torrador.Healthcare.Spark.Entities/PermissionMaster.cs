/*
 * Records one permission value for a feature, held per organization and role, with its own numeric
 * row id.
 */
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class PermissionMaster
    {
        public int Id { get; set; }
        public int OrganizationId { get; set; }
        public int RoleId { get; set; }
        public int FeatureId { get; set; }
        public int Permission { get; set; }
    }
}
