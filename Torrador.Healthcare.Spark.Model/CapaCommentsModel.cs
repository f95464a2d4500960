namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A CAPA (corrective and preventive action) comment and the plants it is assigned to.
    /// </summary>
    public class CapaCommentsModel
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the comment id.
        /// </summary>
        public short CommentId { get; set; }

        /// <summary>
        /// Gets or sets the text of the comment.
        /// </summary>
        public string CommentText { get; set; }

        /// <summary>
        /// Gets or sets the ids of the first-level locations the comment is assigned to.
        /// </summary>
        public List<int> AssignedPlantIds { get; set; }

        /// <summary>
        /// Gets or sets the names of the first-level locations the comment is assigned to.
        /// </summary>
        public string AssignedPlantNames { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the comment is new.
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who created the comment.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who last edited the comment.
        /// </summary>
        public int? EditedBy { get; set; }

        /// <summary>
        /// Gets or sets the date of the last edit.
        /// </summary>
        public DateTime? EditedDate { get; set; }

        /// <summary>
        /// Gets or sets the total number of comments (for paging).
        /// </summary>
        public int CapaCommentsMasterCount { get; set; }
    }
}
