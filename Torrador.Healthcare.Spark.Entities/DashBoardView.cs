/*
 * One dashboard row for a measurement, joining its result with the test plan, test point, test
 * method, thresholds, unit, location, tester and time zone that belong to it. Many of these links
 * are nullable, so a row can lack a result, a location or a test point.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class DashBoardView
    {
        /// <summary>
        /// Nullable while MeasurementId is not, so a row can stand for a measurement that has no
        /// result id.
        /// </summary>
        public Nullable<long> ResultId { get; set; }
        public int MeasurementId { get; set; }
        public int OrganizationId { get; set; }
        public int TestPlanId { get; set; }
        public Nullable<int> LocationId { get; set; }
        public string TestPointName { get; set; }
        public string TestPointUniqueId { get; set; }
        public short TestMethodId { get; set; }
        public string TestMethodName { get; set; }
        public string MethodName { get; set; }
        public string TestTypeName { get; set; }
        public Nullable<short> Result { get; set; }
        /// <summary>
        /// A double while the thresholds below are decimals, so comparing them in C# needs an
        /// explicit conversion such as (decimal)ResultValue.
        /// </summary>
        public Nullable<double> ResultValue { get; set; }
        public Nullable<System.DateTime> ResultDate { get; set; }
        public bool Retest { get; set; }
        public bool Adhoc { get; set; }
        public bool Mapped { get; set; }
        public string Archived { get; set; }
        public Nullable<int> ReTestOrder { get; set; }
        public short TestMethodVersion { get; set; }
        public Nullable<int> OriginalMeasurementId { get; set; }
        public Nullable<System.DateTime> OpenedDate { get; set; }
        public Nullable<bool> Edited { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<int> TesterId { get; set; }
        public int RecordCreatorId { get; set; }
        public Nullable<decimal> PassThreshold { get; set; }
        public Nullable<decimal> FailThreshold { get; set; }
        public string TestPlanName { get; set; }
        /// <summary>
        /// Nullable, so callers must check HasValue before reading Value, since a row may have no
        /// test point id.
        /// </summary>
        public Nullable<int> TestPointId { get; set; }
        public string TestPointDescription { get; set; }
        public string HierarchicalLocationName { get; set; }
        public string LocationName { get; set; }
        public string TestMethodShortName { get; set; }
        public string UnitName { get; set; }
        public Nullable<short> ThresholdType { get; set; }
        public string TesterName { get; set; }
        public string CapaComments { get; set; }
        public bool Is3MSwab { get; set; }
        public string TimeZoneName { get; set; }
        public string TimeZoneShortName { get; set; }
        public Nullable<System.DateTime> LastEditDate { get; set; }
        public Nullable<int> LastEditedBy { get; set; }
    }
}
