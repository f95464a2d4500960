/*
 * Names one location level of an organization, with its Order value and creation and edit stamps.
 * The edit stamps stay null until they are set.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class LocationLevelMaster
    {
        public int OrganizationId { get; set; }
        public short LevelId { get; set; }
        public string LevelName { get; set; }
        public short Order { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public int CreatedBy { get; set; }
        public Nullable<System.DateTime> EditedDate { get; set; }
        public Nullable<int> EditedBy { get; set; }
    }
}
