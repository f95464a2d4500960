/*
 * Names a group of role features, with an order for sorting the groups.
 */
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class RoleFeaturesGroup
    {
        public int FeatureGroupId { get; set; }
        public string FeatureGroupName { get; set; }
        public int Order { get; set; }
    }
}
