/*
 * Pairs a short swab type id with its name for one application.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class SwabTypeMaster
    {
        public short SwabTypeId { get; set; }
        public short ApplicationId { get; set; }
        public string SwabTypeName { get; set; }
    }
}
