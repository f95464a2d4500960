/*
 * Links a feature group key to a feature key and a permission type code as plain data.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class FeatureGroup
    {
        public int Id { get; set; }
        public short FeatureGroupKey { get; set; }
        public string FeatureKey { get; set; }
        public short PermissionType { get; set; }
    }
}
