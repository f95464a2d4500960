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
        /// <summary>
        /// Returns how many distinct values in the hierarchy map are reached by the plan's active
        /// test points (Status 1), or -1 when none are.
        /// </summary>
        private int getPalntLocation(int organizationId, List<int> plantLuminometerMapping, int testplanId)
        {
            Locations l = new Locations();
            Dictionary<int, int> list = new Dictionary<int, int>();
            List<int> finalLocationList = new List<int>();
            try
            {
                list = l.GetLocationHierarchyIdsWithPlants(organizationId, plantLuminometerMapping);
                using (DataModelContainer context = new DataModelContainer())
                {
                    var result = from q1 in context.TestPlanTestPointMapping
                                 join i in context.TestPointMaster
                                 on q1.TestPointId equals i.TestPointId
                                 where q1.OrganizationId == organizationId && q1.TestPlanId == testplanId && i.Status == 1
                                 select i.LocationId;

                    List<int> layouts = result.ToList().Distinct().ToList();

                    foreach (int l1 in layouts)
                    {
                        // Locations missing from the hierarchy map are skipped and do not count.
                        if (list.ContainsKey(l1))
                        {
                            // Two locations mapping to the same value count once; locations 5 and
                            // 7 both mapped to 2 give a count of 1.
                            if (!finalLocationList.Contains(list[l1]))
                            {
                                finalLocationList.Add(list[l1]);
                            }
                        }
                    }

                    int locationCount = 0;
                    // An empty result is reported as -1, never 0.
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
                // Takes the first match if several devices share a serial number.
                LuminometerMaster deviceInfo = context.LuminometerMaster.Where(exp => exp.DeviceSerialNumber == deviceId).FirstOrDefault();

                if (deviceInfo != null)
                {
                    deviceFirmwareVersion = deviceInfo.FirmwareVersion;
                }
            }

            // This is an empty string when no device matches, but null if the matched device has
            // no firmware version.
            return deviceFirmwareVersion;
        }
    }
}
