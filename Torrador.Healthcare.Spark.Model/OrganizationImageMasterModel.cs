namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The logo of an organization.
    /// </summary>
    public class OrganizationImageMasterModel
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the logo image.
        /// </summary>
        public byte[] Logo { get; set; }

        /// <summary>
        /// Gets or sets the logo file name.
        /// </summary>
        public string LogoFileName { get; set; }
    }
}
