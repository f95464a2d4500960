/*
 * Pairs a short region id with its region name.
 */
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class RegionMaster
    {
        public short RegionId { get; set; }
        public string RegionName { get; set; }
    }
}
