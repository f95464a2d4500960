/*
 * Adds test point to test method mapping rows and checks whether related test points are used in
 * test plans. Each method opens its own DataModelContainer and disposes it before returning.
 * UpdateTestPointTestTypeMapping copies the passed mapping onto every active test point in the
 * group named by the class's testPointGroupId field, or onto the passed test point alone. It takes
 * the threshold type from the organization's current test method version and saves all new rows in
 * one SaveChanges call. CheckTestPointAssociatedToTestPlan finds other test points with the given
 * one's name and location and looks for test plan mappings on them.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using System;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class TestPoint
    {
        /// <summary>
        /// Update Test Point Test Method Mapping
        /// </summary>
        /// <param name="tstPointTestMethodMapping">tstPointTestMethodMapping</param>
        /// <param name="selectedTestTypePassValue">selectedTestTypePassValue</param>
        /// <param name="selectedTestTypeFailValue">selectedTestTypeFailValue</param>
        /// <param name="isToApplyChangesToAll">isToApplyChangesToAll</param>
        /// <returns>True/False</returns>
        public bool UpdateTestPointTestTypeMapping(TestPointTestMethodMapping tstPointTestMethodMapping, decimal selectedTestTypePassValue, decimal selectedTestTypeFailValue, bool isToApplyChangesToAll)
        {
            // The context is created outside the try so the finally block can dispose it on both
            // the success and failure paths.
            DataModelContainer contextForTrnsction = new DataModelContainer();
            try
            {
                if (isToApplyChangesToAll)
                {
                    // The group id comes from the class's testPointGroupId field, not from the
                    // passed mapping, so that field must be set before calling with
                    // isToApplyChangesToAll true. An empty group adds no rows, yet SaveChanges
                    // still runs and the method returns true.
                    var testPoints = contextForTrnsction.TestPointMaster.Where(tstPt => tstPt.TestPointGroupId == testPointGroupId && tstPt.Status == (byte)TestPointStatus.Active).Select(testPoint => testPoint.TestPointId).ToList(); //To get all Test Points under the Test Point Group Id if isToApplyChangesToAll is true
                    var j = testPoints.Count;
                    for (int i = 0; i < j; i++) //To add all test points along with its child records
                    {
                        var newtstPointTestMethodMapping = new TestPointTestMethodMapping();
                        // Each new row copies version, test method and organization from the
                        // passed mapping; only TestPointId changes from one iteration to the next.
                        newtstPointTestMethodMapping.TestPointId = testPoints[i];
                        newtstPointTestMethodMapping.TestPointVersion = tstPointTestMethodMapping.TestPointVersion;
                        newtstPointTestMethodMapping.TestMethodId = tstPointTestMethodMapping.TestMethodId;
                        // Joins the organization's test method master to its version rows flagged
                        // IsCurrent and takes the first match; when none matches the result is
                        // null, the ThresholdType reads below throw, and the catch turns that into
                        // a false return.
                        OrganizationTestMethodVersions organizationTMethodVersions = contextForTrnsction.OrganizationTestMethodMaster.Where(expression => expression.OrganizationId == tstPointTestMethodMapping.OrganizationId && expression.TestMethodId == (short)tstPointTestMethodMapping.TestMethodId).SelectMany(testMethodMaster => contextForTrnsction.OrganizationTestMethodVersions.Where(expression => expression.OrganizationId == tstPointTestMethodMapping.OrganizationId && expression.TestMethodId == testMethodMaster.TestMethodId && expression.IsCurrent == true), (testMethodMaster, testMethodVersion) => testMethodVersion).ToList().FirstOrDefault();
                        newtstPointTestMethodMapping.OrganizationId = tstPointTestMethodMapping.OrganizationId;
                        newtstPointTestMethodMapping.IsThresholdOverridden = tstPointTestMethodMapping.IsThresholdOverridden;
                        if (tstPointTestMethodMapping.IsThresholdOverridden)
                        {
                            // Thresholds are copied only when at least one value is nonzero and
                            // the current version's type is not PassFail. For example, pass 5.5
                            // and fail 0 sets both, so the fail threshold is stored as 0, while 0
                            // and 0 leaves both unset.
                            if (selectedTestTypePassValue != 0.00m || selectedTestTypeFailValue != 0.00m)//Threshold values for non Qualitative Test Method Types are only Modifiable
                            {
                                if (organizationTMethodVersions.ThresholdType != (short)TestMethodThresholdType.PassFail)
                                {
                                    newtstPointTestMethodMapping.ATPPassThreshold = selectedTestTypePassValue;
                                    newtstPointTestMethodMapping.ATPFailThreshold = selectedTestTypeFailValue;
                                }
                            }
                        }
                        // ThresholdType always comes from the current version, whether or not the
                        // thresholds were overridden.
                        newtstPointTestMethodMapping.ThresholdType = organizationTMethodVersions.ThresholdType;
                        contextForTrnsction.TestPointTestMethodMapping.Add(newtstPointTestMethodMapping);
                        contextForTrnsction.Entry(newtstPointTestMethodMapping).State = System.Data.Entity.EntityState.Added;
                    }
                }
                else
                {
                    // To add with selected test point and version only
                    var newtstPointTestMethodMapping = new TestPointTestMethodMapping();
                    // Same steps as the loop body, but only for the TestPointId carried by the
                    // passed mapping.
                    newtstPointTestMethodMapping.TestPointId = tstPointTestMethodMapping.TestPointId;
                    newtstPointTestMethodMapping.TestPointVersion = tstPointTestMethodMapping.TestPointVersion;
                    newtstPointTestMethodMapping.TestMethodId = tstPointTestMethodMapping.TestMethodId;
                    OrganizationTestMethodVersions organizationTMethodVersions = contextForTrnsction.OrganizationTestMethodMaster.Where(expression => expression.OrganizationId == tstPointTestMethodMapping.OrganizationId && expression.TestMethodId == (short)tstPointTestMethodMapping.TestMethodId).SelectMany(testMethodMaster => contextForTrnsction.OrganizationTestMethodVersions.Where(expression => expression.OrganizationId == tstPointTestMethodMapping.OrganizationId && expression.TestMethodId == testMethodMaster.TestMethodId && expression.IsCurrent == true), (testMethodMaster, testMethodVersion) => testMethodVersion).ToList().FirstOrDefault();
                    newtstPointTestMethodMapping.OrganizationId = tstPointTestMethodMapping.OrganizationId;
                    newtstPointTestMethodMapping.IsThresholdOverridden = tstPointTestMethodMapping.IsThresholdOverridden;
                    if (tstPointTestMethodMapping.IsThresholdOverridden)
                    {
                        if (selectedTestTypePassValue != 0.00m || selectedTestTypeFailValue != 0.00m)//Threshold values for non Qualitative Test Method Types are only Modifiable
                        {
                            if (organizationTMethodVersions.ThresholdType != (short)TestMethodThresholdType.PassFail)
                            {
                                newtstPointTestMethodMapping.ATPPassThreshold = selectedTestTypePassValue;
                                newtstPointTestMethodMapping.ATPFailThreshold = selectedTestTypeFailValue;
                            }
                        }
                    }
                    newtstPointTestMethodMapping.ThresholdType = organizationTMethodVersions.ThresholdType;
                    contextForTrnsction.TestPointTestMethodMapping.Add(newtstPointTestMethodMapping);
                    contextForTrnsction.Entry(newtstPointTestMethodMapping).State = System.Data.Entity.EntityState.Added;
                }
                // A single SaveChanges commits every added row together, so a failure on any row
                // leaves none of them stored.
                contextForTrnsction.SaveChanges();
                return true;
            }
            catch //Nothing is saved in case of any failure
            {
                // Exceptions are swallowed, so callers learn of a failure only through the false
                // result.
                return false;
            }
            finally
            {
                if (contextForTrnsction != null)
                {
                    contextForTrnsction.Dispose();
                }
            }
        }

        /// <summary>
        /// Check Whether Test Point Associated To Test Plan
        /// </summary>
        /// <param name="testPointId">testPointId</param>
        /// <returns>True/False</returns>
        public Boolean CheckTestPointAssociatedToTestPlan(int testPointId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Self-joins TestPointMaster to collect the ids of other test points with the same
                // name and location as the given one, leaving out the given test point itself and
                // any with Status 3. An unknown id yields an empty list.
                var tpList = context.TestPointMaster.Where(x => x.TestPointId == testPointId).SelectMany(testpoint => context.TestPointMaster.Where(x => x.TestPointName == testpoint.TestPointName && x.LocationId == testpoint.LocationId && x.TestPointId != testpoint.TestPointId && x.Status != 3).Select(tpMaster => tpMaster.TestPointId)).ToList();
                // Returns true when any collected test point appears in TestPlanTestPointMapping.
                // Mappings on the given test point itself are not checked, and an empty list gives
                // false.
                return context.TestPlanTestPointMapping.Where(x => tpList.Contains(x.TestPointId)).Select(x => x.TestPlanId).ToList().Count > 0;
            }
        }
    }
}
