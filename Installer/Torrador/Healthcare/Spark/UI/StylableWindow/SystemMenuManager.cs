/*
 * Opens a window's system menu at a given point and runs the command the user picks. It asks Win32
 * to return the choice instead of dispatching it, then posts that choice back to the window as
 * WM_SYSCOMMAND.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Torrador.Healthcare.Spark.UI.StylableWindow;

namespace Torrador.Healthcare.Spark.UI.StylableWindow
{
    public static class SystemMenuManager
    {
        public static void ShowMenu(Window targetWindow, Point menuLocation)
        {
            if (targetWindow == null) { throw new ArgumentNullException("TargetWindow is null."); }
            int menuLeft;
            int menuTop;
            // Convert.ToInt32 rounds the value and throws OverflowException for NaN or values
            // outside the int range; the catch turns either case into position 0,0.
            try
            {
                menuLeft = Convert.ToInt32(menuLocation.X);
                menuTop = Convert.ToInt32(menuLocation.Y);
            }
            catch (OverflowException)
            {
                // we are inside a virtualization environment and the element is not rendered correct.
                // Ignore this error and open the menu at upper left corner of the window.
                menuTop = 0;
                menuLeft = 0;
            }
            const uint WM_SYSCOMMAND = 274;
            const uint defaultCmdFlag = 0x000;
            // With this bit set, TrackPopupMenuEx returns the chosen item's identifier, or 0 when
            // the menu is dismissed, and the early return below handles the 0 case.
            const uint ReturnCmdFlag = 0x0100;
            IntPtr hwnd = new WindowInteropHelper(targetWindow).Handle;
            IntPtr hMenu = NativeMethods.GetSystemMenu(hwnd, false);
            int cmd = NativeMethods.TrackPopupMenuEx(hMenu, defaultCmdFlag | ReturnCmdFlag,
                                                     menuLeft, menuTop, hwnd, IntPtr.Zero);
            if (cmd == 0) { return; }
            NativeMethods.PostMessage(hwnd, WM_SYSCOMMAND, new IntPtr(cmd), IntPtr.Zero);
        }

    }
}
