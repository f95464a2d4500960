namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// One row of the missed sample schedule grid: a test point with a test type and its daily results.
    /// </summary>
    public class MSSRowModel
    {
        /// <summary>
        /// Gets or sets the test point name.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// Gets or sets the test type name.
        /// </summary>
        public string TestTypeName { get; set; }

        /// <summary>
        /// Gets or sets the unique id of the test point.
        /// </summary>
        public string TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the sample plan id.
        /// </summary>
        public int TestPlanId { get; set; }

        /// <summary>
        /// Gets or sets the full location path of the test point.
        /// </summary>
        public string HierarchicalLocationName { get; set; }

        /// <summary>
        /// Gets or sets the results, one per day column.
        /// </summary>
        public List<MSSResultDetails> ResultData { get; set; }
    }
}
