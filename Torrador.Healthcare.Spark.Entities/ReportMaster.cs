/*
 * Pairs a short report id with its name for one application.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class ReportMaster
    {
        public short ReportId { get; set; }
        public short ApplicationId { get; set; }
        public string ReportName { get; set; }
    }
}
