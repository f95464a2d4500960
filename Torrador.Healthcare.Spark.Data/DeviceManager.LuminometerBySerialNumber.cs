/*
 * Builds a LuminometerViewModel for one luminometer, found by organisation id and serial number,
 * from its master record, its most recent sync row and the name of the user who made that sync.
 * The device row is read from the store first. The sync and user lookups then run as separate
 * queries against the same context while the result is projected in memory.
 */
using System;
using System.Linq;
using System.Data.Entity;
using System.Transactions;
using Torrador.Healthcare.Spark.Common;
using System.Linq.Expressions;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class DeviceManager
    {
        /// <summary>
        /// Only the first device that matches both keys is used, and if none matches the method
        /// returns null. OrganizationId in the result is copied from the argument, not from the
        /// row.
        /// </summary>
        public LuminometerViewModel GetLuminometerData(int organizationId, string luminometerSerialNumber)
        {
            // The projection sends its sync and user queries through this context for the device,
            // so FirstOrDefault has to run before the block ends.
            using (var context = new DataModelContainer())
            {

                // This empty nullable date is the LastSyncTime fallback when no sync row exists.
                // Each of the three sync fields runs a Count query and, when it is positive, a
                // second ordered query, so one device costs up to six extra round trips.
                DateTime? defaultDate = new DateTime?();
                // Sync details are matched by serial number and organisation, not by
                // LuminometerId. The row with the latest LastSyncTime supplies LastSyncTime and
                // SyncMode. With no sync rows, both are null and SyncBy is an empty string. The
                // device is read in SQL and projected in memory, as SQLite has no APPLY join.
                var model = context.LuminometerMaster.Where(luminometerM => luminometerM.OrganizationId == organizationId && luminometerM.DeviceSerialNumber == luminometerSerialNumber).
                     AsEnumerable().Select(luminometerM =>
                                 new LuminometerViewModel
                                 {

                                     LuminometerId = luminometerM.LuminometerId,
                                     Name = luminometerM.Name,
                                     DeviceSerialNumber = luminometerM.DeviceSerialNumber,
                                     BuildVersion = luminometerM.BuildVersion,
                                     FirmwareVersion = luminometerM.FirmwareVersion,
                                     MacId = luminometerM.MacId,
                                     HardwareVersion = luminometerM.HardwareVersion,
                                     FirmwareVersion2 = luminometerM.FirmwareVersionNew,
                                     OSVersion = luminometerM.OSVersion,
                                     CalibrationDate = luminometerM.CalibrationDate,
                                     LastSyncTime = context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber && expression.OrganizationId == organizationId).Count() > 0 ?
                                      context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber && expression.OrganizationId == organizationId).OrderByDescending(expression => expression.LastSyncTime).FirstOrDefault().LastSyncTime : defaultDate,
                                     SyncMode = context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber && expression.OrganizationId == organizationId).Count() > 0 ?
                                            context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber && expression.OrganizationId == organizationId).OrderByDescending(expression => expression.LastSyncTime).FirstOrDefault().SyncMode : (short?)null,
                                     OrganizationId = organizationId,
                                     SyncBy = context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber && expression.OrganizationId == organizationId).Count() > 0 ?
                                         (from user in context.UserMaster
                                          from device in context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber && expression.OrganizationId == organizationId).OrderByDescending(expression => expression.LastSyncTime).Take(1)
                                          where device.SyncBy.HasValue && device.SyncBy.Value == user.UserId
                                          select user.FirstName + " " + user.LastName).FirstOrDefault() : string.Empty,
                                 }).FirstOrDefault();

                // SyncBy can be null even when sync rows exist. If the latest row has no SyncBy
                // value, or no UserMaster row matches it, the join is empty and FirstOrDefault
                // gives null rather than an empty string.
                return model;
            }
        }
    }
}
