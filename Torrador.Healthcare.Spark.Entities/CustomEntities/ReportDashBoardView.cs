using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// One result row of the report dashboard procedure.
    /// </summary>
    public class ReportDashBoardView
    {
        /// <summary>
        /// The result id.
        /// </summary>
        public long ResultId { get; set; }

        /// <summary>
        /// The test plan id.
        /// </summary>
        public int TestPlanId { get; set; }

        /// <summary>
        /// The test method id.
        /// </summary>
        public short TestMethodId { get; set; }

        /// <summary>
        /// The test point name.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// The id the test point keeps across its versions.
        /// </summary>
        public string TestPointUniqueId { get; set; }

        /// <summary>
        /// The test method short name.
        /// </summary>
        public string TestMethodShortName { get; set; }

        /// <summary>
        /// The threshold type.
        /// </summary>
        public Nullable<short> ThresholdType { get; set; }

        /// <summary>
        /// The unit name.
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// The location id.
        /// </summary>
        public Nullable<int> LocationId { get; set; }

        /// <summary>
        /// The hierarchical location name.
        /// </summary>
        public string HierarchicalLocationName { get; set; }

        /// <summary>
        /// The tester id.
        /// </summary>
        public Nullable<int> TesterId { get; set; }

        /// <summary>
        /// The result.
        /// </summary>
        public Nullable<short> Result { get; set; }

        /// <summary>
        /// The result value.
        /// </summary>
        public Nullable<double> ResultValue { get; set; }

        /// <summary>
        /// The result date.
        /// </summary>
        public Nullable<DateTime> ResultDate { get; set; }

        /// <summary>
        /// The retest.
        /// </summary>
        public bool Retest { get; set; }

        /// <summary>
        /// The re test order.
        /// </summary>
        public Nullable<int> ReTestOrder { get; set; }

        /// <summary>
        /// The is3 m swab.
        /// </summary>
        public bool Is3MSwab { get; set; }

        /// <summary>
        /// The operator (user) who took the result. (analyzer result rows; the result details widget reads them).
        /// </summary>
        public Nullable<int> OperatorId { get; set; }

        /// <summary>
        /// The result set of an analyzer result. (analyzer result rows; the result details widget reads them).
        /// </summary>
        public Nullable<long> ResultSetId { get; set; }

        /// <summary>
        /// The analyzer parameter. (analyzer result rows; the result details widget reads them).
        /// </summary>
        public Nullable<int> ParameterId { get; set; }

        /// <summary>
        /// The analyzer. (analyzer result rows; the result details widget reads them).
        /// </summary>
        public string AnalyzerId { get; set; }

        /// <summary>
        /// Second organization address line (location group). (analyzer result rows; the result details widget reads them).
        /// </summary>
        public string OrganizationAdd2 { get; set; }

        /// <summary>
        /// Third organization address line (location). (analyzer result rows; the result details widget reads them).
        /// </summary>
        public string OrganizationAdd3 { get; set; }

        /// <summary>
        /// Fourth organization address line. (analyzer result rows; the result details widget reads them).
        /// </summary>
        public string OrganizationAdd4 { get; set; }

        /// <summary>
        /// When the analyzer result was taken. (analyzer result rows; the result details widget reads them).
        /// </summary>
        public Nullable<DateTime> Time { get; set; }

        /// <summary>
        /// The sample number. (analyzer result rows; the result details widget reads them).
        /// </summary>
        public string SampleNumber { get; set; }

        /// <summary>
        /// The parameter name (test type). (analyzer result rows; the result details widget reads them).
        /// </summary>
        public string ParameterNameEn { get; set; }

        /// <summary>
        /// The parameter name, second language. (analyzer result rows; the result details widget reads them).
        /// </summary>
        public string ParameterNameGb { get; set; }

        /// <summary>
        /// The units. (analyzer result rows; the result details widget reads them).
        /// </summary>
        public string UnitsEn { get; set; }

        /// <summary>
        /// The units, second language. (analyzer result rows; the result details widget reads them).
        /// </summary>
        public string UnitsGb { get; set; }

        /// <summary>
        /// Whether the result is in the normal range. (analyzer result rows; the result details widget reads them).
        /// </summary>
        public string ResultInNormalRange { get; set; }

        /// <summary>
        /// The analyzer status code. (analyzer result rows; the result details widget reads them).
        /// </summary>
        public string StatusCode { get; set; }

        /// <summary>
        /// The lot number. (analyzer result rows; the result details widget reads them).
        /// </summary>
        public string LotNumber { get; set; }

        /// <summary>
        /// The analyzer record type (34 and 35: multi-component). (analyzer result rows; the result details widget reads them).
        /// </summary>
        public Nullable<int> RecordType { get; set; }

        /// <summary>
        /// The test plan name. (analyzer result rows; the result details widget reads them).
        /// </summary>
        public string TestPlanName { get; set; }

        /// <summary>
        /// The sample id text. (analyzer result rows; the result details widget reads them).
        /// </summary>
        public string SampleIdText { get; set; }

        /// <summary>
        /// The result as text. (analyzer result rows; the result details widget reads them).
        /// </summary>
        public string ResultString { get; set; }

        /// <summary>
        /// A result entered by hand. (analyzer result rows; the result details widget reads them).
        /// </summary>
        public string ManualResult { get; set; }

        /// <summary>
        /// The multi-component result as text. (analyzer result rows; the result details widget reads them).
        /// </summary>
        public string MultiComponentResultString { get; set; }

        /// <summary>
        /// The name of the user who took the result (the result details widget reads it).
        /// </summary>
        public string TesterName { get; set; }
    }
}
