using System;
using System.Diagnostics;
using System.Threading;

namespace Torrador.Healthcare.CleanTrace.SyncManager
{
    /// <summary>
    /// Keeps the sync manager to one instance per user session: a second start finds the first
    /// one's mutex and brings its window forward.
    /// </summary>
    public static class SingleApplication
    {
        /// <summary>
        /// Held for the life of the first instance.
        /// </summary>
        private static Mutex instanceMutex;

        /// <summary>
        /// Tells whether another instance already holds the mutex; the first caller takes it.
        /// </summary>
        /// <returns>true when another instance is running.</returns>
        public static bool IsAlreadyRunning()
        {
            bool createdNew;
            instanceMutex = new Mutex(true, "Local\\Torrador.Healthcare.CleanTrace.SyncManager", out createdNew);
            return !createdNew;
        }

        /// <summary>
        /// Restores and activates the main window of the other running instance.
        /// </summary>
        public static void SwitchToCurrentInstance()
        {
            Process current = Process.GetCurrentProcess();
            foreach (Process process in Process.GetProcessesByName(current.ProcessName))
            {
                if (process.Id != current.Id && process.MainWindowHandle != IntPtr.Zero)
                {
                    Win32.ShowWindow(process.MainWindowHandle, Win32.SW_RESTORE);
                    Win32.SetForegroundWindow(process.MainWindowHandle);
                    break;
                }
            }
        }
    }
}
