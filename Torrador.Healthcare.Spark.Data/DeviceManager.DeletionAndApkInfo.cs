/*
 * Reads and changes luminometer records and their links to plant locations, always filtered by
 * organization ID. Plants are active locations whose ParentLocationId is 0, matched to devices
 * through LuminometerPlantMapping by luminometer ID or by device serial number. Deletion removes
 * the plant mappings, the luminometer rows and the DeviceSyncDetails rows with the same serial
 * number, all in one SaveChanges call. Each method opens and disposes its own DataModelContainer,
 * so no tracked entities carry over between calls.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
 

namespace Torrador.Healthcare.Spark.Data
{
    public partial class DeviceManager
    {
        
        public List<int> GetLumiAllDataList(int organizationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // The projection runs in the database, so only the IDs are loaded; an organization
                // with no luminometers gives an empty list.
                List<int> lumiIds = context.LuminometerMaster.Where(luminometerM => luminometerM.OrganizationId == organizationId).Select(luminometerM=>luminometerM.LuminometerId).ToList(); 
                return lumiIds;
            }
        }

        public List<int> GetAssociatedPlantIdList(List<int> LumiId, int organizationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                List<int> plantIds = new List<int>();
               // Gathers the mapped location IDs for the given luminometers; the list can repeat a
               // location, which the next query ignores because it only uses Contains.
               List<int> plntLmMapping = (from exp in context.LuminometerPlantMapping.Where(exp => LumiId.Contains(exp.LuminometerId) && exp.OrganizationId == organizationId).ToList() select exp.LocationId).ToList();
               // Keeps only active top-level locations, so a location is returned once even if
               // several luminometers map to it; an empty LumiId list leads to an empty result.
               IEnumerable<LocationMaster> result = (from exp in context.LocationMaster where exp.OrganizationId == organizationId && exp.ParentLocationId ==0 && exp.Status == (int)Common.LocationStatus.Active && plntLmMapping.Contains(exp.LocationId) select exp).AsEnumerable();
                    plantIds = (result.Select(x=>x.LocationId)).ToList();
                return plantIds;
            }
        }

        public bool DeleteLuminometer(List<int> LumiID, int organizationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                List<LuminometerPlantMapping> plantLumiID = (from Exp in context.LuminometerPlantMapping where LumiID.Contains(Exp.LuminometerId) && Exp.OrganizationId == organizationId select Exp).ToList();
                context.LuminometerPlantMapping.RemoveRange(plantLumiID);

                List<LuminometerMaster> lumiID = (from exp in context.LuminometerMaster where LumiID.Contains(exp.LuminometerId) && exp.OrganizationId == organizationId select exp).ToList();
                context.LuminometerMaster.RemoveRange(lumiID);


                // This query runs before SaveChanges, so the luminometer rows removed above are
                // still in the database and supply the serial numbers to match.
                List<DeviceSyncDetails> DeviceSyncDetail = (from lmID in context.LuminometerMaster.Where(ex => LumiID.Contains(ex.LuminometerId) && ex.OrganizationId == organizationId) from deviceSD in context.DeviceSyncDetails.Where(exp => exp.DeviceSerialNumber == lmID.DeviceSerialNumber) select deviceSD).ToList();
                context.DeviceSyncDetails.RemoveRange(DeviceSyncDetail);

                // All three removals are committed together; the method returns true whenever no
                // exception is thrown, even if nothing matched.
                context.SaveChanges();
                return true;
            }
        }

        private int GetLuminometerCount(int organizationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                IQueryable<LuminometerViewModel> result = context.LuminometerMaster.Where(luminometerM => luminometerM.OrganizationId == organizationId).Select(luminometerM => new LuminometerViewModel(){ LuminometerId = luminometerM.LuminometerId});
                // Count runs on the IQueryable, so the database does the counting without loading
                // any rows.
                return result.Count();
            }
        }

        public void UpdateApkInformation(LuminometerMaster apkInfo)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Finds the luminometer by serial number within the organization; if several
                // match, only the first one is updated.
                LuminometerMaster apkinformation = context.LuminometerMaster.Where(expression => expression.DeviceSerialNumber == apkInfo.DeviceSerialNumber && expression.OrganizationId == apkInfo.OrganizationId).FirstOrDefault();
                if (apkinformation != null)
                {
                    apkinformation.FirmwareVersion = apkInfo.FirmwareVersion;
                    apkinformation.OSVersion = apkInfo.OSVersion;
                    apkinformation.MacId = apkInfo.MacId;
                    apkinformation.BuildVersion = apkInfo.BuildVersion;
                    apkinformation.FirmwareVersionNew = apkInfo.FirmwareVersionNew;
                    apkinformation.HardwareVersion = apkInfo.HardwareVersion;
                }
                // When no row matched, nothing is tracked as changed and this saves nothing.
                context.SaveChanges();
            }
        }

        public List<Tuple<int,string,bool>> GetPlantListSyncManager(string luminometerSerialNumber,int organizationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                List<Tuple<int,string,bool>> result = new List<Tuple<int, string, bool>>();
                List<LuminometerPlantMapping> plntLmMapping = (from exp in context.LuminometerPlantMapping.Where(exp => exp.DeviceSerialNumber == luminometerSerialNumber && exp.OrganizationId == organizationId) select exp).ToList();
                // AsEnumerable moves the work into memory so the Tuple can be built and checked
                // against the loaded mappings; for mapped locations 3 and 7 and active plants 1, 3
                // and 5, the result is (1,false), (3,true), (5,false), sorted by location ID.
                result =(context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)Common.LocationStatus.Active).AsEnumerable().Select(exp => new Tuple<int, string, bool>(exp.LocationId, exp.LocationName, (plntLmMapping.Where(plnt => plnt.LocationId == exp.LocationId).Any()) ? true : false)).OrderBy(exp => exp.Item1)).ToList();
                return result;
            }
        }
    }
    
}
