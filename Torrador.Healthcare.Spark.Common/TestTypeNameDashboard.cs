/*
 * Holds the same test type names and Descriptions as TestTypeName, but VI comes first, so VI is 1
 * here and 4 there; only pH, Temp and Chemical keep the same values, 5 to 7.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    public enum TestTypeNameDashboard
    {
        [Description("VisualInspection_Text")]
        VI = 1,

        [Description("UXL100SurfaceATP_Text")]
        UXL100 = 2,

        [Description("AQF100_Text")]
        AQF = 3,

        [Description("AQT200WaterTotal_Text")]
        AQT = 4,

        [Description("PH_Text")]
        pH = 5,

        [Description("Temperature_Text")]
        Temp = 6,

        [Description("ChemicalResidue_Text")]
        Chemical = 7
    }
}
