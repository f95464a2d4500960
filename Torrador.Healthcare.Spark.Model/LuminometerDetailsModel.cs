namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The details of a luminometer as shown on the luminometer page.
    /// </summary>
    public class LuminometerDetailsModel
    {
        /// <summary>
        /// Gets or sets the luminometer id.
        /// </summary>
        public int LuminometerId { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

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
        /// Gets or sets the second firmware version.
        /// </summary>
        public string FirmwareVersion2 { get; set; }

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

        /// <summary>
        /// Gets or sets the calibration date as shown.
        /// </summary>
        public string CalibrationDateString { get; set; }

        /// <summary>
        /// Gets or sets the time of the last sync.
        /// </summary>
        public DateTime? LastSyncTime { get; set; }

        /// <summary>
        /// Gets or sets the time of the last sync as shown.
        /// </summary>
        public string LastSyncTimeString { get; set; }

        /// <summary>
        /// Gets or sets how the last sync was made.
        /// </summary>
        public short? SyncMode { get; set; }

        /// <summary>
        /// Gets or sets who made the last sync.
        /// </summary>
        public string SyncBy { get; set; }

        /// <summary>
        /// Gets or sets the plants with their id, name and whether the luminometer is mapped to them.
        /// </summary>
        public List<Tuple<int, string, bool>> PlantList { get; set; }

        /// <summary>
        /// Gets or sets the plants the luminometer is mapped to.
        /// </summary>
        public List<Tuple<int, string, bool>> SelectedPlantList { get; set; }
    }
}
