namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// Information about the platform (web application or sync manager) that opens a connection.
    /// </summary>
    public class PlatformInformation
    {
        /// <summary>
        /// Gets or sets the host name.
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// Gets or sets the connection time as text.
        /// </summary>
        public string ConnectionTime { get; set; }

        /// <summary>
        /// Gets or sets the event that started the connection.
        /// </summary>
        public string RootEvent { get; set; }

        /// <summary>
        /// Gets or sets the product information.
        /// </summary>
        public ProductInformation ProductInfo { get; set; }

        /// <summary>
        /// Gets or sets the software version.
        /// </summary>
        public SoftwareVersion VersionInfo { get; set; }
    }
}
