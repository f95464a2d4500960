using System;
using System.Collections.Generic;
using System.Linq;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class OrganizationTestMethodMaster
    {
        public OrganizationTestMethodMaster()
        {
            // The versions collection starts empty rather than null, so versions can be added or
            // enumerated at once. The virtual property lets a derived type override it.
            this.OrganizationTestMethodVersions = new HashSet<OrganizationTestMethodVersions>();
        }

        public int OrganizationId { get; set; }
        public short TestMethodId { get; set; }
        public short ApplicationId { get; set; }
        public short TestType { get; set; }
        public bool IsApplicable { get; set; }
        public Nullable<int> EditedBy { get; set; }
        public Nullable<System.DateTime> EditedDate { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public int CreatedBy { get; set; }
        public Nullable<int> Order { get; set; }
        public Nullable<bool> IsDeleted { get; set; }
        public Nullable<int> LocationId { get; set; }
    
        public virtual ICollection<OrganizationTestMethodVersions> OrganizationTestMethodVersions { get; set; }

        /// <summary>
        /// Keeps a test point that uses this method's default thresholds on the thresholds the
        /// method has now: the current version's thresholds, ranges and threshold type are copied
        /// onto the point's mapping, which then overrides the method's. Called before the method
        /// gets a new version whose pass or fail threshold is empty.
        /// </summary>
        /// <param name="testPoint">The point's mapping to this method.</param>
        public void ChangeTestPointVersion(TestPointTestMethodMapping testPoint)
        {
            OrganizationTestMethodVersions current = this.OrganizationTestMethodVersions.First(version => version.IsCurrent);
            testPoint.ATPPassThreshold = current.PassThreshold;
            testPoint.ATPFailThreshold = current.FailThreshold;
            testPoint.PassThresholdMax = current.PassThresholdMax;
            testPoint.FailThresholdMin = current.FailThresholdMin;
            testPoint.MinRange = current.MinRange;
            testPoint.MaxRange = current.MaxRange;
            testPoint.ThresholdType = current.ThresholdType;
            testPoint.IsThresholdOverridden = true;
        }
    }
}
