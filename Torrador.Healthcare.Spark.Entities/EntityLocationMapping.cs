/*
 * Ties an entity, keyed by its type and id, to a location as plain data. PrimaryLocationId may be
 * null.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class EntityLocationMapping
    {
        public int OrganizationId { get; set; }
        public int EntityType { get; set; }
        public int EntityID { get; set; }
        public int LocationId { get; set; }
        public Nullable<int> PrimaryLocationId { get; set; }
    }
}
