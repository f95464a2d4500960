/*
 * Creates test points and validates their input against the location hierarchy and test method
 * thresholds, using a new DataModelContainer for each call. AddTestPointWithDetails writes one
 * TestPointMaster row per selected location, each with its custom parameter and test method
 * mappings, and numbers the rows by continuing from the current maximum values in the table.
 * CheckAndFetchFacility walks each location up to its top-level ancestor and accepts the selection
 * only if all locations share that ancestor. CheckThresholdValuesAgainstTestmethods checks that
 * the chosen test methods belong to one location and that the pass and fail values fall within the
 * allowed ranges.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;

    /// <summary>
    /// Test point
    /// </summary>
    public partial class TestPoint
    {
        /// <summary>
        ///  save the data in TestPointMaster, TestPointTestMethodMapping and TestPointCustomParameterMapping Table
        /// </summary>
        /// <param name="testPointViewModel">Test pont view model</param>
        /// <param name="organizationId"> organization id</param>
        /// <param name="userId">user id</param>
        /// <returns>List of test point Ids </returns>
        public List<int> AddTestPointWithDetails(TestPointViewModel testPointViewModel, int organizationId, int userId)
        {
            using (var context = new DataModelContainer())
            {
                // These three counters are read once from the table before the loop and then
                // increased in memory for each new row.
                int testPointMaxGroupId = 0;
                int maxTestPointId = 0; int maxImportId = 0;
                List<int> testPointIdList = new List<int>();

                // The group id is the highest one within this organization, so an organization
                // with no test points starts from 0 and its first group becomes 1.
                if (context.TestPointMaster.Where(expression => expression.OrganizationId == organizationId).Count() > 0)
                {
                    testPointMaxGroupId = context.TestPointMaster.Where(expression => expression.OrganizationId == organizationId).Select(testpoints => testpoints.TestPointGroupId).Max();
                }

                // The TestPointId maximum is taken over every organization, so new ids continue
                // from the highest id in the whole table.
                if (context.TestPointMaster.Count() > 0)
                {
                    maxTestPointId = context.TestPointMaster.Select(testpoints => testpoints.TestPointId).Max();
                }

                // A null ImportId counts as 0 when the organization's highest import number is
                // found; an organization with no rows also starts from 0.
                maxImportId = (context.TestPointMaster.Where(expression => expression.OrganizationId == organizationId).Count() > 0) ? context.TestPointMaster.Where(expression => expression.OrganizationId == organizationId).Max(maxId => maxId.ImportId.HasValue ? maxId.ImportId : 0).Value : 0;

                // Each location gets its own test point. For example, with a global maximum id of
                // 40, a group maximum of 7 and an import maximum of 12, two locations produce ids
                // 41 and 42, both in group 8, with import ids 13 and 14.
                foreach (int locationId in testPointViewModel.SelectedLocationIds)
                {
                    TestPointMaster testPointMaster = new TestPointMaster();
                    maxTestPointId++;

                    testPointMaster.OrganizationId = organizationId;
                    testPointMaster.TestPointId = maxTestPointId;
                    testPointMaster.TestPointVersion = testPointViewModel.TestPointVersion;
                    testPointMaster.LocationId = locationId;
                    testPointMaster.TestPointName = testPointViewModel.TestPointName;
                    testPointMaster.Status = testPointViewModel.Status;
                    testPointMaster.IsCurrent = testPointViewModel.IsCurrent;
                    testPointMaster.Description = testPointViewModel.Description;
                    testPointMaster.TestPointImage = testPointViewModel.TestPointImage;

                    // The image edit time is stamped only when an image is supplied, and it uses
                    // UTC rather than the view model's CreatedDate.
                    if (testPointViewModel.TestPointImage != null)
                    {
                        testPointMaster.ImageLastEditedDate = DateTime.UtcNow;
                    }

                    testPointMaster.CreatedDate = testPointViewModel.CreatedDate;
                    testPointMaster.CreatedBy = userId;
                    // Every test point created in one call shares the same new group id, which
                    // ties the rows for all the selected locations together.
                    testPointMaster.TestPointGroupId = testPointMaxGroupId + 1;
                    maxImportId++;
                    testPointMaster.ImportId = maxImportId;

                    // save TestPointCustomParameterMapping table
                    if (testPointViewModel.CustomParameterList != null && testPointViewModel.CustomParameterList.Count() > 0)
                    {
                        // New mapping rows are built instead of reusing the view model's objects,
                        // because each test point needs its own TestPointId, organization and
                        // version on them.
                        foreach (TestPointCustomParameterMapping testPointCustomParameterMapping in testPointViewModel.CustomParameterList)
                        {
                            TestPointCustomParameterMapping saveTestPointCustomParameterMapping = new TestPointCustomParameterMapping();
                            saveTestPointCustomParameterMapping.TestPointId = maxTestPointId;
                            saveTestPointCustomParameterMapping.OrganizationId = organizationId;
                            saveTestPointCustomParameterMapping.TestPointVersion = testPointViewModel.TestPointVersion;

                            saveTestPointCustomParameterMapping.CategoryId = testPointCustomParameterMapping.CategoryId;

                            saveTestPointCustomParameterMapping.ParameterId = testPointCustomParameterMapping.ParameterId;

                            saveTestPointCustomParameterMapping.ParameterVersion = testPointCustomParameterMapping.ParameterVersion;

                            context.TestPointCustomParameterMapping.Add(saveTestPointCustomParameterMapping);

                            context.Entry(saveTestPointCustomParameterMapping).State = EntityState.Added;
                        }
                    }

                    // save TestPointTestMethodMapping table
                    if (testPointViewModel.SelectedTestTypes != null)
                    {
                        foreach (int testType in testPointViewModel.SelectedTestTypes)
                        {
                            TestPointTestMethodMapping testPointTestMethodMapping = new TestPointTestMethodMapping();
                            testPointTestMethodMapping.TestPointId = maxTestPointId;
                            testPointTestMethodMapping.TestPointVersion = testPointViewModel.TestPointVersion;

                            testPointTestMethodMapping.TestMethodId = (short)testType;

                            // Despite its name, this variable holds the current
                            // OrganizationTestMethodVersions row for this organization and test
                            // method; it is found through the master row and the first match is
                            // taken.
                            var organizationTestMethodMaster = context.OrganizationTestMethodMaster.Where(expression => expression.OrganizationId == organizationId && expression.TestMethodId == (short)testType).SelectMany(testMethodMaster => context.OrganizationTestMethodVersions.Where(expression => expression.OrganizationId == organizationId && expression.TestMethodId == testMethodMaster.TestMethodId && expression.IsCurrent == true), (testMethodMaster, testMethodVersion) => testMethodVersion).ToList().FirstOrDefault();
                            testPointTestMethodMapping.OrganizationId = organizationId;

                            // When the override dictionary has any entries, it must contain a key
                            // for every selected test type, because the indexer below is used
                            // without a ContainsKey check.
                            if (testPointViewModel.IsThresholdOverridden != null && testPointViewModel.IsThresholdOverridden.Any())
                            {
                                testPointTestMethodMapping.IsThresholdOverridden = testPointViewModel.IsThresholdOverridden[testType.ToString()];
                                if (testPointViewModel.IsThresholdOverridden[testType.ToString()] && testPointViewModel.SelectedTestTypePassValues != null && testPointViewModel.SelectedTestTypeFailValues != null)
                                {
                                    // Explicit pass and fail thresholds are stored only when the
                                    // override is on, both value dictionaries are present, and the
                                    // method version's ThresholdType is anything other than 1.
                                    if (organizationTestMethodMaster.ThresholdType != 1)
                                    {
                                        // Commas are changed to dots before parsing with the
                                        // invariant culture, so both "2,5" and "2.5" become 2.5.
                                        testPointTestMethodMapping.ATPPassThreshold = Convert.ToDecimal(testPointViewModel.SelectedTestTypePassValues[testType.ToString()].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                        testPointTestMethodMapping.ATPFailThreshold = Convert.ToDecimal(testPointViewModel.SelectedTestTypeFailValues[testType.ToString()].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                        // The pass maximum and fail minimum are optional; they are
                                        // set only when both dictionaries exist and both hold this
                                        // test type.
                                        if (testPointViewModel.SelectedTestTypePassThresholdMaxValues != null && testPointViewModel.SelectedTestTypeFailThresholdMinValues != null)
                                        {
                                            if (testPointViewModel.SelectedTestTypePassThresholdMaxValues.ContainsKey(testType.ToString()) && testPointViewModel.SelectedTestTypeFailThresholdMinValues.ContainsKey(testType.ToString()))
                                            {
                                                testPointTestMethodMapping.PassThresholdMax = Convert.ToDecimal(testPointViewModel.SelectedTestTypePassThresholdMaxValues[testType.ToString()].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                                testPointTestMethodMapping.FailThresholdMin = Convert.ToDecimal(testPointViewModel.SelectedTestTypeFailThresholdMinValues[testType.ToString()].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                            }
                                        }
                                    }
                                }
                            }

                            // ThresholdType is copied from the method version whether or not the
                            // thresholds were overridden.
                            testPointTestMethodMapping.ThresholdType = organizationTestMethodMaster.ThresholdType;
                            context.TestPointTestMethodMapping.Add(testPointTestMethodMapping);
                        }
                    }

                    context.TestPointMaster.Add(testPointMaster);
                    // Saving inside the loop writes each test point and its mappings before the
                    // next location is handled, so points saved earlier stay in the database if a
                    // later location fails.
                    context.SaveChanges();
                    testPointIdList.Add(maxTestPointId);
                }

                // The ids come back in the same order as SelectedLocationIds.
                return testPointIdList;
            }
        }

        /// <summary>
        ///  check location exists or not in atleast one of parent/Grand parent location
        /// </summary>
        /// <param name="selectedLocationIds"> list of location ids</param>
        /// <returns>return valid facility Id </returns>
        public int CheckAndFetchFacility(List<int> selectedLocationIds)
        {
            using (var context = new DataModelContainer())
            {
                var uniqueFacilityIds = new HashSet<int>();
                // Each selected location is traced to its top-level ancestor, and the distinct
                // ancestors are collected in the set.
                foreach (var locId in selectedLocationIds)
                {
                    int locationId = locId;
                    Tuple<int, int?> locationDetail;
                    // The loop climbs one parent at a time with a query for each step. For
                    // example, location 31 with parent 12, and 12 with parent 0, ends on 12.
                    while (true)
                    {
                        locationDetail = context.LocationMaster.Where(l => l.LocationId == locationId).Select(l => l).AsEnumerable().Select(t => new Tuple<int, int?>(t.LocationId, t.ParentLocationId)).FirstOrDefault();

                        // A ParentLocationId of 0 marks the top of the chain, so the location read
                        // at that point is taken as the facility.
                        if (locationDetail.Item2.HasValue && locationDetail.Item2 == 0)
                        {
                            break;
                        }

                        locationId = locationDetail.Item2.Value;
                    }

                    if (locationDetail != null && !uniqueFacilityIds.Contains(locationDetail.Item1))
                    {
                        uniqueFacilityIds.Add(locationDetail.Item1);
                    }
                }

                // The facility id is returned only when every location leads to the same ancestor;
                // two or more different ancestors, or an empty list, give -1.
                return uniqueFacilityIds.Count() == 1 ? uniqueFacilityIds.First() : -1;
            }
        }

        /// <summary>
        /// Check thsecold values detail
        /// </summary>
        /// <param name="selectedTestTypes">Testtype</param>
        /// <param name="parentLocationId">Parentlocation id</param>
        /// <param name="isThresholdOverridden">isThresholded</param>
        /// <param name="selectedTestTypePassValues">Passtesttype</param>
        /// <param name="selectedTestTypeFailValues">Failed test type</param>
        /// <returns>returns an error key, or an empty string when the values are valid</returns>
        public string CheckThresholdValuesAgainstTestmethods(List<int> selectedTestTypes, int parentLocationId, Dictionary<string, bool> isThresholdOverridden, Dictionary<string, string> selectedTestTypePassValues, Dictionary<string, string> selectedTestTypeFailValues)
        {
            using (var context = new DataModelContainer())
            {
                //// Every Test type should belong to the selected facility
                //// if tesetype does not belongs to any one testype, after save process result gets exception, to avoid this added additional condition
                var organizationTestMethodMasterbelongToFacility = context.OrganizationTestMethodMaster.Where(t => selectedTestTypes.Contains(t.TestMethodId) && t.LocationId == parentLocationId);
                // Because this compares row counts, a test type that is repeated in the list, or
                // one with no master row at parentLocationId, makes the counts differ and returns
                // this key.
                if (organizationTestMethodMasterbelongToFacility.Count() != selectedTestTypes.Count())
                {
                    return "NotAllTestTypeBelongToSameLocation";
                }

                // Only the keys of isThresholdOverridden are used to pick the current versions,
                // limited to methods from the facility query above; the dictionary's boolean
                // values are not read here.
                var testMethodVersions = context.OrganizationTestMethodVersions.Where(x => isThresholdOverridden.Keys.Contains(x.TestMethodId.ToString()) && x.IsCurrent == true && organizationTestMethodMasterbelongToFacility.Any(m => m.OrganizationId == x.OrganizationId && m.TestMethodId == x.TestMethodId));

                // This flag records whether the last version checked passed every range check, and
                // a failed check leaves it false.
                bool thresholdoverridden = false;
                foreach (var testMethodVersion in testMethodVersions)
                {
                    if (testMethodVersion.ThresholdType != 1)
                    {
                        // The flag is cleared before each check, so any failed check followed by a
                        // break leaves it false.
                        thresholdoverridden = false;
                        decimal passValue = Convert.ToDecimal(selectedTestTypePassValues[testMethodVersion.TestMethodId.ToString()].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                        decimal failValue = Convert.ToDecimal(selectedTestTypeFailValues[testMethodVersion.TestMethodId.ToString()].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                        // The fail value must not be below the pass value, and for ShortName "pH"
                        // both values must lie from 0 to 14. For example, pass 10 with fail 5
                        // fails here.
                        if (failValue < passValue || (testMethodVersion.ShortName == "pH" && (passValue < 0 || failValue > 14)))
                        {
                            break;
                        }

                        // For "Temp" and "OT", the pass value may go as low as -10000000, while
                        // the fail value is capped at 10000000.
                        if (testMethodVersion.ShortName == "Temp" || testMethodVersion.ShortName == "OT")
                        {
                            if (passValue < -10000000)
                            {
                                break;
                            }

                            if (failValue > 10000000)
                            {
                                break;
                            }
                        }
                        else
                        {
                            // All other methods need a pass value of at least 0 and a fail value
                            // of at most 10000000.
                            if (passValue < 0 || failValue > 10000000)
                            {
                                break;
                            }
                        }

                        thresholdoverridden = true;
                    }
                }

                // An empty string means every checked version passed. If no selected version has a
                // ThresholdType other than 1, the flag stays false, so the error key is returned.
                return !thresholdoverridden ? "ThresholdValuesNotCorrect" : string.Empty;
            }
        }
    }
}
