/*
 * Measurement units for a result; numbering starts at 1, with None.
 */
namespace Torrador.Healthcare.Spark.Common.Enums
{
    public enum Unit
    {
        None = 1,    
        RLU = 2,
        Centigrade = 3,
        Fahrenheit = 4
    }
}
