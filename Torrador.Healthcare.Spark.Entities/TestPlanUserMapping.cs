/*
 * Assigns a user to one test plan version within an organization, recording who created and last
 * edited the assignment.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class TestPlanUserMapping
    {
        public int OrganizationId { get; set; }
        public int UserId { get; set; }
        public int TestPlanId { get; set; }
        public short TestPlanVersion { get; set; }
        public int CreatedBy { get; set; }
        public Nullable<int> LastEditedBy { get; set; }
    }
}
