namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Status codes the sample plan service puts on its answers (as Common.ErrorStatusCode).
    /// </summary>
    public enum StatusCode
    {
        /// <summary>
        /// The call succeeded.
        /// </summary>
        Success = 200,

        /// <summary>
        /// An unexpected error.
        /// </summary>
        InternalServerError = (short)ErrorStatusCode.InternalServerError,

        /// <summary>
        /// The data layer failed.
        /// </summary>
        DataServiceException = (short)ErrorStatusCode.InternalServerError,

        /// <summary>
        /// The workflow id does not exist.
        /// </summary>
        WorkflowIdNotExist = (short)ErrorStatusCode.WorkflowIdNotExist,

        /// <summary>
        /// The workflow id was not found.
        /// </summary>
        WorkFlowInstanceIdNotFound = (short)ErrorStatusCode.WorkflowIdNotExist,

        /// <summary>
        /// The workflow id is not valid.
        /// </summary>
        InvalidWorkFlowInstanceId = (short)ErrorStatusCode.WorkflowIdNotExist,

        /// <summary>
        /// No workflow id was given.
        /// </summary>
        MissingWorkFlowId = (short)ErrorStatusCode.WorkflowIdNotExist
    }
}
