/*
 * Names a test plan type for an application, flags whether it is for reports, and gathers the
 * TestPlanMaster rows of that type in a collection that starts empty.
 */
using System;
using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class TestPlanTypeMaster
    {
        public TestPlanTypeMaster()
        {
            this.TestPlans = new HashSet<TestPlanMaster>();
        }
    
        public short TestPlanTypeId { get; set; }
        public short ApplicationId { get; set; }
        public string TestPlanTypeName { get; set; }
        public bool ForReports { get; set; }
    
        public virtual ICollection<TestPlanMaster> TestPlans { get; set; }
    }
}
