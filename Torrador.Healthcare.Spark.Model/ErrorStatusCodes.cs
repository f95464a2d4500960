namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// Status codes of the default data service (see ErrorStatusCode).
    /// </summary>
    public enum ErrorStatusCodes
    {
        /// <summary>
        /// An error in the server.
        /// </summary>
        sparkServerError = 608
    }
}
