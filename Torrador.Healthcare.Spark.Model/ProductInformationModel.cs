namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// A luminometer registered to an organization.
    /// </summary>
    public class ProductInformationModel
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the luminometer id.
        /// </summary>
        public int ProductId { get; set; }

        /// <summary>
        /// Gets or sets the luminometer name.
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        public string DeviceSerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the build version.
        /// </summary>
        public string BuildVersion { get; set; }

        /// <summary>
        /// Gets or sets the firmware version.
        /// </summary>
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the MAC address.
        /// </summary>
        public string MacId { get; set; }

        /// <summary>
        /// Gets or sets the hardware version.
        /// </summary>
        public string HardwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the operating system version.
        /// </summary>
        public string OSVersion { get; set; }

        /// <summary>
        /// Gets or sets the calibration date.
        /// </summary>
        public DateTime? CalibrationDate { get; set; }
    }
}
