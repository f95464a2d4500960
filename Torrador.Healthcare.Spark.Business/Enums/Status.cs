namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Record status and the error status code the services use.
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// An enabled (active) record.
        /// </summary>
        Enabled = 1,

        /// <summary>
        /// An active user (UserStatus.Active).
        /// </summary>
        ACTIVE = 1,

        /// <summary>
        /// Success.
        /// </summary>
        True = 1,

        /// <summary>
        /// A disabled record.
        /// </summary>
        Disabled = 2,

        /// <summary>
        /// The status code of a failed call.
        /// </summary>
        Error = (short)ErrorStatusCode.InternalServerError
    }
}
