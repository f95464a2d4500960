namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// The filter choices of the report page.
    /// </summary>
    public class ReportIndexPageModel
    {
        /// <summary>
        /// Gets or sets the parameters (variables).
        /// </summary>
        public List<ParameterDetail> ParametersData { get; set; }

        /// <summary>
        /// Gets or sets the results that can be chosen.
        /// </summary>
        public List<KeyValuePair<short, string>> ResultData { get; set; }

        /// <summary>
        /// Gets or sets the testers.
        /// </summary>
        public List<KeyValuePair<int, string>> TestersData { get; set; }
    }
}
