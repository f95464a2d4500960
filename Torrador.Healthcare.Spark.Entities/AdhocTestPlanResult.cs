/*
 * Holds one run of a test plan as an ad hoc result: the plan's id, version and name, the location,
 * its status, who opened it and when, and from which device, with its test point results.
 */
using System;
using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class AdhocTestPlanResult
    {
        public AdhocTestPlanResult()
        {
            // The collection starts empty, so test point results can be added to a new plan result
            // without a null check.
            this.AdhocTestPointResult = new HashSet<AdhocTestPointResult>();
        }

        public long AdhocResultId { get; set; }
        public int OrganizationId { get; set; }
        public int TestPlanId { get; set; }
        public short TestPlanVersion { get; set; }
        public string TestPlanName { get; set; }
        public Nullable<int> LocationId { get; set; }
        public Nullable<short> LocationVersion { get; set; }
        public short Status { get; set; }
        public Nullable<System.DateTime> OpenedDate { get; set; }
        public Nullable<int> OpenedBy { get; set; }
        public string DeviceId { get; set; }
    
        public virtual ICollection<AdhocTestPointResult> AdhocTestPointResult { get; set; }
    }
}
