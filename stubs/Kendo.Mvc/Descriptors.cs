// Stand-in for Kendo.Mvc (Kendo UI for ASP.NET MVC, not served): the sort and filter descriptors
// that a grid's data source request carries.
namespace Kendo.Mvc
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// One sort order of a data source request: the member and its direction.
    /// </summary>
    public class SortDescriptor
    {
        /// <summary>
        /// Gets or sets the name of the sorted member.
        /// </summary>
        public string Member { get; set; }

        /// <summary>
        /// Gets or sets the sort direction.
        /// </summary>
        public ListSortDirection SortDirection { get; set; }
    }

    /// <summary>
    /// A filter of a data source request: one comparison or a composite of filters.
    /// </summary>
    public interface IFilterDescriptor
    {
    }

    /// <summary>
    /// The comparison a filter makes.
    /// </summary>
    public enum FilterOperator
    {
        IsEqualTo,
        IsNotEqualTo,
        IsLessThan,
        IsLessThanOrEqualTo,
        IsGreaterThan,
        IsGreaterThanOrEqualTo,
        StartsWith,
        EndsWith,
        Contains,
        DoesNotContain,
        IsNull,
        IsNotNull,
        IsEmpty,
        IsNotEmpty
    }

    /// <summary>
    /// How the filters of a composite are joined.
    /// </summary>
    public enum FilterCompositionLogicalOperator
    {
        And,
        Or
    }

    /// <summary>
    /// Compares one member with a value.
    /// </summary>
    public class FilterDescriptor : IFilterDescriptor
    {
        /// <summary>
        /// Gets or sets the name of the filtered member.
        /// </summary>
        public string Member { get; set; }

        /// <summary>
        /// Gets or sets the comparison.
        /// </summary>
        public FilterOperator Operator { get; set; }

        /// <summary>
        /// Gets or sets the value compared with.
        /// </summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// Joins several filters with "and" or "or".
    /// </summary>
    public class CompositeFilterDescriptor : IFilterDescriptor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeFilterDescriptor"/> class.
        /// </summary>
        public CompositeFilterDescriptor()
        {
            this.FilterDescriptors = new List<IFilterDescriptor>();
        }

        /// <summary>
        /// Gets or sets how the filters are joined.
        /// </summary>
        public FilterCompositionLogicalOperator LogicalOperator { get; set; }

        /// <summary>
        /// Gets the joined filters.
        /// </summary>
        public IList<IFilterDescriptor> FilterDescriptors { get; private set; }
    }
}
