namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// The statuses of a location (LocationModel.Status); the values are those of LocationStatus.
    /// </summary>
    public static class LocationModelStatus
    {
        /// <summary>
        /// The location is active.
        /// </summary>
        public const short LocationActive = 1;

        /// <summary>
        /// A location that was just added; it is active.
        /// </summary>
        public const short LocationAdded = 1;
    }
}
