/*
 * Builds the luminometer list shown for one organization, pairing each device's stored details
 * with its most recent sync record. Devices are sorted by that latest sync time, newest first;
 * devices with no sync time come last, because in-memory ordering ranks a null DateTime? below any
 * value. SyncBy holds the syncing user's first and last names joined by a space. It is null when
 * the latest sync row has no SyncBy or no user matches it.
 */
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class DeviceManager
    {
        /// <summary>
        ///  Get Luminometer Details
        /// </summary>
        public List<LuminometerViewModel> GetLuminometerDetails(int organizationId)
        {
            // The context is disposed when this block ends. The closing ToList runs every deferred
            // query, including the per-device sync look-ups, while the context is still open;
            // returning the lazy sequence instead would run them after disposal.
            using (var context = new DataModelContainer())
            {
                // This is the null fallback for LastSyncTime, so both branches of that conditional
                // are typed DateTime?. It is used when a device has no sync rows and keeps
                // FirstOrDefault from being dereferenced on an empty result.
                DateTime? defaultDate = default(DateTime?);
                // Sync rows are matched to a device by serial number and organization, not by
                // LuminometerId. A device with no sync rows gets a null LastSyncTime and SyncMode
                // and an empty SyncBy. The devices are read in SQL and projected in memory, the
                // sync look-ups one query each, as SQLite has no APPLY join.
                return context.LuminometerMaster.Where(luminometerM => luminometerM.OrganizationId == organizationId).AsEnumerable().Select(luminometerM => new LuminometerViewModel()
                {
                    LuminometerId = luminometerM.LuminometerId,
                    Name = luminometerM.Name,
                    DeviceSerialNumber = luminometerM.DeviceSerialNumber,
                    BuildVersion = luminometerM.BuildVersion,
                    FirmwareVersion = luminometerM.FirmwareVersion,
                    MacId = luminometerM.MacId,
                    HardwareVersion = luminometerM.HardwareVersion,
                    OSVersion = luminometerM.OSVersion,
                    CalibrationDate = luminometerM.CalibrationDate,
                    LastSyncTime = context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber && expression.OrganizationId == organizationId).Count() > 0 ? (DateTime?)context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber && expression.OrganizationId == organizationId).OrderByDescending(expression => expression.LastSyncTime).FirstOrDefault().LastSyncTime : defaultDate,
                    SyncMode = context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber && expression.OrganizationId == organizationId).Count() > 0 ? (short?)context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber && expression.OrganizationId == organizationId).OrderByDescending(expression => expression.LastSyncTime).FirstOrDefault().SyncMode : default(short?),
                    OrganizationId = organizationId,
                    SyncBy = context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber && expression.OrganizationId == organizationId).Count() > 0
                        ? (from user in context.UserMaster
                           from device in context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber && expression.OrganizationId == organizationId).OrderByDescending(expression => expression.LastSyncTime).Take(1)
                           where device.SyncBy.HasValue && device.SyncBy.Value == user.UserId
                           select user.FirstName + " " + user.LastName).FirstOrDefault()
                        : string.Empty
                }).OrderByDescending(x => x.LastSyncTime).ToList();
            }
        }
    }
}
