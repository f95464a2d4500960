using System;
using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A corrective action (CAPA) comment with the plants it is assigned to.
    /// </summary>
    public class CapaCommentsViewModel
    {
        /// <summary>
        /// The organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// The comment id.
        /// </summary>
        public short CommentId { get; set; }

        /// <summary>
        /// The comment text.
        /// </summary>
        public string CommentText { get; set; }

        /// <summary>
        /// The number of active plants of the organization.
        /// </summary>
        public int TotalPlantsCount { get; set; }

        /// <summary>
        /// The ids of the plants the comment is assigned to.
        /// </summary>
        public List<int> AssignedPlantIds { get; set; }

        /// <summary>
        /// The created date.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// The created by.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// The edited date.
        /// </summary>
        public Nullable<DateTime> EditedDate { get; set; }

        /// <summary>
        /// The edited by.
        /// </summary>
        public Nullable<int> EditedBy { get; set; }
    }
}
