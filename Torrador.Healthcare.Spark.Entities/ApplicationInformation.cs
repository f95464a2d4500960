/*
 * Records an installation: the host name, the package version installed there and when.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class ApplicationInformation
    {
        public int Id { get; set; }
        public string HostName { get; set; }
        public string PackageVersion { get; set; }
        public System.DateTime InstallationDate { get; set; }
    }
}
