/*
 * Test type names, each with a Description string, numbered UXL100 1, AQF 2, AQT 3 and VI 4, then
 * pH, Temp and Chemical 5 to 7.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public enum TestTypeName
    {
        [Description("UXL100SurfaceATP_Text")]
        UXL100 = 1,

        [Description("AQF100_Text")]
        AQF = 2,

        [Description("AQT200WaterTotal_Text")]
        AQT = 3,

        [Description("VisualInspection_Text")]
        VI = 4,

        [Description("PH_Text")]
        pH = 5,

        [Description("Temperature_Text")]
        Temp = 6,

        [Description("ChemicalResidue_Text")]
        Chemical = 7
    }
}
