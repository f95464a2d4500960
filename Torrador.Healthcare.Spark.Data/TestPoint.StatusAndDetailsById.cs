/*
 * Handles test point data for one organization at a time: it deactivates sample plans tied to a
 * test point name at chosen locations, fetches test point details through a stored procedure, and
 * sets the status of selected test points. Each method opens its own DataModelContainer and
 * disposes it before returning, so calls share no state. MakeSamplePlanInactive and
 * UpdateTestPointStatus write through Entity Framework change tracking and SaveChanges.
 * GetTestPointDetailsById instead runs a raw command on the context's connection and maps the rows
 * with ObjectContext.Translate.
 */
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Test Point Data
    /// </summary>
    public partial class TestPoint
    {
        #region Test Point Master
        /// <summary>
        /// This function makes a sample plan inactive
        /// </summary>
        /// <param name="organizationId">OrganizationId</param>
        /// <param name="testpointId">TestpointId</param>
        /// <param name="testPointVersion">TestpointVersion</param>
        /// <param name="locationId">LocationIds</param>
        public void MakeSamplePlanInactive(int organizationId, int testpointId, short testPointVersion, string[] locationId)
        {
            // Each entry must parse as an integer, or int.Parse throws before any database work;
            // for example {"4","9"} becomes {4, 9}.
            int[] locations = Array.ConvertAll(locationId, new Converter<string, int>(int.Parse));
            using (DataModelContainer context = new DataModelContainer())
            {
                // Later queries match on this name rather than the id, so every non-deleted test
                // point with the same name at the chosen locations is affected.
                string testPointName = context.TestPointMaster.Where(x => x.OrganizationId == organizationId && x.TestPointId == testpointId).Select(x => x.TestPointName).FirstOrDefault();
                // Keeps the organization's mappings whose test point is one of those same-named
                // copies; the join returns only the mapping side, and with no matches nothing
                // changes.
                List<TestPlanTestPointMapping> testPointMapping = context.TestPlanTestPointMapping.Where(x => x.OrganizationId == organizationId).Join(context.TestPointMaster.Where(x => x.OrganizationId == organizationId && x.Status != (int)TestPointStatus.Deleted && x.TestPointName == testPointName && locations.Contains(x.LocationId)), testPlanMapping => testPlanMapping.TestPointId, testPoint => testPoint.TestPointId, (testPlanMapping, testPoint) => testPlanMapping).ToList();
                if (testPointMapping.Any())
                {
                    List<TestPlanMaster> samplePlans = context.TestPlanMaster.Where(x => x.OrganizationId == organizationId && x.Status == (short)TestPlanStatus.Active).ToList();
                    // Filtered in memory to the active plans that contain at least one of the
                    // affected mappings.
                    List<TestPlanMaster> samplePlanList = samplePlans.Where(x => testPointMapping.Any(y => y.TestPlanId == x.TestPlanId)).ToList();
                    if (samplePlanList.Any())
                    {
                        foreach (TestPlanMaster samplePlan in samplePlanList)
                        {
                            // The plan's other mappings: those to non-deleted test points with a
                            // different name or with a location outside the chosen list.
                            List<TestPlanTestPointMapping> samplePlanMapping = context.TestPlanTestPointMapping.Where(x => x.OrganizationId == organizationId && x.TestPlanId == samplePlan.TestPlanId).Join(context.TestPointMaster.Where(x => x.OrganizationId == organizationId && x.Status != (int)TestPointStatus.Deleted && (x.TestPointName != testPointName || !locations.Contains(x.LocationId))), testPlanMapping => testPlanMapping.TestPointId, testPoint => testPoint.TestPointId, (testPlanMapping, testPoint) => testPlanMapping).ToList();
                            // True if any other mapping still points at the current version of its
                            // test point, matching id, location and version with IsCurrent set.
                            // This runs in memory after loading every TestPointMaster row. A plan
                            // mapping only affected copies has an empty samplePlanMapping, so
                            // isLatest is false and the plan is deactivated.
                            bool isLatest = context.TestPointMaster.ToList().Any(cs2 => samplePlanMapping.Any(mapping => cs2.OrganizationId == organizationId && cs2.TestPointId == mapping.TestPointId && cs2.LocationId == mapping.LocationId && cs2.IsCurrent && cs2.TestPointVersion == mapping.TestPointVersion));
                            if (!isLatest)
                            {
                                // Reads the plan row again by organization and id, and the change
                                // is saved once for each plan that is deactivated.
                                TestPlanMaster samplePlanToBeMadeInActive = context.TestPlanMaster.Where(x => x.OrganizationId == organizationId && x.TestPlanId == samplePlan.TestPlanId).FirstOrDefault();
                                samplePlanToBeMadeInActive.Status = Convert.ToInt16(TestPlanStatus.Inactive);

                                context.SaveChanges();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This will return the detailed list by testpointId.
        /// </summary>
        /// <param name="organizationId">organizationId</param>
        /// <param name="testPointId">Testpoint Id</param>
        /// <returns>return testpoint object.</returns>
        public List<ListTestPointEntity> GetTestPointDetailsById(int organizationId, List<int> testPointId)
        {
            using (DataModelContainer testContext = new DataModelContainer())
            {
                var queryData = new List<ListTestPointEntity>();
                // The ids go to the procedure as one comma-separated string, so [3, 7, 12] becomes
                // "3,7,12"; a null list sends an empty string.
                var testPointIds = testPointId != null ? string.Join(",", testPointId) : string.Empty;
                testContext.Configuration.LazyLoadingEnabled = false;
                testContext.Configuration.ProxyCreationEnabled = false;

                var databaseCommand = testContext.Database.Connection.CreateCommand();
                // A timeout of 0 lets the stored procedure run with no time limit.
                databaseCommand.CommandTimeout = 0;
                databaseCommand.CommandType = System.Data.CommandType.StoredProcedure;
                databaseCommand.CommandText = "GetTestPointsDetailsById";
                System.Data.Common.DbParameter organizationIdParameter = databaseCommand.CreateParameter();
                organizationIdParameter.ParameterName = "@OrganizationId";
                organizationIdParameter.Value = organizationId;
                System.Data.Common.DbParameter testPointIdsParameter = databaseCommand.CreateParameter();
                testPointIdsParameter.ParameterName = "@TestPointIds";
                testPointIdsParameter.Value = testPointIds;

                databaseCommand.Parameters.Add(organizationIdParameter);
                databaseCommand.Parameters.Add(testPointIdsParameter);

                // The command runs on the context's own connection, which must be open before
                // ExecuteReader; the finally block closes it even if mapping the rows throws.
                testContext.Database.Connection.Open();

                using (var reader = databaseCommand.ExecuteReader())
                {
                    try
                    {
                        // Translate maps each result row onto ListTestPointEntity by matching
                        // column names to property names, and ToList reads all rows before the
                        // reader is disposed.
                        queryData = ((System.Data.Entity.Infrastructure.IObjectContextAdapter)testContext).ObjectContext.Translate<ListTestPointEntity>(reader).ToList();
                    }
                    finally
                    {
                        testContext.Database.Connection.Close();
                    }
                }

                // The list is empty when the procedure returns no rows.
                return queryData;
            }
        }

        /// <summary>
        /// Update the Status of the Selected TestPoint
        /// </summary>
        /// <param name="organizationId">current organizationId</param>
        /// <param name="userId">current userId</param>
        /// <param name="testPointIds">Selected TestpointId</param>
        /// <param name="statusVal">Status Value</param>
        /// <returns>Returns result whether data got deleted/updated sucessfully </returns>
        public bool UpdateTestPointStatus(int organizationId, int userId, List<int> testPointIds, int statusVal)
        {
            bool result = false;
            using (DataModelContainer context = new DataModelContainer())
            {
                var listPastTestPoints = new List<Tuple<int, int, int, string, int>>();
                // Only the current versions of the selected ids in this organization change, and
                // ids with no current row are ignored.
                List<TestPointMaster> testPointsData = context.TestPointMaster.Where(ex => ex.OrganizationId == organizationId && testPointIds.Contains(ex.TestPointId) && ex.IsCurrent).ToList();

                if (testPointsData != null && testPointsData.Count > 0)
                {
                    foreach (var testPoint in testPointsData)
                    {
                        // Records the organization, id, location, name and the status from before
                        // this update, for UpdateAllCopiesOfTestPoint.
                        listPastTestPoints.Add(new Tuple<int, int, int, string, int>(testPoint.OrganizationId, testPoint.TestPointId, testPoint.LocationId, testPoint.TestPointName, Convert.ToInt32(testPoint.Status)));
                        // statusVal is narrowed to short, and Convert.ToInt16 throws
                        // OverflowException outside -32768 to 32767 before anything is saved.
                        testPoint.Status = Convert.ToInt16(statusVal);
                        testPoint.LastEditedBy = userId;
                        testPoint.LastEditDate = DateTime.UtcNow;
                    }
                }

                // Runs even when no rows matched, in which case UpdateAllCopiesOfTestPoint gets an
                // empty list; both follow-up calls run after the save, in this order.
                context.SaveChanges();
                UpdateAllCopiesOfTestPoint(listPastTestPoints);
                UpdateTestPlanStatus(organizationId, userId);
                // The method returns true whenever it finishes, and failures surface as exceptions
                // rather than as false.
                result = true;
            }

            return result;
        }
        #endregion Test Point Master
    }
}
