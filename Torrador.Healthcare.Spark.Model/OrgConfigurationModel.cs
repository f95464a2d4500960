namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The organization configuration sent to devices.
    /// </summary>
    public class OrgConfigurationModel
    {
        /// <summary>
        /// Gets or sets the organization name.
        /// </summary>
        public string OrganizationName { get; set; }

        /// <summary>
        /// Gets or sets the time zone id.
        /// </summary>
        public string TimezoneName { get; set; }

        /// <summary>
        /// Gets or sets the date format.
        /// </summary>
        public string DateFormat { get; set; }

        /// <summary>
        /// Gets or sets how long devices keep data.
        /// </summary>
        public int MobileDataStoragePeriod { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether devices ask for a password.
        /// </summary>
        public bool RequirePasswordForDevice { get; set; }

        /// <summary>
        /// Gets or sets the synchronisation type.
        /// </summary>
        public short SyncType { get; set; }
    }
}
