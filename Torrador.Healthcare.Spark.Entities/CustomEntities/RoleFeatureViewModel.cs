namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A feature of a role's permissions with its group.
    /// </summary>
    public class RoleFeatureViewModel
    {
        /// <summary>
        /// The feature id.
        /// </summary>
        public int FeatureId { get; set; }

        /// <summary>
        /// The feature name.
        /// </summary>
        public string FeatureName { get; set; }

        /// <summary>
        /// The feature order.
        /// </summary>
        public int FeatureOrder { get; set; }

        /// <summary>
        /// The feature group id.
        /// </summary>
        public int FeatureGroupId { get; set; }

        /// <summary>
        /// The feature group name.
        /// </summary>
        public string FeatureGroupName { get; set; }

        /// <summary>
        /// The feature group order.
        /// </summary>
        public int FeatureGroupOrder { get; set; }
    }
}
