namespace Torrador.Healthcare.CleanTrace.SyncManager.Enum
{
    /// <summary>
    /// Usb is 0, so an unset SyncMode reads as Usb.
    /// </summary>
    public enum SyncMode
    {
        Usb,
        Bluetooth,
        Wifi,

        /// <summary>
        /// The state machine's name for <see cref="Usb"/>: the USB listener sets Usb and
        /// AllowNextCommand tests USB, so both name one value.
        /// </summary>
        USB = Usb
    }
}
