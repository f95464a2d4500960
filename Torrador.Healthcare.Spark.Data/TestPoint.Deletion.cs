/*
 * Soft-deletes the given test points within one organization, along with every non-deleted row
 * sharing a deleted point's name and location, then removes their test plan mappings. Affected
 * active plans left with no active test point from the organization are set inactive. One context
 * saves twice, so the plan check sees the mappings already removed. An id not found for the
 * organization makes the result false, but the remaining ids are still processed.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using Torrador.Healthcare.Spark.Entities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Torrador.Healthcare.Spark.Model;
    using System.Data.Entity;
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Test Point Service
    /// </summary>
    public partial class TestPoint
    {
        /// <summary>
        /// It will delete the Test Points from the database
        /// </summary>
        /// <param name="testPointId">List of TestPointId</param>
        /// <param name="organizationId">User organizationId</param>
        /// <param name="editedByUserId">EditedByUserId</param>
        /// <returns>true if every test point was found, otherwise false</returns>
        public bool DeleteTestPoints(int[] testPointId, int organizationId, int editedByUserId)
        {
            bool isValid = true;
            int i;
            List<TestPointMaster> testPointObjList;

            var tpIdsToBeDeleted = new List<int>();
            using (var context = new DataModelContainer())
            {
                for (i = 0; i < testPointId.Length; i++)
                {
                    var currentTestpoint = testPointId[i];
                    // The lookup is limited to the caller's organization, so an id owned by
                    // another organization is treated as not found.
                    var testpoint = context.TestPointMaster.FirstOrDefault(x => x.TestPointId == currentTestpoint && x.OrganizationId == organizationId);
                    if (testpoint != null)
                    {
                        // Siblings are matched only by name and location, with no organization
                        // filter; the found point itself is included unless it is already deleted.
                        testPointObjList = context.TestPointMaster.Where(tp => tp.TestPointName == testpoint.TestPointName && tp.LocationId == testpoint.LocationId && tp.Status != (int)TestPointStatus.Deleted).ToList();
                        foreach (var t in testPointObjList)
                        {
                            t.Status = 3;
                            t.LastEditedBy = editedByUserId;
                        }

                        // Ids can repeat when two requested points share a name and location; the
                        // Contains filter below tolerates duplicates.
                        tpIdsToBeDeleted.AddRange(testPointObjList.Select(dtp => dtp.TestPointId).ToList());
                    }
                    else
                    {
                        isValid = false;
                    }
                }

                var testPlanMappingToBeDeleted = context.TestPlanTestPointMapping.Where(tptm => tpIdsToBeDeleted.Contains(tptm.TestPointId));
                // ToList runs now, before RemoveRange, so the plan ids are read while the mappings
                // still exist.
                var affectedPlanIds = testPlanMappingToBeDeleted.Select(tptm => tptm.TestPlanId).Distinct().ToList();
                context.TestPlanTestPointMapping.RemoveRange(testPlanMappingToBeDeleted);

                // This save must come first, because the database query below would otherwise
                // still count the removed mappings.
                context.SaveChanges();
                // The plan with id 1 is always skipped.
                var plansWithoutTestPoints = context.TestPlanMaster.Where(sp => sp.Status == (int)TestPlanStatus.Active && sp.TestPlanId != 1 && affectedPlanIds.Contains(sp.TestPlanId) && !context.TestPlanTestPointMapping.Join(context.TestPointMaster.Where(tp => tp.OrganizationId == organizationId && tp.Status == (int)TestPointStatus.Active), tpm => tpm.TestPointId, tp => tp.TestPointId, (tpm, tp) => new { tpm.TestPlanId }).Any(spm => spm.TestPlanId == sp.TestPlanId)).ToList();
                plansWithoutTestPoints.ForEach(sp =>
                {
                    sp.Status = (short)TestPlanStatus.Inactive;
                });

                context.SaveChanges();
            }

            return isValid;
        }
    }
}
