/*
 * Lists the version fields a device reports, each with a display label in its Description
 * attribute.
 */
using System.ComponentModel;
namespace Torrador.Healthcare.CleanTrace.SyncManager.Enum
{
    /// <summary>
    /// Values run from 0 (strInstSerialNumber) to 7 (strDigitalSignature) in declaration order, so
    /// reordering members changes their numbers.
    /// </summary>
    public enum VersionInfoFields
    {
        [Description("Instuement Serial Number")]
        strInstSerialNumber,
        [Description("Instrument Hardware Revision")]
        strInstHardwareRevision,
        [Description("FPGA Revision")]
        strFPGARevision,
        [Description("Detector Serial Number")]
        strDetectorSerialNumber,
        [Description("House keeping Revision")]
        strHousekeepingRevision,
        [Description("Software Version Number")]
        strSoftwareVersionNumber,
        [Description("BootCode")]
        strBootCode,
        [Description("DigitalSignature")]
        strDigitalSignature
    }
}
