/*
 * Records, per service identifier, the first and last dates a service ran; both dates may be null.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class ServiceRunLog
    {
        public int Id { get; set; }
        public string ServiceIdentifier { get; set; }
        public Nullable<System.DateTime> FirstRundate { get; set; }
        public Nullable<System.DateTime> LastRunDate { get; set; }
    }
}
