/*
 * Keeps a user's dashboard filters as XML text, with a location hierarchy string and an optional
 * select-none flag.
 */
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class UserDashboardFilters
    {
        public int UserId { get; set; }

        public string DashboardFilterXml { get; set; }

        public string locationHierarchy { get; set; }

        public bool? IsSelectNone { get; set; }
    }
}
