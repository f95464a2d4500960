using System.Linq;
using Torrador.Healthcare.Spark.Entities;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Device (luminometer) data the business services read.
    /// </summary>
    public partial class DeviceManager
    {
        /// <summary>
        /// The time zone of the first plant (level one location) the luminometer is mapped to;
        /// null when it is mapped to none.
        /// </summary>
        public string GetLeveloneTimeZoneForLM(string deviceSerialNumber, int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                return (from mapping in context.LuminometerPlantMapping
                        join location in context.LocationMaster on mapping.LocationId equals location.LocationId
                        where mapping.OrganizationId == organizationId && mapping.DeviceSerialNumber == deviceSerialNumber
                            && location.OrganizationId == organizationId && location.IsCurrent
                        select location.Timezone).FirstOrDefault();
            }
        }
    }
}
