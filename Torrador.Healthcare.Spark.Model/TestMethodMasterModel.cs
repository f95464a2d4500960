namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A test method of the master list.
    /// </summary>
    public class TestMethodMasterModel
    {
        /// <summary>
        /// Gets or sets the application id.
        /// </summary>
        public short ApplicationId { get; set; }

        /// <summary>
        /// Gets or sets the test method id.
        /// </summary>
        public short TestMethodId { get; set; }

        /// <summary>
        /// Gets or sets the test method name.
        /// </summary>
        public string TestMethodName { get; set; }

        /// <summary>
        /// Gets or sets the short name.
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// Gets or sets the test type.
        /// </summary>
        public short TestType { get; set; }

        /// <summary>
        /// Gets or sets the threshold type.
        /// </summary>
        public short ThresholdType { get; set; }

        /// <summary>
        /// Gets or sets the pass threshold.
        /// </summary>
        public int? PassThreshold { get; set; }

        /// <summary>
        /// Gets or sets the fail threshold.
        /// </summary>
        public int? FailThreshold { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a swab type is required.
        /// </summary>
        public bool SwabTypeRequired { get; set; }
    }
}
