/*
 * Keeps luminometer device records and their plant (location) mappings in the data store, and
 * refreshes the test plans that mapping changes affect. UpdateLuminometerDetails renames a device,
 * replaces its mappings inside the given location filter, and passes the affected location ids,
 * joined into a comma-separated string, to UpdateSPForPlantLMMapping. That method runs a stored
 * procedure in a separate context and stamps LastEditDate on each active test plan whose id the
 * procedure returns. RegisterLuminometerwithPlants inserts a new device, trimming its firmware
 * version when the installed package version is older than a fixed feature version, then maps the
 * device to its chosen plants.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Class that performs various operations for Devices
    /// </summary>
    public partial class DeviceManager
    {
        /// <summary>
        /// Method to update luminometer details
        /// </summary>
        /// <param name="luminometerName">luminometer name</param>
        /// <param name="luminometerId">luminometer Id</param>
        /// <param name="DeviceSerialNumber">luminometer's serial number</param>
        /// <param name="plantList">list of plants associated to the luminometer</param>
        /// <param name="userId">user id</param>
        /// <param name="organizationId">The organization Id</param>
        public void UpdateLuminometerDetails(string luminometerName, int luminometerId, string DeviceSerialNumber, List<int> plantList, int userId, int organizationId, List<int> locationFilterId)
        {
            // One context serves the whole update; the device edit is saved at once, while mapping
            // removals and additions wait for the final SaveChanges.
            using (DataModelContainer dataModelContainer = new DataModelContainer())
            {
                //Update Luminometer Name
                var luminoMeter = dataModelContainer.LuminometerMaster.Where(expression => expression.LuminometerId == luminometerId).FirstOrDefault();
                // An unknown id skips the rename, but the mapping step below still runs.
                if (luminoMeter != null)
                {
                    luminoMeter.Name = luminometerName;
                    luminoMeter.DeviceSerialNumber = DeviceSerialNumber;
                    dataModelContainer.LuminometerMaster.Add(luminoMeter);
                    dataModelContainer.Entry(luminoMeter).State = System.Data.Entity.EntityState.Modified;
                    dataModelContainer.SaveChanges();
                }
                // A null or empty plant list leaves existing mappings untouched, so only the name
                // and serial number change.
                if (plantList != null && plantList.Count > 0)
                {
                    //Get the LuminometerPlantMapping list by luminometer Id
                    List<LuminometerPlantMapping> lumMapping = dataModelContainer.LuminometerPlantMapping.Where(exp => exp.LuminometerId == luminometerId && locationFilterId.Contains(exp.LocationId)).ToList();

                    //Check if luminometer was never mapped to any of the palnts and if not add it.
                    if (lumMapping.Count == 0)
                    {
                        // One mapping row is built per plant id, carrying the device's serial
                        // number, id and organization; duplicate ids in plantList give duplicate
                        // rows.
                        List<LuminometerPlantMapping> mappingList = plantList.Select(exp => new LuminometerPlantMapping()
                        {
                            DeviceSerialNumber = luminoMeter.DeviceSerialNumber,
                            LocationId = exp,
                            LuminometerId = luminoMeter.LuminometerId,
                            OrganizationId = luminoMeter.OrganizationId,
                            CreatedDate = DateTime.UtcNow,
                            CreatedBy = userId
                        }).ToList();
                        dataModelContainer.LuminometerPlantMapping.AddRange(mappingList);

                        // With no prior mapping inside the filter, the refresh covers every
                        // first-level location of the organization rather than just the chosen
                        // plants; a null list yields an empty string.
                        var loc = new Locations();
                        List<int> locationList = loc.GetFirstLevelLocationsId(organizationId);
                        var locationIds = locationList != null ? string.Join(",", locationList) : string.Empty;

                        // The procedure uses its own context, so it runs before the rows added
                        // above are written by the final SaveChanges.
                        UpdateSPForPlantLMMapping(locationIds);

                    }
                    else
                    {
                        //If the luminometer was never mapped to a particular plant and is mapped now, remove the existing LM and add the LM back again.
                        dataModelContainer.LuminometerPlantMapping.RemoveRange(lumMapping);

                        // The old rows in the filtered scope have been queued for removal, and
                        // fresh rows are built the same way as in the first-mapping case.
                        List<LuminometerPlantMapping> mappingList = plantList.Select(exp => new LuminometerPlantMapping()
                        {
                            DeviceSerialNumber = luminoMeter.DeviceSerialNumber,
                            LocationId = exp,
                            LuminometerId = luminoMeter.LuminometerId,
                            OrganizationId = luminoMeter.OrganizationId,
                            CreatedDate = DateTime.UtcNow,
                            CreatedBy = userId
                        }).ToList();
                        dataModelContainer.LuminometerPlantMapping.AddRange(mappingList);

                        // Any exception from the refresh is discarded, so the final SaveChanges
                        // still persists the mapping changes.
                        try
                        {
                            // The refresh list is the new plant ids followed by the old ones; each
                            // side is deduplicated but the two are not merged, so old {4,5} and
                            // new {5,6} give "5,6,4,5".
                            var plantIdsToRefreshPara = lumMapping.Select(x => x.LocationId).Distinct().ToList();

                            var plantIdsToRefreshAdd = mappingList.Select(x => x.LocationId).Distinct().ToList();
                            plantIdsToRefreshAdd.AddRange(plantIdsToRefreshPara);
                            var locationIdsAgg = plantIdsToRefreshAdd != null ? string.Join(",", plantIdsToRefreshAdd) : string.Empty;

                            UpdateSPForPlantLMMapping(locationIdsAgg);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                // This save commits the mapping removals and additions together.
                dataModelContainer.SaveChanges();
            }
        }

        /// <summary>
        /// Method to for the sp call to update Luminometer -Plant Mappiings
        /// </summary>
        /// <param name="locationIds">location Ids</param>
        public void UpdateSPForPlantLMMapping(String locationIds)
        {
            string storedProcedure = "USP_LUMINOMETER_PLANT_MAPPING";
            using (DataModelContainer containerobj = new DataModelContainer())
            {
                var sqlCommand = containerobj.Database.Connection.CreateCommand();
                // A timeout of zero lets the command wait for as long as the procedure runs.
                sqlCommand.CommandTimeout = 0;
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.CommandText = storedProcedure;
                var ports = sqlCommand.CreateParameter();
                ports.ParameterName = "@location_id";
                ports.Value = locationIds;
                sqlCommand.Parameters.Add(ports);
                // The command needs an open connection to execute, so the connection is opened
                // explicitly here.
                containerobj.Database.Connection.Open();
                DataTable result = new System.Data.DataTable();
                // Loading the reader fills a table whose first column is read below as a test plan
                // id.
                result.Load(sqlCommand.ExecuteReader());

                // Active plans are loaded once and matched in memory for each returned row, so ids
                // of inactive or missing plans are skipped.
                var testPlanMaster = containerobj.TestPlanMaster.Where(expression => expression.Status == (int)Common.TestPlanStatus.Active).ToList();

                if (result.Rows.Count > 0)
                {
                    foreach (DataRow spId in result.Rows)
                    {
                        var testByPKMasObjEdit = new TestPlanMaster();
                        testByPKMasObjEdit = testPlanMaster.Where(expression => expression.TestPlanId == Convert.ToInt32(spId[0])).FirstOrDefault();
                        if (testByPKMasObjEdit != null)
                        {
                            // Only the timestamp changes; SaveChanges below persists the edited
                            // plans and has nothing to write when the procedure returns no rows.
                            testByPKMasObjEdit.LastEditDate = DateTime.UtcNow;
                        }
                    }

                }
                containerobj.SaveChanges();
            }
        }
        /// <summary>
        /// Method to register new luminometer
        /// </summary>
        /// <param name="luminometerViewModel">luminometer specifications</param>
        /// <param name="userId">the user id</param>
        public void RegisterLuminometerwithPlants(LuminometerViewModel luminometerViewModel, int userId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // The newest ApplicationInformation row by Id supplies the installed package
                // version, which is compared with the fixed feature version below.
                var targetVersion = context.ApplicationInformation.OrderByDescending(appversion => appversion.Id).Select(appversion => appversion.PackageVersion).FirstOrDefault();
                var luminometer = new LuminometerMaster();
                luminometer.HardwareVersion = luminometerViewModel.HardwareVersion;
                string featureVersion = "1.2.4.4";
                Version target = new Version(targetVersion);
                Version feature = new Version(featureVersion);
                int result = target.CompareTo(feature);
                string response = string.Empty;

                if (result < 0)
                {
                    var firmwareVer = luminometerViewModel.FirmwareVersion.Split('.');
                    int count = 0;
                    foreach (string version in firmwareVer)
                    {
                        if (count < 3)
                        {
                            response = response + "." + version;
                        }
                        count++;
                    }

                    luminometer.FirmwareVersion = response;
                }
                else
                {
                    luminometer.FirmwareVersion = luminometerViewModel.FirmwareVersion;
                }
                luminometer.BuildVersion = luminometerViewModel.BuildVersion;
                luminometer.CalibrationDate = luminometerViewModel.CalibrationDate;
                luminometer.DeviceSerialNumber = luminometerViewModel.DeviceSerialNumber;
                luminometer.MacId = luminometerViewModel.MacId;
                luminometer.Name = luminometerViewModel.Name;
                luminometer.OrganizationId = luminometerViewModel.OrganizationId;
                luminometer.OSVersion = luminometerViewModel.OSVersion;
                luminometer.FirmwareVersionNew = luminometerViewModel.FirmwareVersion2;

                context.LuminometerMaster.Add(luminometer);
                // The device is saved first so that its row exists before the mappings reference
                // it.
                context.SaveChanges();
                // The device is read back by serial number to get its stored id and creation date
                // for the mapping rows.
                var device = context.LuminometerMaster.Where(exp => exp.DeviceSerialNumber == luminometerViewModel.DeviceSerialNumber).FirstOrDefault();
                // Each mapping copies the device's CreatedDate rather than the current time.
                List<LuminometerPlantMapping> mappingList = luminometerViewModel.MappedPlants.Select(exp => new LuminometerPlantMapping()
                {
                    DeviceSerialNumber = device.DeviceSerialNumber,
                    LocationId = exp,
                    LuminometerId = device.LuminometerId,
                    OrganizationId = device.OrganizationId,
                    CreatedDate = device.CreatedDate,
                    CreatedBy = userId
                }).ToList();
                context.LuminometerPlantMapping.AddRange(mappingList);
                // This second save writes the plant mappings; an empty MappedPlants list adds
                // none.
                context.SaveChanges();
            }
        }
    }
}
