using System;
using System.Runtime.InteropServices;

namespace Torrador.Healthcare.Spark.UI.StylableWindow
{
    /// <summary>
    /// The user32 calls SystemMenuManager makes to show a window's system menu (Windows only).
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Returns the handle of the window's system menu; bRevert false keeps the current menu.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr GetSystemMenu(IntPtr hWnd, [MarshalAs(UnmanagedType.Bool)] bool bRevert);

        /// <summary>
        /// Shows the menu at the given screen point; with TPM_RETURNCMD it returns the chosen
        /// command id, or 0 when the menu was dismissed.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern int TrackPopupMenuEx(IntPtr hmenu, uint fuFlags, int x, int y, IntPtr hwnd, IntPtr lptpm);

        /// <summary>
        /// Posts a message to the window's queue without waiting for it to be handled.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
    }
}
