/*
 * Date orderings a user can pick, each carrying its .NET custom format pattern in Description;
 * values run 1 to 4.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common.Enums
{
    public enum DateFormat
    {
        [Description("MM/dd/yyyy")]
        MiddleEndian = 1,
        [Description("dd/MM/yyyy")]
        LittleEndian = 2,
        [Description("yyyy/MM/dd")]
        BigEndian = 3,
        [Description("dd-MM-yyyy")]
        LittleEndianAlternate = 4,
    }
}
