/*
 * Days of the month a schedule can run on: Day1 through Day28 plus a last-day choice. Each
 * Description follows the OrdinalNumber_ pattern.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public enum ScheduleMonthDay
    {
        /// <summary>
        /// Day1 is 1 and later days count up by one, so each DayN has value N, up to Day28 = 28;
        /// days 29 to 31 have no member.
        /// </summary>
        [Description("OrdinalNumber_1")]
        Day1 = 1,

        [Description("OrdinalNumber_2")]
        Day2,

        [Description("OrdinalNumber_3")]
        Day3,

        [Description("OrdinalNumber_4")]
        Day4,

        [Description("OrdinalNumber_5")]
        Day5,

        [Description("OrdinalNumber_6")]
        Day6,

        [Description("OrdinalNumber_7")]
        Day7,

        [Description("OrdinalNumber_8")]
        Day8,

        [Description("OrdinalNumber_9")]
        Day9,

        [Description("OrdinalNumber_10")]
        Day10,

        [Description("OrdinalNumber_11")]
        Day11,

        [Description("OrdinalNumber_12")]
        Day12,

        [Description("OrdinalNumber_13")]
        Day13,

        [Description("OrdinalNumber_14")]
        Day14,

        [Description("OrdinalNumber_15")]
        Day15,

        [Description("OrdinalNumber_16")]
        Day16,

        [Description("OrdinalNumber_17")]
        Day17,

        [Description("OrdinalNumber_18")]
        Day18,

        [Description("OrdinalNumber_19")]
        Day19,

        [Description("OrdinalNumber_20")]
        Day20,

        [Description("OrdinalNumber_21")]
        Day21,

        [Description("OrdinalNumber_22")]
        Day22,

        [Description("OrdinalNumber_23")]
        Day23,

        [Description("OrdinalNumber_24")]
        Day24,

        [Description("OrdinalNumber_25")]
        Day25,

        [Description("OrdinalNumber_26")]
        Day26,

        [Description("OrdinalNumber_27")]
        Day27,

        [Description("OrdinalNumber_28")]
        Day28,

        /// <summary>
        /// LastDayOfMonth is set to 29, one past Day28, so it is not a day number; treating its
        /// value as one would give the 29th, not the month's last day.
        /// </summary>
        [Description("OrdinalNumber_32")]
        LastDayOfMonth = 29
    }
}
