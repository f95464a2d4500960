namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The answer to a device's result upload: the result and measurement that were stored.
    /// </summary>
    public class ResultModel
    {
        /// <summary>
        /// Gets or sets the result id.
        /// </summary>
        public long ResultId { get; set; }

        /// <summary>
        /// Gets or sets the measurement id.
        /// </summary>
        public int MeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the message header.
        /// </summary>
        public MessageDetail messageDetails { get; set; }
    }
}
