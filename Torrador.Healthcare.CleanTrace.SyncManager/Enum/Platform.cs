/*
 * Names three platforms with fixed values starting at 1, so 0 matches no member.
 */
namespace Torrador.Healthcare.CleanTrace.SyncManager.Enum
{
    public enum Platform
    {
        SyncManager = 1,
        Web = 2,
        Spark_Instrument = 3
    }
}
