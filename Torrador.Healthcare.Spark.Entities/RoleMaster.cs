/*
 * Defines a role for an application by id, name and level, with display level text and an Only3M
 * flag.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class RoleMaster
    {
        public short RoleId { get; set; }
        public short ApplicationId { get; set; }
        public string RoleName { get; set; }
        public short RoleLevel { get; set; }
        public bool Only3M { get; set; }
        public string DisplayLevelText { get; set; }
    }
}
