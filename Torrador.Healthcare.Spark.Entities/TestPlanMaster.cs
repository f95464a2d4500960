/*
 * Stores one version of an organization's test plan: type, location, status, randomization and
 * scheduling settings, import details and audit fields. TestPlanId with TestPlanVersion names a
 * version, and IsCurrent marks the current one.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class TestPlanMaster
    {
        public int OrganizationId { get; set; }
        public int TestPlanId { get; set; }
        public short TestPlanVersion { get; set; }
        public short TestPlanTypeId { get; set; }
        public string TestPlanName { get; set; }
        public Nullable<int> LocationId { get; set; }
        public short Status { get; set; }
        public bool IsCurrent { get; set; }
        public Nullable<int> LockedBy { get; set; }
        public Nullable<bool> IsImported { get; set; }
        public Nullable<int> ImportId { get; set; }
        /// <summary>
        /// RandomPointCount sits beside IsRandomizationApplicable and IsNoRepeat, while
        /// TestPlanTestPointMapping flags each random point with IsRandom.
        /// </summary>
        public short RandomPointCount { get; set; }
        public bool IsNoRepeat { get; set; }
        public Nullable<System.Guid> DBId { get; set; }
        public string Description { get; set; }
        public bool IsRandomizationApplicable { get; set; }
        public bool IsScheduleApplicable { get; set; }
        public Nullable<System.DateTime> LastResultSyncDate { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public int CreatedBy { get; set; }
        public Nullable<System.DateTime> LastEditDate { get; set; }
        public Nullable<int> LastEditedBy { get; set; }
        /// <summary>
        /// Deletion is a flag, so a deleted plan stays as a row.
        /// </summary>
        public bool IsDeleted { get; set; }
        public bool IsScheduled { get; set; }
        public Nullable<short> StatusOld { get; set; }
        public Nullable<int> UserIdUpdated { get; set; }
        public Nullable<System.DateTime> DateUpdated { get; set; }
    }
}
