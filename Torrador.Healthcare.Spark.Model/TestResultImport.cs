namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// A test result read from an import file.
    /// </summary>
    public class TestResultImport
    {
        /// <summary>
        /// Gets or sets the row number in the file.
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// Gets or sets the id of the result in the file.
        /// </summary>
        public string ImportId { get; set; }

        /// <summary>
        /// Gets or sets the test point name.
        /// </summary>
        public string TestPointName { get; set; }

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
        /// Gets or sets the result.
        /// </summary>
        public short? Result { get; set; }

        /// <summary>
        /// Gets or sets the result value.
        /// </summary>
        public double? ResultValue { get; set; }

        /// <summary>
        /// Gets or sets the result date.
        /// </summary>
        public DateTime? ResultDate { get; set; }

        /// <summary>
        /// Gets or sets the CAPA comment.
        /// </summary>
        public string ResultComment { get; set; }

        /// <summary>
        /// Gets or sets the retest result.
        /// </summary>
        public short? RetestResult { get; set; }

        /// <summary>
        /// Gets or sets the retest result value.
        /// </summary>
        public double? RetestResultValue { get; set; }

        /// <summary>
        /// Gets or sets the retest date.
        /// </summary>
        public DateTime? RetestResultDate { get; set; }

        /// <summary>
        /// Gets or sets the retest comment.
        /// </summary>
        public string RetestComment { get; set; }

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
