namespace Torrador.Healthcare.CleanTrace.SyncManager.Enum
{
    /// <summary>
    /// Outcome of connecting to an NG3 device (NG3CommunicationService.ConnectToDevice returns it
    /// as a short).
    /// </summary>
    public enum Result
    {
        /// <summary>
        /// The device answered and was authenticated.
        /// </summary>
        Success = 0,

        /// <summary>
        /// No device answered, or the web connection or authentication failed.
        /// </summary>
        Error = 1,

        /// <summary>
        /// An exception stopped the connection before it succeeded.
        /// </summary>
        InvalidConfig = 2
    }
}
