using Torrador.Healthcare.Spark.Entities;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    public class DeviceSyncManager
    {
        /// <summary>
        /// Gets the device last sync detail.
        /// </summary>
        /// <param name="deviceSerialNumber">The device serial number.</param>
        /// <param name="organizationId">The organization identifier.</param>
        /// <returns>Returns the last sync details of the device.</returns>
        public DeviceSyncDetails GetDeviceLastSyncDetail(string deviceSerialNumber, int organizationId)
        {
            using (var dataModelContainer = new DataModelContainer())
            {
                DeviceSyncDetails deviceDetails = null;
                // Every matching row is loaded, and ordering by LastSyncTime happens in memory,
                // not in the query.
                var results = dataModelContainer.DeviceSyncDetails.Where(expression => expression.OrganizationId == organizationId
                                                      && expression.DeviceSerialNumber == deviceSerialNumber).ToList();
                // With no matching rows this returns null.
                if (results.Count > 0)
                {
                    // Rows with equal LastSyncTime keep the query's row order, which is
                    // unspecified, so either may be returned.
                    deviceDetails = results.OrderByDescending(expression => expression.LastSyncTime).FirstOrDefault();
                }
                return deviceDetails;
            }
        }
    }
}
