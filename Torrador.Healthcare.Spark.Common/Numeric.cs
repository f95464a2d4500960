namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Plain numbers compared against status columns: One is an active location, Three a deleted
    /// test point or parameter version.
    /// </summary>
    public enum Numeric
    {
        One = 1,

        Three = 3
    }
}
