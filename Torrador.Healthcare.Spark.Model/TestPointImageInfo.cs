namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The image of a test point sent to a device.
    /// </summary>
    public class TestPointImageInfo
    {
        /// <summary>
        /// Gets or sets the message header.
        /// </summary>
        public MessageDetail MessageDetail { get; set; }

        /// <summary>
        /// Gets or sets the test point id.
        /// </summary>
        public int TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the test point version.
        /// </summary>
        public short TestPointVersion { get; set; }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        public byte[] ImageData { get; set; }
    }
}
