/*
 * Holds a user's saved test point date filter as text.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class UserTestPointFilters
    {
        public int UserId { get; set; }
        public string DateSelectedFilter { get; set; }
    }
}
