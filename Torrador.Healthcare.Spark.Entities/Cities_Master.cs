/*
 * Holds a city with both the code and the id of its state and its country.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class Cities_Master
    {
        public int CityID { get; set; }
        public string Name { get; set; }
        public string StateCode { get; set; }
        public int StateId { get; set; }
        public string CountryCode { get; set; }
        public int CountryId { get; set; }
    }
}
