/*
 * Reads and writes the links between a luminometer, identified by serial number and organization,
 * and its plants (active locations whose ParentLocationId is 0), and checks a device's stored
 * software version against a fixed threshold. Each data method opens its own DataModelContainer
 * and disposes it before returning, so calls share no state. GetPlantList and GetPlantIdList first
 * load the device's LuminometerPlantMapping rows and then match them against the plant set.
 * AddLuminometerPlantMapping maps a device to all plants only when it has no mappings yet.
 * getAPKVersionOldOrNew takes its version string from MasterDataManager.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Transactions;


namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Device Manager 
    /// </summary>
    public partial class DeviceManager
    {

        /// <summary>
        /// Gets list of plant given luminometer serial number and organization id along with level one comparison status 
        /// </summary>
        /// <param name="luminometerSerialNumber">Serial Number</param>
        /// <param name="organizationId">Organization Id</param>
        /// <returns>returns list of plants along with level one comparison status</returns>
        public List<Tuple<int, string, bool>> GetPlantList(string luminometerSerialNumber, int organizationId, List<int> locationFilterId)
        {
            List<Tuple<int, string, bool>> plantStatusList;
            using (var DataModelContainer = new DataModelContainer())
            {
                // Mapped rows are loaded into memory first, so the per-plant membership test below
                // runs against a list rather than the database.
                var plntLmMapping = DataModelContainer.LuminometerPlantMapping.Where(exp => exp.DeviceSerialNumber == luminometerSerialNumber && exp.OrganizationId == organizationId).ToList();
                // Only plants whose id is in locationFilterId are kept, so an empty filter yields
                // an empty result here.
                IEnumerable<LocationMaster> queryResult = DataModelContainer.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)LocationStatus.Active && locationFilterId.Contains(exp.LocationId)).AsEnumerable();
                // Each tuple is (LocationId, LocationName, mapped), sorted by id. For example,
                // with plants 3 and 7 and a mapping only to 7, the result is (3, name, false), (7,
                // name, true). The list of mapped ids is rebuilt for each plant.
                plantStatusList = queryResult.Select(x => new Tuple<int, string, bool>(x.LocationId, x.LocationName, plntLmMapping.Select(exp => exp.LocationId).ToList().Contains(x.LocationId))).OrderBy(exp => exp.Item1).ToList();
                return plantStatusList;
            }
        }

        /// <summary>
        ///  Gets list of level one plant given organization id
        /// </summary>
        /// <param name="organizationId">organization id</param>
        /// <returns>returns list of level one plant</returns>
        public List<KeyValuePair<int, string>> GetLevelOnePlantList(int organizationId, List<int> locationFilterId)
        {
            using (var DataModelContainer = new DataModelContainer())
            {
                var response = new List<KeyValuePair<int, string>>();
                // Unlike GetPlantList, a null or empty filter means no filtering: every active
                // top-level plant of the organization is returned.
                if (locationFilterId != null && locationFilterId.Count > 0)
                {

                    // ToList runs the query before the KeyValuePair projection, so the pairs are
                    // built in memory; no ordering is applied.
                    response = DataModelContainer.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)LocationStatus.Active && locationFilterId.Contains(exp.LocationId)).ToList().Select(x => new KeyValuePair<int, string>(x.LocationId, x.LocationName)).ToList();
                }
                else
                {

                    response = DataModelContainer.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)LocationStatus.Active).ToList().Select(x => new KeyValuePair<int, string>(x.LocationId, x.LocationName)).ToList();
                }

                return response;
            }
        }

        /// <summary>
        /// Gets List of PlantIds given luminometer serial number and organization id
        /// </summary>
        /// <param name="luminometerSerialNumber">Serial Number</param>
        /// <param name="organizationId">Organization ID</param>
        public List<int> GetPlantIdList(string luminometerSerialNumber, int organizationId)
        {
            using (var DataModelContainer = new DataModelContainer())
            {
                List<int> plantIds;
                var plntLmMapping = DataModelContainer.LuminometerPlantMapping.Where(exp => exp.DeviceSerialNumber == luminometerSerialNumber && exp.OrganizationId == organizationId).ToList();
                plantIds = plntLmMapping.Select(exp => exp.LocationId).ToList();

                // Narrows the mapped ids to plants that are still active and top-level, so
                // mappings to inactive or child locations are dropped from the result.
                var query = DataModelContainer.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)LocationStatus.Active && plantIds.Contains(exp.LocationId)).AsEnumerable();
                plantIds = query.Select(x => x.LocationId).ToList();
                return plantIds;
            }
        }

        /// <summary>
        /// Adds plants mapping for a luminometer serial number
        /// </summary>
        /// <param name="organizationId">organization id</param>
        /// <param name="deviceSerialNumber">Luminometer Serial Number</param>
        /// <param name="UserId">User Id</param>
        public void AddLuminometerPlantMapping(int organizationId, string deviceSerialNumber, int UserId)
        {
            using (var DataModelContainer = new DataModelContainer())
            {
                // If no LuminometerMaster row matches the serial number and organization, the
                // method returns without changing anything.
                var master = DataModelContainer.LuminometerMaster.Where(exp => exp.DeviceSerialNumber == deviceSerialNumber && exp.OrganizationId == organizationId).FirstOrDefault();
                if (master != null)
                {
                    var existingPMapping = DataModelContainer.LuminometerPlantMapping.Where(Exp => Exp.OrganizationId == organizationId && Exp.DeviceSerialNumber == deviceSerialNumber && Exp.LuminometerId == master.LuminometerId).ToList();
                    // Mappings are added only when the device has none at all, so repeated calls
                    // do not duplicate rows, and a device that already has mappings does not get
                    // plants added later.
                    if (existingPMapping == null || existingPMapping.Count == 0)
                    {
                        var plnts = DataModelContainer.LocationMaster.Where(exp => exp.ParentLocationId == 0 && exp.Status == (int)LocationStatus.Active && exp.OrganizationId == organizationId).ToList().Select(Exp => Exp.LocationId).ToList();

                        if (plnts != null && plnts.Count > 0)
                        {
                            // One mapping per active plant, stamped with the current UTC time and
                            // the calling user.
                            var plantMaster = plnts.Select(i => new LuminometerPlantMapping() { LuminometerId = master.LuminometerId, DeviceSerialNumber = deviceSerialNumber, LocationId = i, CreatedOn = DateTime.UtcNow, OrganizationId = organizationId, UpdatedOn = DateTime.UtcNow, UserId = UserId }).ToList();
                            DataModelContainer.LuminometerPlantMapping.AddRange(plantMaster);

                            // The device's sync detail rows are removed in the same unit of work
                            // as the new mappings; if there are no plants, neither change is made.
                            var dsd = DataModelContainer.DeviceSyncDetails.Where(ex => ex.DeviceSerialNumber == deviceSerialNumber && ex.OrganizationId == organizationId).ToList();


                            DataModelContainer.DeviceSyncDetails.RemoveRange(dsd);
                            // A single SaveChanges persists both the added mappings and the
                            // removed sync details.
                            DataModelContainer.SaveChanges();
                        }

                    }
                }
            }

        }

        public bool getAPKVersionOldOrNew(string serialNo)
        {

            MasterDataManager masterDataManager = new MasterDataManager();
            string deviceVersion = masterDataManager.GetDeviceSoftwareVersion(serialNo);
            bool isOld = false;
            if (!string.IsNullOrEmpty(deviceVersion))
            {
                // Any exception from parsing a malformed version string is caught below and
                // treated as not old.
                try
                {
                    string currentVers = "1.2.0.4";
                    Version deviceVersionNumber = new Version(deviceVersion.Replace(".0.0", ".0"));
                    Version currentVersionNumber = new Version(currentVers);
                    var result = deviceVersionNumber.CompareTo(currentVersionNumber);

                    // An equal or newer version gives false.
                    if (result < 0) { isOld = true; } else { isOld = false; }
                }
                catch { isOld = false; }
            }
            return isOld;
        }
    }
}
