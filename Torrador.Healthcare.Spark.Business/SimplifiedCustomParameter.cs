namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// A custom parameter reduced to what the result import matches on: its category, id,
    /// current version and name.
    /// </summary>
    public class SimplifiedCustomParameter<TOrganizationCategoryId, TParameterId, TVersion, TName>
    {
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public SimplifiedCustomParameter(TOrganizationCategoryId organizationCategoryId, TParameterId parameterId, TVersion version, TName name)
        {
            this.OrganizationCategoryId = organizationCategoryId;
            this.ParameterId = parameterId;
            this.version = version;
            this.name = name;
        }

        /// <summary>
        /// Gets the parameter's category.
        /// </summary>
        public TOrganizationCategoryId OrganizationCategoryId { get; private set; }

        /// <summary>
        /// Gets the parameter id.
        /// </summary>
        public TParameterId ParameterId { get; private set; }

        /// <summary>
        /// Gets the current version.
        /// </summary>
        public TVersion version { get; private set; }

        /// <summary>
        /// Gets the current name.
        /// </summary>
        public TName name { get; private set; }
    }
}
