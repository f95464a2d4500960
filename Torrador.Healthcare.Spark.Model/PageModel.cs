namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// Paging, sorting and search settings of a grid.
    /// </summary>
    public class PageModel
    {
        /// <summary>
        /// Gets or sets the page number.
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        /// Gets or sets the page size.
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// Gets or sets the sort direction.
        /// </summary>
        public string Sorting { get; set; }

        /// <summary>
        /// Gets or sets the sort column.
        /// </summary>
        public string SortingColumn { get; set; }

        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        public string SearchText { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a column header was clicked.
        /// </summary>
        public bool IsHeaderClick { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether only active rows are shown.
        /// </summary>
        public bool ShowOnlyActive { get; set; }

        /// <summary>
        /// Gets or sets the locations the grid is filtered on.
        /// </summary>
        public List<int> LocationID { get; set; }

        /// <summary>
        /// Gets or sets the statuses the grid is filtered on.
        /// </summary>
        public List<int> Status { get; set; }

        /// <summary>
        /// Gets or sets the randomization filter.
        /// </summary>
        public List<string> RandamizationFilterArray { get; set; }
    }
}
