namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A time zone that can be chosen.
    /// </summary>
    public class TimezoneMasterModel
    {
        /// <summary>
        /// Gets or sets the time zone id.
        /// </summary>
        public short TimezoneId { get; set; }

        /// <summary>
        /// Gets or sets the time zone id of the system.
        /// </summary>
        public string Timezone { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        public string DisplayTimezone { get; set; }
    }
}
