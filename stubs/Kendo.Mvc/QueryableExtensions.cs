// Stand-in for Kendo.Mvc (Kendo UI for ASP.NET MVC, not served): applies a grid's filters, sort
// orders and paging to an in-memory list, and the Each helper.
namespace Kendo.Mvc.Extensions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using Kendo.Mvc.UI;

    /// <summary>
    /// Filters, sorts and pages a list as a <see cref="DataSourceRequest"/> asks.
    /// </summary>
    public static class QueryableExtensions
    {
        /// <summary>
        /// Applies the request's filters, then its sort orders, then its page.
        /// </summary>
        /// <param name="enumerable">The rows.</param>
        /// <param name="request">The request.</param>
        /// <returns>The page of rows and the count of rows that pass the filters.</returns>
        public static DataSourceResult ToDataSourceResult(this IEnumerable enumerable, DataSourceRequest request)
        {
            // Only filters, sort orders and paging are applied here. Kendo's own
            // ToDataSourceResult also groups and aggregates the rows when the request asks for it.
            var elementType = ElementType(enumerable);
            var query = Queryable.AsQueryable(enumerable);
            if (query.ElementType != elementType)
            {
                query = (IQueryable)typeof(Queryable).GetMethods().First(m => m.Name == "AsQueryable" && m.IsGenericMethod)
                    .MakeGenericMethod(elementType).Invoke(null, new object[] { enumerable });
            }

            request = request ?? new DataSourceRequest();
            var parameter = Expression.Parameter(elementType, "row");
            if (request.Filters != null)
            {
                foreach (var filter in request.Filters)
                {
                    var predicate = Expression.Lambda(Build(filter, parameter), parameter);
                    query = (IQueryable)Call("Where", elementType, null, query, predicate);
                }
            }

            var total = (int)typeof(Queryable).GetMethods().First(m => m.Name == "Count" && m.GetParameters().Length == 1)
                .MakeGenericMethod(elementType).Invoke(null, new object[] { query });

            var first = true;
            if (request.Sorts != null)
            {
                foreach (var sort in request.Sorts)
                {
                    var member = Member(parameter, sort.Member);
                    var key = Expression.Lambda(member, parameter);
                    var name = (first ? "OrderBy" : "ThenBy") + (sort.SortDirection == ListSortDirection.Descending ? "Descending" : string.Empty);
                    query = (IQueryable)Call(name, elementType, member.Type, query, key);
                    first = false;
                }
            }

            if (request.PageSize > 0)
            {
                var skip = Math.Max(request.Page - 1, 0) * request.PageSize;
                query = (IQueryable)Call("Skip", elementType, null, query, skip);
                query = (IQueryable)Call("Take", elementType, null, query, request.PageSize);
            }

            var data = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            foreach (var row in query)
            {
                data.Add(row);
            }

            return new DataSourceResult { Data = data, Total = total };
        }

        /// <summary>
        /// Runs the action on each element.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="instance">The elements.</param>
        /// <param name="action">The action.</param>
        public static void Each<T>(this IEnumerable<T> instance, Action<T> action)
        {
            foreach (var item in instance)
            {
                action(item);
            }
        }

        private static Type ElementType(IEnumerable enumerable)
        {
            var generic = enumerable.GetType().GetInterfaces().Concat(new[] { enumerable.GetType() })
                .FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return generic != null ? generic.GetGenericArguments()[0] : typeof(object);
        }

        private static object Call(string name, Type elementType, Type keyType, IQueryable query, object argument)
        {
            var method = typeof(Queryable).GetMethods().First(m => m.Name == name && m.GetParameters().Length == 2
                && (name == "Skip" || name == "Take" || m.GetParameters()[1].ParameterType.GetGenericArguments()[0].GetGenericArguments().Length == 2));
            method = keyType == null ? method.MakeGenericMethod(elementType) : method.MakeGenericMethod(elementType, keyType);
            return method.Invoke(null, new[] { query, argument });
        }

        private static Expression Member(Expression row, string path)
        {
            Expression member = row;
            foreach (var name in path.Split('.'))
            {
                member = Expression.PropertyOrField(member, name);
            }

            return member;
        }

        private static Expression Build(IFilterDescriptor filter, ParameterExpression row)
        {
            var composite = filter as CompositeFilterDescriptor;
            if (composite != null)
            {
                Expression joined = null;
                foreach (var part in composite.FilterDescriptors)
                {
                    var next = Build(part, row);
                    joined = joined == null ? next
                        : composite.LogicalOperator == FilterCompositionLogicalOperator.And ? Expression.AndAlso(joined, next) : Expression.OrElse(joined, next);
                }

                return joined ?? Expression.Constant(true);
            }

            var single = (FilterDescriptor)filter;
            var member = Member(row, single.Member);
            var type = member.Type;
            var isNullable = !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            var nullConstant = Expression.Constant(null, type);
            switch (single.Operator)
            {
                case FilterOperator.IsNull:
                    return isNullable ? (Expression)Expression.Equal(member, nullConstant) : Expression.Constant(false);
                case FilterOperator.IsNotNull:
                    return isNullable ? (Expression)Expression.NotEqual(member, nullConstant) : Expression.Constant(true);
            }

            if (type == typeof(string))
            {
                var text = Expression.Constant(Convert.ToString(single.Value, CultureInfo.InvariantCulture) ?? string.Empty);
                var helper = typeof(QueryableExtensions).GetMethod("CompareText", BindingFlags.NonPublic | BindingFlags.Static);
                return Expression.Call(helper, member, text, Expression.Constant(single.Operator));
            }

            var target = Nullable.GetUnderlyingType(type) ?? type;
            var comparable = target.IsEnum ? Enum.GetUnderlyingType(target) : target;
            Expression left = target.IsEnum ? Expression.Convert(member, type == target ? comparable : typeof(Nullable<>).MakeGenericType(comparable)) : member;
            var leftType = left.Type;
            var value = ChangeType(single.Value, comparable);
            Expression right = Expression.Constant(value, leftType);
            switch (single.Operator)
            {
                case FilterOperator.IsNotEqualTo:
                    return Expression.NotEqual(left, right);
                case FilterOperator.IsLessThan:
                    return Expression.LessThan(left, right);
                case FilterOperator.IsLessThanOrEqualTo:
                    return Expression.LessThanOrEqual(left, right);
                case FilterOperator.IsGreaterThan:
                    return Expression.GreaterThan(left, right);
                case FilterOperator.IsGreaterThanOrEqualTo:
                    return Expression.GreaterThanOrEqual(left, right);
                default:
                    return Expression.Equal(left, right);
            }
        }

        private static object ChangeType(object value, Type type)
        {
            if (value == null)
            {
                return null;
            }

            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            if (type == typeof(DateTime))
            {
                return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            }

            if (type == typeof(Guid))
            {
                return Guid.Parse(Convert.ToString(value, CultureInfo.InvariantCulture));
            }

            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static bool CompareText(string member, string value, FilterOperator filterOperator)
        {
            switch (filterOperator)
            {
                case FilterOperator.IsEmpty:
                    return member == string.Empty;
                case FilterOperator.IsNotEmpty:
                    return member != string.Empty;
                case FilterOperator.IsNotEqualTo:
                    return !string.Equals(member, value, StringComparison.OrdinalIgnoreCase);
                case FilterOperator.DoesNotContain:
                    return member == null || member.IndexOf(value, StringComparison.OrdinalIgnoreCase) < 0;
            }

            if (member == null)
            {
                return false;
            }

            switch (filterOperator)
            {
                case FilterOperator.StartsWith:
                    return member.StartsWith(value, StringComparison.OrdinalIgnoreCase);
                case FilterOperator.EndsWith:
                    return member.EndsWith(value, StringComparison.OrdinalIgnoreCase);
                case FilterOperator.Contains:
                    return member.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
                case FilterOperator.IsLessThan:
                    return string.Compare(member, value, StringComparison.OrdinalIgnoreCase) < 0;
                case FilterOperator.IsLessThanOrEqualTo:
                    return string.Compare(member, value, StringComparison.OrdinalIgnoreCase) <= 0;
                case FilterOperator.IsGreaterThan:
                    return string.Compare(member, value, StringComparison.OrdinalIgnoreCase) > 0;
                case FilterOperator.IsGreaterThanOrEqualTo:
                    return string.Compare(member, value, StringComparison.OrdinalIgnoreCase) >= 0;
                default:
                    return string.Equals(member, value, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
