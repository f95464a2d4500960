/*
 * Marks a test plan active or not; an unset value is 0 and reads as Inactive.
 */
namespace Torrador.Healthcare.CleanTrace.SyncManager.Enum
{
    public enum TestPlanStatus
    {
        Inactive,
        Active
    }
}
