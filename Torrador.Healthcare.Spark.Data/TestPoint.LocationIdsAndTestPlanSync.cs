/*
 * Reads and updates test point, location and test plan data through DataModelContainer, with each
 * method creating and disposing its own context. Location names resolve to ids, and location ids
 * to test point ids for an organization. Two methods take the same five-part tuple, read as
 * organization id, test point id, location id, test point name and old status. One sends each
 * tuple to a stored procedure, and the other drops test plan mappings that point at deleted test
 * points with a matching name and location. A separate step updates status fields on active test
 * plans that have no active test point of the organization mapped.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Linq;
using System.Collections.Generic;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class TestPoint
    {
        #region Get

        /// <summary>
        /// Looks up the id of a location by its exact name, returning 0 when no location matches.
        /// </summary>
        public int GetLocationID(string locationName)
        {
            var context = new DataModelContainer();

            try
            {
                // All matching ids are loaded and the first is taken; with no ordering, which
                // duplicate-named location wins is left to the database.
                return context
                    .LocationMaster
                    .Where(x => x.LocationName == locationName)
                    .Select(location => location.LocationId)
                    .ToList()
                    .FirstOrDefault();
            }
            finally
            {
                // Disposing in finally releases the context even when the query throws.
                context.Dispose();
            }
        }

        /// <summary>
        /// Returns the ids of an organization's test points whose location is in the given list,
        /// for example locations 4 and 9 give every test point at either one.
        /// </summary>
        public int[] GetTestPointIdsByLocation(int organizationId, List<int> locationIdList)
        {
            var context = new DataModelContainer();
            try
            {
                // Only scalar ids are projected, so no entity proxies or lazy navigation loads are
                // needed.
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;
                // The Contains call is translated to a SQL IN filter; an empty list yields an
                // empty array.
                var testpointIdList = context.TestPointMaster.Where(tp => tp.OrganizationId == organizationId && locationIdList.Contains(tp.LocationId)).Select(p => p.TestPointId).ToArray();
                return testpointIdList;
            }
            finally
            {
                context.Dispose();
            }
        }

        #endregion Get
        #region Save
        /// <summary>
        /// Runs the update stored procedure once per tuple, binding Item1 through Item5 in order to
        /// organization, test point id, location, name and old status.
        /// </summary>
        private void UpdateAllCopiesOfTestPoint(List<Tuple<int, int, int, string, int>> AssocitedTestPointsWithTestPlan)
        {
            using (var context = new DataModelContainer())
            {
                foreach (var associatedTestPoint in AssocitedTestPointsWithTestPlan)
                {
                    var sp = "USP_UpdateAssocitedTestPointsWithTestPlan";
                    // A fresh command per tuple keeps parameters from piling up across iterations.
                    DbCommand cmd = context.Database.Connection.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = sp;
                    DbParameter organizationIdParam = cmd.CreateParameter();
                    organizationIdParam.ParameterName = "@OrganizationId"; //set the parameter name
                    organizationIdParam.Value = associatedTestPoint.Item1; //set a value for the parameter 
                    DbParameter testPointIdParam = cmd.CreateParameter();
                    testPointIdParam.ParameterName = "@TestPointId"; //set the parameter name
                    testPointIdParam.Value = associatedTestPoint.Item2; //set a value for the parameter 
                    DbParameter locationIdParam = cmd.CreateParameter();
                    locationIdParam.ParameterName = "@LocationId"; //set the parameter name
                    locationIdParam.Value = associatedTestPoint.Item3; //set a value for the parameter 
                    DbParameter testPointNameParam = cmd.CreateParameter();
                    testPointNameParam.ParameterName = "@TestPointName"; //set the parameter name
                    testPointNameParam.Value = associatedTestPoint.Item4; //set a value for the parameter 
                    DbParameter statusOldParam = cmd.CreateParameter();
                    statusOldParam.ParameterName = "@StatusOld"; //set the parameter name
                    statusOldParam.Value = associatedTestPoint.Item5; //set a value for the parameter 
                    cmd.Parameters.Add(organizationIdParam);
                    cmd.Parameters.Add(testPointIdParam);
                    cmd.Parameters.Add(locationIdParam);
                    cmd.Parameters.Add(testPointNameParam);
                    cmd.Parameters.Add(statusOldParam);
                    context.Database.Connection.Open();
                    using (var reader = cmd.ExecuteReader())
                    {
                        try
                        {
                        }
                        finally
                        {
                            // The connection is closed after each call because the next iteration
                            // opens it again, and opening an already open connection throws.
                            context.Database.Connection.Close();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rewrites status fields on qualifying test plans and stamps them with the given user and
        /// the current UTC time.
        /// </summary>
        private void UpdateTestPlanStatus(int organizationId, int userId)
        {
            using (var context = new DataModelContainer())
            {
                // Plans qualify when active, not id 1, and not joined through the mapping table to
                // any active test point of this organization; organizationId narrows only the test
                // points checked, not the plans.
                var testPlansToApprove = context.TestPlanMaster.Where(sp => sp.Status == (int)TestPlanStatus.Active && sp.TestPlanId != 1
                    && !context.TestPlanTestPointMapping.Join(
                        context.TestPointMaster.Where(
                            tp => tp.OrganizationId == organizationId &&
                            tp.Status == (int)TestPointStatus.Active),
                        tpm => tpm.TestPointId,
                        tp => tp.TestPointId,
                        (tpm, tp) => new { TestPlanId = tpm.TestPlanId })
                    .Any(spm => spm.TestPlanId == sp.TestPlanId)).ToList();

                // Entities are tracked by the context, so these assignments become updates at
                // SaveChanges.
                testPlansToApprove.ForEach(sp =>
                {
                    sp.Status = (int)TestPlanStatus.Active;
                    sp.StatusOld = (int)TestPlanStatus.Inactive;
                    sp.UserIdUpdated = userId;

                    sp.DateUpdated = DateTime.UtcNow;
                });

                context.SaveChanges();
            }
        }
        /// <summary>
        /// For each tuple, removes the test plan mappings of deleted test points that share its
        /// organization, location and name; Item2 and Item5 are not used here.
        /// </summary>
        public void RemoveTestPlanMapping(List<Tuple<int, int, int, string, int>> AssocitedTestPointsWithTestPlan)
        {
            using (var context = new DataModelContainer())
            {
                foreach (var mapping in AssocitedTestPointsWithTestPlan)
                {
                    // Matching by name and location catches every deleted copy of the test point,
                    // not only one id.
                    var records = context.TestPointMaster.Where(x => x.OrganizationId == mapping.Item1 && x.TestPointName == mapping.Item4 && x.LocationId == mapping.Item3 && x.Status == (int)TestPointStatus.Deleted);
                    var removedTps = records.Select(record => record.TestPointId).ToList();
                    List<TestPlanTestPointMapping> deleteMapping = context.TestPlanTestPointMapping.Where(x => removedTps.Contains(x.TestPointId)).ToList();
                    // RemoveRange only marks the mappings; nothing reaches the database until
                    // SaveChanges below.
                    context.TestPlanTestPointMapping.RemoveRange(deleteMapping);
                }
                // One SaveChanges commits removals from all tuples together, so a failure leaves
                // none of them applied.
                context.SaveChanges();
            }
        }


        #endregion Save
    }
}
