namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// More filters on the dashboard and reports: testers, locations, variables, results and test rounds.
    /// </summary>
    public class AdditionalDashboardFilter
    {
        /// <summary>
        /// Gets or sets the ids of the testers to show; null means all.
        /// </summary>
        public int[] TesterId { get; set; }

        /// <summary>
        /// Gets or sets the ids of the locations to show; null means all.
        /// </summary>
        public int[] LocationId { get; set; }

        /// <summary>
        /// Gets or sets the variables (custom parameters) to filter on.
        /// </summary>
        public ParameterDetail[] ParameterDetail { get; set; }

        /// <summary>
        /// Gets or sets the results (pass, caution, fail...) to show.
        /// </summary>
        public short[] ResultFilter { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether retests are included.
        /// </summary>
        public bool IncludeRetest { get; set; }

        /// <summary>
        /// Gets or sets the lowest result value to show.
        /// </summary>
        public double? ResultMin { get; set; }

        /// <summary>
        /// Gets or sets the highest result value to show.
        /// </summary>
        public double? ResultMax { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether only retests are shown.
        /// </summary>
        public bool IncludeOnlyRTestFilter { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether first tests are shown.
        /// </summary>
        public bool IncludeFirstTest { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether only final tests are shown.
        /// </summary>
        public bool IncludeOnlyFinalTest { get; set; }
    }
}
