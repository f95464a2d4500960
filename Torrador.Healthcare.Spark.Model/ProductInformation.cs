namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// Product (device) information of the platform that calls the services.
    /// </summary>
    public class ProductInformation
    {
        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        public string SerialNo { get; set; }

        /// <summary>
        /// Gets or sets the model number.
        /// </summary>
        public string ModelNo { get; set; }

        /// <summary>
        /// Gets or sets the MAC address.
        /// </summary>
        public string MacId { get; set; }

        /// <summary>
        /// Gets or sets the platform category.
        /// </summary>
        public string PlatformCategory { get; set; }
    }
}
