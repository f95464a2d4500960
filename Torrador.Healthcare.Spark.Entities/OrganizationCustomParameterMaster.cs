/*
 * Holds one custom parameter of an organization category, together with the collection of its
 * versions.
 */
using System;
using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class OrganizationCustomParameterMaster
    {
        /// <summary>
        /// Starts the versions collection empty, so code can add to it before any load without
        /// checking for null.
        /// </summary>
        public OrganizationCustomParameterMaster()
        {
            this.OrganizationCustomParameterVersions = new HashSet<OrganizationCustomParameterVersions>();
        }

        public int Id { get; set; }
        public int OrganizationId { get; set; }
        public int OrganizationCategoryId { get; set; }
        public int ParameterId { get; set; }
        public bool IsApplicable { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public int CreatedBy { get; set; }
        public Nullable<System.DateTime> LastEditDate { get; set; }
        public Nullable<int> LastEditedBy { get; set; }
    
        /// <summary>
        /// Being virtual lets Entity Framework track or load the versions through a proxy.
        /// </summary>
        public virtual ICollection<OrganizationCustomParameterVersions> OrganizationCustomParameterVersions { get; set; }
    }
}
