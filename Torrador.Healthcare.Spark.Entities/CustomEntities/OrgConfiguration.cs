namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// The organization configuration a luminometer downloads.
    /// </summary>
    public class OrgConfiguration
    {
        /// <summary>
        /// The organization name.
        /// </summary>
        public string OrganizationName { get; set; }

        /// <summary>
        /// The timezone name.
        /// </summary>
        public string TimezoneName { get; set; }

        /// <summary>
        /// The date format.
        /// </summary>
        public string DateFormat { get; set; }

        /// <summary>
        /// The sync type.
        /// </summary>
        public short SyncType { get; set; }

        /// <summary>
        /// The mobile data storage period.
        /// </summary>
        public int MobileDataStoragePeriod { get; set; }

        /// <summary>
        /// The require password for device.
        /// </summary>
        public bool RequirePasswordForDevice { get; set; }
    }
}
