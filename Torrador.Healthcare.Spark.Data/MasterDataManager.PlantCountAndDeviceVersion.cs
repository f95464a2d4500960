/*
 * Two master-data lookups: one counts the distinct plants covered by a test plan's active test
 * points, and the other reads a luminometer's firmware version by serial number. The plant count
 * combines a location-to-plant map from Locations with a query joining test plan mappings to
 * active test points, restricted to one organization and plan. Each method opens and disposes its
 * own DataModelContainer, and they share no state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Holds API's dealing with master data syncing
    /// </summary>
    public partial class MasterDataManager
    {
        private int getPalntLocation(int organizationId, List<int> plantLuminometerMapping, int testplanId)
        {
            Locations locations = new Locations();
            Dictionary<int, int> plantIdByLocationId = new Dictionary<int, int>();
            List<int> finalLocationList = new List<int>();
            try
            {
                // The result is used below as a map from location id to plant id, and any location
                // missing from it adds nothing to the count.
                plantIdByLocationId = locations.GetLocationHierarchyIdsWithPlants(organizationId, plantLuminometerMapping);
                using (DataModelContainer context = new DataModelContainer())
                {
                    var result = from mapping in context.TestPlanTestPointMapping
                                 join testPoint in context.TestPointMaster
                                 on mapping.TestPointId equals testPoint.TestPointId
                                 where mapping.OrganizationId == organizationId && mapping.TestPlanId == testplanId && testPoint.Status == (int)TestPointStatus.Active
                                 select testPoint.LocationId;

                    // Duplicates occur when several active test points sit at the same location.
                    // Distinct runs in memory after ToList, not in the database query.
                    List<int> locationIds = result.ToList().Distinct().ToList();

                    foreach (int locationId in locationIds)
                    {
                        if (plantIdByLocationId.ContainsKey(locationId))
                        {
                            // Several locations can belong to one plant, so this check counts
                            // distinct plants. For example, locations 5 and 7 both under plant 2
                            // give a count of 1.
                            if (!finalLocationList.Contains(plantIdByLocationId[locationId]))
                            {
                                finalLocationList.Add(plantIdByLocationId[locationId]);
                            }
                        }
                    }

                    int locationCount = 0;
                    // When no location maps to a plant, callers receive -1 instead of 0.
                    if (finalLocationList.Count() == 0)
                    {
                        locationCount = -1;
                    }
                    else
                    {
                        locationCount = finalLocationList.Count();
                    }

                    return locationCount;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets device firmware version.
        /// </summary>
        /// <param name="deviceId">deviceId as input parameter.</param>
        /// <returns>Returns device firmware version.</returns>
        public string GetDeviceSoftwareVersion(string deviceId)
        {
            string deviceFirmwareVersion = string.Empty;
            using (DataModelContainer context = new DataModelContainer())
            {
                // When no device has this serial number, the method returns the empty string. A
                // found device's FirmwareVersion is returned as stored, so the result can be null.
                LuminometerMaster deviceInfo = context.LuminometerMaster.Where(exp => exp.DeviceSerialNumber == deviceId).FirstOrDefault();

                if (deviceInfo != null)
                {
                    deviceFirmwareVersion = deviceInfo.FirmwareVersion;
                }
            }

            return deviceFirmwareVersion;
        }
    }
}
