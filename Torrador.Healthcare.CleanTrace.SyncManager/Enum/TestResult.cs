/*
 * Grades a test outcome; Pass is 1, Caution 2 and Fail 3, so 0 matches no member.
 */
namespace Torrador.Healthcare.CleanTrace.SyncManager.Enum
{
    public enum TestResult
    {
        Pass = 1,
        Caution,
        Fail
    }
}
