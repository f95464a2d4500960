using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using System;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class TestPoint
    {
        private static int testPointGroupId;

        public List<string> CheckTestPointNameExistAtLocation(int organizationId, string testPointName, List<int> locations)
        {
            using (var db = new DataModelContainer())
            {
                var locationsnames = new List<string>();
                // Rows with Status 3 are skipped here and in the reload below. With no match, an
                // empty list is returned.
                if (db.TestPointMaster.Count(expression => expression.OrganizationId == organizationId
                     && expression.TestPointName == testPointName
                     && (int)expression.Status != 3) > 0)
                {
                    var testpointlocations = db.TestPointMaster.Where(expression => expression.OrganizationId == organizationId
                    && expression.TestPointName == testPointName
                    && (int)expression.Status != 3).ToList();
                    // A null locations list throws here, but only when matching test points exist.
                    var locationList = (from point in testpointlocations
                             where (locations.Contains(point.LocationId))
                             select point.LocationId).ToList();

                    // Each site name comes back once, even when several test points share a
                    // location.
                    var result = db.LocationMaster.Where(expression => expression.OrganizationId == organizationId
                     && locationList.Contains(expression.LocationId));

                    locationsnames = result.Select(location => location.LocationName).ToList();
                }
                return locationsnames;
            }
        }
    }
}
