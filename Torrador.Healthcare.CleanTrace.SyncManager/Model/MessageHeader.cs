using System;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Model
{
    /// <summary>
    /// Message Header Model
    /// </summary>
    public class MessageHeader
    {
        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        public short Source { get; set; }
        /// <summary>
        /// Gets or sets the destination.
        /// </summary>
        /// <value>
        /// The destination.
        /// </value>
        public short Destination { get; set; }
        /// <summary>
        /// Gets or sets the status code.
        /// </summary>
        /// <value>
        /// The status code.
        /// </value>
        public short StatusCode { get; set; }
        /// <summary>
        /// Gets or sets the size of the data.
        /// </summary>
        /// <value>
        /// The size of the data.
        /// </value>
        public short DataSize { get; set; }
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public short Type { get; set; }

        
    }
}
