namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Version given to a location when it is created: a new location starts at version 1.
    /// </summary>
    public enum LocationVersion
    {
        Latest = 1
    }
}
