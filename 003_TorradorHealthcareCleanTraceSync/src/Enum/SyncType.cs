namespace Torrador.Healthcare.CleanTrace.SyncManager.Enum
{
    /// <summary>
    /// Manual is 0, so an unset SyncType reads as Manual.
    /// </summary>
    public enum SyncType
    {
        Manual,
        Auto,

        /// <summary>
        /// The organization's automatic sync type (1), under the name UpdateDeviceDetails reads:
        /// only then is the signed-in user sent as the one who synced.
        /// </summary>
        AutoDownload = Auto,

        /// <summary>
        /// The automatic sync type (1), under the name the result upload reads: the device asked
        /// for the whole sync, so no summary was collected in the session and no plan is marked
        /// uploaded there.
        /// </summary>
        ApplicationSync = Auto
    }
}
