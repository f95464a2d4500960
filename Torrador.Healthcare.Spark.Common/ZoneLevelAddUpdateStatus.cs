namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Outcome of adding, updating or deleting a location level, as LocationService reads it:
    /// 1 failed (level not found, or the level limit reached), 2 name already taken or level in
    /// use, 3 done.
    /// </summary>
    public enum ZoneLevelAddUpdateStatus
    {
        NotFound = 1,

        ZoneLevelAddFailed = 1,

        Dublicate = 2,

        Success = 3
    }
}
