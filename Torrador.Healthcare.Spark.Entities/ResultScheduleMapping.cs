/*
 * Ties a result id to a report schedule within one organization.
 */
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class ResultScheduleMapping
    {
        public int ReportScheduleId { get; set; }

        public int OrganizationId { get; set; }

        public long ResultId { get; set; }
    }
}
