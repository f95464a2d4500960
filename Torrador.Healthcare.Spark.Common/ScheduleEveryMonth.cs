/*
 * Month intervals for a recurring schedule, where each member's value equals its number of months,
 * from OneMonth 1 through ElevenMonth 11.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public enum ScheduleEveryMonth
    {
        [Description("ScheduleEvery_OneMonth")]
        OneMonth = 1,

        [Description("ScheduleEvery_TwoMonth")]
        TwoMonth = 2,

        [Description("ScheduleEvery_ThreeMonth")]
        ThreeMonth = 3,

        [Description("ScheduleEvery_FourMonth")]
        FourMonth = 4,

        [Description("ScheduleEvery_FiveMonth")]
        FiveMonth = 5,

        [Description("ScheduleEvery_SixMonth")]
        SixMonth = 6,

        [Description("ScheduleEvery_SevenMonth")]
        SevenMonth = 7,

        [Description("ScheduleEvery_EightMonth")]
        EightMonth = 8,

        [Description("ScheduleEvery_NineMonth")]
        NineMonth = 9,

        [Description("ScheduleEvery_TenMonth")]
        TenMonth = 10,

        [Description("ScheduleEvery_ElevenMonth")]
        ElevenMonth = 11,

        /// <summary>
        /// LastMonth follows the same numbering with 12, so treating the value as a count of months
        /// yields twelve.
        /// </summary>
        [Description("ScheduleEvery_LastMonth")]
        LastMonth = 12
    }
}
