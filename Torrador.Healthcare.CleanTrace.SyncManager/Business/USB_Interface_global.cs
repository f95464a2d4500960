namespace Torrador.Healthcare.CleanTrace.SyncManager.Business
{
    /// <summary>
    /// State of the USB-connected Spark device shared by the sync steps.
    /// </summary>
    public static class USB_Interface_global
    {
        /// <summary>
        /// Gets or sets a value indicating whether the connected device runs the Linux application
        /// (GetVersionResponse's OSType "Linux"). Other devices get application and master data
        /// without null properties, and the service is told through MessageDetail.IsLinuxOS when
        /// software updates are checked.
        /// </summary>
        public static bool IsLinuxApp { get; set; }
    }
}
