/*
 * Lists a state with its name, state code and short name, tied to a country by both id and code.
 */
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class States_Master
    {
        public int StateId { get; set; }
        public string Name { get; set; }
        public string StateCode { get; set; }
        public string ShortName { get; set; }
        public int CountryId { get; set; }
        public string CountryCode { get; set; }
    }
}
