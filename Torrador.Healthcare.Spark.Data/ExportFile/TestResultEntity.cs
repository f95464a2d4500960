using Torrador.Healthcare.Spark.Business.DataExport.CustomAttributeForExport;
using Torrador.Healthcare.Spark.Data.ExportFile.CustomAttributeForExport;

namespace Torrador.Healthcare.Spark.Data.ExportFile
{
    /// <summary>
    /// Test Result Entity class
    /// </summary>
    public class TestResultEntity
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        /// <value>
        /// The organization id.
        /// </value>
        public string OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the result id.
        /// </summary>
        /// <value>
        /// The result id.
        /// </value>
        public string ResultId { get; set; }

        /// <summary>
        /// Gets or sets the measurement id.
        /// </summary>
        /// <value>
        /// The measurement id.
        /// </value>
        public string MeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the test plan id.
        /// </summary>
        /// <value>
        /// The test plan id.
        /// </value>
        public string TestPlanId { get; set; }

        /// <summary>
        /// Gets or sets the sample plan.
        /// </summary>
        /// <value>
        /// The sample plan.
        /// </value>
        public string SamplePlan { get; set; }

        /// <summary>
        /// Gets or sets the import identifier.
        /// </summary>
        /// <value>
        /// The import identifier.
        /// </value>
        public string ImportId { get; set; }

        /// <summary>
        /// Gets or sets the sample plan description.
        /// </summary>
        /// <value>
        /// The sample plan description.
        /// </value>
        public string SamplePlanDescription { get; set; }

        /// <summary>
        /// Gets or sets the test point id.
        /// </summary>
        /// <value>
        /// The test point id.
        /// </value>
        public string TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the test method id.
        /// </summary>
        /// <value>
        /// The test method id.
        /// </value>
        public string TestMethodId { get; set; }

        /// <summary>
        /// Gets or sets the type of the test.
        /// </summary>
        /// <value>
        /// The type of the test.
        /// </value>
        public string TestType { get; set; }

        /// <summary>
        /// Gets or sets the test method version.
        /// </summary>
        /// <value>
        /// The test method version.
        /// </value>
        public string TestMethodVersion { get; set; }

        /// <summary>
        /// Gets or sets the location id.
        /// </summary>
        /// <value>
        /// The location id.
        /// </value>
        public string LocationId { get; set; }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>
        /// The location.
        /// </value>
        [MapDelimiter("|")]
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets the plant.
        /// </summary>
        /// <value>
        /// The plant.
        /// </value>
        [MapDelimiter("|")]
        public string Plant { get; set; }

        /// <summary>
        /// Gets or sets the department.
        /// </summary>
        /// <value>
        /// The department.
        /// </value>
        [MapDelimiter("|")]
        public string Department { get; set; }

        /// <summary>
        /// Gets or sets the building.
        /// </summary>
        /// <value>
        /// The building.
        /// </value>
        [MapDelimiter("|")]
        public string Building { get; set; }

        /// <summary>
        /// Gets or sets the line.
        /// </summary>
        /// <value>
        /// The line.
        /// </value>
        [MapDelimiter("|")]
        public string Line { get; set; }

        /// <summary>
        /// Gets or sets the name of the test point.
        /// </summary>
        /// <value>
        /// The name of the test point.
        /// </value>
        public string TestPointName { get; set; }

        /// <summary>
        /// Gets or sets the test point description.
        /// </summary>
        /// <value>
        /// The test point description.
        /// </value>
        public string TestPointDescription { get; set; }

        /// <summary>
        /// Gets or sets the result taken by id.
        /// </summary>
        /// <value>
        /// The result taken by id.
        /// </value>
        public string ResultTakenBy { get; set; }

        /// <summary>
        /// Gets or sets the result taken by.
        /// </summary>
        /// <value>
        /// The result taken by.
        /// </value>
        public string ResultTakenByName { get; set; }

        /// <summary>
        /// Gets or sets the created date.
        /// </summary>
        /// <value>
        /// The created date.
        /// </value>
        public string CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the date time tested.
        /// </summary>
        /// <value>
        /// The date time tested.
        /// </value>
        public string DateTimeTested { get; set; }

        /// <summary>
        /// Gets or sets the result status.
        /// </summary>
        /// <value>
        /// The result status.
        /// </value>
        [MapResultStatus(true)]
        public string ResultStatus { get; set; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        public string Result { get; set; }

        /// <summary>
        /// Gets or sets the pass threshold.
        /// </summary>
        /// <value>
        /// The pass threshold.
        /// </value>
        public string PassThreshold { get; set; }

        /// <summary>
        /// Gets or sets the fail threshold.
        /// </summary>
        /// <value>
        /// The fail threshold.
        /// </value>
        public string FailThreshold { get; set; }

        /// <summary>
        /// Gets or sets the is edited.
        /// </summary>
        /// <value>
        /// The is edited.
        /// </value>
        public string IsEdited { get; set; }

        /// <summary>
        /// Gets or sets the is retest.
        /// </summary>
        /// <value>
        /// The is retest.
        /// </value>
        public string IsRetest { get; set; }

        /// <summary>
        /// Gets or sets the is3 m swab.
        /// </summary>
        /// <value>
        /// The is3 m swab.
        /// </value>
        public string Is3MSwab { get; set; }

        /// <summary>
        /// Gets or sets the capa comments.
        /// </summary>
        /// <value>
        /// The capa comments.
        /// </value>
        [MapDelimiter("|")]
        public string CapaComments { get; set; }

        /// <summary>
        /// Gets or sets the chemicals.
        /// </summary>
        /// <value>
        /// The chemicals.
        /// </value>
        [MapDelimiter("|")]
        public string Chemicals { get; set; }

        /// <summary>
        /// Gets or sets the last edit date.
        /// </summary>
        /// <value>
        /// The last edit date.
        /// </value>
        public string LastEditDate { get; set; }

        /// <summary>
        /// Gets or sets the last edited by.
        /// </summary>
        /// <value>
        /// The last edited by.
        /// </value>
        public string LastEditedBy { get; set; }
    }
}
