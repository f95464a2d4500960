/*
 * Replaces the test-method mappings of a set of test points with the selected test types from a
 * view model, then propagates the change to copies of those points. UpdateTPTestTypes first
 * snapshots the current master rows of the points and deletes their version-1 mappings. It then
 * adds one mapping per selected type and per point, with thresholds parsed from the view model and
 * the threshold type taken from the organization's current test-method version. Deletions and
 * inserts are saved together before UpdateAllCopiesOfTestPoint receives the snapshot.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Globalization;
using System.Linq;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class TestPoint
    {
        /// <summary>
        /// Returns true once the changes are saved and copies are updated; a failure anywhere
        /// throws instead of returning false.
        /// </summary>
        public Boolean UpdateTPTestTypes(int organizationId, List<int> testpointsIds, TestPointViewModel viewModel)
        {
            bool result = false;
            using (DataModelContainer context = new DataModelContainer())
            {               
                // Each tuple holds organization, test point, location, name and status as they
                // stood before saving, captured here because SaveChanges below may change them.
                List<Tuple<int, int, int, string, int>> beforeSaveChangeTestPoints = new List<System.Tuple<int, int, int, string, int>>();  

                var masterChnageBefore = context.TestPointMaster.Where(ex => ex.OrganizationId == organizationId && testpointsIds.Contains(ex.TestPointId) && ex.IsCurrent == true).ToList();
                foreach (var changeBefore in masterChnageBefore)
                {
                    beforeSaveChangeTestPoints.Add(new Tuple<int, int, int, string, int>(changeBefore.OrganizationId, changeBefore.TestPointId, changeBefore.LocationId, changeBefore.TestPointName, (int)changeBefore.Status));
                }

                // Only version-1 mappings are removed, matching the version given to the new rows;
                // the filter does not check the organization.
                foreach (var testpointId in testpointsIds)
                {
                    // Delete existing TestMethod, Threshold and Version
                    context.TestPointTestMethodMapping.RemoveRange(context.TestPointTestMethodMapping.Where(tstPt => tstPt.TestPointId == testpointId && tstPt.TestPointVersion == 1));
                    
                }

                // Get and save new selected values of Test Types, Threshold and Version
                if (viewModel.SelectedTestTypes != null && viewModel.SelectedTestTypes.Count > 0)
                {
                    // Every selected type is paired with every test point, so 2 types and 3 points
                    // add 6 mappings.
                    foreach (var testType in viewModel.SelectedTestTypes)
                    {
                        var testPointTestMethodMapping = new TestPointTestMethodMapping();
                        // Zero means "not supplied"; the checks further down treat a zero value as
                        // absent.
                        decimal passThreshold = 0, failThreshold = 0, passMax = 0, failMin = 0;
                        testPointTestMethodMapping.TestMethodId = (short)testType;
                        testPointTestMethodMapping.OrganizationId = viewModel.OrganizationId;
                        testPointTestMethodMapping.IsThresholdOverridden = viewModel.IsThresholdOverridden[testType.ToString()];
                        if (viewModel.SelectedTestTypePassValues != null && viewModel.SelectedTestTypeFailValues != null)
                        {
                            // Only the pass dictionary is checked for the key; the fail dictionary
                            // is then indexed directly with the same key.
                            if (viewModel.SelectedTestTypePassValues.Keys.Where(key => key == testType.ToString()).ToList().Count > 0)
                            {
                                // Commas become dots before invariant parsing, so "12,5" yields
                                // 12.5; a null value converts to 0.
                                passThreshold = Convert.ToDecimal(viewModel.SelectedTestTypePassValues[testType.ToString()]?.Replace(",", "."), CultureInfo.InvariantCulture);
                                failThreshold = Convert.ToDecimal(viewModel.SelectedTestTypeFailValues[testType.ToString()]?.Replace(",", "."), CultureInfo.InvariantCulture);
                                if (viewModel.SelectedTestTypePassThresholdMaxValues != null && viewModel.SelectedTestTypeFailThresholdMinValues != null)
                                {
                                    if (viewModel.SelectedTestTypePassThresholdMaxValues.ContainsKey(testType.ToString())
                                        && viewModel.SelectedTestTypeFailThresholdMinValues.ContainsKey(testType.ToString()))
                                    {
                                        // Max and min are read only when both dictionaries hold
                                        // the key, so they are kept or dropped as a pair.
                                        passMax = Convert.ToDecimal(viewModel.SelectedTestTypePassThresholdMaxValues[testType.ToString()]?.Replace(",", "."), CultureInfo.InvariantCulture);
                                        failMin = Convert.ToDecimal(viewModel.SelectedTestTypeFailThresholdMinValues[testType.ToString()]?.Replace(",", "."), CultureInfo.InvariantCulture);
                                    }
                                }
                            }
                        }

                        for (int i = 0; i < testpointsIds.Count; i++)
                        {
                            TestPointTestMethodMapping testPointTestMethodMapper = new TestPointTestMethodMapping();
                            testPointTestMethodMapper.TestPointId = testpointsIds[i];
                            testPointTestMethodMapper.TestPointVersion = 1;
                            testPointTestMethodMapper.TestMethodId = testPointTestMethodMapping.TestMethodId;
                            // A current version must exist for each selected method in this
                            // organization, because its ThresholdType is read below.
                            var currentTestMethodVersion = context.OrganizationTestMethodMaster.Where(expression => expression.OrganizationId == testPointTestMethodMapping.OrganizationId && expression.TestMethodId == (int)testPointTestMethodMapping.TestMethodId).SelectMany(testMethodMaster => context.OrganizationTestMethodVersions.Where(expression => expression.OrganizationId == testPointTestMethodMapping.OrganizationId &&
                                                         expression.TestMethodId == testMethodMaster.TestMethodId && expression.IsCurrent == true), (testMethodMaster, testMethodVersion) => testMethodVersion).ToList().FirstOrDefault();

                            testPointTestMethodMapper.OrganizationId = testPointTestMethodMapping.OrganizationId;
                            testPointTestMethodMapper.IsThresholdOverridden = testPointTestMethodMapping.IsThresholdOverridden;
                            if (testPointTestMethodMapping.IsThresholdOverridden == true)
                            {
                                // Thresholds are stored only when the override is set, at least
                                // one of pass or fail is nonzero, and the method's threshold type
                                // is not 1; with pass 0 and fail 0 the fields stay unset.
                                if (passThreshold != 0 || failThreshold != 0)
                                {
                                    if (currentTestMethodVersion.ThresholdType != 1)
                                    {
                                        testPointTestMethodMapper.ATPPassThreshold = passThreshold;
                                        testPointTestMethodMapper.ATPFailThreshold = failThreshold;
                                        // Both max and min must be nonzero; pass 5, fail 2, max 8,
                                        // min 0 stores the pass and fail thresholds but no range.
                                        if (passMax != 0 && failMin != 0)
                                        {
                                            testPointTestMethodMapper.PassThresholdMax = passMax;
                                            testPointTestMethodMapper.FailThresholdMin = failMin;
                                        }
                                    }
                                }
                            }

                            // The threshold type is copied from the current version whether or not
                            // thresholds were overridden.
                            testPointTestMethodMapper.ThresholdType = currentTestMethodVersion.ThresholdType;
                            context.TestPointTestMethodMapping.Add(testPointTestMethodMapper);
                        }
                    }
                }
                // One save commits the deletions and inserts together, so the old mappings are
                // removed only along with their replacements.
                context.SaveChanges();
                // The pre-save snapshot lets the copies be matched by their old values.
                UpdateAllCopiesOfTestPoint(beforeSaveChangeTestPoints);
                result = true;
            }
            return result;
        }
    }
}
