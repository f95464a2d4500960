namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// The preferences of a location: date, number and temperature formats, session and device settings.
    /// </summary>
    public class LocationPreferenceModel
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the location id.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Gets or sets the date format.
        /// </summary>
        public string DateFormat { get; set; }

        /// <summary>
        /// Gets or sets the number format.
        /// </summary>
        public short NumberFormat { get; set; }

        /// <summary>
        /// Gets or sets the temperature unit.
        /// </summary>
        public short TemperatureUnit { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether times are shown in 24 hours.
        /// </summary>
        public bool IsMilitaryTime { get; set; }

        /// <summary>
        /// Gets or sets the session time-out in minutes.
        /// </summary>
        public int SessionTimeout { get; set; }

        /// <summary>
        /// Gets or sets how long devices keep data.
        /// </summary>
        public int? MobileDataStoragePeriod { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether devices ask for a password.
        /// </summary>
        public bool RequirePasswordForDevice { get; set; }
    }
}
