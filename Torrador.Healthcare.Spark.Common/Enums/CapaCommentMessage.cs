/*
 * Outcomes reported for a Capa comment: CapaCommentAdded is 1, and CapaCommentUpdated takes 2
 * implicitly.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common.Enums
{
    public enum CapaCommentMessage
    {
        [Description("enumCapaCommentMessage_CommentAdded")]
        CapaCommentAdded = 1,
        [Description("enumCapaCommentMessage_CommentUpdated")]
        CapaCommentUpdated
    }
}
