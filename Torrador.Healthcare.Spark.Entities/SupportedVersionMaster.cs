/*
 * Lists one build version for an application and type, flagging whether it is supported and
 * whether it is current, with its release date and audit fields.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class SupportedVersionMaster
    {
        public int VersionId { get; set; }
        public short ApplicationId { get; set; }
        public short Type { get; set; }
        public string BuildVersion { get; set; }
        public bool IsSupported { get; set; }
        public bool IsCurrent { get; set; }
        public DateTime ReleaseDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public int CreatedBy { get; set; }
        public DateTime LastEditedDate { get; set; }
        public int LastEditedBy { get; set; }
    }
}
