/*
 * Holds only an application's id.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class ApplicationMaster
    {
        public short ApplicationId { get; set; }
    }
}
