namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// A location as sent to a device, with its preferences.
    /// </summary>
    public class DeviceLocationModel
    {
        /// <summary>
        /// Gets or sets the location id.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Gets or sets the id of the parent location (0 for a first-level location).
        /// </summary>
        public int? LocationParentId { get; set; }

        /// <summary>
        /// Gets or sets the version of the location.
        /// </summary>
        public short LocationVersion { get; set; }

        /// <summary>
        /// Gets or sets the name of the location.
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// Gets or sets the description of the location.
        /// </summary>
        public string LocationDescription { get; set; }

        /// <summary>
        /// Gets or sets the status of the location (1 active).
        /// </summary>
        public short LocationStatus { get; set; }

        /// <summary>
        /// Gets or sets the time zone of the location.
        /// </summary>
        public string LocationTimeZone { get; set; }

        /// <summary>
        /// Gets or sets the country of the location.
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// Gets or sets the date format of the location.
        /// </summary>
        public string DateFormat { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether times are shown in 24 hours.
        /// </summary>
        public bool IsMilitaryTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the device asks for a password.
        /// </summary>
        public bool RequirePasswordForDevice { get; set; }

        /// <summary>
        /// Gets or sets how long the device keeps data.
        /// </summary>
        public int? MobileDataStoragePeriod { get; set; }

        /// <summary>
        /// Gets or sets the number format of the location.
        /// </summary>
        public short NumberFormat { get; set; }
    }
}
