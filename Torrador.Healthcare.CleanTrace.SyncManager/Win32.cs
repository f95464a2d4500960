using System;
using System.Runtime.InteropServices;

namespace Torrador.Healthcare.CleanTrace.SyncManager
{
    /// <summary>
    /// Windows messages, constants and user32 calls used for device-change notifications and for
    /// bringing the running instance forward.
    /// </summary>
    public static class Win32
    {
        /// <summary>
        /// The message a window receives when a device is added or removed.
        /// </summary>
        public const int WM_DEVICECHANGE = 0x0219;

        /// <summary>
        /// WM_DEVICECHANGE event: a device has arrived.
        /// </summary>
        public const int DBT_DEVICEARRIVAL = 0x8000;

        /// <summary>
        /// WM_DEVICECHANGE event: a device has been removed.
        /// </summary>
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        /// <summary>
        /// Broadcast header type of a device interface class.
        /// </summary>
        public const int DBT_DEVTYP_DEVICEINTERFACE = 5;

        /// <summary>
        /// RegisterDeviceNotification recipient flag: a window handle.
        /// </summary>
        public const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;

        /// <summary>
        /// ShowWindow command that restores a minimized window.
        /// </summary>
        public const int SW_RESTORE = 9;

        /// <summary>
        /// Registers a window for device-change messages of a device interface class.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr RegisterDeviceNotification(IntPtr recipient, IntPtr notificationFilter, int flags);

        /// <summary>
        /// Sets a window's show state.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Brings a window to the foreground.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// DEV_BROADCAST_DEVICEINTERFACE: the filter handed to RegisterDeviceNotification.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DevBroadcastDeviceInterface
        {
            /// <summary>Size of the structure in bytes.</summary>
            public int Size;

            /// <summary>DBT_DEVTYP_DEVICEINTERFACE.</summary>
            public int DeviceType;

            /// <summary>Reserved.</summary>
            public int Reserved;

            /// <summary>The device interface class.</summary>
            public Guid ClassGuid;

            /// <summary>Unused name field.</summary>
            public short Name;
        }
    }
}
