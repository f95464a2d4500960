/*
 * Record of a device's sync with an organization: its serial number and name, when and in which
 * mode it last synced, the sync manager, who synced it, and whether an admin was notified.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class DeviceSyncDetails
    {
        public int Id { get; set; }
        public int OrganizationId { get; set; }
        public string DeviceSerialNumber { get; set; }
        public string DeviceName { get; set; }
        public System.DateTime LastSyncTime { get; set; }
        public short SyncMode { get; set; }
        public string SyncManagerIdentifier { get; set; }
        public Nullable<int> SyncBy { get; set; }
        public bool IsAdminNotified { get; set; }
    }
}
