namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Order of a test among its retests.
    /// </summary>
    public enum RetestOrder
    {
        /// <summary>
        /// The first test.
        /// </summary>
        FirstTest = 0
    }
}
