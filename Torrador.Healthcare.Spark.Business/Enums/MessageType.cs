namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Status codes the data migration service puts on its answers.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// The workflow id does not exist.
        /// </summary>
        WorkflowInvalidworkflowid = (short)ErrorStatusCode.WorkflowIdNotExist,

        /// <summary>
        /// The imported data has errors.
        /// </summary>
        DataMigrationErros = (short)ErrorStatusCode.InputDataIncorrect
    }
}
