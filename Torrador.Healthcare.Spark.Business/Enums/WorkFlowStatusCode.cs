namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Status codes the audit log service puts on its answers; NoStatusCode (0) means none was set.
    /// </summary>
    public enum WorkFlowStatusCode
    {
        /// <summary>
        /// No error status set.
        /// </summary>
        NoStatusCode = 0,

        /// <summary>
        /// The workflow id does not exist.
        /// </summary>
        WorkIdNotExist = (short)ErrorStatusCode.WorkflowIdNotExist,

        /// <summary>
        /// The audit log could not be read.
        /// </summary>
        AuditLogNotFetched = (short)ErrorStatusCode.InternalServerError
    }
}
