/*
 * Saves one edit of a test point, then brings its site rows, mappings and linked test plans into
 * line, all through one context. The flag picks what is rewritten: every site row of one point id
 * and version, or every non-status-3 row of the group. Either way the point's test method and
 * custom parameter mappings for the version are replaced, and linked plans get a new edit date.
 * Rows at sites no longer selected are then retired, with those at sites that have active children
 * split into new groups, and new sites get rows and mappings. Nothing is stored until the single
 * SaveChanges; only after it do the association checks and the per-row stored procedure run, using
 * the old-value snapshot and the split list gathered earlier.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class TestPoint
    {
        /// <summary>
        /// Saves an edited test point either for one point id and version (one row per site) or for
        /// its whole group. Then it retires rows at deselected sites and creates rows for newly
        /// selected sites. Returns 1 on success and -1 on any exception or when a new site id
        /// cannot be allocated.
        /// </summary>
        public int UpdateTestPointDetailsWithLocations(TestPointMaster currentTestTestPointMaster, int userId, bool isToApplyChangesToAll, TestPointViewModel testPointViewModel, int organizationId)
        {
            // This is the group id the edited rows end with. Later it scopes the removal lookup in
            // all-sites mode and the existing-site check for new sites. If no row matched in the
            // loop it stays 0, and new sites are checked and created under group 0.
            int updatedTestPointGroupId = 0;
            // The context is created before the try, so an exception from its constructor reaches
            // the caller instead of becoming -1. Every later exit, including the early -1 inside
            // the add loop, passes through the finally block that disposes it.
            DataModelContainer context = new DataModelContainer();
            // The reads, the save and the procedure calls after it all sit in this one try, so an
            // exception at any stage ends in the same -1.
            try
            {
                // Snapshot of organization, id, location, name and status, in that order. It must
                // be taken before the assignments below overwrite name and status, because the
                // stored procedure after saving needs the old values.
                List<Tuple<int, int, int, string, int>> oldData = new List<Tuple<int, int, int, string, int>>();
                // The two branches below are separate ifs, but exactly one of them runs for a
                // given flag.
                if (isToApplyChangesToAll == false)
                {
                    // Tracks whether any row so far held an image different from the submitted
                    // one; it decides which rows get a fresh ImageLastEditedDate.
                    var isImageChanged = false;
                    // Matches every site row of this point id and version, whatever its status.
                    var testPointslist = (from tstPt in context.TestPointMaster where tstPt.TestPointId == currentTestTestPointMaster.TestPointId && tstPt.TestPointVersion == currentTestTestPointMaster.TestPointVersion select tstPt).ToList();
                    // Each matched row is snapshotted and then overwritten with the submitted
                    // values. An empty list skips the loop and leaves updatedTestPointGroupId at
                    // 0.
                    for (int i = 0; i < testPointslist.Count; i++)
                    {
                        oldData.Add(new Tuple<int, int, int, string, int>(testPointslist[i].OrganizationId, testPointslist[i].TestPointId, testPointslist[i].LocationId, testPointslist[i].TestPointName, (int)testPointslist[i].Status));
                        // Once a differing image is seen, the flag stays true for the rest of the
                        // loop.
                        if (testPointslist[i].TestPointImage != currentTestTestPointMaster.TestPointImage)
                        {
                            isImageChanged = true;
                        }

                        // The stored name is compared with the submitted one row by row. Rows that
                        // already carry the new name take the else path and keep the group id
                        // submitted in currentTestTestPointMaster.
                        if (testPointslist[i].TestPointName != currentTestTestPointMaster.TestPointName && isToApplyChangesToAll == false)
                        {
                            // Renaming one point moves it out of its group. The new id is one
                            // above the highest group id across all organizations. Max reads
                            // stored rows, not pending changes, so every row in the list gets the
                            // same id. For example, if the highest stored id is 41, each renamed
                            // row becomes group 42.
                            testPointGroupId = (from tstPt in context.TestPointMaster select tstPt.TestPointGroupId).Max() + 1;
                            // updatedTestPointGroupId is overwritten on every pass, so later steps
                            // use the group of whichever row came last in the list.
                            updatedTestPointGroupId = testPointGroupId;
                        }
                        else
                        {
                            testPointGroupId = currentTestTestPointMaster.TestPointGroupId;
                            updatedTestPointGroupId = testPointGroupId;
                        }

                        // Group, name, status, IsCurrent and description are copied from
                        // currentTestTestPointMaster to every matched row, whichever group path
                        // was taken above.
                        testPointslist[i].TestPointGroupId = testPointGroupId;
                        testPointslist[i].TestPointName = currentTestTestPointMaster.TestPointName;
                        testPointslist[i].Status = currentTestTestPointMaster.Status;
                        testPointslist[i].IsCurrent = currentTestTestPointMaster.IsCurrent;
                        testPointslist[i].Description = currentTestTestPointMaster.Description;
                        // Because the flag never resets, a row is stamped only if it or an earlier
                        // row differed. For rows A then B where only B's stored image differs, A
                        // keeps its old ImageLastEditedDate and B is stamped.
                        if (isImageChanged == true)
                        {
                            testPointslist[i].ImageLastEditedDate = DateTime.UtcNow;
                        }

                        // The submitted image is written to every row even when none differed,
                        // which leaves unchanged rows with the same value.
                        testPointslist[i].TestPointImage = currentTestTestPointMaster.TestPointImage;
                        testPointslist[i].LastEditDate = DateTime.UtcNow;
                        // LastEditDate and LastEditedBy are set on every matched row, whether or
                        // not any of its values changed.
                        testPointslist[i].LastEditedBy = userId;
                        // Marking the entry Modified makes the save write every column of the row,
                        // not only the changed ones.
                        context.Entry(testPointslist[i]).State = System.Data.Entity.EntityState.Modified;
                    }

                    // Mappings are replaced wholesale. The old ones are deleted and the view
                    // model's set is added, and both take effect in the single save below.
                    context.TestPointTestMethodMapping.RemoveRange((from tstPt in context.TestPointTestMethodMapping where tstPt.TestPointId == currentTestTestPointMaster.TestPointId && tstPt.TestPointVersion == currentTestTestPointMaster.TestPointVersion select tstPt).ToList());

                    // Both removals read stored mappings of the edited id and version only.
                    // Mappings staged later in this call are not in the database yet, so they are
                    // never picked up by these removals.
                    context.TestPointCustomParameterMapping.RemoveRange((from tstPt in context.TestPointCustomParameterMapping where tstPt.TestPointId == currentTestTestPointMaster.TestPointId && tstPt.TestPointVersion == currentTestTestPointMaster.TestPointVersion select tstPt).ToList());
                    // CustomParameterList must not be null. Count() on null throws, and the call
                    // returns -1.
                    if (testPointViewModel.CustomParameterList.Count() > 0)
                    {
                        // One mapping row is staged per listed parameter, all under the view
                        // model's point id and version rather than those of
                        // currentTestTestPointMaster.
                        foreach (var customParameter in testPointViewModel.CustomParameterList)
                        {
                            var testPointCustomParameterMapping = new TestPointCustomParameterMapping();
                            testPointCustomParameterMapping.TestPointId = testPointViewModel.TestPointId;
                            testPointCustomParameterMapping.OrganizationId = testPointViewModel.OrganizationId;
                            testPointCustomParameterMapping.TestPointVersion = testPointViewModel.TestPointVersion;
                            testPointCustomParameterMapping.CategoryId = customParameter.CategoryId;
                            testPointCustomParameterMapping.ParameterId = customParameter.ParameterId;
                            testPointCustomParameterMapping.ParameterVersion = customParameter.ParameterVersion;

                            // Only this second instance is added to the context.
                            var testPointCustomParameterMapping2 = new TestPointCustomParameterMapping();
                            testPointCustomParameterMapping2.TestPointId = testPointCustomParameterMapping.TestPointId;
                            testPointCustomParameterMapping2.OrganizationId = testPointCustomParameterMapping.OrganizationId;
                            testPointCustomParameterMapping2.TestPointVersion = testPointCustomParameterMapping.TestPointVersion;
                            testPointCustomParameterMapping2.ParameterId = testPointCustomParameterMapping.ParameterId;
                            testPointCustomParameterMapping2.CategoryId = testPointCustomParameterMapping.CategoryId;
                            testPointCustomParameterMapping2.ParameterVersion = testPointCustomParameterMapping.ParameterVersion;
                            context.TestPointCustomParameterMapping.Add(testPointCustomParameterMapping2);
                        }
                    }

                    // When no test types are selected this block is skipped, yet the old method
                    // mappings were already removed above, so after saving the point has no method
                    // mappings for this version.
                    if (testPointViewModel.SelectedTestTypes != null && testPointViewModel.SelectedTestTypes.Count > 0)
                    {
                        // Each selected type gets its own mapping row; a type listed twice is
                        // staged twice.
                        foreach (int testType in testPointViewModel.SelectedTestTypes)
                        {
                            TestPointTestMethodMapping testPointTestMethodMapping = new TestPointTestMethodMapping();
                            // All four values start at zero, so a type with no entered values
                            // keeps zeros, which later stops any threshold from being stored.
                            decimal passValue = 0, failValue = 0, passThresholdValue = 0, failThresholdValue = 0;
                            // Point id and version come from the view model, so they must match
                            // the rows edited above for these mappings to belong to them.
                            testPointTestMethodMapping.TestPointId = testPointViewModel.TestPointId;
                            testPointTestMethodMapping.TestPointVersion = testPointViewModel.TestPointVersion;
                            testPointTestMethodMapping.TestMethodId = (short)testType;
                            testPointTestMethodMapping.OrganizationId = testPointViewModel.OrganizationId;
                            // Needs an entry for every selected test type, keyed by its decimal
                            // string; for example, test type 5 is looked up as "5".
                            testPointTestMethodMapping.IsThresholdOverridden = testPointViewModel.IsThresholdOverridden[testType.ToString()];
                            // Values are read only when both the pass and the fail collections
                            // exist; otherwise the zeros set above stay.
                            if (testPointViewModel.SelectedTestTypePassValues != null && testPointViewModel.SelectedTestTypeFailValues != null)
                            {
                                // The check passes only when the pass collection has this type's
                                // key and both the pass and the fail values stored under it are
                                // non-null.
                                if ((testPointViewModel.SelectedTestTypePassValues.Keys.Where(x => x == testType.ToString() && testPointViewModel.SelectedTestTypePassValues[testType.ToString()] != null && testPointViewModel.SelectedTestTypeFailValues[testType.ToString()] != null).ToList()).Count > 0)
                                {
                                    // InvariantCulture makes a string such as "12.5" parse as
                                    // twelve and a half, whatever the server culture.
                                    passValue = Convert.ToDecimal(testPointViewModel.SelectedTestTypePassValues[testType.ToString()]?.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                    failValue = Convert.ToDecimal(testPointViewModel.SelectedTestTypeFailValues[testType.ToString()]?.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                    if (testPointViewModel.SelectedTestTypePassThresholdMaxValues != null && testPointViewModel.SelectedTestTypeFailThresholdMinValues != null)
                                    {
                                        // Max and min are read only when both collections exist
                                        // and both contain the type's key; otherwise they stay 0.
                                        if (testPointViewModel.SelectedTestTypePassThresholdMaxValues.ContainsKey(testType.ToString()) && testPointViewModel.SelectedTestTypeFailThresholdMinValues.ContainsKey(testType.ToString()))
                                        {
                                            // A null entry stays null through ?., and
                                            // Convert.ToDecimal turns a null string into 0, so a
                                            // key that is present with no value reads as 0.
                                            passThresholdValue = Convert.ToDecimal(testPointViewModel.SelectedTestTypePassThresholdMaxValues[testType.ToString()]?.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                            failThresholdValue = Convert.ToDecimal(testPointViewModel.SelectedTestTypeFailThresholdMinValues[testType.ToString()]?.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                        }
                                    }
                                }
                            }

                            // The staged mapping copies its key fields from the first instance,
                            // which is never added to the context.
                            var testPointTestMethodMapping2 = new TestPointTestMethodMapping();
                            testPointTestMethodMapping2.TestPointId = testPointTestMethodMapping.TestPointId;
                            testPointTestMethodMapping2.TestPointVersion = testPointTestMethodMapping.TestPointVersion;
                            testPointTestMethodMapping2.TestMethodId = testPointTestMethodMapping.TestMethodId;
                            // Joins the organization's test method with its current version row,
                            // loads the whole result and keeps the first. Without a current
                            // version testMethodDetail is null, the ThresholdType read below
                            // throws, and the call returns -1.
                            OrganizationTestMethodVersions testMethodDetail = (from testMethodMaster in context.OrganizationTestMethodMaster.Where(expression => expression.OrganizationId == testPointTestMethodMapping.OrganizationId && (int)expression.TestMethodId == testPointTestMethodMapping.TestMethodId) from testMethodVersion in context.OrganizationTestMethodVersions.Where(expression => expression.OrganizationId == testPointTestMethodMapping.OrganizationId && (int)expression.TestMethodId == (int)testMethodMaster.TestMethodId && expression.IsCurrent == true) select testMethodVersion).ToList().FirstOrDefault();
                            testPointTestMethodMapping2.OrganizationId = testPointTestMethodMapping.OrganizationId;
                            testPointTestMethodMapping2.IsThresholdOverridden = testPointTestMethodMapping.IsThresholdOverridden;
                            // Thresholds are stored only when the override is on, pass or fail is
                            // nonzero, and ThresholdType is not 1. Otherwise the entity defaults
                            // are kept. For example, pass 100, fail 300 and both limits 0 store
                            // the pass and fail thresholds but not the max and min.
                            if (testPointTestMethodMapping.IsThresholdOverridden == true)
                            {
                                // Zero for both pass and fail means no override values were
                                // entered, so nothing is stored even with the override flag on.
                                if (passValue != 0 || failValue != 0)
                                {
                                    if (testMethodDetail.ThresholdType != 1)
                                    {
                                        // Pass and fail are stored as parsed, with no comparison
                                        // between them.
                                        testPointTestMethodMapping2.ATPPassThreshold = passValue;
                                        testPointTestMethodMapping2.ATPFailThreshold = failValue;
                                        // Max and min are stored only when both are nonzero.
                                        if (passThresholdValue != 0 && failThresholdValue != 0)
                                        {
                                            testPointTestMethodMapping2.PassThresholdMax = passThresholdValue;
                                            testPointTestMethodMapping2.FailThresholdMin = failThresholdValue;
                                        }
                                    }
                                }
                            }

                            // ThresholdType is copied from the current method version whether or
                            // not the override applies.
                            testPointTestMethodMapping2.ThresholdType = testMethodDetail.ThresholdType;
                            // Staged for the single save below; nothing is written to the database
                            // here.
                            context.TestPointTestMethodMapping.Add(testPointTestMethodMapping2);
                        }
                    }

                    // The placeholder instance is replaced by each lookup in the loop and is never
                    // added to the context.
                    TestPlanMaster tpm = new TestPlanMaster();
                    // Ids of the rows just edited; in this mode they all share the point id of
                    // currentTestTestPointMaster.
                    var associatedData = testPointslist.Select((TestPointMaster x) => x.TestPointId).ToList();
                    // A plan linked through several mappings appears more than once in this list
                    // and is simply stamped again.
                    var listTestPlans = (from ex in context.TestPlanTestPointMapping where ex.OrganizationId == currentTestTestPointMaster.OrganizationId && associatedData.Contains(ex.TestPointId) select ex.TestPlanId).ToList();
                    foreach (int tpId in listTestPlans)
                    {
                        // A listed plan id with no TestPlanMaster row in this organization leaves
                        // tpm null, the assignment throws, and the call returns -1.
                        tpm = (from expression in context.TestPlanMaster where expression.OrganizationId == currentTestTestPointMaster.OrganizationId && expression.TestPlanId == tpId select expression).FirstOrDefault();
                        // The plan is tracked by the context, so this timestamp is saved by the
                        // same SaveChanges as the point edits.
                        tpm.LastEditDate = DateTime.UtcNow;
                    }
                }

                // Runs instead of the block above when the flag is set. Both blocks leave oldData
                // and updatedTestPointGroupId filled for the shared steps that follow.
                if (isToApplyChangesToAll == true)
                {
                    // The same sticky image flag as in the other branch, for the rows of the whole
                    // group.
                    bool isImageChange = false;
                    // The group is read by organization and group id, leaving out rows with status
                    // 3.
                    var testPointslist = (from tstPt in context.TestPointMaster where tstPt.OrganizationId == currentTestTestPointMaster.OrganizationId && tstPt.TestPointGroupId == currentTestTestPointMaster.TestPointGroupId && tstPt.Status != (int)TestPointStatus.Deleted select tstPt).ToList();
                    for (int i = 0; i < testPointslist.Count; i++)
                    {
                        // The snapshot holds every non-status-3 row of the group, of any point id,
                        // so the procedure after saving runs once per group row.
                        oldData.Add(new Tuple<int, int, int, string, int>(testPointslist[i].OrganizationId, testPointslist[i].TestPointId, testPointslist[i].LocationId, testPointslist[i].TestPointName, (int)testPointslist[i].Status));
                        if (testPointslist[i].TestPointImage != currentTestTestPointMaster.TestPointImage)
                        {
                            isImageChange = true;
                        }

                        // In this branch the flag is true, so this test is always false, the else
                        // path always runs, and every row keeps the group id from
                        // currentTestTestPointMaster.
                        if ((testPointslist[i].TestPointName != currentTestTestPointMaster.TestPointName || testPointslist[i].Description != currentTestTestPointMaster.Description || testPointslist[i].Status != currentTestTestPointMaster.Status || isImageChange == true) && isToApplyChangesToAll == false)
                        {
                            testPointGroupId = (from tstPt in context.TestPointMaster select tstPt.TestPointGroupId).Max() + 1;
                            updatedTestPointGroupId = testPointGroupId;
                        }
                        else
                        {
                            testPointGroupId = currentTestTestPointMaster.TestPointGroupId;
                            updatedTestPointGroupId = testPointGroupId;
                        }

                        // In this branch every row of the group is rewritten with the same name,
                        // status, description and image.
                        testPointslist[i].TestPointGroupId = testPointGroupId;
                        testPointslist[i].TestPointName = currentTestTestPointMaster.TestPointName;
                        testPointslist[i].Status = currentTestTestPointMaster.Status;
                        testPointslist[i].IsCurrent = currentTestTestPointMaster.IsCurrent;
                        testPointslist[i].Description = currentTestTestPointMaster.Description;
                        // As in the other branch, a row is stamped only if it or an earlier row in
                        // the list had a different image.
                        if (isImageChange == true)
                        {
                            testPointslist[i].ImageLastEditedDate = DateTime.UtcNow;
                        }

                        testPointslist[i].TestPointImage = currentTestTestPointMaster.TestPointImage;
                        testPointslist[i].LastEditDate = DateTime.UtcNow;
                        testPointslist[i].LastEditedBy = userId;
                        context.Entry(testPointslist[i]).State = System.Data.Entity.EntityState.Modified;
                    }

                    // testPointGroupId is not a local. The value left by the last loop pass scopes
                    // this lookup. Only Active and Inactive rows are included, and only mappings
                    // of the edited version are removed.
                    var deleteTestPointIds = (from tstPt in context.TestPointMaster where tstPt.TestPointGroupId == testPointGroupId && (tstPt.Status == (int)TestPointStatus.Active || tstPt.Status == (int)TestPointStatus.Inactive) select tstPt.TestPointId).ToList();
                    // Mappings are removed for the edited version only, so mappings of other
                    // versions of these points stay in place.
                    foreach (var tstPtId in deleteTestPointIds)
                    {
                        context.TestPointTestMethodMapping.RemoveRange((from tstPt in context.TestPointTestMethodMapping where tstPt.TestPointId == tstPtId && tstPt.TestPointVersion == currentTestTestPointMaster.TestPointVersion select tstPt).ToList());
                    }

                    // The same lookup runs again; nothing was saved in between, so it returns the
                    // same ids as the list above.
                    var deleteTestPointIds2 = (from tstPt in context.TestPointMaster where tstPt.TestPointGroupId == testPointGroupId && (tstPt.Status == (int)TestPointStatus.Active || tstPt.Status == (int)TestPointStatus.Inactive) select tstPt.TestPointId).ToList();
                    foreach (var tstPtId in deleteTestPointIds2)
                    {
                        context.TestPointCustomParameterMapping.RemoveRange((from tstPt in context.TestPointCustomParameterMapping where tstPt.TestPointId == tstPtId && tstPt.TestPointVersion == currentTestTestPointMaster.TestPointVersion select tstPt).ToList());
                    }

                    // A null CustomParameterList throws here as well, and the call returns -1.
                    if (testPointViewModel.CustomParameterList.Count() > 0)
                    {
                        // Items are read as TestPointCustomParameterMapping; only their category,
                        // parameter id and parameter version are copied.
                        foreach (TestPointCustomParameterMapping customParameter in testPointViewModel.CustomParameterList)
                        {
                            TestPointCustomParameterMapping testPointCustomParameterMapping = new TestPointCustomParameterMapping();
                            // The first instance takes the view model's point id, but only the
                            // copies below are staged, each with the id of a group member.
                            testPointCustomParameterMapping.TestPointId = testPointViewModel.TestPointId;
                            testPointCustomParameterMapping.TestPointVersion = testPointViewModel.TestPointVersion;
                            testPointCustomParameterMapping.OrganizationId = testPointViewModel.OrganizationId;
                            testPointCustomParameterMapping.CategoryId = customParameter.CategoryId;
                            testPointCustomParameterMapping.ParameterId = customParameter.ParameterId;
                            testPointCustomParameterMapping.ParameterVersion = customParameter.ParameterVersion;

                            // Each custom parameter is copied to every Active or Inactive point of
                            // the group. For example, 3 parameters and 4 points add 12 rows. The
                            // lookup repeats for each parameter.
                            var testPointIds = (from tstPt in context.TestPointMaster where tstPt.TestPointGroupId == testPointGroupId && (tstPt.Status == (int)TestPointStatus.Active || tstPt.Status == (int)TestPointStatus.Inactive) select tstPt.TestPointId).ToList();
                            // If the group has no Active or Inactive point, this parameter adds no
                            // rows at all.
                            for (int i = 0; i < testPointIds.Count; i++)
                            {
                                TestPointCustomParameterMapping testPointCustomParameterMapping2 = new TestPointCustomParameterMapping();
                                // Each copy takes a group member's id but the view model's
                                // organization and version.
                                testPointCustomParameterMapping2.TestPointId = testPointIds[i];
                                testPointCustomParameterMapping2.OrganizationId = testPointCustomParameterMapping.OrganizationId;
                                testPointCustomParameterMapping2.TestPointVersion = testPointCustomParameterMapping.TestPointVersion;
                                testPointCustomParameterMapping2.ParameterId = testPointCustomParameterMapping.ParameterId;
                                testPointCustomParameterMapping2.CategoryId = testPointCustomParameterMapping.CategoryId;
                                testPointCustomParameterMapping2.ParameterVersion = testPointCustomParameterMapping.ParameterVersion;
                                context.TestPointCustomParameterMapping.Add(testPointCustomParameterMapping2);
                            }
                        }
                    }

                    // When no test types are selected, the group's method mappings for this
                    // version end up removed with none added.
                    if (testPointViewModel.SelectedTestTypes != null && testPointViewModel.SelectedTestTypes.Count > 0)
                    {
                        foreach (int testType in testPointViewModel.SelectedTestTypes)
                        {
                            TestPointTestMethodMapping testPointTestMethodMapping = new TestPointTestMethodMapping();
                            decimal passValue = 0, failValue = 0, passThresholdValue = 0, failThresholdValue = 0;
                            testPointTestMethodMapping.TestPointId = testPointViewModel.TestPointId;
                            testPointTestMethodMapping.TestPointVersion = testPointViewModel.TestPointVersion;
                            testPointTestMethodMapping.TestMethodId = (short)testType;
                            testPointTestMethodMapping.OrganizationId = testPointViewModel.OrganizationId;
                            testPointTestMethodMapping.IsThresholdOverridden = testPointViewModel.IsThresholdOverridden[testType.ToString()];
                            if (testPointViewModel.SelectedTestTypePassValues != null && testPointViewModel.SelectedTestTypeFailValues != null)
                            {
                                if ((testPointViewModel.SelectedTestTypePassValues.Keys.Where(x => x == testType.ToString() && testPointViewModel.SelectedTestTypePassValues[testType.ToString()] != null && testPointViewModel.SelectedTestTypeFailValues[testType.ToString()] != null).ToList()).Count > 0)
                                {
                                    // Pass and fail strings are normalized and parsed once per
                                    // type, then reused for every point of the group.
                                    passValue = Convert.ToDecimal(testPointViewModel.SelectedTestTypePassValues[testType.ToString()]?.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                    failValue = Convert.ToDecimal(testPointViewModel.SelectedTestTypeFailValues[testType.ToString()]?.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                    if (testPointViewModel.SelectedTestTypePassThresholdMaxValues != null && testPointViewModel.SelectedTestTypeFailThresholdMinValues != null)
                                    {
                                        if (testPointViewModel.SelectedTestTypePassThresholdMaxValues.ContainsKey(testType.ToString()) && testPointViewModel.SelectedTestTypeFailThresholdMinValues.ContainsKey(testType.ToString()))
                                        {
                                            passThresholdValue = Convert.ToDecimal(testPointViewModel.SelectedTestTypePassThresholdMaxValues[testType.ToString()]?.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                            failThresholdValue = Convert.ToDecimal(testPointViewModel.SelectedTestTypeFailThresholdMinValues[testType.ToString()]?.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                        }
                                    }
                                }
                            }

                            // Each selected test method is added to every Active or Inactive point
                            // of the group, with the same thresholds for all of them.
                            var testPointIds = (from tstPt in context.TestPointMaster where tstPt.TestPointGroupId == testPointGroupId && (tstPt.Status == (int)TestPointStatus.Active || tstPt.Status == (int)TestPointStatus.Inactive) select tstPt.TestPointId).ToList();
                            // One mapping per group point, each with the same method id, version
                            // and threshold values.
                            for (int i = 0; i < testPointIds.Count; i++)
                            {
                                TestPointTestMethodMapping testPointTestMethodMapping2 = new TestPointTestMethodMapping();
                                testPointTestMethodMapping2.TestPointId = testPointIds[i];
                                testPointTestMethodMapping2.TestPointVersion = testPointTestMethodMapping.TestPointVersion;
                                testPointTestMethodMapping2.TestMethodId = testPointTestMethodMapping.TestMethodId;
                                // The current method version is looked up again for each point;
                                // the result depends only on organization and method, so it is the
                                // same every time.
                                OrganizationTestMethodVersions testMethodDetail = (from testMethodMaster in context.OrganizationTestMethodMaster.Where(expression => expression.OrganizationId == testPointTestMethodMapping.OrganizationId && (int)expression.TestMethodId == testPointTestMethodMapping.TestMethodId) from testMethodVersion in context.OrganizationTestMethodVersions.Where(expression => expression.OrganizationId == testPointTestMethodMapping.OrganizationId && (int)expression.TestMethodId == (int)testMethodMaster.TestMethodId && expression.IsCurrent == true) select testMethodVersion).ToList().FirstOrDefault();
                                testPointTestMethodMapping2.OrganizationId = testPointTestMethodMapping.OrganizationId;
                                testPointTestMethodMapping2.IsThresholdOverridden = testPointTestMethodMapping.IsThresholdOverridden;
                                // The storage rules match the single-point branch: override on,
                                // pass or fail nonzero, ThresholdType not 1, and max and min only
                                // when both are nonzero.
                                if (testPointTestMethodMapping.IsThresholdOverridden == true)
                                {
                                    if (passValue != 0 || failValue != 0)
                                    {
                                        if (testMethodDetail.ThresholdType != 1)
                                        {
                                            testPointTestMethodMapping2.ATPPassThreshold = passValue;
                                            testPointTestMethodMapping2.ATPFailThreshold = failValue;
                                            if (passThresholdValue != 0 && failThresholdValue != 0)
                                            {
                                                testPointTestMethodMapping2.PassThresholdMax = passThresholdValue;
                                                testPointTestMethodMapping2.FailThresholdMin = failThresholdValue;
                                            }
                                        }
                                    }
                                }

                                testPointTestMethodMapping2.ThresholdType = testMethodDetail.ThresholdType;
                                // Staged per point; for example, 2 selected types and 4 group
                                // points add 8 method rows.
                                context.TestPointTestMethodMapping.Add(testPointTestMethodMapping2);
                            }
                        }
                    }

                    TestPlanMaster tpm = new TestPlanMaster();
                    // Here the ids cover every rewritten group row, so every plan linked to any
                    // point of the group gets a new LastEditDate.
                    var associatedData = testPointslist.Select((TestPointMaster x) => x.TestPointId).ToList();
                    var listTestPlans = (from ex in context.TestPlanTestPointMapping where ex.OrganizationId == currentTestTestPointMaster.OrganizationId && associatedData.Contains(ex.TestPointId) select ex.TestPlanId).ToList();
                    foreach (int tpId in listTestPlans)
                    {
                        // As in the other branch, a missing plan row leaves tpm null and ends the
                        // call with -1.
                        tpm = (from expression in context.TestPlanMaster where expression.OrganizationId == currentTestTestPointMaster.OrganizationId && expression.TestPlanId == tpId select expression).FirstOrDefault();
                        tpm.LastEditDate = DateTime.UtcNow;
                    }
                }

                // Sites with a non-status-3 row for this point id, or for its group in all-sites
                // mode. Removable sites are those not
                // in SelectedLocationIds. For example, existing {10, 11, 12} and selected {11, 12,
                // 13} give {10}, and 13 is handled by the add loop below. A null
                // SelectedLocationIds makes Except throw, and the call returns -1.
                var existingLocations = (from tstPt in context.TestPointMaster where ((isToApplyChangesToAll && tstPt.TestPointGroupId == updatedTestPointGroupId) || (!isToApplyChangesToAll && tstPt.TestPointId == currentTestTestPointMaster.TestPointId)) && tstPt.Status != (int)TestPointStatus.Deleted select tstPt.LocationId).ToList();
                // Except returns each removable site once even if several rows share it; for
                // example, existing {10, 10, 11} and selected {11} give {10}.
                List<int> removableLocationIds = existingLocations.Except(testPointViewModel.SelectedLocationIds).ToList();
                // Holds pairs of removed point id and its new group id, filled only for split-off
                // points and read by the association checks after saving.
                List<Tuple<int, int>> removedTestPointGroupIds = new List<Tuple<int, int>>();
                if (removableLocationIds.Count() > 0)
                {
                    // The two removal blocks differ in the group id they scope by and in the
                    // status given to a split-off point.
                    if (isToApplyChangesToAll == false)
                    {
                        foreach (int locationId in removableLocationIds)
                        {
                            // In single-point mode the removal is scoped by the group id sent in
                            // the view model. In all-sites mode it is scoped by
                            // updatedTestPointGroupId.
                            var removableTestPoints = (from testpoints in context.TestPointMaster where testpoints.LocationId == locationId && testpoints.TestPointGroupId == testPointViewModel.TestPointGroupId select testpoints).ToList();
                            // Every row of that group at that site is matched, whatever its status
                            // or point id.
                            foreach (var removableTestPoint in removableTestPoints)
                            {
                                // A removed point at a site that still has active child locations
                                // is split into a new group and queued for the association check
                                // after saving. Otherwise it only gets status 3.
                                bool hasChildLocation = context.LocationMaster.Where(ex => ex.ParentLocationId == (int?)removableTestPoint.LocationId && ex.Status == (int)LocationStatus.Active).Any();
                                if (hasChildLocation)
                                {
                                    // In single-point mode a split-off point gets status 3 just
                                    // like one without children; only its group id differs.
                                    removableTestPoint.Status = 3;
                                    // The new group id is one above the highest id across all
                                    // organizations, or 0 when this organization has no grouped
                                    // rows. Max reads stored rows, so the new id is also kept above
                                    // the updated group id and any id already given in this call.
                                    removableTestPoint.TestPointGroupId = context.TestPointMaster.Where(ex => ex.TestPointGroupId != null && ex.OrganizationId == removableTestPoint.OrganizationId).Any() ? Math.Max(Math.Max(context.TestPointMaster.Max(ex => ex.TestPointGroupId), updatedTestPointGroupId), removedTestPointGroupIds.Select(t => t.Item2).DefaultIfEmpty(0).Max()) + 1 : 0;
                                    // For example, with a stored max of 41,
                                    // updatedTestPointGroupId 42 and no earlier split, the point
                                    // gets 43; recording 43 here makes a second split in this call
                                    // get 44.
                                    removedTestPointGroupIds.Add(new Tuple<int, int>(removableTestPoint.TestPointId, removableTestPoint.TestPointGroupId));
                                }
                                else
                                {
                                    removableTestPoint.Status = 3;
                                }

                                // These stamps apply to every removed row, split or not.
                                removableTestPoint.LastEditedBy = userId;
                                // Removed rows get local time from DateTime.Now, while the rows
                                // edited above get DateTime.UtcNow.
                                removableTestPoint.LastEditDate = DateTime.Now;
                                // Marked Modified so the status and group change are written by
                                // the single save below.
                                context.Entry(removableTestPoint).State = System.Data.Entity.EntityState.Modified;
                            }
                        }
                    }

                    // Runs instead of the block above when the flag is set.
                    if (isToApplyChangesToAll == true)
                    {
                        foreach (int locationId in removableLocationIds)
                        {
                            // Rows are matched by updatedTestPointGroupId, the group the edited
                            // rows end with, rather than by the view model's group id.
                            var removableTestPoints = (from testpoints in context.TestPointMaster where testpoints.LocationId == locationId && testpoints.TestPointGroupId == updatedTestPointGroupId select testpoints).ToList();
                            foreach (var removableTestPoint in removableTestPoints)
                            {
                                // The same child-location rule as in single-point mode decides
                                // whether the point is split off.
                                bool hasChildLocation = context.LocationMaster.Where(ex => ex.ParentLocationId == (int?)removableTestPoint.LocationId && ex.Status == (int)LocationStatus.Active).Any();
                                if (hasChildLocation)
                                {
                                    // In all-sites mode a split-off point becomes Inactive rather
                                    // than status 3.
                                    removableTestPoint.Status = (int)TestPointStatus.Inactive;
                                    // The same new-group rule as in single-point mode, so each
                                    // split in this call gets a higher id than the one before it.
                                    removableTestPoint.TestPointGroupId = context.TestPointMaster.Where(ex => ex.TestPointGroupId != null && ex.OrganizationId == removableTestPoint.OrganizationId).Any() ? Math.Max(Math.Max(context.TestPointMaster.Max(ex => ex.TestPointGroupId), updatedTestPointGroupId), removedTestPointGroupIds.Select(t => t.Item2).DefaultIfEmpty(0).Max()) + 1 : 0;
                                    removedTestPointGroupIds.Add(new Tuple<int, int>(removableTestPoint.TestPointId, removableTestPoint.TestPointGroupId));
                                }
                                else
                                {
                                    // Without active child locations the row gets status 3 in this
                                    // mode as well.
                                    removableTestPoint.Status = 3;
                                }

                                removableTestPoint.LastEditedBy = userId;
                                removableTestPoint.LastEditDate = DateTime.Now;
                                context.Entry(removableTestPoint).State = System.Data.Entity.EntityState.Modified;
                            }
                        }
                    }
                }

                // Holds the highest TestPointId in the table. Each new site takes the next value,
                // so with a max of 250 two new sites get 251 and 252. On an empty table Max throws
                // and the call returns -1. A max of 0 or less also ends the call with -1 before
                // saving.
                int newLocationId = (from tstPt in context.TestPointMaster select tstPt.TestPointId).Max();
                // Every selected site is visited; sites that already have a row are skipped by the
                // check below, so only new sites get a row and mappings. An empty selection adds
                // nothing.
                foreach (int locationId in testPointViewModel.SelectedLocationIds)
                {
                    // This is a staging copy and is never added to the context. Only some of its
                    // fields carry over to the new row. The new row is always Active, uses
                    // updatedTestPointGroupId, and does not take ImageLastEditedDate.
                    TestPointMaster associatedTestPoint = new TestPointMaster();
                    associatedTestPoint.OrganizationId = organizationId;
                    associatedTestPoint.TestPointId = testPointViewModel.TestPointId;
                    associatedTestPoint.TestPointGroupId = testPointViewModel.TestPointGroupId;
                    associatedTestPoint.TestPointVersion = testPointViewModel.TestPointVersion;
                    associatedTestPoint.LocationId = locationId;
                    associatedTestPoint.TestPointName = testPointViewModel.TestPointName;
                    associatedTestPoint.Status = testPointViewModel.Status;
                    associatedTestPoint.IsCurrent = testPointViewModel.IsCurrent;
                    associatedTestPoint.Description = testPointViewModel.Description;
                    associatedTestPoint.TestPointImage = testPointViewModel.TestPointImage;
                    associatedTestPoint.ImageLastEditedDate = testPointViewModel.ImageLastEditedDate;
                    associatedTestPoint.CreatedDate = testPointViewModel.CreatedDate;
                    // A site that already has a row in the updated group, or in single-point mode
                    // a row of the edited point (other than status 3), is
                    // left alone, so only new sites get rows. The lookup reads stored rows, so a
                    // location listed twice in SelectedLocationIds gets two new rows.
                    var checkTestPoint = (from tstPt in context.TestPointMaster where (tstPt.TestPointGroupId == updatedTestPointGroupId || (!isToApplyChangesToAll && tstPt.TestPointId == currentTestTestPointMaster.TestPointId)) && tstPt.LocationId == associatedTestPoint.LocationId && tstPt.Status != (int)TestPointStatus.Deleted select tstPt).Select(testpoints => testpoints).FirstOrDefault();
                    // A new row is built only when no row exists at this site; an existing row is
                    // left as it is.
                    if (checkTestPoint == null)
                    {
                        // checkTestPoint is reused as the new row that is staged below.
                        checkTestPoint = new TestPointMaster();
                        if (newLocationId > 0)
                        {
                            // The row's organization comes from the organizationId argument, while
                            // its mappings below use testPointViewModel.OrganizationId.
                            checkTestPoint.OrganizationId = associatedTestPoint.OrganizationId;
                            checkTestPoint.TestPointId = ++newLocationId;
                            // The new row takes the view model's version, so its mappings below
                            // share that version.
                            checkTestPoint.TestPointVersion = associatedTestPoint.TestPointVersion;
                            checkTestPoint.LocationId = associatedTestPoint.LocationId;
                            checkTestPoint.TestPointName = associatedTestPoint.TestPointName;
                            // New site rows always start Active, whatever status the view model
                            // carries.
                            checkTestPoint.Status = (int)TestPointStatus.Active;
                            checkTestPoint.IsCurrent = associatedTestPoint.IsCurrent;
                            checkTestPoint.Description = associatedTestPoint.Description;
                            checkTestPoint.TestPointImage = associatedTestPoint.TestPointImage;
                            // New rows join updatedTestPointGroupId, not the group id carried by
                            // the view model.
                            checkTestPoint.TestPointGroupId = updatedTestPointGroupId;
                            checkTestPoint.CreatedDate = associatedTestPoint.CreatedDate;
                            // CreatedBy is the editing user, while CreatedDate comes from the view
                            // model.
                            checkTestPoint.CreatedBy = userId;
                            // Staged as a new row and stored by the single save below.
                            context.TestPointMaster.Add(checkTestPoint);
                            // newLocationId is at least 1 before the increment, so the new id is
                            // at least 2 and this test always passes.
                            if (checkTestPoint.TestPointId != 1)
                            {
                                // This overwrites the caller's view model. The mappings below,
                                // later loop passes and the caller all see the id of the latest
                                // new site, not the edited point.
                                testPointViewModel.TestPointId = checkTestPoint.TestPointId;
                                // Each new site gets its own copy of the custom parameter
                                // mappings, keyed by its new id.
                                if (testPointViewModel.CustomParameterList.Count() > 0)
                                {
                                    foreach (var customParameter in testPointViewModel.CustomParameterList)
                                    {
                                        var testPointCustomParameterMapping = new TestPointCustomParameterMapping();
                                        // testPointViewModel.TestPointId now holds the new site's
                                        // id, so each mapping staged here belongs to that site.
                                        testPointCustomParameterMapping.TestPointId = testPointViewModel.TestPointId;
                                        testPointCustomParameterMapping.TestPointVersion = testPointViewModel.TestPointVersion;
                                        testPointCustomParameterMapping.OrganizationId = testPointViewModel.OrganizationId;
                                        testPointCustomParameterMapping.CategoryId = customParameter.CategoryId;
                                        testPointCustomParameterMapping.ParameterId = customParameter.ParameterId;
                                        testPointCustomParameterMapping.ParameterVersion = customParameter.ParameterVersion;

                                        var testPointCustomParameterMapping2 = new TestPointCustomParameterMapping();
                                        testPointCustomParameterMapping2.TestPointId = testPointCustomParameterMapping.TestPointId;
                                        testPointCustomParameterMapping2.OrganizationId = testPointCustomParameterMapping.OrganizationId;
                                        testPointCustomParameterMapping2.TestPointVersion = testPointCustomParameterMapping.TestPointVersion;
                                        testPointCustomParameterMapping2.ParameterId = testPointCustomParameterMapping.ParameterId;
                                        testPointCustomParameterMapping2.CategoryId = testPointCustomParameterMapping.CategoryId;
                                        testPointCustomParameterMapping2.ParameterVersion = testPointCustomParameterMapping.ParameterVersion;
                                        context.TestPointCustomParameterMapping.Add(testPointCustomParameterMapping2);
                                    }
                                }

                                // Each new site also gets one method mapping per selected type
                                // under its new id.
                                if (testPointViewModel.SelectedTestTypes != null && testPointViewModel.SelectedTestTypes.Count > 0)
                                {
                                    foreach (int testType in testPointViewModel.SelectedTestTypes)
                                    {
                                        TestPointTestMethodMapping testPointTestMethodMapping = new TestPointTestMethodMapping();
                                        decimal passValue = 0, failValue = 0, passThresholdValue = 0, failThresholdValue = 0;
                                        testPointTestMethodMapping.TestPointId = testPointViewModel.TestPointId;
                                        testPointTestMethodMapping.TestPointVersion = testPointViewModel.TestPointVersion;
                                        testPointTestMethodMapping.TestMethodId = (short)testType;
                                        testPointTestMethodMapping.OrganizationId = testPointViewModel.OrganizationId;
                                        testPointTestMethodMapping.IsThresholdOverridden = testPointViewModel.IsThresholdOverridden[testType.ToString()];
                                        if (testPointViewModel.SelectedTestTypePassValues != null && testPointViewModel.SelectedTestTypeFailValues != null)
                                        {
                                            if ((testPointViewModel.SelectedTestTypePassValues.Keys.Where(x => x == testType.ToString() && testPointViewModel.SelectedTestTypePassValues[testType.ToString()] != null && testPointViewModel.SelectedTestTypeFailValues[testType.ToString()] != null).ToList()).Count > 0)
                                            {
                                                // Values are parsed again for each new site and
                                                // type, with the same comma handling as in the
                                                // branches above.
                                                passValue = Convert.ToDecimal(testPointViewModel.SelectedTestTypePassValues[testType.ToString()]?.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                                failValue = Convert.ToDecimal(testPointViewModel.SelectedTestTypeFailValues[testType.ToString()]?.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                                if (testPointViewModel.SelectedTestTypePassThresholdMaxValues != null && testPointViewModel.SelectedTestTypeFailThresholdMinValues != null)
                                                {
                                                    if (testPointViewModel.SelectedTestTypePassThresholdMaxValues.ContainsKey(testType.ToString()) && testPointViewModel.SelectedTestTypeFailThresholdMinValues.ContainsKey(testType.ToString()))
                                                    {
                                                        passThresholdValue = Convert.ToDecimal(testPointViewModel.SelectedTestTypePassThresholdMaxValues[testType.ToString()]?.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                                        failThresholdValue = Convert.ToDecimal(testPointViewModel.SelectedTestTypeFailThresholdMinValues[testType.ToString()]?.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                                    }
                                                }
                                            }
                                        }

                                        var testPointTestMethodMapping2 = new TestPointTestMethodMapping();
                                        testPointTestMethodMapping2.TestPointId = testPointTestMethodMapping.TestPointId;
                                        testPointTestMethodMapping2.TestPointVersion = testPointTestMethodMapping.TestPointVersion;
                                        testPointTestMethodMapping2.TestMethodId = testPointTestMethodMapping.TestMethodId;
                                        // The same current-version lookup as above; a method
                                        // without a current version ends the call with -1.
                                        OrganizationTestMethodVersions testMethodDetail = (from testMethodMaster in context.OrganizationTestMethodMaster.Where(expression => expression.OrganizationId == testPointTestMethodMapping.OrganizationId && (int)expression.TestMethodId == testPointTestMethodMapping.TestMethodId) from testMethodVersion in context.OrganizationTestMethodVersions.Where(expression => expression.OrganizationId == testPointTestMethodMapping.OrganizationId && (int)expression.TestMethodId == (int)testMethodMaster.TestMethodId && expression.IsCurrent == true) select testMethodVersion).ToList().FirstOrDefault();
                                        testPointTestMethodMapping2.OrganizationId = testPointTestMethodMapping.OrganizationId;
                                        testPointTestMethodMapping2.IsThresholdOverridden = testPointTestMethodMapping.IsThresholdOverridden;
                                        if (testPointTestMethodMapping.IsThresholdOverridden == true)
                                        {
                                            if (passValue != 0 || failValue != 0)
                                            {
                                                if (testMethodDetail.ThresholdType != 1)
                                                {
                                                    testPointTestMethodMapping2.ATPPassThreshold = passValue;
                                                    testPointTestMethodMapping2.ATPFailThreshold = failValue;
                                                    // Here max and min are stored when either one is
                                                    // nonzero.
                                                    if (passThresholdValue != 0 || failThresholdValue != 0)
                                                    {
                                                        testPointTestMethodMapping2.PassThresholdMax = passThresholdValue;
                                                        testPointTestMethodMapping2.FailThresholdMin = failThresholdValue;
                                                    }
                                                }
                                            }
                                        }

                                        testPointTestMethodMapping2.ThresholdType = testMethodDetail.ThresholdType;
                                        // Staged like the others; for example, 2 new sites and 3
                                        // selected types add 6 method rows here.
                                        context.TestPointTestMethodMapping.Add(testPointTestMethodMapping2);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Returning here skips the save, so every edit staged so far is
                            // discarded when the finally block disposes the context, though the
                            // view model may already carry the id of an earlier new site.
                            return -1;
                        }
                    }
                }

                // One SaveChanges stores every edit, delete and insert above as a single unit. If
                // it throws, nothing is stored and the method returns -1.
                context.SaveChanges();
                // These checks run after saving, so they see the split group ids. Convert.ToInt16
                // passes 1 for all-sites mode and 0 for single-point mode.
                foreach (var removedTestPoint in removedTestPointGroupIds)
                {
                    // Checking any REST assctiation is exist or not with removed testpoint or its group
                    new TestPoint().CheckTestpointAssociation(organizationId, removedTestPoint.Item1, true, removedTestPoint.Item2, Convert.ToInt16(isToApplyChangesToAll));
                }

                // Updating REST when TP/TP GRP reference update
                foreach (var item in oldData)
                {
                    // Runs once per snapshot row, passing the values from before the edit:
                    // organization, point id, site, old name and old status.
                    string procName = "USP_UpdateAssocitedTestPointsWithTestPlan";

                    // A new command is built on the context's connection for each snapshot row.
                    var cmd = context.Database.Connection.CreateCommand();
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.CommandText = procName;
                    var parameter0 = cmd.CreateParameter();
                    parameter0.ParameterName = "@OrganizationId";
                    parameter0.Value = item.Item1;
                    var parameter1 = cmd.CreateParameter();
                    parameter1.ParameterName = "@TestPointId";
                    parameter1.Value = item.Item2;
                    var parameter2 = cmd.CreateParameter();
                    parameter2.ParameterName = "@LocationId";
                    parameter2.Value = item.Item3;
                    var parameter3 = cmd.CreateParameter();
                    parameter3.ParameterName = "@TestPointName";
                    parameter3.Value = item.Item4;
                    var parameter4 = cmd.CreateParameter();
                    parameter4.ParameterName = "@StatusOld";
                    // Item5 is the status cast to int when the snapshot was taken.
                    parameter4.Value = item.Item5;
                    cmd.Parameters.Add(parameter0);
                    cmd.Parameters.Add(parameter1);
                    cmd.Parameters.Add(parameter2);
                    cmd.Parameters.Add(parameter3);
                    cmd.Parameters.Add(parameter4);

                    // The connection is opened and closed once per snapshot row. The reader's rows
                    // are not read.
                    context.Database.Connection.Open();
                    // Only running the procedure matters; the empty try exists so the connection
                    // is closed in the finally even though nothing is read.
                    using (var reader = cmd.ExecuteReader())
                    {
                        try {
                        }
                        finally {
                            // The connection is closed inside the using block, before the reader
                            // itself is disposed.
                            context.Database.Connection.Close();
                        }
                    }
                }

                // Reached only when every save step and every procedure call succeeded.
                return 1;
            }
            catch (Exception e)
            {
                // Only InnerException is written to the trace; the outer exception's own message
                // is not traced.
                Trace.WriteLine(e.InnerException);
                // This also happens when a procedure call fails after SaveChanges succeeded, so -1
                // does not mean that nothing was stored.
                return -1;
            }
            finally
            {
                // context is always set before the try, so it is disposed on every path, including
                // both returns of -1 and the return of 1.
                if (context != null)
                {
                    context.Dispose();
                }
            }
        }
    }
}
