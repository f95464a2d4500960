// Stand-in for Kendo.Mvc (Kendo UI for ASP.NET MVC, not served): reads the fields a Kendo grid
// sends (page, pageSize, sort "Member-asc~Other-desc", filter "Member~op~value~and~(...)").
namespace Kendo.Mvc.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Text;
    using System.Web.Mvc;

    /// <summary>
    /// Binds a <see cref="DataSourceRequest"/> from the grid's request fields.
    /// </summary>
    public class DataSourceRequestModelBinder : IModelBinder
    {
        /// <summary>
        /// Binds the request.
        /// </summary>
        /// <param name="controllerContext">The controller context.</param>
        /// <param name="bindingContext">The binding context.</param>
        /// <returns>The bound request.</returns>
        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            // Only the page, pageSize, sort and filter fields are read. Kendo's own binder also
            // reads the group and aggregate fields into the request.
            var request = new DataSourceRequest();
            int number;
            var page = Read(bindingContext, "page");
            if (int.TryParse(page, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                request.Page = number;
            }

            var pageSize = Read(bindingContext, "pageSize");
            if (int.TryParse(pageSize, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                request.PageSize = number;
            }

            request.Sorts = ParseSorts(Read(bindingContext, "sort"));
            var filter = ParseFilter(Read(bindingContext, "filter"));
            if (filter != null)
            {
                request.Filters.Add(filter);
            }

            return request;
        }

        /// <summary>
        /// Parses "Member-asc~Other-desc".
        /// </summary>
        /// <param name="text">The sort field.</param>
        /// <returns>The sort orders.</returns>
        public static IList<SortDescriptor> ParseSorts(string text)
        {
            var sorts = new List<SortDescriptor>();
            if (string.IsNullOrEmpty(text))
            {
                return sorts;
            }

            foreach (var part in text.Split('~'))
            {
                var dash = part.LastIndexOf('-');
                var member = dash > 0 ? part.Substring(0, dash) : part;
                var direction = dash > 0 ? part.Substring(dash + 1) : "asc";
                sorts.Add(new SortDescriptor
                {
                    Member = member,
                    SortDirection = direction == "desc" ? ListSortDirection.Descending : ListSortDirection.Ascending
                });
            }

            return sorts;
        }

        /// <summary>
        /// Parses "Member~op~value", joined by "~and~"/"~or~" and grouped with parentheses.
        /// </summary>
        /// <param name="text">The filter field.</param>
        /// <returns>The filter, or null when there is none.</returns>
        public static IFilterDescriptor ParseFilter(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            var parser = new FilterParser(Tokenize(text));
            return parser.ParseExpression();
        }

        private static string Read(ModelBindingContext bindingContext, string key)
        {
            var prefixed = string.IsNullOrEmpty(bindingContext.ModelName) ? key : bindingContext.ModelName + "." + key;
            var result = bindingContext.ValueProvider.GetValue(prefixed) ?? bindingContext.ValueProvider.GetValue(key);
            return result == null ? null : result.AttemptedValue;
        }

        private static List<Token> Tokenize(string text)
        {
            var tokens = new List<Token>();
            var i = 0;
            while (i < text.Length)
            {
                var c = text[i];
                if (c == '~')
                {
                    i++;
                }
                else if (c == '(' || c == ')')
                {
                    tokens.Add(new Token { Text = c.ToString() });
                    i++;
                }
                else
                {
                    var word = new StringBuilder();
                    var token = new Token();
                    while (i < text.Length && text[i] != '~' && text[i] != ')')
                    {
                        if (text[i] == '\'')
                        {
                            token.Prefix = word.ToString();
                            token.Quoted = true;
                            word.Clear();
                            i++;
                            while (i < text.Length)
                            {
                                if (text[i] == '\'' && i + 1 < text.Length && text[i + 1] == '\'')
                                {
                                    word.Append('\'');
                                    i += 2;
                                }
                                else if (text[i] == '\'')
                                {
                                    i++;
                                    break;
                                }
                                else
                                {
                                    word.Append(text[i]);
                                    i++;
                                }
                            }
                        }
                        else
                        {
                            word.Append(text[i]);
                            i++;
                        }
                    }

                    token.Text = word.ToString();
                    tokens.Add(token);
                }
            }

            return tokens;
        }

        private class Token
        {
            public string Text { get; set; }

            public string Prefix { get; set; }

            public bool Quoted { get; set; }

            public bool Is(string text)
            {
                return !this.Quoted && this.Text == text;
            }
        }

        private class FilterParser
        {
            private static readonly Dictionary<string, FilterOperator> Operators = new Dictionary<string, FilterOperator>
            {
                { "eq", FilterOperator.IsEqualTo },
                { "neq", FilterOperator.IsNotEqualTo },
                { "lt", FilterOperator.IsLessThan },
                { "lte", FilterOperator.IsLessThanOrEqualTo },
                { "gt", FilterOperator.IsGreaterThan },
                { "gte", FilterOperator.IsGreaterThanOrEqualTo },
                { "startswith", FilterOperator.StartsWith },
                { "endswith", FilterOperator.EndsWith },
                { "contains", FilterOperator.Contains },
                { "doesnotcontain", FilterOperator.DoesNotContain },
                { "isnull", FilterOperator.IsNull },
                { "isnotnull", FilterOperator.IsNotNull },
                { "isempty", FilterOperator.IsEmpty },
                { "isnotempty", FilterOperator.IsNotEmpty }
            };

            private readonly List<Token> tokens;
            private int position;

            public FilterParser(List<Token> tokens)
            {
                this.tokens = tokens;
            }

            public IFilterDescriptor ParseExpression()
            {
                var first = this.ParseTerm();
                CompositeFilterDescriptor composite = null;
                while (this.position < this.tokens.Count && (this.tokens[this.position].Is("and") || this.tokens[this.position].Is("or")))
                {
                    var logical = this.tokens[this.position++].Text == "and" ? FilterCompositionLogicalOperator.And : FilterCompositionLogicalOperator.Or;
                    var next = this.ParseTerm();
                    if (composite == null || composite.LogicalOperator != logical)
                    {
                        var joined = new CompositeFilterDescriptor { LogicalOperator = logical };
                        joined.FilterDescriptors.Add((IFilterDescriptor)composite ?? first);
                        composite = joined;
                    }

                    composite.FilterDescriptors.Add(next);
                }

                return (IFilterDescriptor)composite ?? first;
            }

            private IFilterDescriptor ParseTerm()
            {
                if (this.position >= this.tokens.Count)
                {
                    throw new FormatException("The filter ends too early.");
                }

                if (this.tokens[this.position].Is("("))
                {
                    this.position++;
                    var inner = this.ParseExpression();
                    if (this.position < this.tokens.Count && this.tokens[this.position].Is(")"))
                    {
                        this.position++;
                    }

                    return inner;
                }

                var member = this.tokens[this.position++].Text;
                if (this.position >= this.tokens.Count || !Operators.ContainsKey(this.tokens[this.position].Text.ToLowerInvariant()))
                {
                    throw new FormatException("The filter of " + member + " has no known operator.");
                }

                var filter = new FilterDescriptor { Member = member, Operator = Operators[this.tokens[this.position++].Text.ToLowerInvariant()] };
                if (this.position < this.tokens.Count && !this.tokens[this.position].Is("and") && !this.tokens[this.position].Is("or") && !this.tokens[this.position].Is(")"))
                {
                    filter.Value = ParseValue(this.tokens[this.position++]);
                }

                return filter;
            }

            private static object ParseValue(Token token)
            {
                if (token.Quoted)
                {
                    if (token.Prefix == "datetime")
                    {
                        DateTime date;
                        if (DateTime.TryParseExact(token.Text, "yyyy-MM-ddTHH-mm-ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                            || DateTime.TryParse(token.Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                        {
                            return date;
                        }
                    }

                    return token.Text;
                }

                if (token.Text == "null")
                {
                    return null;
                }

                if (token.Text == "true" || token.Text == "false")
                {
                    return token.Text == "true";
                }

                decimal number;
                if (decimal.TryParse(token.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    return number;
                }

                return token.Text;
            }
        }
    }
}
