/*
 * Levels of user roles, with explicit values 1 and 3 through 8; no member takes 2.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public enum RoleLevel
    {
        [Description("RoleLevel_3MTS")]
        TechnicalSupport = 1,

        [Description("RoleLevel_SuperAdmin")]
        ClientSuperAdmin = 3,

        [Description("RoleLevel_Admin")]
        Admin = 4,

        /// <summary>
        /// Descriptions are not built from member names, so renaming a member leaves its
        /// Description string unchanged.
        /// </summary>
        [Description("RoleLevel_Director")]
        UserDefined = 5,

        [Description("RoleLevel_Manager")]
        Technician = 6,

        [Description("RoleLevel_AsstManager")]
        Supervisor = 7,

        [Description("RoleLevel_HouseKeeper")]
        SanitizationStaff = 8
    }
}
