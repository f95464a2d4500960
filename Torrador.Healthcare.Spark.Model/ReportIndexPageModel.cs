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

        /// <summary>
        /// Gets or sets the testers chosen.
        /// </summary>
        public List<int> SelectedTestersData { get; set; }

        /// <summary>
        /// Gets or sets the locations chosen.
        /// </summary>
        public List<int> SelectedLocationsData { get; set; }

        /// <summary>
        /// Gets or sets the parameters chosen (their composite ids).
        /// </summary>
        public List<string> SelectedParametersData { get; set; }

        /// <summary>
        /// Gets or sets the results chosen.
        /// </summary>
        public List<short> SelectedResultData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether retests are included.
        /// </summary>
        public bool IncludeRetest { get; set; }

        /// <summary>
        /// Gets or sets the lowest result value shown.
        /// </summary>
        public double? ResultMin { get; set; }

        /// <summary>
        /// Gets or sets the highest result value shown.
        /// </summary>
        public double? ResultMax { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether first tests are included.
        /// </summary>
        public bool includeFirstTest { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether only final tests are included.
        /// </summary>
        public bool includeOnlyFinalTest { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether only retests are included.
        /// </summary>
        public bool includeOnlyReTest { get; set; }
    }
}
