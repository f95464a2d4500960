namespace Torrador.Healthcare.CleanTrace.SyncManager.Business.USBClass
{
    /// <summary>
    /// A supported luminometer found on USB.
    /// </summary>
    public class DeviceProperties
    {
        /// <summary>
        /// Gets or sets the serial port the device is reached on (an NG3's FTDI port, e.g. COM3);
        /// empty for a Spark, which is reached over TCP.
        /// </summary>
        public string COMPort { get; set; }

        /// <summary>
        /// Gets or sets the device model: "NG3" or "Spark".
        /// </summary>
        public string DeviceHardwareModel { get; set; }
    }
}
