/*
 * Lists the three transports a sync can use; Usb is 0 and therefore the default.
 */
namespace Torrador.Healthcare.CleanTrace.SyncManager.Enum
{
    public enum SyncMode
    {
        Usb,
        Bluetooth,
        Wifi
    }
}
