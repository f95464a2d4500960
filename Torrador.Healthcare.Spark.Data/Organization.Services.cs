using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Organization data the business services read.
    /// </summary>
    public partial class Organization
    {
        /// <summary>
        /// The CAPA comments that can be used at a location: those mapped to it, and those mapped
        /// to no location.
        /// </summary>
        public List<KeyValuePair<int, string>> GetLocationWiseCapaComments(int organizationId, string locationName)
        {
            using (var context = new DataModelContainer())
            {
                var locationIds = context.LocationMaster.Where(x => x.OrganizationId == organizationId && x.LocationName == locationName && x.IsCurrent).Select(x => x.LocationId).ToList();
                var mappings = context.EntityLocationMapping.Where(x => x.OrganizationId == organizationId && x.EntityType == (int)LocationMapping.CapaComment).ToList();
                return context.CapaComments.Where(x => x.OrganizationId == organizationId && x.IsDeleted != true).ToList()
                    .Where(x => !mappings.Any(m => m.EntityID == x.CommentId) || mappings.Any(m => m.EntityID == x.CommentId && locationIds.Contains(m.LocationId)))
                    .Select(x => new KeyValuePair<int, string>(x.CommentId, x.CommentText)).ToList();
            }
        }
    }
}
