/*
 * Names one role feature and places it in a feature group with a sort order.
 */
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class RoleFeatureMaster
    {
        public int FeatureId { get; set; }
        public string FeatureName { get; set; }
        public int FeatureGroupId { get; set; }
        public int Order { get; set; }
    }
}
