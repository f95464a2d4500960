/*
 * Answers two sample-plan questions for test points, each inside its own short-lived
 * DataModelContainer: it looks up a plan's name within an organization, and it decides whether any
 * of a set of test points is tied to a live sample plan. The association check resolves each ID to
 * a test point, then widens the search to every non-deleted test point with the same name and
 * location, so a mapping found through such a sibling also counts.
 */
using System.Linq;
using System.Linq.Expressions;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class TestPoint
    {
        /// <summary>
        /// Get The Associated Sample Plan Name
        /// </summary>
        public string GetAssociatedSamplePlanName(int organizationId, int samplePlanId)
        {
            using (var containerContext = new DataModelContainer())
            {
                // Returns null when the organization has no plan with that ID, because
                // FirstOrDefault on the projected name yields the default for string.
                return containerContext.TestPlanMaster.Where(
                        expression => expression.OrganizationId == organizationId &&
                            expression.TestPlanId == samplePlanId).Select(plan => plan.TestPlanName).FirstOrDefault();
            }
        }

        /// <summary>
        /// Check whether Test Point is Associated to Sample Plan or not.
        /// </summary>
        public bool CheckTestPointAssociatedToSamplePlan(int[] testPointId, int organizationId)
        {
            var isTestPointAssociated = false;

            using (var containerContext = new DataModelContainer())
            {
                for (int i = 0; i < testPointId.Length; i++)
                {
                  var currentTestpoint = testPointId[i];
                  // An ID with no test point in this organization is skipped rather than treated
                  // as an error.
                  var testpoint = containerContext.TestPointMaster
                        .FirstOrDefault(x => x.TestPointId == currentTestpoint
                            && x.OrganizationId == organizationId);

                    if (testpoint != null)
                    {
                        // Two inner joins keep only mappings in this organization whose plan is
                        // also in it and not deleted; the projected plan IDs are only counted.
                        var matchingTestpoints = containerContext.TestPointMaster
                            .Where(tp => tp.TestPointName == testpoint.TestPointName
                                && tp.LocationId == testpoint.LocationId
                                && tp.Status != (int)TestPointStatus.Deleted)
                            .Join(
                                containerContext.TestPlanTestPointMapping.Where(tp => tp.OrganizationId == organizationId),
                                tpm => tpm.TestPointId,
                                tptpm => tptpm.TestPointId,
                                (tpm, tptpm) => new { tpm, tptpm })
                            .Join(
                                containerContext.TestPlanMaster.Where(sp => sp.OrganizationId == organizationId && sp.Status != (int)TestPlanStatus.Deleted),
                                h => h.tptpm.TestPlanId,
                                spm => spm.TestPlanId,
                                (h, spm) => h.tptpm.TestPlanId).ToList();

                        // The loop stops at the first test point with any such mapping; for IDs
                        // [5, 9], if 5 matches, 9 is never queried, and an empty array returns
                        // false.
                        if (matchingTestpoints.Count > 0)
                        {
                            isTestPointAssociated = true;
                            break;
                        }
                    }
                }
            }

            return isTestPointAssociated;
        }
    }
}
