namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// Header of every service call and device message: who sends it, to whom, its type and the outcome. Also travels as the fault detail of WebFaultException&lt;MessageDetail&gt;.
    /// </summary>
    public class MessageDetail
    {
        /// <summary>
        /// Gets or sets the message type, for example "EstablishConnection" or a request name; services append "Response" to answer it.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the sender; for service calls this carries the workflow id checked by the services.
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Gets or sets the receiver of the message.
        /// </summary>
        public string Destination { get; set; }

        /// <summary>
        /// Gets or sets the kind of session, for example "SPARK".
        /// </summary>
        public string SessionType { get; set; }

        /// <summary>
        /// Gets or sets the status code of the outcome (200 for success, 6xx for the application's errors).
        /// </summary>
        public short StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the error text when the call failed.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the sync manager talks to a Linux based device.
        /// </summary>
        public bool IsLinuxOS { get; set; }

        /// <summary>
        /// Gets or sets the operating system type a device reports, for example "Linux".
        /// </summary>
        public string OSType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the device database was cleared, so all master data must be sent again.
        /// </summary>
        public bool isDBClear { get; set; }
    }
}
