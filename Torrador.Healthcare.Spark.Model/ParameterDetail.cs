namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// A custom parameter (variable) a report can be filtered on.
    /// </summary>
    public class ParameterDetail
    {
        /// <summary>
        /// Gets or sets the parameter id.
        /// </summary>
        public int ParameterId { get; set; }

        /// <summary>
        /// Gets or sets the parameter group (category) id.
        /// </summary>
        public int ParameterGroupId { get; set; }

        /// <summary>
        /// Gets or sets the parameter name.
        /// </summary>
        public string ParameterName { get; set; }

        /// <summary>
        /// Gets or sets the id of the parameter and its group as one text, as saved with a report filter.
        /// </summary>
        public string CompositeId { get; set; }

        /// <summary>
        /// Gets or sets the parameter and category ids of the parameter.
        /// </summary>
        public KeyValuePair<int, int> Key { get; set; }

        /// <summary>
        /// Gets or sets the value of the parameter.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the category id of the parameter.
        /// </summary>
        public int CategoryId { get; set; }
    }
}
