namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The software updates available for a device.
    /// </summary>
    public class SoftwareInformationModel
    {
        /// <summary>
        /// Gets or sets the message header.
        /// </summary>
        public MessageDetail MessageDetail { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a new application version is available.
        /// </summary>
        public bool ApplicationVersionAvailable { get; set; }

        /// <summary>
        /// Gets or sets the new application version.
        /// </summary>
        public string ApplicationVersionNumber { get; set; }

        /// <summary>
        /// Gets or sets the application file name.
        /// </summary>
        public string ApplicationFileName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a new firmware is available.
        /// </summary>
        public bool FirmwareVersionAvailable { get; set; }

        /// <summary>
        /// Gets or sets the new firmware version.
        /// </summary>
        public string FirmwareNumberVersion { get; set; }

        /// <summary>
        /// Gets or sets the firmware file name.
        /// </summary>
        public string FirmwareFileName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a new operating system is available.
        /// </summary>
        public bool OSVersionAvailable { get; set; }

        /// <summary>
        /// Gets or sets the new operating system version.
        /// </summary>
        public string OSVersionNumber { get; set; }

        /// <summary>
        /// Gets or sets the operating system file name.
        /// </summary>
        public string OSFileName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a new device service is available.
        /// </summary>
        public bool SparkServiceVersionAvailable { get; set; }

        /// <summary>
        /// Gets or sets the new device service version.
        /// </summary>
        public string SparkServiceVersionNumber { get; set; }

        /// <summary>
        /// Gets or sets the device service file name.
        /// </summary>
        public string SparkServiceFileName { get; set; }
    }
}
