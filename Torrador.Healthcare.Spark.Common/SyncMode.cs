namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Zero-based, so Usb is the default value of this enum.
    /// </summary>
    public enum SyncMode
    {
        Usb = 0,

        Bluetooth = 1,

        Wifi = 2,

        /// <summary>
        /// The sync manager's state machine's name for <see cref="Usb"/>.
        /// </summary>
        USB = Usb
    }
}
