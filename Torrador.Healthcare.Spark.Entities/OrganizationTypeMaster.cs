/*
 * Pairs a short organization type id with its display name for one application.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class OrganizationTypeMaster
    {
        public short OrganizationTypeId { get; set; }
        public short ApplicationId { get; set; }
        public string OrganizationTypeName { get; set; }
    }
}
