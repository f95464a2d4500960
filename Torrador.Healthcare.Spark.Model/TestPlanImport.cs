namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A sample plan read from an import file.
    /// </summary>
    public class TestPlanImport
    {
        /// <summary>
        /// Gets or sets the row number in the file.
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// Gets or sets the id of the plan in the file.
        /// </summary>
        public int? TestPlanImportId { get; set; }

        /// <summary>
        /// Gets or sets the sample plan name.
        /// </summary>
        public string TestPlanName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the plan is active.
        /// </summary>
        public bool? IsActive { get; set; }
    }
}
