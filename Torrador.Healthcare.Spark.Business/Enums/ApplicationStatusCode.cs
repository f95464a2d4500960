namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Status codes the dashboard service puts on its answers; DefaultSuccessCode (0) means none was set.
    /// </summary>
    public enum ApplicationStatusCode
    {
        /// <summary>
        /// No error status set.
        /// </summary>
        DefaultSuccessCode = 0,

        /// <summary>
        /// An unexpected error.
        /// </summary>
        InternalServerError = (short)ErrorStatusCode.InternalServerError,

        /// <summary>
        /// The workflow names no organization.
        /// </summary>
        InValidOrganization = (short)ErrorStatusCode.WorkflowIdNotExist,

        /// <summary>
        /// The sample log id is not valid.
        /// </summary>
        InvalidSampleLogId = (short)ErrorStatusCode.InputDataIncorrect
    }
}
