namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// A first-level location (plant) with its address and preferences, as added, changed or removed by the API.
    /// </summary>
    public class LevelOneLocation
    {
        /// <summary>
        /// Gets or sets the location id.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Gets or sets the id of the parent location (0 for a first-level location).
        /// </summary>
        public int? ParentLocationId { get; set; }

        /// <summary>
        /// Gets or sets the name of the location.
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the notes.
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// Gets or sets the level of the location.
        /// </summary>
        public short Level { get; set; }

        /// <summary>
        /// Gets or sets the status of the location.
        /// </summary>
        public short Status { get; set; }

        /// <summary>
        /// Gets or sets the country id.
        /// </summary>
        public int CountryId { get; set; }

        /// <summary>
        /// Gets or sets the country name.
        /// </summary>
        public string CountryName { get; set; }

        /// <summary>
        /// Gets or sets the state id.
        /// </summary>
        public int StateId { get; set; }

        /// <summary>
        /// Gets or sets the city id.
        /// </summary>
        public int CityId { get; set; }

        /// <summary>
        /// Gets or sets the time zone.
        /// </summary>
        public string TimeZone { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the preferences of the location.
        /// </summary>
        public LocationPreferenceModel LocationPreference { get; set; }
    }
}
