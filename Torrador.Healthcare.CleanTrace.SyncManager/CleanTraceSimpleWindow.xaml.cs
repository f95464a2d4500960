/*
 * Main sync window that lives in the system tray: it builds a Windows Forms tray icon, hides to
 * the tray on minimize or close, and reopens when the icon is double-clicked. Messenger
 * notifications drive window swaps: "LoginWindow" returns to login and clears the user session,
 * "NewCleanTraceWindow" rebuilds this window, and "ShowBusy"/"HideBusy" toggle a blocking popup.
 * The HideNotificationIcon flag decides in the Closing handler whether a close really closes or
 * only hides the window. A window-procedure hook forwards USB arrival and removal to the device
 * detection service, and the button handlers swap the highlight between the two navigation
 * buttons.
 */
using GalaSoft.MvvmLight.Messaging;
using Torrador.Healthcare.CleanTrace.SyncManager.Business;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using Torrador.Healthcare.CleanTrace.SyncManager.Services;
using Torrador.Healthcare.CleanTrace.SyncManager.ViewModel;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Torrador.Healthcare.CleanTrace.SyncManager
{
    /// <summary>
    /// Interaction logic for CleanTraceSimpleWindow.xaml
    /// </summary>
    public partial class CleanTraceSimpleWindow : Window
    {
        /// <summary>
        /// Set to true just before a deliberate Close(); while it is false,
        /// CleanTraceSimpleWindow_Closing cancels the close and hides the window to the tray
        /// instead.
        /// </summary>
        private Boolean HideNotificationIcon;
        private System.Windows.Forms.NotifyIcon SyncManagerNotifyIcon;

        /// <summary>
        /// Initializes a new instance of the <see cref="CleanTraceSimpleWindow"/> class.
        /// </summary>
        public CleanTraceSimpleWindow()
        {
            HideNotificationIcon = false;
            // The same pack resource supplies the window icon and, through its resource stream,
            // the tray icon.
            System.Uri iconUri = new System.Uri("pack://application:,,,/favicon_final3.ico", System.UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);
            ViewModelLocator vml = new ViewModelLocator();
            this.SyncManagerNotifyIcon = new System.Windows.Forms.NotifyIcon();
            // A failure loading the tray icon image is shown in a message box but does not stop
            // construction; the tray icon is still made visible afterwards.
            try
            {
                System.IO.Stream iconStream = System.Windows.Application.GetResourceStream(iconUri).Stream;
                this.SyncManagerNotifyIcon.Icon = new System.Drawing.Icon(iconStream);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
            this.SyncManagerNotifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.MyNotifyIcon_MouseDoubleClick);
            this.SyncManagerNotifyIcon.Visible = true;
            this.ShowInTaskbar = false;
            InitializeComponent();
            Closing += CleanTraceSimpleWindow_Closing;
            // Both registrations use this window as recipient, so a single Unregister(this) in
            // either handler removes both of them.
            Messenger.Default.Register<NotificationMessage>(this, (message) =>
            {
                switch (message.Notification)
                {
                    case "LoginWindow":

                        LoginWindow newLoginWindow = new LoginWindow();
                        Application.Current.MainWindow = newLoginWindow;
                        Application.Current.MainWindow.Show();
                        // The flag is set before Close() so the Closing handler disposes the tray
                        // icon instead of cancelling. The new window is made MainWindow first, so
                        // the application already has its next main window when this one closes.
                        HideNotificationIcon = true;
                        Close();
                        // Unregistering stops the closed window from reacting to later messages;
                        // the session's user name, password and workflow id are then cleared so
                        // the next login starts empty.
                        Messenger.Default.Unregister(this);
                        UserSession.GetInstance().UserName = null;
                        UserSession.GetInstance().Password = null;
                        UserSession.GetInstance().SessionWorkflowID = string.Empty;
                        return;

                    case "ShowBusy":
                        // The open popup and the disabled window block input until a matching
                        // "HideBusy" arrives; StaysOpen keeps the popup from closing on clicks
                        // outside it.
                        PopUpWnd.IsOpen = true;
                        PopUpWnd.StaysOpen = true;
                        IsEnabled = false;
                        return;

                    case "HideBusy":
                        IsEnabled = true;
                        PopUpWnd.IsOpen = false;
                        PopUpWnd.StaysOpen = false;
                        return;
                }
            });

            Messenger.Default.Register<NotificationMessage>(this, (message) =>
            {
                // Sent by App.ChangeCulture after the thread culture changes, so the new instance
                // is built under the new culture; this window then closes itself with the same
                // flag-then-Close order as the login case.
                if (message.Notification == "NewCleanTraceWindow")
                {
                    CleanTraceSimpleWindow newWindow = new CleanTraceSimpleWindow();
                    Application.Current.MainWindow = newWindow;
                    Application.Current.MainWindow.Show();
                    HideNotificationIcon = true;
                    Close();
                    Messenger.Default.Unregister(this);
                }
            });
        }

        /// <summary>
        /// Runs once the native window handle exists, which both AddHook and the USB notification
        /// registration need.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (source != null)
            {
                IntPtr handle = source.Handle;
                source.AddHook(this.HwndHandler);
                UsbNotification.RegisterUsbDeviceNotification(handle);
            }
        }

        /// <summary>
        /// On WM_DEVICECHANGE it reports USB arrival (DBT_DEVICEARRIVAL) or removal
        /// (DBT_DEVICEREMOVECOMPLETE) to the device detection service; other messages pass straight
        /// through. Every path returns IntPtr.Zero, and handled is never set to true, so WPF keeps
        /// processing each message.
        /// </summary>
        private IntPtr HwndHandler(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            ViewModelLocator vml = new ViewModelLocator();
            try
            {
                switch (msg)
                {
                    case Win32.WM_DEVICECHANGE:
                        DeviceDetectionService deviceDetectionService = null;
                        switch ((int)wparam)
                        {
                            case Win32.DBT_DEVICEARRIVAL:
                                deviceDetectionService = (DeviceDetectionService)vml.GetInstance<IDeviceDetectionService>();
                                // An arrival while the service already reports a connected device
                                // is ignored, so a second USB arrival does not call
                                // USBDeviceAttached again.
                                if (deviceDetectionService.IsDeviceConnected)
                                {
                                    return IntPtr.Zero;
                                }

                                deviceDetectionService.USBDeviceAttached();
                                break;
                            case Win32.DBT_DEVICEREMOVECOMPLETE:
                                deviceDetectionService = (DeviceDetectionService)vml.GetInstance<IDeviceDetectionService>();
                                deviceDetectionService.USBDeviceDetached();
                                break;
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the service are caught here so none leaves the hook; only the
                // message text is read.
                string messageex = ex.Message;
            }

            handled = false;
            return IntPtr.Zero;
        }

        /// <summary>
        /// Restores the window from the tray: it shows the window, sets the Normal state and
        /// Topmost, and shows a 200 ms balloon tip.
        /// </summary>
        private void MyNotifyIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.Show();
            this.WindowState = WindowState.Normal;
            this.Topmost = true;
            this.ShowInTaskbar = false;
            SyncManagerNotifyIcon.BalloonTipTitle = "Clean Trace Sync Manager";
            SyncManagerNotifyIcon.BalloonTipText = "Clean Trace Sync Manager app";
            SyncManagerNotifyIcon.ShowBalloonTip(200);
            SyncManagerNotifyIcon.Visible = true;
            SyncManagerNotifyIcon.Text = "Clean Trace Sync Manager";
        }

        /// <summary>
        /// Minimizing hides the window completely and leaves only the tray icon. Returning to
        /// Normal makes it visible, activates it, keeps it on top and shows the balloon tip. A
        /// change to Maximized does nothing here.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Minimized)
            {
                this.Hide();
                SyncManagerNotifyIcon.Visible = true;
                SyncManagerNotifyIcon.Text = "Clean Trace Sync Manager";
                this.ShowInTaskbar = false;
                Visibility = System.Windows.Visibility.Hidden;
            }
            else if (WindowState == WindowState.Normal)
            {
                SyncManagerNotifyIcon.Visible = true;
                SyncManagerNotifyIcon.BalloonTipTitle = "Clean Trace Sync Manager";
                SyncManagerNotifyIcon.BalloonTipText = "Clean Trace Sync Manager app";
                SyncManagerNotifyIcon.ShowBalloonTip(200);
                SyncManagerNotifyIcon.Text = "Clean Trace Sync Manager";
                this.ShowInTaskbar = false;
                Visibility = System.Windows.Visibility.Visible;
                this.Activate();
                this.Topmost = true;
                this.Focus();
            }
        }

        /// <summary>
        /// Lets the bound command run at all times.
        /// </summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            string culture = string.Empty;

            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(culture);
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
        }

        /// <summary>
        /// Unless HideNotificationIcon was set, the close is cancelled and the window is hidden and
        /// minimized, so a user close only sends it to the tray. When the flag is set, the tray
        /// icon is hidden and disposed and ViewModelLocator.Cleanup runs; this is the only place in
        /// this window that disposes the icon.
        /// </summary>
        private void CleanTraceSimpleWindow_Closing(object sender, CancelEventArgs e)
        {
            if (!this.HideNotificationIcon)
            {
                e.Cancel = true;
                this.Hide();
                WindowState = WindowState.Minimized;
                SyncManagerNotifyIcon.Visible = true;
                SyncManagerNotifyIcon.Text = "Clean Trace Sync Manager";
                this.ShowInTaskbar = true;
                Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                SyncManagerNotifyIcon.Visible = false;
                SyncManagerNotifyIcon.Icon = null;
                SyncManagerNotifyIcon.Dispose();
                ViewModelLocator.Cleanup();
            }
        }

        /// <summary>
        /// Fills SyncLogButton with #00a1cf and white text and outlines CurrentNg3Button, without
        /// changing the view.
        /// </summary>
        private void MoveToPairViewOnDone(object sender, RoutedEventArgs e)
        {
            BrushConverter _bc = new BrushConverter();
            SyncLogButton.Background = (Brush)_bc.ConvertFrom("#00a1cf");
            SyncLogButton.Foreground = Brushes.White;
            SyncLogButton.BorderBrush = (Brush)_bc.ConvertFrom("#00a1cf");
            CurrentNg3Button.Background = Brushes.White;
            CurrentNg3Button.Foreground = (Brush)_bc.ConvertFrom("#00a1cf");
            CurrentNg3Button.BorderBrush = (Brush)_bc.ConvertFrom("#00a1cf");
        }

        /// <summary>
        /// Applies the same styling as MoveToPairViewOnDone, then asks the CleanTrace view model to
        /// switch to the pair view.
        /// </summary>
        private void MoveToPairView(object sender, RoutedEventArgs e)
        {
            BrushConverter _bc = new BrushConverter();
            SyncLogButton.Background = (Brush)_bc.ConvertFrom("#00a1cf");
            SyncLogButton.Foreground = Brushes.White;
            SyncLogButton.BorderBrush = (Brush)_bc.ConvertFrom("#00a1cf");
            CurrentNg3Button.Background = Brushes.White;
            CurrentNg3Button.Foreground = (Brush)_bc.ConvertFrom("#00a1cf");
            CurrentNg3Button.BorderBrush = (Brush)_bc.ConvertFrom("#00a1cf");
            ViewModelLocator vml = new ViewModelLocator();
            vml.CleanTraceView.MoveToPairView();
        }

        /// <summary>
        /// Uses the opposite styling, with CurrentNg3Button filled and SyncLogButton outlined, then
        /// switches the view model to the connection view.
        /// </summary>
        private void MoveToConnectionViewSP(object sender, RoutedEventArgs e)
        {
            BrushConverter _bc = new BrushConverter();
            CurrentNg3Button.Background = (Brush)_bc.ConvertFrom("#00a1cf");
            CurrentNg3Button.Foreground = Brushes.White;
            CurrentNg3Button.BorderBrush = (Brush)_bc.ConvertFrom("#00a1cf");
            SyncLogButton.Background = Brushes.White;
            SyncLogButton.Foreground = (Brush)_bc.ConvertFrom("#00a1cf");
            SyncLogButton.BorderBrush = (Brush)_bc.ConvertFrom("#00a1cf");
            ViewModelLocator vml = new ViewModelLocator();
            vml.CleanTraceView.MoveToConnectionViewSP();
        }

        /// <summary>
        /// Applies the connection-view styling only, without navigating.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            BrushConverter _bc = new BrushConverter();
            CurrentNg3Button.Background = (Brush)_bc.ConvertFrom("#00a1cf");
            CurrentNg3Button.Foreground = Brushes.White;
            CurrentNg3Button.BorderBrush = (Brush)_bc.ConvertFrom("#00a1cf");
            SyncLogButton.Background = Brushes.White;
            SyncLogButton.Foreground = (Brush)_bc.ConvertFrom("#00a1cf");
            SyncLogButton.BorderBrush = (Brush)_bc.ConvertFrom("#00a1cf");
        }
    }
}
