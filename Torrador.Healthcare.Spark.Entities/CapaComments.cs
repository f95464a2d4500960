/*
 * Holds an organization's stored CAPA comment texts, with a soft-delete flag and creation and edit
 * stamps.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class CapaComments
    {
        public int OrganizationId { get; set; }
        public short CommentId { get; set; }
        public string CommentText { get; set; }
        /// <summary>
        /// Nullable, so a comment may be neither marked deleted nor kept.
        /// </summary>
        public Nullable<bool> IsDeleted { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public int CreatedBy { get; set; }
        public Nullable<System.DateTime> EditedDate { get; set; }
        public Nullable<int> EditedBy { get; set; }
    }
}
