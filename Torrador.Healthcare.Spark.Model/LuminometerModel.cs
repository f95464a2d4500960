namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A luminometer as registered and listed, with its versions, plants and last sync.
    /// </summary>
    public class LuminometerModel
    {
        /// <summary>
        /// Gets or sets the luminometer id.
        /// </summary>
        public int LuminometerId { get; set; }

        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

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
        /// Gets or sets the hardware version.
        /// </summary>
        public string HardwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the MAC address.
        /// </summary>
        public string MacId { get; set; }

        /// <summary>
        /// Gets or sets the operating system version.
        /// </summary>
        public string OSVersion { get; set; }

        /// <summary>
        /// Gets or sets the calibration date.
        /// </summary>
        public DateTime? CalibrationDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the luminometer is mapped to plants.
        /// </summary>
        public bool IsPlantMapped { get; set; }

        /// <summary>
        /// Gets or sets the ids of the plants the luminometer is mapped to.
        /// </summary>
        public List<int> MappedPlants { get; set; }

        /// <summary>
        /// Gets or sets the names of the plants synced.
        /// </summary>
        public string SyncedPlants { get; set; }

        /// <summary>
        /// Gets or sets the time of the last sync.
        /// </summary>
        public DateTime? LastSyncTime { get; set; }

        /// <summary>
        /// Gets or sets how the last sync was made.
        /// </summary>
        public short? SyncMode { get; set; }

        /// <summary>
        /// Gets or sets who made the last sync.
        /// </summary>
        public string SyncBy { get; set; }

        /// <summary>
        /// Gets or sets the time zone of the last sync.
        /// </summary>
        public string TimeZoneName { get; set; }

        /// <summary>
        /// Gets or sets the last sync time as shown, with its time zone.
        /// </summary>
        public string TimeZoneShortName { get; set; }

        /// <summary>
        /// Gets or sets the total number of luminometers (for paging).
        /// </summary>
        public int luminometerMasterCount { get; set; }
    }
}
