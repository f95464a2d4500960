using System;
using System.Collections.Generic;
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
    }
}
