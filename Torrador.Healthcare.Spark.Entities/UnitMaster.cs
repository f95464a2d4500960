/*
 * Pairs a unit id with its name for one application.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class UnitMaster
    {
        public short ApplicationId { get; set; }
        public int UnitId { get; set; }
        public string UnitName { get; set; }
    }
}
