namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The files and column mappings of a data import (test points, sample plans, results, or one MDB file).
    /// </summary>
    public class MappingViewModel
    {
        /// <summary>
        /// Gets or sets the test point file mapping.
        /// </summary>
        public MappingGrid TestPointMapping { get; set; }

        /// <summary>
        /// Gets or sets the sample plan file mapping.
        /// </summary>
        public MappingGrid TestPlanMapping { get; set; }

        /// <summary>
        /// Gets or sets the test result file mapping.
        /// </summary>
        public MappingGrid TestResultMapping { get; set; }

        /// <summary>
        /// Gets or sets the MDB file.
        /// </summary>
        public MappingGrid MDBFileMapping { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the data is imported for LM1 devices.
        /// </summary>
        public bool LM1Compatible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the data is imported for NG3 devices.
        /// </summary>
        public bool NG3Compatible { get; set; }

        /// <summary>
        /// Gets or sets the error text of a failed read.
        /// </summary>
        public string ErrorDetails { get; set; }
    }
}
