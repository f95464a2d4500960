/*
 * Holds a country's id and name.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class CountryMaster
    {
        public short CountryId { get; set; }
        public string CountryName { get; set; }
    }
}
