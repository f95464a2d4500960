namespace Torrador.Healthcare.Spark.Data {
    using System;
    using System.Linq;
    using Entities;
    using Entities.CustomEntities;
    using Common;
    using Model;
    using System.Data.Entity;

    /// <summary>
    /// DeviceManager
    /// </summary>
    /// <seealso cref="Torrador.Healthcare.Spark.Data.DeviceManager" />
    public partial class DeviceManager {

        /// <summary>
        /// Gets the database identifier.
        /// </summary>
        /// <returns>the DB is configured to return</returns>
        public string GetDatabaseId() {
            using (var context = new DataModelContainer()) {
                // Reads the GUID of the file with id 1, the primary data file, so the result
                // identifies the database itself rather than the connection.
                var databaseId = context.Database.SqlQuery<Guid>("select file_guid from [sys].[database_files] where file_id = 1").FirstOrDefault();
                return databaseId.ToString();
            }
        }

        /// <summary>
        /// Adds the device synchronize detail.
        /// </summary>
        /// <param name="syncDetail">The synchronize detail.</param>
        public void AddDeviceSyncDetail(DeviceSyncDetails syncDetail) {
            using (var context = new DataModelContainer()) {
                // The lookup is scoped to the organisation; with no match, the supplied DeviceName
                // is kept.
                var device = context.LuminometerMaster.Where(expression => expression.DeviceSerialNumber == syncDetail.DeviceSerialNumber && expression.OrganizationId == syncDetail.OrganizationId).FirstOrDefault();

                if (device != null) {
                    syncDetail.DeviceName = device.Name;
                }

                // Earlier unnotified records for the same organisation and serial are flagged as
                // notified, so after the save only the new record remains unnotified.
                var devicesyncData = context.DeviceSyncDetails.Where(expression => expression.OrganizationId == syncDetail.OrganizationId && expression.DeviceSerialNumber == syncDetail.DeviceSerialNumber && expression.IsAdminNotified == false).ToList();

                foreach (var data in devicesyncData) {
                    data.IsAdminNotified = true;
                }

                context.DeviceSyncDetails.Add(syncDetail);
                // A single save covers both the flag updates and the insert.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Register device information
        /// </summary>
        /// <param name="device">Device details</param>
        public void RegisterDevice(LuminometerMaster device) {
            using (var context = new DataModelContainer()) {
                // The identifier comes from the organisation's luminometer count, read before this
                // device is added.
                var luminometerCount = this.GetLuminometerCount(device.OrganizationId);
                device.LuminometerId = luminometerCount;
                context.LuminometerMaster.Add(device);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Checks the registed device.
        /// </summary>
        /// <param name="deviceSerialNumber">The device serial number.</param>
        /// <returns>flag indicating if registered or not</returns>
        public bool CheckRegistedDevice(string deviceSerialNumber) {
            using (var context = new DataModelContainer()) {
                // Matches the serial across all organisations.
                var deviceExist = context.LuminometerMaster.Where(expression => expression.DeviceSerialNumber == deviceSerialNumber).Select(device => device).Count() > 0;
                return deviceExist;
            }
        }

        /// <summary>
        /// Checks the registed device with firmware version.
        /// </summary>
        /// <param name="deviceSerialNumber">The device serial number.</param>
        /// <param name="FirmwareVersion">The firmware version.</param>
        public void CheckRegistedDeviceWithFirmwareVersion(string deviceSerialNumber, string FirmwareVersion) {
            using (var context = new DataModelContainer()) {
                // Takes the first device with this serial in any organisation; a save happens only
                // when the stored version differs.
                var deviceExist = context.LuminometerMaster.Where(expression => expression.DeviceSerialNumber == deviceSerialNumber).FirstOrDefault();
                if ((deviceExist != null) && (deviceExist.FirmwareVersion != FirmwareVersion)) {
                    deviceExist.FirmwareVersion = FirmwareVersion;
                    context.SaveChanges();
                }
            }
        }
    }
}
