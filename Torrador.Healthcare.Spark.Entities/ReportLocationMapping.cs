/*
 * Links a report to a location, recording which location version it uses.
 */
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class ReportLocationMapping
    {
        public int ReportId { get; set; }
        public int LocationId { get; set; }
        public short LocationVersion { get; set; }
    }
}
