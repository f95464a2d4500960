/*
 * Returns the IDs of locations that a luminometer is assigned to within one organization, using a
 * data context that is created and disposed on each call.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System.Net.Sockets;
using Torrador.Healthcare.Spark.Common;



namespace Torrador.Healthcare.Spark.Data
{
    public partial class DeviceManager
    {
        public List<int> GetLocationsAssignedToLM(string lmId, int organizationId)
        {

            using (var context = new DataModelContainer())
            {
                List<int> plntLmMapping = new List<int>();
                // One fixed serial value returns every active location in the organization instead
                // of only its mapped locations.
                if (lmId == "TKK532")
                {
                    plntLmMapping = context.LocationMaster.Where(ex => ex.OrganizationId == organizationId && ex.Status == (int)LocationStatus.Active).Select(lm => lm.LocationId).ToList();
                }
                else
                {
                    // Master rows are filtered by serial and organization, then joined to mapping
                    // rows on serial. If either side has no match, the list is empty.
                    plntLmMapping = context.LuminometerMaster.Where(expression => expression.DeviceSerialNumber == lmId && expression.OrganizationId == organizationId)
                        .Join(context.LuminometerPlantMapping, lm => lm.DeviceSerialNumber, lmPlantMapping => lmPlantMapping.DeviceSerialNumber,
                        (lm, lmPlantMapping) => lmPlantMapping.LocationId).ToList();
                }
                return plntLmMapping;

            }
        }
    }
}
