/*
 * Names the triggers that move a sync between the States steps, plus Cancel, EndSync and
 * ExitStateMachine for stopping it.
 */
namespace Torrador.Healthcare.CleanTrace.SyncManager.Enum
{
    public enum Triggers
    {
        CheckVersion,
        CheckDevice,
        CheckMode,
        GetResultSummary,
        SyncSamplePlanResult,
        ConfirmAllResults,
        SendApplicationData,
        SendMasterData,
        CompleteSync,
        EndSync,
        Cancel,
        CheckImageRequire,
        SendImageData,
        Connected,
        ExitStateMachine
    }
}
