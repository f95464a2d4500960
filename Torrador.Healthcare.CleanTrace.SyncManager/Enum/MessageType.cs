/*
 * Numbers the sync message kinds as request/response pairs, starting at 1.
 */
namespace Torrador.Healthcare.CleanTrace.SyncManager.Enum
{
    public enum MessageType
    {
        /// <summary>
        /// Only this value is explicit; each later member is one more. So AddResultResponse is 2
        /// and GetVersionResponse is 16, and inserting a member shifts every value after it.
        /// </summary>
        AddResultRequest = 1,
        AddResultResponse,
        MasterDataRequest,
        MasterDataResponse,
        ApplicationDataRequest,
        ApplicationDataResponse,
        CompleteSyncRequest,
        CompleteSyncResponse,
        GetImageRequest,
        GetImageResponse,
        FirmwareUpgradeRequest,
        FirmwareUpgradeResponse,
        BaudrateRequest,
        BaudrateResponse,
        GetVersionRequest,
        GetVersionResponse
    }
}
