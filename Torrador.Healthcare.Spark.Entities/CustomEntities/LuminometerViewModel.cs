using System;
using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A luminometer with its plants and last sync.
    /// </summary>
    public class LuminometerViewModel
    {
        /// <summary>
        /// The luminometer id.
        /// </summary>
        public int LuminometerId { get; set; }

        /// <summary>
        /// The organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// The name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The device serial number.
        /// </summary>
        public string DeviceSerialNumber { get; set; }

        /// <summary>
        /// The mac id.
        /// </summary>
        public string MacId { get; set; }

        /// <summary>
        /// The OS version.
        /// </summary>
        public string OSVersion { get; set; }

        /// <summary>
        /// The build version.
        /// </summary>
        public string BuildVersion { get; set; }

        /// <summary>
        /// The firmware version.
        /// </summary>
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// The device's second firmware version.
        /// </summary>
        public string FirmwareVersion2 { get; set; }

        /// <summary>
        /// The hardware version.
        /// </summary>
        public string HardwareVersion { get; set; }

        /// <summary>
        /// The calibration date.
        /// </summary>
        public Nullable<DateTime> CalibrationDate { get; set; }

        /// <summary>
        /// The last sync time.
        /// </summary>
        public Nullable<DateTime> LastSyncTime { get; set; }

        /// <summary>
        /// The sync mode.
        /// </summary>
        public Nullable<short> SyncMode { get; set; }

        /// <summary>
        /// The name of the user who last synced the luminometer.
        /// </summary>
        public string SyncBy { get; set; }

        /// <summary>
        /// The sync by name.
        /// </summary>
        public string SyncByName { get; set; }

        /// <summary>
        /// The time zone name.
        /// </summary>
        public string TimeZoneName { get; set; }

        /// <summary>
        /// The time zone short name.
        /// </summary>
        public string TimeZoneShortName { get; set; }

        /// <summary>
        /// The location ID.
        /// </summary>
        public int LocationID { get; set; }

        /// <summary>
        /// The ids of the plants the luminometer is mapped to.
        /// </summary>
        public List<int> MappedPlants { get; set; }

        /// <summary>
        /// The ids of the plants the luminometer is mapped to.
        /// </summary>
        public List<int> PlantListID { get; set; }

        /// <summary>
        /// The names of the plants the luminometer is mapped to.
        /// </summary>
        public List<string> PlantNameList { get; set; }

        /// <summary>
        /// The plant names joined by commas.
        /// </summary>
        public string PlantListName { get; set; }
    }
}
