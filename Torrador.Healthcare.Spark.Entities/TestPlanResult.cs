/*
 * Records one run of a test plan version at a location version, opened by a user on a device, and
 * collects its TestPointResult rows, each pointing back through its TestPlanResult property.
 */
using System;
using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class TestPlanResult
    {
        public TestPlanResult()
        {
            // The collection starts empty rather than null, so points can be added to a new result
            // at once.
            this.TestPointResult = new HashSet<TestPointResult>();
        }
    
        public long ResultId { get; set; }
        public int OrganizationId { get; set; }
        public int TestPlanId { get; set; }
        public short TestPlanVersion { get; set; }
        public string TestPlanName { get; set; }
        public Nullable<int> LocationId { get; set; }
        public short LocationVersion { get; set; }
        public short Status { get; set; }
        public System.DateTime OpenedDate { get; set; }
        public int OpenedBy { get; set; }
        public string DeviceId { get; set; }
        public Nullable<System.DateTime> LastEditDate { get; set; }
        public Nullable<int> LastEditedBy { get; set; }
        public string ImportId { get; set; }
    
        public virtual ICollection<TestPointResult> TestPointResult { get; set; }
    }
}
