namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Status codes the report service puts on its answers (as Common.ErrorStatusCode).
    /// </summary>
    public enum ResponseCodes
    {
        /// <summary>
        /// The call failed.
        /// </summary>
        Failure = (short)ErrorStatusCode.InternalServerError,

        /// <summary>
        /// The request is not valid.
        /// </summary>
        InvalidSource = (short)ErrorStatusCode.InputDataIncorrect,

        /// <summary>
        /// The workflow id does not exist.
        /// </summary>
        InvalidWorkflowId = (short)ErrorStatusCode.WorkflowIdNotExist
    }
}
