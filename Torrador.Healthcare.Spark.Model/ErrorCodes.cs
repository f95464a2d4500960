namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// Status codes of the device master data service (see ErrorStatusCode).
    /// </summary>
    public enum ErrorCodes
    {
        /// <summary>
        /// The call succeeded.
        /// </summary>
        Success = 200,

        /// <summary>
        /// The workflow id does not exist.
        /// </summary>
        WorkflowIdNotExist = 609,

        /// <summary>
        /// The input data is wrong.
        /// </summary>
        IncorrectInputData = 615
    }
}
