namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// Version details a luminometer reports when it syncs over WiFi.
    /// </summary>
    public class ApkVersionInfo
    {
        /// <summary>
        /// Gets or sets the full version name of the luminometer software.
        /// </summary>
        public string strLMFullVersionName { get; set; }

        /// <summary>
        /// Gets or sets the serial number of the instrument.
        /// </summary>
        public string strInstSerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the WiFi MAC address.
        /// </summary>
        public string wifiMacAddress { get; set; }

        /// <summary>
        /// Gets or sets the operating system version.
        /// </summary>
        public string strOS { get; set; }

        /// <summary>
        /// Gets or sets the boot code version.
        /// </summary>
        public string strBootCode { get; set; }

        /// <summary>
        /// Gets or sets the firmware version.
        /// </summary>
        public string strFirmware { get; set; }

        /// <summary>
        /// Gets or sets the hardware revision of the instrument.
        /// </summary>
        public string strInstHardwareRevision { get; set; }
    }
}
