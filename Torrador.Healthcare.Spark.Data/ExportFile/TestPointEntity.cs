using Torrador.Healthcare.Spark.Business.DataExport.CustomAttributeForExport;
using Torrador.Healthcare.Spark.Data.ExportFile.CustomAttributeForExport;

namespace Torrador.Healthcare.Spark.Data.ExportFile
{
    /// <summary>
    /// Test Point Entity class
    /// </summary>
    public class TestPointEntity
    {
        /// <summary>
        /// Gets or sets the tpid.
        /// </summary>
        /// <value>
        /// The tpid.
        /// </value>
        public string TPID { get; set; }

        /// <summary>
        /// Gets or sets the custom test point id.
        /// </summary>
        /// <value>
        /// The custom test point id.
        /// </value>
        public string CustomTestPointId { get; set; }

        /// <summary>
        /// Gets or sets the test point description.
        /// </summary>
        /// <value>
        /// The test point description.
        /// </value>
        public string TestPointDescription { get; set; }

        /// <summary>
        /// Gets or sets the sample plan id.
        /// </summary>
        /// <value>
        /// The sample plan id.
        /// </value>
        public string SamplePlanId { get; set; }

        /// <summary>
        /// Gets or sets the name of the sample plan.
        /// </summary>
        /// <value>
        /// The name of the sample plan.
        /// </value>
        public string SamplePlanName { get; set; }

        /// <summary>
        /// Gets or sets the test point id.
        /// </summary>
        /// <value>
        /// The test point id.
        /// </value>
        public string TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the name of the test point.
        /// </summary>
        /// <value>
        /// The name of the test point.
        /// </value>
        public string TestPointName { get; set; }

        /// <summary>
        /// Gets or sets the location id.
        /// </summary>
        /// <value>
        /// The location id.
        /// </value>
        public string LocationId { get; set; }

        /// <summary>
        /// Gets or sets the primary level1.
        /// </summary>
        /// <value>
        /// The primary level1.
        /// </value>
        [MapDelimiter("|")]
        public string PrimaryLevel1 { get; set; }

        /// <summary>
        /// Gets or sets the facility level2.
        /// </summary>
        /// <value>
        /// The facility level2.
        /// </value>
        [MapDelimiter("|")]
        public string FacilityLevel2 { get; set; }

        /// <summary>
        /// Gets or sets the facility level3.
        /// </summary>
        /// <value>
        /// The facility level3.
        /// </value>
        [MapDelimiter("|")]
        public string FacilityLevel3 { get; set; }

        /// <summary>
        /// Gets or sets the facility level4.
        /// </summary>
        /// <value>
        /// The facility level4.
        /// </value>
        [MapDelimiter("|")]
        public string FacilityLevel4 { get; set; }

        /// <summary>
        /// Gets or sets the facility level5.
        /// </summary>
        /// <value>
        /// The facility level5.
        /// </value>
        [MapDelimiter("|")]
        public string FacilityLevel5 { get; set; }

        /// <summary>
        /// Gets or sets the type of the test.
        /// </summary>
        /// <value>
        /// The type of the test.
        /// </value>
        public string TestType { get; set; }

        /// <summary>
        /// Gets or sets the pass value.
        /// </summary>
        /// <value>
        /// The pass value.
        /// </value>
        public string PassValue { get; set; }

        /// <summary>
        /// Gets or sets the fail value.
        /// </summary>
        /// <value>
        /// The fail value.
        /// </value>
        public string FailValue { get; set; }

        /// <summary>
        /// Gets or sets the sample order.
        /// </summary>
        /// <value>
        /// The sample order.
        /// </value>
        public string SampleOrder { get; set; }

        /// <summary>
        /// Gets or sets the test point status.
        /// </summary>
        /// <value>
        /// The test point status.
        /// </value>
        [MapTestPointStatus(true)]
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets the cleaning chemicals.
        /// </summary>
        /// <value>
        /// The cleaning chemicals.
        /// </value>
        [MapDelimiter("|")]
        public string CleaningChemicals { get; set; }
    }
}
