namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A test point read from an import file.
    /// </summary>
    public class TestPointImport
    {
        /// <summary>
        /// Gets or sets the row number in the file.
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// Gets or sets the id of the test point in the file.
        /// </summary>
        public int? TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the test point name.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the sample plan name.
        /// </summary>
        public string TestPlanName { get; set; }

        /// <summary>
        /// Gets or sets the test method name.
        /// </summary>
        public string TestMethod { get; set; }

        /// <summary>
        /// Gets or sets the pass threshold.
        /// </summary>
        public int? PassThreshold { get; set; }

        /// <summary>
        /// Gets or sets the fail threshold.
        /// </summary>
        public int? FailThreshold { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the test point is active.
        /// </summary>
        public bool? IsActive { get; set; }

        /// <summary>
        /// Gets or sets the sample id.
        /// </summary>
        public short? SampleId { get; set; }

        /// <summary>
        /// Gets or sets the sample order.
        /// </summary>
        public short? SampleOrder { get; set; }

        /// <summary>
        /// Gets or sets the first location level.
        /// </summary>
        public string Location1 { get; set; }

        /// <summary>
        /// Gets or sets the second location level.
        /// </summary>
        public string Location2 { get; set; }

        /// <summary>
        /// Gets or sets the third location level.
        /// </summary>
        public string Location3 { get; set; }

        /// <summary>
        /// Gets or sets the fourth location level.
        /// </summary>
        public string Location4 { get; set; }

        /// <summary>
        /// Gets or sets the fifth location level.
        /// </summary>
        public string Location5 { get; set; }

        /// <summary>
        /// Gets or sets the first custom parameter.
        /// </summary>
        public string Parameter1 { get; set; }

        /// <summary>
        /// Gets or sets the second custom parameter.
        /// </summary>
        public string Parameter2 { get; set; }

        /// <summary>
        /// Gets or sets the third custom parameter.
        /// </summary>
        public string Parameter3 { get; set; }
    }
}
