/*
 * Records one measurement at a test point during a test plan run: the point, location and test
 * method with their versions and names, the outcome and value, who took it and when, the
 * thresholds applied, and time zone details. It points back to its run through TestPlanResult, and
 * flags retests and added points.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class TestPointResult
    {
        public long ResultId { get; set; }
        public int MeasurementId { get; set; }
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
        public short Status { get; set; }
        public Nullable<short> Result { get; set; }
        /// <summary>
        /// ResultValue is a double while the thresholds below are decimals, so comparing them needs
        /// an explicit conversion.
        /// </summary>
        public Nullable<double> ResultValue { get; set; }
        public Nullable<System.DateTime> ResultDate { get; set; }
        public Nullable<bool> IsEdited { get; set; }
        public Nullable<int> ResultTakenBy { get; set; }
        public string ResultTakenByName { get; set; }
        public Nullable<int> OriginalMeasurementId { get; set; }
        public string CapaComments { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> LastEditDate { get; set; }
        public Nullable<int> LastEditedBy { get; set; }
        public Nullable<decimal> ATPPassThreshold { get; set; }
        public Nullable<decimal> ATPFailThreshold { get; set; }
        public Nullable<short> ThresholdType { get; set; }
        public Nullable<int> UnitId { get; set; }
        public string UnitName { get; set; }
        public string ReasonToAdd { get; set; }
        public bool Is3MSwab { get; set; }
        public Nullable<bool> IsFinal { get; set; }
        public Nullable<int> TestOrder { get; set; }
        public Nullable<int> MinRange { get; set; }
        public Nullable<int> MaxRange { get; set; }
        public string TimeZoneName { get; set; }
        /// <summary>
        /// UtcResultDate sits beside ResultDate and the time zone name and short code, so both a
        /// local result time and its UTC form can be kept.
        /// </summary>
        public Nullable<DateTime> UtcResultDate { get; set; }
        public string TimeZoneShortCode { get; set; }

        public virtual TestPlanResult TestPlanResult { get; set; }
    }
}
