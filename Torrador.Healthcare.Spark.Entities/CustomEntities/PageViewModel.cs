using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// The paging, sorting and filter settings of a list page.
    /// </summary>
    public class PageViewModel
    {
        /// <summary>
        /// The page number.
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        /// The page size.
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// The search text.
        /// </summary>
        public string SearchText { get; set; }

        /// <summary>
        /// The sort direction, "Asc" or "Desc".
        /// </summary>
        public string Sorting { get; set; }

        /// <summary>
        /// The sorting column.
        /// </summary>
        public string SortingColumn { get; set; }

        /// <summary>
        /// The statuses to list.
        /// </summary>
        public List<int> Status { get; set; }

        /// <summary>
        /// The ids of the locations to list.
        /// </summary>
        public List<int> LocationID { get; set; }

        /// <summary>
        /// The show only active.
        /// </summary>
        public bool ShowOnlyActive { get; set; }
    }
}
