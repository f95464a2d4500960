/*
 * Login window that also owns the tray icon before sign-in. Its constructor first checks
 * AppInstance.AllowThisInstanceToRun, which App.OnStartup sets: a disallowed duplicate only shows
 * an "Application Already Running" balloon and returns without building its content. Otherwise it
 * creates the tray icon, shows itself and waits for a "CloseWindow" message. That message disposes
 * the icon, opens CleanTraceSimpleWindow as the new main window and closes this one. Like the main
 * window, it hooks the window procedure to pass USB arrival and removal on to the device detection
 * service.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Torrador.Healthcare.CleanTrace.SyncManager.Business;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using Torrador.Healthcare.CleanTrace.SyncManager.Services;
using Torrador.Healthcare.CleanTrace.SyncManager.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Torrador.Healthcare.CleanTrace.SyncManager
{
    /// <summary>
    /// Interaction logic for LoginWindow.xaml
    /// </summary>
    public partial class LoginWindow : Window
    {
        private Boolean HideNotificationIcon;
        private System.Windows.Forms.NotifyIcon SyncManagerNotifyIcon;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginWindow"/> class.
        /// </summary>
        public LoginWindow()
        {
            System.Uri iconUri = new System.Uri("pack://application:,,,/favicon_final3.ico", System.UriKind.RelativeOrAbsolute);

            // we ask if this instance can execute - using the static Singleton instance
            if (!AppInstance.AllowThisInstanceToRun)
            {
                // The field is still null at this point in the constructor, so this branch creates
                // the icon; a load failure only shows a message box.
                if (this.SyncManagerNotifyIcon == null)
                {
                    this.SyncManagerNotifyIcon = new System.Windows.Forms.NotifyIcon();
                    try
                    {
                        System.IO.Stream iconStream = System.Windows.Application.GetResourceStream(iconUri).Stream;
                        this.SyncManagerNotifyIcon.Icon = new System.Drawing.Icon(iconStream);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                    }
                }

                this.SyncManagerNotifyIcon.Visible = true;
                this.SyncManagerNotifyIcon.BalloonTipTitle = "Clean Trace Sync Manager";
                this.SyncManagerNotifyIcon.BalloonTipText = "Application Already Running";
                this.SyncManagerNotifyIcon.ShowBalloonTip(100);
                // Returning here skips InitializeComponent, Show() and the messenger registration
                // for this window.
                return;
            }

            HideNotificationIcon = false;
            this.Icon = BitmapFrame.Create(iconUri);
            ViewModelLocator vml = new ViewModelLocator();
            this.SyncManagerNotifyIcon = new System.Windows.Forms.NotifyIcon();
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
            this.Show();
            InitializeComponent();
            // On "CloseWindow" the icon is hidden and disposed before the next window is created.
            // MainWindow is then switched to the new window, and this window closes and
            // unregisters so it no longer receives messages.
            Messenger.Default.Register<NotificationMessage>(this, (message) =>
            {
                if (message.Notification == "CloseWindow")
                {
                    //clean up any required resources
                    SyncManagerNotifyIcon.Visible = false;
                    SyncManagerNotifyIcon.Dispose();
                    //Instantiate the new window.
                    CleanTraceSimpleWindow newWindow = new CleanTraceSimpleWindow();
                    Application.Current.MainWindow = newWindow;
                    Application.Current.MainWindow.Show();
                    Close();
                    Messenger.Default.Unregister(this);
                }
            });

            SyncManagerNotifyIcon.BalloonTipTitle = "Clean Trace Sync Manager";
            SyncManagerNotifyIcon.BalloonTipText = "Clean Trace Sync Manager app";
            SyncManagerNotifyIcon.ShowBalloonTip(200);
        }

        /// <summary>
        /// Any command bound to this handler simply closes the login window.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// A PasswordBox's password can't be bound, so it is handed to the view model as it is typed.
        /// </summary>
        private void PasswordInput_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((LoginUIViewModel)this.DataContext).Password = this.PasswordInput.Password;
        }

        /// <summary>
        /// Same hook set-up as in CleanTraceSimpleWindow; it needs the native handle, which exists
        /// once the source is initialized.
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
        /// Handles USB messages the same way as the main window's hook. An arrival is ignored while
        /// a device is already marked connected, and a removal always reaches USBDeviceDetached.
        /// Exceptions are caught and dropped, and the message is never marked as handled.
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
                string messageex = ex.Message;
            }

            handled = false;
            return IntPtr.Zero;
        }

        /// <summary>
        /// Brings the login window back from the tray in the Normal state, on top, with a 200 ms
        /// balloon tip.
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
        /// Unlike the main window's handler, this one never cancels: on every close it hides and
        /// disposes the tray icon and runs ViewModelLocator.Cleanup.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SyncManagerNotifyIcon.Icon = null;
            SyncManagerNotifyIcon.Visible = false;
            SyncManagerNotifyIcon.Dispose();
            ViewModelLocator.Cleanup();
        }
    }
}
