/*
 * Holds one measurement of an ad hoc test plan result. It stores the test point, location and test
 * method with their versions and names, the result and its value, and who took it and when. It
 * also keeps the thresholds, the unit, the CAPA comments, and the creation and edit stamps.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class AdhocTestPointResult
    {
        /// <summary>
        /// AdhocResultId ties the measurement to its AdhocTestPlanResult, and AdhocMeasurementId
        /// tells the measurements of one result apart.
        /// </summary>
        public long AdhocResultId { get; set; }
        public short AdhocMeasurementId { get; set; }
        public int TestPointId { get; set; }
        public short TestPointVersion { get; set; }
        public string TestPointName { get; set; }
        public int TestPointLocationId { get; set; }
        public string LocationName { get; set; }
        public short TestMethodId { get; set; }
        public short TestMethodVersion { get; set; }
        public string TestMethodName { get; set; }
        public short TestType { get; set; }
        public bool IsRetest { get; set; }
        public bool IsAdhoc { get; set; }
        public bool IsMapped { get; set; }
        public short Status { get; set; }
        public Nullable<short> Result { get; set; }
        public Nullable<double> ResultValue { get; set; }
        public Nullable<System.DateTime> ResultDate { get; set; }
        public Nullable<bool> IsEdited { get; set; }
        public Nullable<int> ResultTakenBy { get; set; }
        public string ResultTakenByName { get; set; }
        public Nullable<long> OriginalAdhocMeasurementId { get; set; }
        public string CapaComments { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> LastEditDate { get; set; }
        public Nullable<int> LastEditedBy { get; set; }
        /// <summary>
        /// The pass and fail thresholds are decimals while ResultValue is a double, so comparing
        /// them needs a conversion.
        /// </summary>
        public Nullable<decimal> ATPPassThreshold { get; set; }
        public Nullable<decimal> ATPFailThreshold { get; set; }
        public Nullable<short> ThresholdType { get; set; }
        public Nullable<int> UnitId { get; set; }
        public string UnitName { get; set; }
        public bool Is3MSwab { get; set; }
        public string TimeZoneName { get; set; }
        public Nullable<System.DateTime> UtcResultDate { get; set; }
        public string TimeZoneShortCode { get; set; }
    }
}
