/*
 * Describes one luminometer device of an organization: serial number, name, MAC id and version
 * strings. It has an optional calibration date and a required creation date.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class LuminometerMaster
    {
        public int LuminometerId { get; set; }
        public int OrganizationId { get; set; }
        public string DeviceSerialNumber { get; set; }
        public string Name { get; set; }
        public string MacId { get; set; }
        public string OSVersion { get; set; }
        public string BuildVersion { get; set; }
        public string FirmwareVersion { get; set; }
        public string FirmwareVersionNew { get; set; }
        public string HardwareVersion { get; set; }
        public Nullable<System.DateTime> CalibrationDate { get; set; }
        public System.DateTime CreatedDate { get; set; }
    }
}
