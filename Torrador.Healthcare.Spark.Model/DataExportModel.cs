namespace Torrador.Healthcare.Spark.Model
{
    using FileHelpers;

    /// <summary>
    /// One row of the CSV result export. It is a FileHelpers record: the export writes its public
    /// fields in the order they stand here and takes the column headers from the field names
    /// (a field named CategoryN is headed with the name of variable category N).
    /// </summary>
    [DelimitedRecord(",")]
    public class DataExportModel
    {
        /// <summary>
        /// The id of the result.
        /// </summary>
        public long ResultId;

        /// <summary>
        /// The date of the result, as text.
        /// </summary>
        public string ResultDate;

        /// <summary>
        /// The first-level location of the test point.
        /// </summary>
        public string LocationName;

        /// <summary>
        /// The second-level location of the test point.
        /// </summary>
        public string Level2;

        /// <summary>
        /// The third-level location of the test point.
        /// </summary>
        public string Level3;

        /// <summary>
        /// The fourth-level location of the test point.
        /// </summary>
        public string Level4;

        /// <summary>
        /// The fifth-level location of the test point.
        /// </summary>
        public string Level5;

        /// <summary>
        /// The id of the sample plan.
        /// </summary>
        public int TestPlanId;

        /// <summary>
        /// The name of the sample plan.
        /// </summary>
        public string TestPlanName;

        /// <summary>
        /// The id of the test point.
        /// </summary>
        public int? TestPointId;

        /// <summary>
        /// The name of the test point.
        /// </summary>
        public string TestPointName;

        /// <summary>
        /// The description of the test point.
        /// </summary>
        public string TestPointDescription;

        /// <summary>
        /// The name of the test.
        /// </summary>
        public string TestMethodName;

        /// <summary>
        /// The name of the tester.
        /// </summary>
        public string TesterName;

        /// <summary>
        /// The value of the result, as text.
        /// </summary>
        public string ResultValue;

        /// <summary>
        /// The result (pass, caution, fail), as text.
        /// </summary>
        public string Result;

        /// <summary>
        /// The pass threshold, as text.
        /// </summary>
        public string PassThreshold;

        /// <summary>
        /// The fail threshold, as text.
        /// </summary>
        public string FailThreshold;

        /// <summary>
        /// The date of the retest, as text; null for a first test.
        /// </summary>
        public string RetestDate;

        /// <summary>
        /// The value of the retest; null for a first test.
        /// </summary>
        public double? RetestValue;

        /// <summary>
        /// The variable of category 1.
        /// </summary>
        public string Category1;

        /// <summary>
        /// The variable of category 2.
        /// </summary>
        public string Category2;

        /// <summary>
        /// The variable of category 3.
        /// </summary>
        public string Category3;

        /// <summary>
        /// The CAPA comments of the result.
        /// </summary>
        public string CapaComments;

        /// <summary>
        /// Whether the result was taken with the product's own swab.
        /// </summary>
        public bool Is3MSwab;

        /// <summary>
        /// The id of the user who last edited the result.
        /// </summary>
        public int? LastEditedBy;

        /// <summary>
        /// The date of the last edit, as text.
        /// </summary>
        public string LastEditDate;
    }
}
