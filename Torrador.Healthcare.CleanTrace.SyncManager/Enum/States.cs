/*
 * Names the steps of the device sync: connection, version and device checks, sync mode, result
 * summary and sample plan transfer, application and master data, test point images, completion and
 * disconnection.
 */
namespace Torrador.Healthcare.CleanTrace.SyncManager.Enum
{
    public enum States
    {
        Connected,
        ValidatingDeviceVersion,
        ValidatingDeviceDetails,
        CheckingSyncMode,
        RetrievingResultSummary,
        SynchronizingSamplePlan,
        ConfirmSamplePlanSynchronization,
        SyncingApplicationData,
        SyncingMasterData,
        CompletingSync,
        DisConnected,
        CheckTestPointImageRequire,
        SendTestPointImageData
    }
}
