/*
 * Deletes a set of current test plans for one organization and commits everything in a single
 * save. It removes the plans' test-point mappings, the test points those mappings reach, the
 * plans' user mappings and the plans themselves. Test points are first grouped by name and
 * location. Where no other non-deleted point in the organization shares a group's name and
 * location, the group's lowest-id point is kept so one remains.
 */
using Torrador.Healthcare.Spark.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class SamplePlan
    {
        public void DeleteSamplePlans(int[] testPlantId, int organizationId, int editedByUserId)
        {
            using (var context = new DataModelContainer())
            {
                var testPlanIds = testPlantId.ToList();
                // Only the current version of each plan in the organization is loaded, so ids that
                // are missing or not current are left untouched.
                var expandedPlansList = context.TestPlanMaster.Where(x => testPlanIds.Contains(x.TestPlanId) && x.OrganizationId == organizationId && x.IsCurrent == true).ToList();
                if(expandedPlansList != null)
                {
                    // Deferred query that pairs each mapping of those plan versions with the test
                    // point version it names; each later enumeration runs it again against the
                    // database.
                    var testPlanTestPointIdList =
                        context.TestPlanMaster.Where(x => testPlanIds.Contains(x.TestPlanId) && x.OrganizationId == organizationId && x.IsCurrent == true)
                        .SelectMany(spm => context.TestPlanTestPointMapping.Where(x => x.TestPlanId == spm.TestPlanId && x.OrganizationId == organizationId && x.TestPlanVersion == spm.TestPlanVersion),
                                        (spm, sptpm) => new
                                        {
                                            spm,
                                            sptpm
                                        })
                        .SelectMany(
                                    tp => context.TestPointMaster.Where(x => x.TestPointId == tp.sptpm.TestPointId && x.OrganizationId == organizationId && x.TestPointVersion == tp.sptpm.TestPointVersion),
                                    (tp, tpm) => new
                                    {
                                        tpToDelete = tpm,
                                        sptpMapppingToRemove = tp.sptpm
                                    });

                    // Takes one representative per name and location pair, so each group is
                    // checked once; grouped in memory, as SQLite has no APPLY join to take each
                    // group's first row.
                    var expandedTestPointFilteredList = testPlanTestPointIdList.Select(tp => tp.tpToDelete).AsEnumerable()
                        .GroupBy(x => new { tpName = x.TestPointName, tpLocation = x.LocationId }).Select(x => x.FirstOrDefault()).ToList();

                    // Starts as every distinct test point reached; any point spared by the loop
                    // below is taken out before removal.
                    var testPointList = testPlanTestPointIdList.Select(tp => tp.tpToDelete).Distinct().ToList();
                    foreach (var tpm in expandedTestPointFilteredList)
                    {
                        var testPointsWithSameName_Location =
                            testPlanTestPointIdList
                            .Select(tp => tp.tpToDelete)
                            .Where(x => x.TestPointName == tpm.TestPointName &&
                                        x.LocationId == tpm.LocationId);

                        // Non-deleted points in the organization with this name and location that
                        // are not among the plans' own points.
                        var otherTestPointsToKeep =
                            context.TestPointMaster
                            .Where(x => x.OrganizationId == tpm.OrganizationId &&
                                   x.TestPointName == tpm.TestPointName &&
                                   x.LocationId == tpm.LocationId &&
                                   !testPointsWithSameName_Location.Select(tp => tp.TestPointId).Contains(x.TestPointId) &&
                                   (int)x.Status != (int)Common.TestPointStatus.Deleted);
                        // With none outside, deleting the whole group would leave no point for
                        // this name and location, so its lowest id is spared. Example: a group of
                        // ids 7 and 9 with no outside match keeps 7 and deletes 9.
                        if (otherTestPointsToKeep.Count() == 0)
                        {
                            testPointList.Remove(testPointsWithSameName_Location.Where(x => x.TestPointId == testPointsWithSameName_Location.OrderBy(tp => tp.TestPointId).FirstOrDefault().TestPointId).FirstOrDefault());
                        }
                    }
                    // Every mapping is removed, including those that point at a spared test point.
                    context.TestPlanTestPointMapping.RemoveRange(testPlanTestPointIdList.Select(tp => tp.sptpMapppingToRemove).ToList());
                    testPointList.ForEach(tp => context.TestPointMaster.Remove(tp));
                    // User mappings are matched by plan id and organization only, not by plan
                    // version.
                    context.TestPlanUserMapping.RemoveRange(context.TestPlanUserMapping.Where(tpu => testPlanIds.Contains(tpu.TestPlanId) && tpu.OrganizationId == organizationId));
                    expandedPlansList.ForEach(tp => context.TestPlanMaster.Remove(tp));
                }

                // All queued removals are committed here together.
                context.SaveChanges();
            }
        }
    }
}
