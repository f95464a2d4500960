using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A location as a luminometer or a location list reads it.
    /// </summary>
    public class LocationViewModel
    {
        /// <summary>
        /// The location id.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// The location version.
        /// </summary>
        public short LocationVersion { get; set; }

        /// <summary>
        /// The location name.
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// The location description.
        /// </summary>
        public string LocationDescription { get; set; }

        /// <summary>
        /// The location parent id.
        /// </summary>
        public int LocationParentId { get; set; }

        /// <summary>
        /// The location status.
        /// </summary>
        public short LocationStatus { get; set; }

        /// <summary>
        /// The location time zone.
        /// </summary>
        public string LocationTimeZone { get; set; }

        /// <summary>
        /// The country.
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// The date format.
        /// </summary>
        public string DateFormat { get; set; }

        /// <summary>
        /// The number format.
        /// </summary>
        public short NumberFormat { get; set; }

        /// <summary>
        /// The is military time.
        /// </summary>
        public bool IsMilitaryTime { get; set; }

        /// <summary>
        /// The require password for device.
        /// </summary>
        public bool RequirePasswordForDevice { get; set; }

        /// <summary>
        /// The mobile data storage period.
        /// </summary>
        public Nullable<int> MobileDataStoragePeriod { get; set; }
    }
}
