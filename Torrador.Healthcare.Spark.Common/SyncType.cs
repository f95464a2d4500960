using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Manual is 0, so it is the default value of this enum.
    /// </summary>
    public enum SyncType
    {
        [Description("SyncType_Manual")]
        Manual = 0,
        [Description("SyncType_Automatic")]
        Auto = 1,

        /// <summary>
        /// The sync manager's name for <see cref="Auto"/> where it records who synced a device.
        /// </summary>
        [Description("SyncType_Automatic")]
        AutoDownload = Auto,

        /// <summary>
        /// The sync manager's name for <see cref="Auto"/> where a device asked for the whole sync.
        /// </summary>
        [Description("SyncType_Automatic")]
        ApplicationSync = Auto
    }
}
