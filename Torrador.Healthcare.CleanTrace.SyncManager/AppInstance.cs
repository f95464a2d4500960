using System.Windows;

namespace Torrador.Healthcare.CleanTrace.SyncManager
{
    /// <summary>
    /// Application Instance Class
    /// </summary>
    public static class AppInstance
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance of the application is allowed to run
        /// </summary>
        public static bool AllowThisInstanceToRun { get; set; }
    }
}
