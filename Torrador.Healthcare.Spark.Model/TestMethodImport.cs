namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A test method read from an import file.
    /// </summary>
    public class TestMethodImport
    {
        /// <summary>
        /// Gets or sets the test method name.
        /// </summary>
        public string TestMethodName { get; set; }
    }
}
