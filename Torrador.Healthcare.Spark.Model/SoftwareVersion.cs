namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A software version in four parts.
    /// </summary>
    public class SoftwareVersion
    {
        /// <summary>
        /// Gets or sets the major version.
        /// </summary>
        public string Major { get; set; }

        /// <summary>
        /// Gets or sets the minor version.
        /// </summary>
        public string Minor { get; set; }

        /// <summary>
        /// Gets or sets the release number.
        /// </summary>
        public string Release { get; set; }

        /// <summary>
        /// Gets or sets the build number.
        /// </summary>
        public string Build { get; set; }
    }
}
