/*
 * Links a user to a country by short country id.
 */
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class UserCountryMapping
    {
        public int UserId { get; set; }
        public short CountryId { get; set; }
    }
}
