namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// The permission of a role on one feature.
    /// </summary>
    public class FeaturePermissionMapping
    {
        /// <summary>
        /// Gets or sets the feature id.
        /// </summary>
        public int FeatureId { get; set; }

        /// <summary>
        /// Gets or sets the feature name.
        /// </summary>
        public string FeatureName { get; set; }

        /// <summary>
        /// Gets or sets the feature type.
        /// </summary>
        public short FeatureType { get; set; }

        /// <summary>
        /// Gets or sets the key of the feature group.
        /// </summary>
        public short FeatureGroupKey { get; set; }

        /// <summary>
        /// Gets or sets the name of the feature group.
        /// </summary>
        public string FeatureGroupName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the role has full access.
        /// </summary>
        public bool IsAdminAccess { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the role has read access.
        /// </summary>
        public bool IsReadAccess { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the role has no access.
        /// </summary>
        public bool IsNoAccess { get; set; }
    }
}
