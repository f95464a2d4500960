/*
 * Describes a time zone with its display name, short name, country and an optional whole-number
 * UTC offset.
 */
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class TimezoneMaster
    {
        public short TimezoneId { get; set; }
        public string Timezone { get; set; }
        public string DisplayTimezone { get; set; }
        public string TimeZoneShortName { get; set; }
        public string CountryName { get; set; }
        public int? UtcOffset { get; set; }
    }
}
