/*
 * Startup code that keeps a single running copy of the program. A second launch switches to the
 * existing instance, records through AppInstance that it may not run, and shuts down before
 * base.OnStartup. ChangeCulture changes the thread culture and then asks for the main window to be
 * rebuilt.
 */
using GalaSoft.MvvmLight.Messaging;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using System.Globalization;
using System.Threading;
using System.Windows;
namespace Torrador.Healthcare.CleanTrace.SyncManager
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Override the OnStartup event
        /// </summary>
        /// <param name="e">The event item</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            if (SingleApplication.IsAlreadyRunning())
            {
                SingleApplication.SwitchToCurrentInstance();
                AppInstance.AllowThisInstanceToRun = false;
                Application.Current.Shutdown();
                return;
            }

            AppInstance.AllowThisInstanceToRun = true;
            base.OnStartup(e);
        }

        public static void ChangeCulture(string culture)
        {
            // CreateSpecificCulture turns a neutral name such as "fr" into a specific culture like
            // fr-FR for formatting, while the UI culture keeps the name as given.
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(culture);
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
            Messenger.Default.Send<NotificationMessage>(new NotificationMessage("NewCleanTraceWindow"));
        }
    }
}
