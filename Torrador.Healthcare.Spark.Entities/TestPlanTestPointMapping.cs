/*
 * Places one test point version in one test plan version for an organization, with an optional
 * order and a flag marking the point as random.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class TestPlanTestPointMapping
    {
        public int OrganizationId { get; set; }
        public int TestPlanId { get; set; }
        public short TestPlanVersion { get; set; }
        public int TestPointId { get; set; }
        public short TestPointVersion { get; set; }
        public Nullable<short> Order { get; set; }
        public bool IsRandom { get; set; }
        public int CreatedBy { get; set; }
        public Nullable<int> LastEditedBy { get; set; }
        public Nullable<int> LocationId { get; set; }
    }
}
