namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// The id and first measurement id of a saved test plan result.
    /// </summary>
    public class ResultModelEntity
    {
        /// <summary>
        /// The result id.
        /// </summary>
        public long ResultId { get; set; }

        /// <summary>
        /// The measurement id.
        /// </summary>
        public int MeasurementId { get; set; }
    }
}
