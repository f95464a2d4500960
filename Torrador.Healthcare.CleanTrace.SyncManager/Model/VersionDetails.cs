namespace Torrador.Healthcare.CleanTrace.SyncManager.Model
{
    /// <summary>
    /// class to hold version details
    /// </summary>
    public class VersionDetails
    {
        /// <summary>
        /// Gets/sets strInstSerialNumber.
        /// </summary>
        /// <value>
        /// str inst serial number.
        /// </value>
        public string strInstSerialNumber { get; set; }

        /// <summary>
        /// Gets/sets strInstHardwareRevision.
        /// </summary>
        /// <value>
        /// str inst hardware revision.
        /// </value>
        public string strInstHardwareRevision { get; set; }

        /// <summary>
        /// Gets/sets strFPGARevision.
        /// </summary>
        /// <value>
        /// str fpga revision.
        /// </value>
        public string strFPGARevision { get; set; }

        /// <summary>
        /// Gets/sets strDetectorSerialNumber.
        /// </summary>
        /// <value>
        /// str detector serial number.
        /// </value>
        public string strDetectorSerialNumber { get; set; }

        /// <summary>
        /// Gets/sets strHousekeepingRevision.
        /// </summary>
        /// <value>
        /// str housekeeping revision.
        /// </value>
        public string strHousekeepingRevision { get; set; }

        /// <summary>
        /// Gets/sets strSoftwareVersionNumber.
        /// </summary>
        /// <value>
        /// str software version number.
        /// </value>
        public string strSoftwareVersionNumber { get; set; }

        /// <summary>
        /// Gets/sets strBootCode.
        /// </summary>
        /// <value>
        /// str boot code.
        /// </value>
        public string strBootCode { get; set; }

        /// <summary>
        /// Gets/sets strDigitalSignature.
        /// </summary>
        /// <value>
        /// str digital signature.
        /// </value>
        public string strDigitalSignature { get; set; }

        /// <summary>
        /// Gets/sets strFontDataVersion.
        /// </summary>
        /// <value>
        /// str font data version.
        /// </value>
        public string strFontDataVersion { get; set; }

        /// <summary>
        /// Gets/sets ResponseMessage.
        /// </summary>
        /// <value>
        /// The response message.
        /// </value>
        public Response ResponseMessage { get; set; }
    }
}
