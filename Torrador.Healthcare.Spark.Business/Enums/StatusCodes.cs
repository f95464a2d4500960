namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Status codes the custom parameter and dashboard services put on their answers (as Common.ErrorStatusCode).
    /// </summary>
    public enum StatusCodes
    {
        /// <summary>
        /// The call succeeded.
        /// </summary>
        Success = 200,

        /// <summary>
        /// The call failed.
        /// </summary>
        Failed = (short)ErrorStatusCode.InternalServerError,

        /// <summary>
        /// An unexpected error.
        /// </summary>
        ExceptionError = (short)ErrorStatusCode.InternalServerError,

        /// <summary>
        /// The workflow id does not exist.
        /// </summary>
        WorkflowIdNotExist = (short)ErrorStatusCode.WorkflowIdNotExist,

        /// <summary>
        /// The workflow id is not valid.
        /// </summary>
        Error_InvalidWorkFlowId = (short)ErrorStatusCode.WorkflowIdNotExist
    }
}
