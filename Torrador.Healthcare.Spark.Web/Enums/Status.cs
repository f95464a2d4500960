/*
 * Four statuses numbered 1 to 4 carry description keys; no member is 0, so default(Status) matches
 * none.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Web.Enums
{
    public enum Status
    {
        [DescriptionAttribute("Status_01_Active")]
        Active = 1,
        [DescriptionAttribute("Status_02_Inactive")]
        Inactive = 2,
        [DescriptionAttribute("Status_03_Locked")]
        Locked = 3,
        [DescriptionAttribute("Status_04_Locked")]
        Deleted = 4
    }
}
