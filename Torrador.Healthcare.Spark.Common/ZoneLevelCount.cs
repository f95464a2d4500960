namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Limit on location levels: LocationService reports "more than 5 Levels are not allowed".
    /// </summary>
    public enum ZoneLevelCount
    {
        MAX_COUNT = 5
    }
}
