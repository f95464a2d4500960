using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A result of a result search.
    /// </summary>
    public class SearchResultsView
    {
        /// <summary>
        /// The result id.
        /// </summary>
        public long ResultId { get; set; }

        /// <summary>
        /// The measurement id.
        /// </summary>
        public int MeasurementId { get; set; }

        /// <summary>
        /// The test point id.
        /// </summary>
        public int TestPointId { get; set; }

        /// <summary>
        /// The test point name.
        /// </summary>
        public string TestPointName { get; set; }

        /// <summary>
        /// The id the test point keeps across its versions.
        /// </summary>
        public string TestPointUniqueId { get; set; }

        /// <summary>
        /// The test method id.
        /// </summary>
        public int TestMethodId { get; set; }

        /// <summary>
        /// The test method name.
        /// </summary>
        public string TestMethodName { get; set; }

        /// <summary>
        /// The location name.
        /// </summary>
        public string LocationName { get; set; }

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
        /// The time zone name.
        /// </summary>
        public string TimeZoneName { get; set; }

        /// <summary>
        /// The time zone short name.
        /// </summary>
        public string TimeZoneShortName { get; set; }

        /// <summary>
        /// The tester id.
        /// </summary>
        public Nullable<int> TesterId { get; set; }

        /// <summary>
        /// The tester name.
        /// </summary>
        public string TesterName { get; set; }

        /// <summary>
        /// The result comment.
        /// </summary>
        public string ResultComment { get; set; }

        /// <summary>
        /// The is adhoc.
        /// </summary>
        public bool IsAdhoc { get; set; }

        /// <summary>
        /// The is retest.
        /// </summary>
        public bool IsRetest { get; set; }

        /// <summary>
        /// The is mapped.
        /// </summary>
        public bool IsMapped { get; set; }

        /// <summary>
        /// The is archived.
        /// </summary>
        public bool IsArchived { get; set; }

        /// <summary>
        /// The threshold type.
        /// </summary>
        public short ThresholdType { get; set; }

        /// <summary>
        /// The min range.
        /// </summary>
        public Nullable<int> MinRange { get; set; }

        /// <summary>
        /// The max range.
        /// </summary>
        public Nullable<int> MaxRange { get; set; }
    }
}
