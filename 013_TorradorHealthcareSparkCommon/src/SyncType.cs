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
        Auto = 1
    }
}
