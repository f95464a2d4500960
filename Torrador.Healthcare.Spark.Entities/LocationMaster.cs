/*
 * Holds one version of an organization's location as plain data: name, level, optional parent,
 * place ids, timezone and audit stamps. It also has a navigation to the location's preferences.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class LocationMaster
    {
        public int OrganizationId { get; set; }
        public int LocationId { get; set; }
        public short LocationVersion { get; set; }
        public string LocationName { get; set; }
        public string Description { get; set; }
        public short Level { get; set; }
        /// <summary>
        /// When this is null, the row names no parent location.
        /// </summary>
        public Nullable<int> ParentLocationId { get; set; }
        public short Status { get; set; }
        public bool IsCurrent { get; set; }
        public Nullable<int> CountryId { get; set; }
        public Nullable<int> StateId { get; set; }
        public Nullable<int> CityId { get; set; }
        public string Timezone { get; set; }
        public string Notes { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public int CreatedBy { get; set; }
        public Nullable<System.DateTime> LastEditDate { get; set; }
        public Nullable<int> LastEditedBy { get; set; }
    
        /// <summary>
        /// Being virtual lets Entity Framework put in a proxy that loads the preferences when they
        /// are first read.
        /// </summary>
        public virtual LocationPreference LocationPreference { get; set; }
    }
}
