/*
 * Counts test points for a plan or a location, and saves result comments, opening a new
 * DataModelContainer in each method and disposing it before returning. The planned count adds the
 * plan's stored random point count to the fixed test points that are mapped to it. The ad hoc
 * count reads only the ad hoc result tables. Comment saving picks the ad hoc or the planned result
 * table from the sample plan id, so callers must pass the id the result was recorded under.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Data Layer method to get Test points and Test Plan
    /// </summary>
    public partial class Dashboard
    {
        /// <summary>
        /// GetTestpointsCount
        /// </summary>
        /// <param name="organizationId">organizationId</param>
        /// <param name="testPlanId">testPlanId</param>
        /// <returns>Result</returns>
        public int GetTestpointsCount(int organizationId, int testPlanId)
        {
            int samePointCount = 0;
            using (DataModelContainer context = new DataModelContainer())
            {
                // Counts only non-random mappings whose test point also exists in TestPointMaster
                // for the same organization. Duplicate matches each count, since nothing is made
                // distinct. ToList loads the ids into memory, and Count runs there.
                int samplePointCount = context.TestPlanTestPointMapping.Where(x => x.OrganizationId == organizationId && x.TestPlanId == testPlanId && x.IsRandom == false)
                                                                        .Join(context.TestPointMaster.Where(x => x.OrganizationId == organizationId),
                                                                              record => record.TestPointId,
                                                                              testpoint => testpoint.TestPointId,
                                                                              (record, testpoint) => testpoint.TestPointId)
                                                                        .ToList()
                                                                        .Count();
                // A matching plan row is required: if none exists, FirstOrDefault yields null and
                // reading RandomPointCount throws.
                IQueryable<TestPlanMaster> queryResult = context.TestPlanMaster.Where(x => x.OrganizationId == organizationId && x.TestPlanId == testPlanId);
                List<TestPlanMaster> testPlanMaster = queryResult.Select(record => record).ToList();
                // Random points are not mapped individually, so the plan's stored count is added
                // to the fixed ones, e.g. 5 fixed mappings plus RandomPointCount 3 gives 8.
                samePointCount = samplePointCount + testPlanMaster.FirstOrDefault().RandomPointCount;
            }

            return samePointCount;
        }

        /// <summary>
        /// GetAdhocTestpointsCount
        /// </summary>
        /// <param name="organizationId">organizationId</param>
        /// <param name="locId">locId</param>
        /// <returns>Result</returns>
        public int GetAdhocTestpointsCount(int organizationId, int locId)
        {
            int adhocPointCount = 0;
            using (DataModelContainer context = new DataModelContainer())
            {
                // Links ad hoc results of the organization to point results taken at the location.
                // Distinct counts each measurement id once, e.g. rows with measurement ids 7, 7
                // and 9 give 2.
                adhocPointCount = context.AdhocTestPlanResult.Where(x => x.OrganizationId == organizationId)
                                                             .Join(context.AdhocTestPointResult.Where(x => x.TestPointLocationId == locId),
                                                             record => record.AdhocResultId,
                                                             testpointresult => testpointresult.AdhocResultId,
                                                             (record, testpointresult) => testpointresult.AdhocMeasurementId)
                                                             .Distinct()
                                                             .ToList()
                                                             .Count();
            }

            return adhocPointCount;
        }

        /// <summary>
        /// AddResultComments
        /// </summary>
        public bool AddResultComment(int resultId, int samplePlanId, int measurementId, int userId, string Comments)
        {
            bool status = false;
            using (DataModelContainer context = new DataModelContainer())
            {
                // The unplanned sample plan id marks ad hoc results, which are keyed by
                // AdhocResultId and AdhocMeasurementId rather than ResultId and MeasurementId.
                if (samplePlanId == Constants.UnplannedSamplePlanId)
                {
                    AdhocTestPointResult adResult = context.AdhocTestPointResult
                                            .Where(ex => (ex.AdhocResultId == resultId)
                                                            && (ex.AdhocMeasurementId == measurementId))
                                            .FirstOrDefault();
                    // When no row matches, nothing is saved and the method returns false.
                    if (adResult != null)
                    {
                        adResult.LastEditedBy = userId;
                        // Edit times are stored in UTC.
                        adResult.LastEditDate = DateTime.UtcNow;
                        adResult.CapaComments = Comments;
                        // Saves only the editor, edit date and comment changes made on this
                        // context.
                        context.SaveChanges();
                        status = true;
                    }
                }
                else
                {
                    TestPointResult result = context.TestPointResult
                                                 .Where(ex => (ex.ResultId == resultId)
                                                                 && (ex.MeasurementId == measurementId))
                                                 .FirstOrDefault();
                    // Same update as the ad hoc branch, applied to the planned result row.
                    if (result != null)
                    {
                        result.LastEditedBy = userId;
                        result.LastEditDate = DateTime.UtcNow;
                        result.CapaComments = Comments;
                        context.SaveChanges();
                        status = true;
                    }
                }
            }

            return status;
        }
    }
}
