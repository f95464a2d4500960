namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A CAPA comment as sent to a device.
    /// </summary>
    public class DeviceCapaCommentModel
    {
        /// <summary>
        /// Gets or sets the comment id.
        /// </summary>
        public int CommentId { get; set; }

        /// <summary>
        /// Gets or sets the text of the comment.
        /// </summary>
        public string CommentText { get; set; }

        /// <summary>
        /// Gets or sets the ids of the first-level locations the comment is assigned to.
        /// </summary>
        public List<int> AssignedLevelOneLocation { get; set; }
    }
}
