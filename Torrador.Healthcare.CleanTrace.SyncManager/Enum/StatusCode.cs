namespace Torrador.Healthcare.CleanTrace.SyncManager.Enum
{
    /// <summary>
    /// Status codes the web services put on a MessageDetail, as the sync manager compares them.
    /// The 6xx values are those of <see cref="ErrorStatusCode"/>.
    /// </summary>
    public enum StatusCode
    {
        /// <summary>
        /// Status code: 200, the call succeeded.
        /// </summary>
        SUCCESS = 200,

        /// <summary>
        /// Status code: 608, the service failed.
        /// </summary>
        INTERNAL_SERVER_ERROR = 608,

        /// <summary>
        /// Status code: 616, the device serial number is already registered.
        /// </summary>
        ALREADY_REGISTERED = 616
    }
}
