namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// One row of the result details grid and report.
    /// </summary>
    public class ResultDetailsGridModel
    {
        /// <summary>
        /// Gets or sets the unique id of the row.
        /// </summary>
        public string UniqueId { get; set; }

        /// <summary>
        /// Gets or sets the result id.
        /// </summary>
        public long? ResultId { get; set; }

        /// <summary>
        /// Gets or sets the measurement id.
        /// </summary>
        public int MeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the id of the last failed measurement of the result.
        /// </summary>
        public int? MaxFaultyMeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the sample plan id.
        /// </summary>
        public int TestPlanId { get; set; }

        /// <summary>
        /// Gets or sets the sample plan name.
        /// </summary>
        public string SamplePlanName { get; set; }

        /// <summary>
        /// Gets or sets the test point id.
        /// </summary>
        public int? TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the test point name.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// Gets or sets the test point description.
        /// </summary>
        public string TestPointDescription { get; set; }

        /// <summary>
        /// Gets or sets the customer's own id of the test point.
        /// </summary>
        public string TestPointCustomId { get; set; }

        /// <summary>
        /// Gets or sets the full location path.
        /// </summary>
        public string HierarchicalLocationName { get; set; }

        /// <summary>
        /// Gets or sets the location name.
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// Gets or sets the test method id.
        /// </summary>
        public int TestMethodId { get; set; }

        /// <summary>
        /// Gets or sets the test type name.
        /// </summary>
        public string TestType { get; set; }

        /// <summary>
        /// Gets or sets the test method short name.
        /// </summary>
        public string TestMethodShortName { get; set; }

        /// <summary>
        /// Gets or sets the threshold type.
        /// </summary>
        public short ThresholdType { get; set; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        public short Result { get; set; }

        /// <summary>
        /// Gets or sets the result value as text.
        /// </summary>
        public string ResultValue { get; set; }

        /// <summary>
        /// Gets or sets the result as text.
        /// </summary>
        public string ResultTextVal { get; set; }

        /// <summary>
        /// Gets or sets the pass threshold text.
        /// </summary>
        public string PValue { get; set; }

        /// <summary>
        /// Gets or sets the fail threshold text.
        /// </summary>
        public string FValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the row is a retest.
        /// </summary>
        public bool Retest { get; set; }

        /// <summary>
        /// Gets or sets the retest order.
        /// </summary>
        public int RetestOrder { get; set; }

        /// <summary>
        /// Gets or sets the tester name.
        /// </summary>
        public string TesterName { get; set; }

        /// <summary>
        /// Gets or sets the CAPA comment.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets the result time.
        /// </summary>
        public DateTime? Time { get; set; }

        /// <summary>
        /// Gets or sets the result date as text.
        /// </summary>
        public string ResultDateString { get; set; }

        /// <summary>
        /// Gets or sets the time zone abbreviation.
        /// </summary>
        public string TimeZoneShortName { get; set; }

        /// <summary>
        /// Gets or sets the result id column of the export.
        /// </summary>
        public string TestResultIdRow { get; set; }

        /// <summary>
        /// Gets or sets the parameter id column of the export.
        /// </summary>
        public int? ParameterIdRow { get; set; }

        /// <summary>
        /// Gets or sets the analyzer id column of the export.
        /// </summary>
        public string AnalyzerIdRow { get; set; }

        /// <summary>
        /// Gets or sets the location column of the export.
        /// </summary>
        public string LocationRow { get; set; }

        /// <summary>
        /// Gets or sets the sample id column of the export.
        /// </summary>
        public string SampleIdRow { get; set; }

        /// <summary>
        /// Gets or sets the test type column of the export.
        /// </summary>
        public string TestTypeRow { get; set; }

        /// <summary>
        /// Gets or sets the parameter column of the export.
        /// </summary>
        public string ParameterRow { get; set; }

        /// <summary>
        /// Gets or sets the location group column of the export.
        /// </summary>
        public string LocationGroupRow { get; set; }

        /// <summary>
        /// Gets or sets the second location column of the export.
        /// </summary>
        public string LocationGRow { get; set; }

        /// <summary>
        /// Gets or sets the units column of the export.
        /// </summary>
        public string UnitsRow { get; set; }

        /// <summary>
        /// Gets or sets the second units column of the export.
        /// </summary>
        public string UnitsGBRow { get; set; }

        /// <summary>
        /// Gets or sets whether the result is in the normal range.
        /// </summary>
        public string ResultInNormalRange { get; set; }

        /// <summary>
        /// Gets or sets the status code column of the export.
        /// </summary>
        public string StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the lot number.
        /// </summary>
        public string LotNumber { get; set; }

        /// <summary>
        /// Gets or sets the result column of the export.
        /// </summary>
        public string ResultRow { get; set; }

        /// <summary>
        /// Gets or sets the tester column of the export.
        /// </summary>
        public string TesterRow { get; set; }

        /// <summary>
        /// Gets or sets the time of day.
        /// </summary>
        public string TimeOfDay { get; set; }

        /// <summary>
        /// Gets or sets the result time in the organization's time zone, as text.
        /// </summary>
        public string TimeConverted { get; set; }

        /// <summary>
        /// Gets or sets the result date.
        /// </summary>
        public DateTime? Date { get; set; }

        /// <summary>
        /// Gets or sets the sample plan column of the export.
        /// </summary>
        public string TestPlan { get; set; }

        /// <summary>
        /// Gets or sets the sample id text.
        /// </summary>
        public string SampleIDText { get; set; }

        /// <summary>
        /// Gets or sets the record type.
        /// </summary>
        public string RecordType { get; set; }
    }
}
