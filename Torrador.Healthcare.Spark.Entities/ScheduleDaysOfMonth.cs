/*
 * Marks which days of the month a schedule runs on, one nullable flag for each calendar day from 1
 * to 31 plus a Last flag, and is reached from ScheduleDefinitionMaster through its
 * ScheduleDaysOfMonth property.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class ScheduleDaysOfMonth
    {
        public int OrganizationId { get; set; }
        /// <summary>
        /// ScheduleId together with OrganizationId ties this row to the ScheduleDefinitionMaster
        /// carrying the same two values.
        /// </summary>
        public int ScheduleId { get; set; }
        /// <summary>
        /// Each flag is a nullable bool, so null and false are distinct values; for example, a
        /// schedule on the 1st and 15th sets Day1 and Day15 to true.
        /// </summary>
        public Nullable<bool> Day1 { get; set; }
        public Nullable<bool> Day2 { get; set; }
        public Nullable<bool> Day3 { get; set; }
        public Nullable<bool> Day4 { get; set; }
        public Nullable<bool> Day5 { get; set; }
        public Nullable<bool> Day6 { get; set; }
        public Nullable<bool> Day7 { get; set; }
        public Nullable<bool> Day8 { get; set; }
        public Nullable<bool> Day9 { get; set; }
        public Nullable<bool> Day10 { get; set; }
        public Nullable<bool> Day11 { get; set; }
        public Nullable<bool> Day12 { get; set; }
        public Nullable<bool> Day13 { get; set; }
        public Nullable<bool> Day14 { get; set; }
        public Nullable<bool> Day15 { get; set; }
        public Nullable<bool> Day16 { get; set; }
        public Nullable<bool> Day17 { get; set; }
        public Nullable<bool> Day18 { get; set; }
        public Nullable<bool> Day19 { get; set; }
        public Nullable<bool> Day20 { get; set; }
        public Nullable<bool> Day21 { get; set; }
        public Nullable<bool> Day22 { get; set; }
        public Nullable<bool> Day23 { get; set; }
        public Nullable<bool> Day24 { get; set; }
        public Nullable<bool> Day25 { get; set; }
        public Nullable<bool> Day26 { get; set; }
        public Nullable<bool> Day27 { get; set; }
        public Nullable<bool> Day28 { get; set; }
        public Nullable<bool> Day29 { get; set; }
        public Nullable<bool> Day30 { get; set; }
        public Nullable<bool> Day31 { get; set; }
        public Nullable<bool> Last { get; set; }
    }
}
