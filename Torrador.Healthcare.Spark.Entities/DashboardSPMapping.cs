/*
 * Entity declaring a single property, the integer Id.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class DashboardSPMapping
    {
        public int Id { get; set; }
    }
}
