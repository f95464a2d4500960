/*
 * Finds active test plans that would be left with no other test points if a given test point, or
 * every test point of a test point group, were taken out, and returns their names joined by
 * commas. Test points count as the same when they share organization, name and location and are
 * not deleted, so copies of one point are grouped together. When markSamplePlanAsInactive is true,
 * each plan found gets Status 0. One DataModelContainer serves every query and is disposed in the
 * finally block. An empty string comes back when no plan qualifies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity.Core.Objects;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using System.Transactions;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class TestPoint
    {
        #region methods (3)
        /// <summary>
        /// Any isToApplyChangesToAll other than 0 takes the group path, which uses
        /// testPointGroupId. The single-point path uses testpointId and ignores testPointGroupId.
        /// </summary>
        public string CheckTestpointAssociation(int organizationId, int testpointId,bool markSamplePlanAsInactive,int testPointGroupId,int isToApplyChangesToAll)
        {
            // Every query and every status change goes through this one context, so the
            // SaveChanges calls persist only the Status edits made here.
            var context = new DataModelContainer();
            try
            {
                if (isToApplyChangesToAll == 0)
                {
                    // Name and location are read in two separate queries. If testpointId is not
                    // found, they fall back to null and 0, and the join below then matches
                    // nothing.
                    string name = context.TestPointMaster.Where(x => x.OrganizationId == organizationId && x.TestPointId == testpointId).Select(x => x.TestPointName).FirstOrDefault();
                    int LocationId = context.TestPointMaster.Where(x => x.OrganizationId == organizationId && x.TestPointId == testpointId).Select(x => x.LocationId).FirstOrDefault();
                    // Holds the mapping rows, not the test points, for every non-deleted point
                    // with this name and location. Mappings of deleted copies are left out.
                    var testPoint = (from tp in context.TestPlanTestPointMapping.Where(x => x.OrganizationId == organizationId)
                                     join t in context.TestPointMaster.Where(expression => expression.OrganizationId == organizationId && expression.Status != (int)TestPointStatus.Deleted
                                         && expression.TestPointName == name && expression.LocationId == LocationId)
                                     on tp.TestPointId equals t.TestPointId
                                     select tp).ToList();
                    if (testPoint.Any())
                    {
                        var samplePlan = context.TestPlanMaster.Where(x => x.OrganizationId == organizationId && x.Status == (int)TestPlanStatus.Active).ToList();
                        var mappedPlans = samplePlan.Where(x => testPoint.Any(m => m.TestPlanId == x.TestPlanId)).ToList();
                        if (mappedPlans.Any())
                        {
                            var mappedtestPlanList = new List<string>();
                            foreach (var sp in mappedPlans)
                            {
                                // Holds the other mappings of this plan: points whose name or
                                // location differs from the requested one. Copies of the requested
                                // point at the same location do not count as other points.
                                var existingTestPoint = context.TestPlanTestPointMapping.Where(x => x.OrganizationId == organizationId && x.TestPlanId == sp.TestPlanId)
                                    .Join(context.TestPointMaster.Where(expression => expression.OrganizationId == organizationId && expression.Status != (int)TestPointStatus.Deleted
                                        && (expression.TestPointName != name || expression.LocationId != LocationId))
                                    , tp => tp.TestPointId, t => t.TestPointId, (tp, t) => tp).ToList();
                                // Loads every TestPointMaster row and looks for the ids of those
                                // other mappings. Because they came from a join on
                                // TestPointMaster, this is in effect true whenever
                                // existingTestPoint is non-empty.
                                bool result = context.TestPointMaster.ToList().Any(x => existingTestPoint.Any(t => t.TestPointId == x.TestPointId));
                                // No other point keeps the plan alive. For example, suppose plan
                                // P1 holds only "Sink A" at location 5, and P2 holds "Sink A" and
                                // "Door B". Then only P1 is listed, and the result is "P1".
                                if (result == false)
                                {
                                    mappedtestPlanList.Add(sp.TestPlanName);
                                    if (markSamplePlanAsInactive == true)
                                    {
                                        var samplePlanObj = context.TestPlanMaster.FirstOrDefault(x => x.OrganizationId == organizationId && x.TestPlanId == sp.TestPlanId);
                                        // In this path the change is saved right away, once per
                                        // plan. Plans found earlier in the loop stay changed even
                                        // if a later step throws.
                                        samplePlanObj.Status = 0;
                                        context.SaveChanges();
                                    }
                                }
                            }
                            if (mappedtestPlanList.Any())
                            {
                                string sampleplans = string.Join(",", mappedtestPlanList.ToArray());
                                return sampleplans;
                            }
                        }
                    }
                }
                else
                {
                    var mappedtestPlanUniqueList = new List<string>();
                    // Every test point in the group for this organization, including deleted ones,
                    // since Status is not filtered here.
                    var locationbasedTestpointList = context.TestPointMaster.Where(x=>x.OrganizationId==organizationId&&x.TestPointGroupId==testPointGroupId).ToList();
                    var locationbasedTestpointUniqueList = new List<TestPointMaster>();
                    //To get the testpoint in the equal location as that of testpoint being assocaiated with sampleplan
                    foreach (var tp in locationbasedTestpointList)
                    {
                        // The list is filtered to the current tp, so name and LocationId are
                        // simply tp's own values.
                        string name = locationbasedTestpointList.Where(x => x.TestPointGroupId == testPointGroupId && x.TestPointId == tp.TestPointId).Select(x => x.TestPointName).FirstOrDefault();
                        int LocationId = locationbasedTestpointList.Where(x => x.TestPointGroupId == testPointGroupId && x.TestPointId == tp.TestPointId).Select(x => x.LocationId).FirstOrDefault();
                        // Selects the TestPointMaster side of the join. A test point mapped to
                        // several plans is therefore added once per mapping, and the list can hold
                        // repeats.
                        var testPoints = (from tpTestPoint in context.TestPlanTestPointMapping.Where(x => x.OrganizationId == organizationId)
                                          join t in context.TestPointMaster.Where(expression => expression.OrganizationId == organizationId && expression.Status != (int)TestPointStatus.Deleted
                                              && expression.TestPointName == name && expression.LocationId == LocationId)
                                         on tpTestPoint.TestPointId equals t.TestPointId
                                         select t).ToList();
                        foreach (var testpoint in testPoints)
                        {
                            locationbasedTestpointUniqueList.Add(testpoint);
                        }
                    }
                    // Second pass: this time each group point is checked against the plans that
                    // contain it. The first pass must finish first, because TPIdList needs every
                    // matched id from the whole group.
                    foreach (var tp in locationbasedTestpointList)
                    {
                        string name = locationbasedTestpointList.Where(x => x.TestPointGroupId == testPointGroupId && x.TestPointId == tp.TestPointId).Select(x => x.TestPointName).FirstOrDefault();
                        int LocationId = locationbasedTestpointList.Where(x => x.TestPointGroupId == testPointGroupId && x.TestPointId == tp.TestPointId).Select(x => x.LocationId).FirstOrDefault();
                        //Gettting all the testpoint that is in a particular Testpoint Group
                        var TestpointinTestPointGroup = context.TestPlanTestPointMapping.Where(x => x.OrganizationId == organizationId)
                            .Join(context.TestPointMaster.Where(expression => expression.OrganizationId == organizationId && expression.Status != (int)TestPointStatus.Deleted
                                && expression.TestPointName == name && expression.LocationId == LocationId)
                            , tpTestPoint => tpTestPoint.TestPointId, t => t.TestPointId, (tpTestPoint, t) => tpTestPoint)
                            .ToList();
                        if (TestpointinTestPointGroup.Any())
                        {
                            var samplePlan = context.TestPlanMaster.Where(x => x.OrganizationId == organizationId && x.Status == (int)TestPlanStatus.Active).ToList();
                            var mappedPlans = samplePlan.Where(x => TestpointinTestPointGroup.Any(m => m.TestPlanId == x.TestPlanId)).ToList();
                            if (mappedPlans.Any())
                            {
                                foreach (var sp in mappedPlans)
                                {
                                    // Ids of all non-deleted copies of every group point that are
                                    // mapped to any plan. They are rebuilt for each plan although
                                    // the list no longer changes.
                                    var TPIdList = locationbasedTestpointUniqueList.Select(x => x.TestPointId).ToList();
                                    //to get the testpoints included in the sample plan other than being requested testpoint
                                    var existingTestPoint = context.TestPlanTestPointMapping.Where(x => x.OrganizationId == organizationId && x.TestPlanId == sp.TestPlanId)
                                        .Join(context.TestPointMaster.Where(expression => expression.OrganizationId == organizationId && expression.Status != (int)TestPointStatus.Deleted
                                            && (expression.TestPointName != name || expression.LocationId !=LocationId))
                                        , tpTestPoint => tpTestPoint.TestPointId, t => t.TestPointId, (tpTestPoint, t) => tpTestPoint).ToList();
                                    // Removes mappings to points of the same group, so a plan made
                                    // up only of this group's points also qualifies.
                                    var existingTestPointList = existingTestPoint.Where(x => !TPIdList.Contains(x.TestPointId)).ToList();
                                    bool result = context.TestPointMaster.ToList().Any(x => existingTestPointList.Any(t => t.TestPointId == x.TestPointId));
                                    // Plans are de-duplicated by name, not by id. A plan reached
                                    // through several group points is listed and updated only
                                    // once, but two plans with the same name would appear once.
                                    if (result == false && !mappedtestPlanUniqueList.Contains(sp.TestPlanName))
                                    {
                                        mappedtestPlanUniqueList.Add(sp.TestPlanName);
                                        if (markSamplePlanAsInactive == true)
                                        {
                                            var samplePlanObj = context.TestPlanMaster.FirstOrDefault(x => x.OrganizationId == organizationId && x.TestPlanId == sp.TestPlanId);
                                            // Unlike the single-point path, nothing is saved here.
                                            // All Status edits are written by the one SaveChanges
                                            // that runs after both loops.
                                            samplePlanObj.Status = 0;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Runs even when nothing was changed. It persists every plan marked in the
                    // loop above in a single call.
                    context.SaveChanges();
                    if (mappedtestPlanUniqueList.Any())
                    {
                        string sampleplans = string.Join(",", mappedtestPlanUniqueList.ToArray());
                        return sampleplans;
                    }
                }
            }
            finally
            {
                if (context != null)
                {
                    context.Dispose();
                }
            }
            // Reached when no mapping, active plan or qualifying plan was found, and on either
            // path.
            return "";
        }
        #endregion methods
    }
}
