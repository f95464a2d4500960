/*
 * Distinguishes manual from automatic syncs; Manual is 0 and the default.
 */
namespace Torrador.Healthcare.CleanTrace.SyncManager.Enum
{
    public enum SyncType
    {
        Manual,
        Auto
    }
}
