/*
 * Holds display and device settings for one location of an organization. Most are nullable, while
 * TemperatureUnit and RequirePasswordForDevice always hold a value.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class LocationPreference
    {
        public int OrganizationId { get; set; }
        public int LocationId { get; set; }
        public string DateFormat { get; set; }
        public Nullable<short> NumberFormat { get; set; }
        public short TemperatureUnit { get; set; }
        public Nullable<bool> IsMilitaryTime { get; set; }
        public Nullable<int> SessionTimeout { get; set; }
        public Nullable<int> MobileDataStoragePeriod { get; set; }
        public bool RequirePasswordForDevice { get; set; }
    }
}
