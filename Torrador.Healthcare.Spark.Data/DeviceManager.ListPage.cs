/*
 * Builds one page of an organization's luminometer list. Devices are read with their plant
 * assignments and latest sync details, then filtered by location filter, page location and search
 * text, sorted and paged in memory. Every look-up runs inside one database context, and all lists
 * are materialized before it is disposed. The caller's location filter list is changed: -1 is put
 * at its front, and -1 is also added to devices with no plant, so unassigned devices pass the
 * location filter. The returned flag is true whenever the organization has any device, whatever
 * the filters later remove.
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
        /// Returns the page of devices and a flag. pageViewModel and locationFilterId must not be
        /// null, as both are read or changed without a check.
        /// </summary>
        public Tuple<List<LuminometerViewModel>, bool> GetLuminometerDetailList(int organizationId, PageViewModel pageViewModel, List<int> locationFilterId)
        {
            List<LuminometerViewModel> deviceDetail;
            List<LuminometerViewModel> deviceDetailList1;
            // Stays false unless the organization has at least one device; sorting and filtering
            // do not change it.
            var isSortApplied = false;
            using (var context = new DataModelContainer())
            {
                // Typed as a nullable date so both branches of the LastSyncTime conditional have
                // the type DateTime?.
                DateTime? defaultDate = null;
                // Plant names and ids count only active top-level locations (ParentLocationId 0,
                // Status 1) of this organization. LastSyncTime and SyncMode come from the newest
                // sync row and are null when the device has none. TimeZoneName is the first
                // matched plant's time zone, or empty when there is none. The devices are read in
                // SQL and projected in memory, the look-ups one query each, as SQLite has no APPLY
                // join.
                deviceDetail = context.LuminometerMaster.Where(luminometerM => luminometerM.OrganizationId == organizationId).AsEnumerable().Select(luminometerM => new LuminometerViewModel()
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
                    OrganizationId = organizationId,
                    PlantNameList = (from location in context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)Common.LocationStatus.Active)
                                     from plant in context.LuminometerPlantMapping.Where(exp => exp.DeviceSerialNumber == luminometerM.DeviceSerialNumber && exp.OrganizationId == organizationId)
                                     where location.LocationId == plant.LocationId
                                     select location.LocationName).ToList(),
                    PlantListID = (from location in context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)Common.LocationStatus.Active)
                                   from plant in context.LuminometerPlantMapping.Where(exp => exp.DeviceSerialNumber == luminometerM.DeviceSerialNumber && exp.OrganizationId == organizationId)
                                   where location.LocationId == plant.LocationId
                                   select location.LocationId).ToList(),
                    LastSyncTime = context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber && expression.OrganizationId == organizationId).Count() > 0 ?
                    (DateTime?)context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber && expression.OrganizationId == organizationId).OrderByDescending(expression => expression.LastSyncTime).FirstOrDefault().LastSyncTime : defaultDate,
                    SyncMode = context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber && expression.OrganizationId == organizationId).Count() > 0 ?
                    (short?)context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber && expression.OrganizationId == organizationId).OrderByDescending(expression => expression.LastSyncTime).FirstOrDefault().SyncMode : null,
                    SyncBy = context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber && expression.OrganizationId == organizationId).Count() > 0 ?
                    (from user in context.UserMaster
                     from device in context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber && expression.OrganizationId == organizationId).OrderByDescending(expression => expression.LastSyncTime).Take(1)
                     where device.SyncBy.HasValue && device.SyncBy.Value == user.UserId
                     select user.FirstName + " " + user.LastName).FirstOrDefault() : string.Empty,
                    TimeZoneName = (from LPM in context.LuminometerPlantMapping.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber)
                                    join L in context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)Common.LocationStatus.Active) on LPM.LocationId equals L.LocationId
                                    select L.Timezone).Count() > 0 ?
                    (from LPM in context.LuminometerPlantMapping.Where(expression => expression.DeviceSerialNumber == luminometerM.DeviceSerialNumber)
                     join L in context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)Common.LocationStatus.Active) on LPM.LocationId equals L.LocationId
                     select L.Timezone).FirstOrDefault() : string.Empty
                }).ToList();
                // These values are filled in memory after the query has run. SyncByName is empty
                // when the device's latest sync row links to no user.
                deviceDetail.ForEach(luminometer =>
                {
                    // Joins plant names with a comma and space, for example "North, South"; a
                    // device with no plant gets an empty string. Search and the "Assigned" sort
                    // both use this value.
                    luminometer.PlantListName = string.Join(", ", luminometer.PlantNameList.ToList());
                    // Only the newest sync row is looked at. If its SyncBy is empty or matches no
                    // user, the name is empty and no older row is tried.
                    luminometer.SyncByName = (from user in context.UserMaster
                                              from device in context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometer.DeviceSerialNumber && expression.OrganizationId == organizationId).OrderByDescending(expression => expression.LastSyncTime).Take(1)
                                              where device.SyncBy.HasValue && device.SyncBy.Value == user.UserId
                                              select user.FirstName + " " + user.LastName).Count() > 0 ?
                    (from user in context.UserMaster
                     from device in context.DeviceSyncDetails.Where(expression => expression.DeviceSerialNumber == luminometer.DeviceSerialNumber && expression.OrganizationId == organizationId).OrderByDescending(expression => expression.LastSyncTime).Take(1)
                     where device.SyncBy.HasValue && device.SyncBy.Value == user.UserId
                     select user.FirstName + " " + user.LastName).FirstOrDefault() : string.Empty;
                });
                // Checked on the full organization list, before any location or search filter
                // removes devices.
                if (deviceDetail != null && deviceDetail.Count > 0)
                {
                    isSortApplied = true;
                }
                // PlantNameList and PlantListID come from the same join, so an empty name list
                // means an empty id list.
                var deviceDetailList = deviceDetail.Where(y => y.PlantNameList.Count == 0).ToList();
                foreach (var i in deviceDetailList)
                {
                    // -1 marks a device with no plant, so it can match the -1 added to the filter
                    // below.
                    i.PlantListID.Insert(0, -1);
                }
                // Changes the caller's list; a second call adds another -1, which does not alter
                // the Contains test. Example: with filter [5], device A with ids [5] and device B
                // with ids [-1] are kept, and device C with ids [7] is dropped.
                locationFilterId.Insert(0, -1);
                // A device stays if any one of its plant ids is in the filter. An empty filter
                // still keeps unassigned devices because of the -1.
                deviceDetail = deviceDetail.Where(luminometer => luminometer.PlantListID.Any(id => locationFilterId.Contains(id))).ToList();

                // A null LocationID skips this filter; an empty list removes every device.
                if (pageViewModel.LocationID != null)
                {
                    deviceDetail = deviceDetail.Where(y => pageViewModel.LocationID.Contains(y.LocationID)).ToList();
                }
                // Case-insensitive substring match on name, serial number or the joined plant
                // names. A null or empty search text keeps all devices.
                if (!string.IsNullOrEmpty(pageViewModel.SearchText))
                {
                    deviceDetail = deviceDetail.Where(y => y.Name.ToLower().Contains(pageViewModel.SearchText.ToLower()) || y.DeviceSerialNumber.ToLower().Contains(pageViewModel.SearchText.ToLower()) || y.PlantListName.ToLower().Contains(pageViewModel.SearchText.ToLower())).ToList();
                }
                // Only the exact value "Asc" sorts ascending; any other Sorting value, null
                // included, sorts descending. With no SortingColumn the devices keep the order
                // they were read in.
                if (!string.IsNullOrEmpty(pageViewModel.SortingColumn))
                {
                    switch (pageViewModel.SortingColumn)
                    {
                        case "Name":
                            if (pageViewModel.Sorting == "Asc")
                                deviceDetail = deviceDetail.OrderBy(x => x.Name).ToList();
                            else
                                deviceDetail = deviceDetail.OrderByDescending(x => x.Name).ToList();
                            break;
                        case "DeviceSerialNumber":
                            if (pageViewModel.Sorting == "Asc")
                                deviceDetail = deviceDetail.OrderBy(x => x.DeviceSerialNumber).ToList();
                            else
                                deviceDetail = deviceDetail.OrderByDescending(x => x.DeviceSerialNumber).ToList();
                            break;
                        case "Assigned":
                            if (pageViewModel.Sorting == "Asc")
                                deviceDetail = deviceDetail.OrderBy(x => x.PlantListName).ToList();
                            else
                                deviceDetail = deviceDetail.OrderByDescending(x => x.PlantListName).ToList();
                            break;
                        // Any unrecognized column sorts by last sync time; ascending puts devices
                        // that were never synced (null) first.
                        default:
                            if (pageViewModel.Sorting == "Asc")
                                deviceDetail = deviceDetail.OrderBy(x => x.LastSyncTime).ToList();
                            else
                                deviceDetail = deviceDetail.OrderByDescending(x => x.LastSyncTime).ToList();
                            break;
                    }
                }
                int totalRecord = deviceDetail.ToList().Count();
                // A PageSize of 0 puts every record on one page.
                int pageSize = pageViewModel.PageSize == 0 ? totalRecord : pageViewModel.PageSize;
                int pageNo = pageViewModel.PageNumber == 0 ? 1 : pageViewModel.PageNumber;
                // Example: 23 records and page size 10 give Ceiling(2.3) = 3 pages. With 0 records
                // and page size 0 the division is 0/0, which gives NaN. The comparison below is
                // then false, the offset is 0 and Take(0) returns an empty list.
                double totalPageCount = Math.Ceiling((double)totalRecord / pageSize);
                // A page past the end falls back to the first page: asking for page 5 of 3 returns
                // records 1 to 10.
                if (totalPageCount < pageNo) { pageNo = 1; };
                // Zero-based offset: page 3 with size 10 skips 20 records and, of 23, takes the
                // last 3.
                var startPage = (pageNo - 1) * pageSize;
                deviceDetailList1 = new List<LuminometerViewModel>();
                deviceDetailList1 = deviceDetail.Skip(startPage).Take(pageSize).ToList();


            }
            // The page list was materialized inside the using block, so it no longer needs the
            // disposed context.
            return new Tuple<List<LuminometerViewModel>, bool>(deviceDetailList1, isSortApplied);
        }
    }
}
