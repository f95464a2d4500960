namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Status of a custom parameter version: A active, P pending.
    /// </summary>
    public enum ParameterStatus
    {
        /// <summary>
        /// Active.
        /// </summary>
        A = 1,

        /// <summary>
        /// Pending.
        /// </summary>
        P = 2
    }
}
