/*
 * Assigns a luminometer, by id and serial number, to a location, with audit fields. The virtual
 * LocationMaster navigation reaches the location row itself.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class LuminometerPlantMapping
    {
        public int OrganizationId { get; set; }
        public int LuminometerId { get; set; }
        public int LocationId { get; set; }
        public string DeviceSerialNumber { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public int CreatedBy { get; set; }
        /// <summary>
        /// CreatedDate always holds a value, while CreatedOn and UpdatedOn may be null.
        /// </summary>
        public Nullable<System.DateTime> CreatedOn { get; set; }
        public Nullable<System.DateTime> UpdatedOn { get; set; }
        public Nullable<int> UserId { get; set; }
    
        public virtual LocationMaster LocationMaster { get; set; }
    }
}
