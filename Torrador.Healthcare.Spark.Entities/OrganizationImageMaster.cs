/*
 * Holds an organization's logo bytes and the logo's file name.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class OrganizationImageMaster
    {
        public int OrganizationId { get; set; }
        public byte[] Logo { get; set; }
        public string LogoFileName { get; set; }
    }
}
