namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// Status codes of the organization configuration and role services (see ErrorStatusCode).
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// Any other error.
        /// </summary>
        Otherexceptionsstatuscode = 608,

        /// <summary>
        /// The workflow id does not exist.
        /// </summary>
        ProvidedWorkFlowIdNotexistcode = 609
    }
}
