/*
 * Holds only a comment id in this partial class.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class OrganizationComments
    {
        public int CommentId { get; set; }
    }
}
