namespace Torrador.Healthcare.CleanTrace.SyncManager.Enum
{
    /// <summary>
    /// Error codes the sync manager itself reports to a Spark device (in the Disconnect and
    /// MarkResultUploaded messages), apart from the service's 6xx codes.
    /// </summary>
    public enum DeviceErrorCode
    {
        /// <summary>
        /// A device message or a service answer could not be read, or a sync step failed with an
        /// exception.
        /// </summary>
        JsonParsingFailed = 700
    }
}
