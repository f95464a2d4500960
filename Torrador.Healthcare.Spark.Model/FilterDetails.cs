namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A saved report filter as shown in the favorites grid.
    /// </summary>
    public class FilterDetails
    {
        /// <summary>
        /// Gets or sets the id of the saved filter.
        /// </summary>
        public int ReportFilterId { get; set; }

        /// <summary>
        /// Gets or sets the name of the filter.
        /// </summary>
        public string FilterName { get; set; }

        /// <summary>
        /// Gets or sets the filter's settings as name and value.
        /// </summary>
        public List<KeyValuePair<string, string>> AttributeDetails { get; set; }
    }
}
