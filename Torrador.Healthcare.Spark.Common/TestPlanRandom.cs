/*
 * Flag stored as an integer: False is 0, True is 1.
 */
namespace Torrador.Healthcare.Spark.Common
{
    public enum TestPlanRandom
    {
        False = 0,
        True = 1
    }
}
