/*
 * Reconciles test point data with user edits, each method opening its own DataModelContainer and
 * saving as it goes. The first method moves a group's non-deleted test points to newly selected
 * locations by rewriting existing records rather than deleting and creating them. The second finds
 * active test plans that use a given test point and have no other existing test point mapped. It
 * returns their names joined by commas and can optionally set their status to 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Transactions;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;



namespace Torrador.Healthcare.Spark.Data
{
    public partial class TestPoint
    {
        public void ReplaceExistingTestPointLocations(int testPointGroupId, int userId, List<int> selectedLocationIds)
        {
            using (DataModelContainer mydb = new DataModelContainer())
            {
                var locIds = mydb.TestPointMaster.Where(tstPt => tstPt.TestPointGroupId == testPointGroupId && tstPt.Status != (int)TestPointStatus.Deleted).Select(testpoints => testpoints.LocationId).ToList();

                // Example: current locations {1,2,3} and selected {2,4} give removals {1,3} and
                // additions {4}.
                var locationIdsToBeRemoved = locIds.Except(selectedLocationIds).ToList();
                var locationIdsToBeAdded = selectedLocationIds.Except(locIds).ToList();

                // Only runs when there is something both to remove and to add, so a selection that
                // purely adds or purely removes locations changes no record here.
                if (locationIdsToBeRemoved.Count() > 0 && locationIdsToBeAdded.Count() > 0)
                {
                    foreach (int locationId in locationIdsToBeRemoved)
                    {
                        var testPointRecord = mydb.TestPointMaster.Where(tstPt => tstPt.TestPointGroupId == testPointGroupId && tstPt.LocationId == locationId && tstPt.Status != (int)TestPointStatus.Deleted).FirstOrDefault();
                        // Continuing the example, the record at location 1 moves to 4, then the
                        // loop stops at 3 because no additions are left, so location 3 stays in
                        // place.
                        if (!locationIdsToBeAdded.Any())
                        {
                            break;
                        }
                        var newLocation = locationIdsToBeAdded.FirstOrDefault();
                        testPointRecord.LocationId = newLocation;
                        testPointRecord.LastEditedBy = userId;
                        // Dropping the used id keeps any new location from being given to more
                        // than one record.
                        locationIdsToBeAdded.Remove(newLocation);
                        // Saving inside the loop commits each reassignment separately, so earlier
                        // moves remain stored if a later one fails.
                        mydb.SaveChanges();
                    }
                }
            }
        }

        public string CheckTestpointAssociation(int organizationId, int testpointId, bool markSamplePlanAsInactive)
        {
            using (DataModelContainer mydb = new DataModelContainer())
            {
                List<TestPlanMaster> samplePlanMasterList;

                var testPointMapping = mydb.TestPlanTestPointMapping.Where(x => x.OrganizationId == organizationId && x.TestPointId == testpointId).ToList();

                if (testPointMapping.Any())
                {

                    var samplePlanMasters = mydb.TestPlanMaster.Where(x => x.OrganizationId == organizationId && x.Status == (int)TestPlanStatus.Active).ToList();


                    // Narrows the active plans to those mapped to this test point.
                    samplePlanMasterList = samplePlanMasters.Where(samplePlan => testPointMapping.Select(assoc => assoc.TestPlanId).Contains(samplePlan.TestPlanId)).ToList();

                    if (samplePlanMasterList.Any())
                    {
                        List<string> planeNames = new List<string>();
                        foreach (var samplePlan in samplePlanMasterList)
                        {
                            var samplePlanMapping =
                           mydb.TestPlanTestPointMapping.Where(
                               x =>
                                   x.OrganizationId == organizationId && x.TestPlanId == samplePlan.TestPlanId &&
                                   x.TestPointId != testpointId).ToList();

                            // The Any check runs in memory over every TestPointMaster row, with no
                            // status filter, so the plan counts as covered if any other mapped
                            // test point has a row at all.
                            var setTestLocationAssociation = mydb.TestPointMaster.ToList().Any(x => samplePlanMapping.Select(testPoint => testPoint.TestPointId).Contains(x.TestPointId));
                            if (!setTestLocationAssociation)
                            {
                                // Plans left without any other existing test point are reported.
                                planeNames.Add(samplePlan.TestPlanName);
                                if (markSamplePlanAsInactive)
                                {
                                    var testPlanRecord = mydb.TestPlanMaster.Where(x => x.OrganizationId == organizationId && x.TestPlanId == samplePlan.TestPlanId).FirstOrDefault();

                                    testPlanRecord.Status = 0;
                                    mydb.SaveChanges();
                                }
                            }

                        }
                        if (planeNames.Any())
                        {
                            var planeNamesData = string.Join(",", planeNames.ToArray());
                            return planeNamesData;
                        }
                    }

                }
                // Reached when the test point has no mapping, no active plan uses it, or every
                // such plan still has another test point.
                return "";
            }
        }
    }
}
