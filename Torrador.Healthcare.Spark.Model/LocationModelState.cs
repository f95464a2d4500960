namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// The edit states of a location in the location tree (LocationModel.State); the values are those of LocationState.
    /// </summary>
    public static class LocationModelState
    {
        /// <summary>
        /// The location is unchanged.
        /// </summary>
        public const int Nochange = 0;

        /// <summary>
        /// The location was added.
        /// </summary>
        public const int LevelAdded = 1;

        /// <summary>
        /// The location was changed.
        /// </summary>
        public const int LevelUpdated = 2;

        /// <summary>
        /// The location was removed.
        /// </summary>
        public const int LevelDeleted = 3;
    }
}
