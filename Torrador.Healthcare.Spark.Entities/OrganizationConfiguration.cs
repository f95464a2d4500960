/*
 * Holds one organization's settings as plain data: locale and display formats, ATP pass and fail
 * thresholds, permission flags, sync type, session and device settings, and audit stamps.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class OrganizationConfiguration
    {
        public int OrganizationId { get; set; }
        public string TimezoneName { get; set; }
        public string CountryName { get; set; }
        public string DateFormat { get; set; }
        public Nullable<short> NumberFormat { get; set; }
        public bool IsMilitaryTime { get; set; }
        public short TemperatureUnit { get; set; }
        /// <summary>
        /// Both thresholds are nullable decimals, so either one may be unset on its own.
        /// </summary>
        public Nullable<decimal> ATPPassThreshold { get; set; }
        public Nullable<decimal> ATPFailThreshold { get; set; }
        public bool ChangeTestPointThreshold { get; set; }
        public bool DeleteObjects { get; set; }
        public short SyncType { get; set; }
        public Nullable<int> SessionTimeout { get; set; }
        /// <summary>
        /// Unlike the nullable value of the same name on LocationPreference, this one always holds
        /// a value.
        /// </summary>
        public int MobileDataStoragePeriod { get; set; }
        public bool RequirePasswordForDevice { get; set; }
        public bool RequireStrongPassword { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public int CreatedBy { get; set; }
        public Nullable<System.DateTime> LastEditDate { get; set; }
        public Nullable<int> LastEditedBy { get; set; }
    }
}
