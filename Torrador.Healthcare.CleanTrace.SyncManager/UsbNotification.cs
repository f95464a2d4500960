using System;
using System.Runtime.InteropServices;

namespace Torrador.Healthcare.CleanTrace.SyncManager
{
    /// <summary>
    /// Asks Windows to send a window WM_DEVICECHANGE messages when a USB device is plugged in or
    /// removed; the windows pass DBT_DEVICEARRIVAL and DBT_DEVICEREMOVECOMPLETE to the device
    /// detection service.
    /// </summary>
    public static class UsbNotification
    {
        /// <summary>
        /// GUID_DEVINTERFACE_USB_DEVICE: the interface class of every USB device.
        /// </summary>
        private static readonly Guid UsbDeviceInterface = new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED");

        /// <summary>
        /// Registers the window for USB device-change messages.
        /// </summary>
        /// <param name="windowHandle">Handle of the window that receives the messages.</param>
        public static void RegisterUsbDeviceNotification(IntPtr windowHandle)
        {
            var filter = new Win32.DevBroadcastDeviceInterface
            {
                DeviceType = Win32.DBT_DEVTYP_DEVICEINTERFACE,
                ClassGuid = UsbDeviceInterface
            };
            filter.Size = Marshal.SizeOf(filter);
            IntPtr buffer = Marshal.AllocHGlobal(filter.Size);
            try
            {
                Marshal.StructureToPtr(filter, buffer, true);
                Win32.RegisterDeviceNotification(windowHandle, buffer, Win32.DEVICE_NOTIFY_WINDOW_HANDLE);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
