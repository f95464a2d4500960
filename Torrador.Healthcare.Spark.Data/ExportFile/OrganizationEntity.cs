namespace Torrador.Healthcare.Spark.Data.ExportFile
{
    /// <summary>
    /// Organization Entity class
    /// </summary>
    public class OrganizationEntity
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        /// <value>
        /// The organization id.
        /// </value>
        public string OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the organization type id.
        /// </summary>
        /// <value>
        /// The organization type id.
        /// </value>
        public string OrganizationTypeId { get; set; }

        /// <summary>
        /// Gets or sets the application id.
        /// </summary>
        /// <value>
        /// The application id.
        /// </value>
        public string ApplicationId { get; set; }

        /// <summary>
        /// Gets or sets the name of the organization.
        /// </summary>
        /// <value>
        /// The name of the organization.
        /// </value>
        public string OrganizationName { get; set; }
    }
}
