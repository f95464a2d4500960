// Stand-in for Kendo.Mvc (Kendo UI for ASP.NET MVC, not served): the data source request a grid
// sends, the result it reads back, the attribute that binds the request and the tree view item.
namespace Kendo.Mvc.UI
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Web.Mvc;

    /// <summary>
    /// What a grid asks for: the page, its size, the sort orders and the filters.
    /// </summary>
    public class DataSourceRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceRequest"/> class.
        /// </summary>
        public DataSourceRequest()
        {
            this.Page = 1;
            this.Sorts = new List<SortDescriptor>();
            this.Filters = new List<IFilterDescriptor>();
        }

        /// <summary>
        /// Gets or sets the page, counted from 1.
        /// </summary>
        public int Page { get; set; }

        /// <summary>
        /// Gets or sets the page size; 0 returns every row.
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// Gets or sets the sort orders, the first one first.
        /// </summary>
        public IList<SortDescriptor> Sorts { get; set; }

        /// <summary>
        /// Gets or sets the filters, all of which a row must pass.
        /// </summary>
        public IList<IFilterDescriptor> Filters { get; set; }
    }

    /// <summary>
    /// What a grid reads back: one page of rows, the count of all rows that pass the filters, and
    /// the errors.
    /// </summary>
    public class DataSourceResult
    {
        /// <summary>
        /// Gets or sets the rows of the page.
        /// </summary>
        public IEnumerable Data { get; set; }

        /// <summary>
        /// Gets or sets the count of all rows that pass the filters.
        /// </summary>
        public int Total { get; set; }

        /// <summary>
        /// Gets or sets the errors.
        /// </summary>
        public object Errors { get; set; }
    }

    /// <summary>
    /// Binds an action parameter from the grid's request fields (page, pageSize, sort, filter).
    /// </summary>
    public class DataSourceRequestAttribute : CustomModelBinderAttribute
    {
        /// <summary>
        /// Gets the binder of the request.
        /// </summary>
        /// <returns>The binder.</returns>
        public override IModelBinder GetBinder()
        {
            return new DataSourceRequestModelBinder();
        }
    }

    /// <summary>
    /// An item of a tree view.
    /// </summary>
    public class TreeViewItemModel
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the text shown.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the item has children.
        /// </summary>
        public bool HasChildren { get; set; }

        /// <summary>
        /// Gets or sets the child items.
        /// </summary>
        public List<TreeViewItemModel> Items { get; set; }
    }
}
