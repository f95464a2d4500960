/*
 * Holds pairs of country and time zone ids.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class CountryTimezoneMapping
    {
        public short CountryId { get; set; }
        public short TimezoneId { get; set; }
    }
}
