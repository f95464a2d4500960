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
        /// Gets or sets the chosen categories, keyed by id (empty at first: the web's test point
        /// pages add to it on a new instance).
        /// </summary>
        public Dictionary<int, string> selectedCategoriesNames { get; set; } = new Dictionary<int, string>();

        /// <summary>
        /// Gets or sets the chosen test types, keyed by id (empty at first, as above).
        /// </summary>
        public Dictionary<int, string> selectedTestTypeNames { get; set; } = new Dictionary<int, string>();
    }
}
