using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// What the dashboard procedure returns: the result rows and the location hierarchy.
    /// </summary>
    public class DashboardCustomEntity
    {
        /// <summary>
        /// The dashboard rows.
        /// </summary>
        public List<DashBoardView> DashBoardView { get; set; }

        /// <summary>
        /// The ids of the locations in the hierarchy.
        /// </summary>
        public List<int> LocationHierarchy { get; set; }
    }
}
