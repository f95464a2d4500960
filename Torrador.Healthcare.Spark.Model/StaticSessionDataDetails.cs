namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// Data the web application keeps in the session while a sample plan or test point is edited.
    /// </summary>
    public class StaticSessionDataDetails
    {
        /// <summary>
        /// Gets or sets the sample plan being edited.
        /// </summary>
        public ListSamplePlanModel SamplePlanModel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether test point thresholds may be changed.
        /// </summary>
        public bool ChangeTestPointThreshold { get; set; }

        /// <summary>
        /// Gets or sets the custom parameters.
        /// </summary>
        public List<CustomParameterModel> customParameters { get; set; }

        /// <summary>
        /// Gets or sets the chosen categories, keyed by id.
        /// </summary>
        public Dictionary<int, string> selectedCategoriesNames { get; set; }

        /// <summary>
        /// Gets or sets the chosen test types, keyed by id.
        /// </summary>
        public Dictionary<int, string> selectedTestTypeNames { get; set; }
    }
}
