namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Status codes the reconciling facility service puts on its answers.
    /// </summary>
    public enum ResponseCode
    {
        /// <summary>
        /// An unexpected error.
        /// </summary>
        ErrorOccured = (short)ErrorStatusCode.InternalServerError,

        /// <summary>
        /// The user's workflow id is not valid.
        /// </summary>
        UserWorkFlowValidationFailed = (short)ErrorStatusCode.WorkflowIdNotExist,

        /// <summary>
        /// The instrument's workflow id is not valid.
        /// </summary>
        InstrumentWorkFlowValidationFail = (short)ErrorStatusCode.WorkflowIdNotExist
    }
}
