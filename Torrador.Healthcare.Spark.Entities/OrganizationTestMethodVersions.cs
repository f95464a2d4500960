/*
 * Stores one numbered version of an organization's test method, with its name, unit, threshold
 * type, pass and fail thresholds and ranges; OrganizationTestMethodMaster keeps these versions in
 * a collection.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class OrganizationTestMethodVersions
    {
        public OrganizationTestMethodVersions()
        {
        }
    
        public int OrganizationId { get; set; }
        public short TestMethodId { get; set; }
        public short TestMethodVersion { get; set; }
        public string TestMethodName { get; set; }
        /// <summary>
        /// OrganizationTestMethodMaster.ChangeTestPointVersion takes the first version with this
        /// flag set, and throws if no version has it.
        /// </summary>
        public bool IsCurrent { get; set; }
        public string ShortName { get; set; }
        public Nullable<decimal> PassThreshold { get; set; }
        public Nullable<decimal> FailThreshold { get; set; }
        public short ThresholdType { get; set; }
        public int UnitId { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public int CreatedBy { get; set; }
        public Nullable<decimal> PassThresholdMax { get; set; }
        public Nullable<decimal> FailThresholdMin { get; set; }
        public Nullable<int> MinRange { get; set; }
        public Nullable<int> MaxRange { get; set; }
    }
}
