/*
 * Returns the test plans linked to the active test points at the given locations of one
 * organization. It joins test plan to test point mapping rows with the plan master inside a single
 * context, and leaves out deleted points and deleted plans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Common.Enums;
using System.Data.SqlClient;
using System.Transactions;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class Locations
    {
        public List<TestPlanMaster> GetTestPlanListFromTestpointMapping(int organizationId, List<int> locationList)
        {
            var ret = new List<TestPlanMaster>();
            using (var context = new DataModelContainer())
            {
                // This query only runs later, when ToList below runs, while the context is still
                // open. An empty locationList matches nothing, so the result is empty.
                var testptList = context.TestPointMaster.Where(x => x.OrganizationId == organizationId && locationList.Contains(x.LocationId) && x.Status != (int)Common.TestPointStatus.Deleted).AsEnumerable();

                // The join yields one row per mapping, so a plan linked to three matching test
                // points appears three times.
                var result = (from tptpm in context.TestPlanTestPointMapping
                              join tpm in context.TestPlanMaster on tptpm.TestPlanId equals tpm.TestPlanId
                              where testptList.Select(x => x.TestPointId).Contains(tptpm.TestPointId) && tpm.Status != (int)Common.TestPlanStatus.Deleted
                              select tpm).ToList();

                ret = result;
            }
            return ret;
        }
    }
}
