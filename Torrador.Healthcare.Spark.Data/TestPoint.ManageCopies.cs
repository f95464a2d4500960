/*
 * Applies an edited test point to every stored copy with the same id and version, then matches the
 * locations that hold copies against the locations chosen in the view model. Copies are first
 * overwritten from the master and moved to a new group when their name or status changed. Copies
 * at locations no longer chosen are marked Removed or Declined, and each chosen location without a
 * copy gets a new row with a fresh test point id, along with duplicated custom parameter and test
 * method mappings. All edits share one context and are committed by a single SaveChanges, after
 * which follow-up methods receive a snapshot of the copies taken before any edit. The result is
 * the test point id for the last chosen location, or -1 on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using Model = Torrador.Healthcare.Spark.Model;
using System.Diagnostics;
using System.Transactions;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class TestPoint
    {
        #region <<Public Methods>>

        #region <<UpdateTestPointsLocation>>
        /// <summary>
        /// update and new version of testpoint
        /// done by manage copy form test point
        /// </summary>
        public int UpdateTestPointsLocation(TestPointMaster master, int userId, TestPointViewModel testPointViewModel, int organizationId)
        {
            // Stays -1 when SelectedLocationIds is empty, so the method then reports -1 even
            // though the other edits are saved.
            int returnvalue = -1;
            // Holds the group id given to the last copy handled in the first loop. It becomes the
            // group of every new copy and the floor for group ids given to retired copies, and
            // stays 0 when no stored row matches the master's id and version.
            int updatedTestPointGroupId = 0;
            // One context collects every change so that the single SaveChanges near the end
            // commits them together. The finally block disposes it on every path, and on the early
            // return that drops all unsaved changes.
            DataModelContainer context = new DataModelContainer();
            try
            {
                // Each tuple records organization, test point id, location, name and status as
                // read before this call changes them, and is passed to the follow-up methods after
                // the save.
                var AllLastUpdatedCopyOfTestPoint = new List<Tuple<int, int, int, string, int>>();
                var testpoints = new List<TestPointMaster>();
                // The edited test point's mappings are loaded into the view model here because
                // each new copy created later gets its own duplicate of this list.
                testPointViewModel.CustomParameterList = (from tpcpm in context.TestPointCustomParameterMapping
                                                          where tpcpm.OrganizationId == organizationId && testPointViewModel.TestPointId == tpcpm.TestPointId
                                                          && tpcpm.TestPointVersion == testPointViewModel.TestPointVersion
                                                          select tpcpm).ToList();

                // allcopy of TestPoint
                testpoints = (from tstPt in context.TestPointMaster where tstPt.TestPointId == master.TestPointId && tstPt.TestPointVersion == (int)master.TestPointVersion select tstPt).ToList();

                // Each stored row with the master's id and version is one copy, and each is
                // overwritten with the master's editable fields.
                for (int i = 0; i < testpoints.Count; i++)
                {
                    int testPointGroupId;
                    // The snapshot is taken before the fields below are overwritten, so it keeps
                    // the old name and status.
                    AllLastUpdatedCopyOfTestPoint.Add(new Tuple<int, int, int, string, int>(testpoints[i].OrganizationId, testpoints[i].TestPointId, testpoints[i].LocationId, testpoints[i].TestPointName, (int)testpoints[i].Status));
                    // A changed name or status moves the copy into a new group. Otherwise it takes
                    // the master's group.
                    if ((testpoints[i].TestPointName != master.TestPointName) || (testpoints[i].Status != master.Status))
                    {
                        // The maximum is read from saved rows across all organizations, so group
                        // ids set earlier in this loop are not counted. With a saved maximum of
                        // 41, the copy gets group 42.
                        testPointGroupId = context.TestPointMaster.Select(testpoints1 => testpoints1.TestPointGroupId).Max() + 1;
                        testpoints[i].TestPointGroupId = testPointGroupId;
                        updatedTestPointGroupId = testPointGroupId;
                    }
                    else
                    {
                        testPointGroupId = master.TestPointGroupId;
                        updatedTestPointGroupId = testPointGroupId;
                    }
                    // Assigned again after both branches so the row gets the value from whichever
                    // branch ran.
                    testpoints[i].TestPointGroupId = testPointGroupId;
                    testpoints[i].TestPointName = master.TestPointName;
                    testpoints[i].Status = master.Status;
                    testpoints[i].IsCurrent = master.IsCurrent;
                    testpoints[i].Description = master.Description;
                    testpoints[i].LastEditDate = DateTime.UtcNow;
                    testpoints[i].LastEditedBy = userId;
                    // Marking the entry Modified makes SaveChanges write the whole row.
                    context.Entry(testpoints[i]).State = System.Data.Entity.EntityState.Modified;
                }

                #region <<remove TestPlanMapping>>

                TestPlanMaster TestPlanUpdate = new TestPlanMaster();
                #region <<Update TestPlanTestPoints Mapping>>
                List<int> testPointIds = testpoints.Select(x => x.TestPointId).ToList();
                // Test plans in the master's organization that map any of these ids only get their
                // LastEditDate bumped here, and their mappings are left as they are.
                var AreadyUsedInTestPlanCopyOfTestPointList = context.TestPlanTestPointMapping.Where(ex => ex.OrganizationId == master.OrganizationId && testPointIds.Contains(ex.TestPointId)).Select(ex => ex.TestPlanId).ToList();
                foreach (var tpId in AreadyUsedInTestPlanCopyOfTestPointList)
                {
                    // FirstOrDefault yields null when no plan matches, and the assignment below
                    // then throws, which the catch turns into -1.
                    TestPlanUpdate = (context.TestPlanMaster.Where(expression => expression.OrganizationId == master.OrganizationId
                                        && expression.TestPlanId == tpId).FirstOrDefault());
                    TestPlanUpdate.LastEditDate = System.DateTime.UtcNow;
                }
                #endregion
                // Lists the locations that hold a non-deleted row in the master's group, read from
                // saved data, so group ids changed above are not yet seen. No organization filter
                // applies.
                List<int> previousLocations = context.TestPointMaster.Where(tstPt => tstPt.TestPointGroupId == master.TestPointGroupId
               && (int)tstPt.Status != (int)TestPointStatus.Deleted).Select(x => x.LocationId).ToList();

                // For example, previous locations {3, 5, 8} and selected {5, 9} leave {3, 8} to be
                // retired.
                List<int> RemovedPrevLocations = previousLocations.Except(testPointViewModel.SelectedLocationIds).ToList();
                if (RemovedPrevLocations.Count() > 0)
                {
                    // Starts from the group given to the edited copies so every id handed out
                    // below is above it.
                    int lastGivenGroupId = updatedTestPointGroupId;
                    foreach (int locationId in RemovedPrevLocations)
                    {
                        // Deleted rows at the location are included here, unlike in the
                        // previous-location query.
                        List<TestPointMaster> removableTestPoints = context.TestPointMaster.Where(tstPt => tstPt.LocationId == locationId && tstPt.TestPointGroupId == master.TestPointGroupId).Select(testpoint => testpoint).ToList();

                        foreach (TestPointMaster removableTestPoint in removableTestPoints)
                        {
                            // If the location is the parent of at least one active location, the
                            // copy is marked Removed and moved to its own group. Otherwise it is
                            // Declined and keeps its group.
                            if (context.LocationMaster.Any(ex => ex.ParentLocationId == removableTestPoint.LocationId && ex.Status == (int)LocationStatus.Active))
                            {
                                removableTestPoint.Status = ((short)(TestPointStatus.Removed));

                                int TestPointGroupId;
                                // Zero is used when the organization has no test point with a
                                // nonzero group. Otherwise the next id comes from the maximum
                                // across all organizations, kept above the group id given to the
                                // edited copies and any id already given in this call.
                                if (!context.TestPointMaster.Any(ex => ex.TestPointGroupId != 0 && ex.OrganizationId == removableTestPoint.OrganizationId))
                                {
                                    TestPointGroupId = 0;
                                }
                                else
                                {
                                    // For example, with a saved maximum of 40 and lastGivenGroupId
                                    // of 42, this copy gets 43 and the next removed copy gets 44.
                                    TestPointGroupId = Math.Max(context.TestPointMaster.Max(ex => ex.TestPointGroupId), lastGivenGroupId) + 1;
                                    lastGivenGroupId = TestPointGroupId;
                                }
                                removableTestPoint.TestPointGroupId = TestPointGroupId;
                            }
                            else
                            {
                                removableTestPoint.Status = ((short)(TestPointStatus.Declined));
                            }
                            removableTestPoint.LastEditedBy = userId;
                            removableTestPoint.LastEditDate = System.DateTime.UtcNow;
                            // These rows are already tracked, and setting Modified makes
                            // SaveChanges write the whole row.
                            context.Entry(removableTestPoint).State = System.Data.Entity.EntityState.Modified;
                        }
                    }
                }
                #endregion <<Update TestPlanTestPoints Mapping>>

                #region <<new Testpoint>>
                // Takes the highest test point id in the whole table, across organizations. Each
                // new copy takes the next value by pre-increment, so ids given in this call do not
                // repeat.
                var testPointId = context.TestPointMaster.Select(x => x.TestPointId).Max();

                // Runs one pass per chosen location. returnvalue is overwritten each time, so the
                // result is the id found or created for the last location.
                foreach (int locationId in testPointViewModel.SelectedLocationIds)
                {
                    // This object is never added to the context. It only gathers view model values
                    // for the lookup and for building a new copy.
                    TestPointMaster testPointMaster = new TestPointMaster();
                    {
                        testPointMaster.OrganizationId = testPointViewModel.OrganizationId;
                        testPointMaster.TestPointId = testPointViewModel.TestPointId;
                        testPointMaster.TestPointGroupId = testPointViewModel.TestPointGroupId;
                        testPointMaster.TestPointVersion = testPointViewModel.TestPointVersion;
                        testPointMaster.LocationId = locationId;
                        testPointMaster.TestPointName = testPointViewModel.TestPointName;
                        testPointMaster.Status = testPointViewModel.Status;
                        testPointMaster.IsCurrent = testPointViewModel.IsCurrent;
                        testPointMaster.Description = testPointViewModel.Description;
                        testPointMaster.CreatedDate = testPointViewModel.CreatedDate;
                        testPointMaster.CreatedBy = testPointViewModel.CreatedBy;
                        testPointMaster.IsImported = testPointViewModel.IsImported;
                        testPointMaster.ImportId = testPointViewModel.ImportId;
                        testPointMaster.TestPointImage = testPointViewModel.TestPointImage;
                        testPointMaster.ImageLastEditedDate = testPointViewModel.ImageLastEditedDate;
                    }
                    // Matches on the view model's group id and location, skips deleted rows, and
                    // reads saved rows only.
                    var AreadyCopiedTestPoint = context.TestPointMaster.Where(tstPt => tstPt.TestPointGroupId == testPointMaster.TestPointGroupId && tstPt.LocationId == testPointMaster.LocationId && (int)tstPt.Status != (int)TestPointStatus.Deleted).ToList().FirstOrDefault();

                    #region New copy Of Test Point
                    if (AreadyCopiedTestPoint == null)
                    {
                        AreadyCopiedTestPoint = new TestPointMaster();
                        // A maximum of zero or below ends the call with -1 before SaveChanges, so
                        // nothing changed in this call is stored.
                        if (testPointId <= 0)
                        {
                            return -1;
                        }
                        else
                        {
                            {
                                //Testpoint
                                AreadyCopiedTestPoint.OrganizationId = testPointMaster.OrganizationId;
                                // For example, with a maximum of 120, the first new copy gets 121
                                // and the next one 122.
                                AreadyCopiedTestPoint.TestPointId = ++testPointId;
                                AreadyCopiedTestPoint.TestPointVersion = testPointMaster.TestPointVersion;
                                AreadyCopiedTestPoint.LocationId = testPointMaster.LocationId;
                                AreadyCopiedTestPoint.TestPointName = testPointMaster.TestPointName;
                                // New copies start Active whatever status the view model holds.
                                AreadyCopiedTestPoint.Status = ((short)(TestPointStatus.Active));
                                AreadyCopiedTestPoint.IsCurrent = testPointMaster.IsCurrent;
                                AreadyCopiedTestPoint.Description = testPointMaster.Description;
                                // The new copy joins the group given to the edited copies, not the
                                // view model's group.
                                AreadyCopiedTestPoint.TestPointGroupId = updatedTestPointGroupId;
                                AreadyCopiedTestPoint.CreatedDate = testPointMaster.CreatedDate;
                                AreadyCopiedTestPoint.CreatedBy = testPointMaster.CreatedBy;
                                AreadyCopiedTestPoint.IsImported = testPointMaster.IsImported;
                                AreadyCopiedTestPoint.ImportId = testPointMaster.ImportId;
                                AreadyCopiedTestPoint.TestPointImage = testPointMaster.TestPointImage;
                                AreadyCopiedTestPoint.ImageLastEditedDate = testPointMaster.ImageLastEditedDate;
                                AreadyCopiedTestPoint.LastEditDate = DateTime.UtcNow;
                                AreadyCopiedTestPoint.LastEditedBy = userId;
                                context.TestPointMaster.Add(AreadyCopiedTestPoint);
                            }
                            if (AreadyCopiedTestPoint.TestPointId != 1)
                            {
                                // The view model's id is replaced with the new copy's id so that
                                // the mappings below are keyed to the new row.
                                testPointViewModel.TestPointId = AreadyCopiedTestPoint.TestPointId;
                                if (testPointViewModel.CustomParameterList.Count() > 0)
                                {
                                    // Each custom parameter mapping loaded at the start is
                                    // duplicated under the new id and the view model's version.
                                    foreach (TestPointCustomParameterMapping customMapping in testPointViewModel.CustomParameterList)
                                    {
                                        var test = new TestPointCustomParameterMapping();
                                        test.TestPointId = testPointViewModel.TestPointId;
                                        test.TestPointVersion = testPointViewModel.TestPointVersion;
                                        test.OrganizationId = testPointMaster.OrganizationId;
                                        test.CategoryId = customMapping.CategoryId;
                                        test.ParameterId = customMapping.ParameterId;
                                        test.ParameterVersion = customMapping.ParameterVersion;

                                        {
                                            var expression = new TestPointCustomParameterMapping();
                                            expression.TestPointId = test.TestPointId;
                                            expression.OrganizationId = test.OrganizationId;
                                            expression.TestPointVersion = test.TestPointVersion;
                                            expression.ParameterId = test.ParameterId;
                                            expression.CategoryId = test.CategoryId;
                                            expression.ParameterVersion = test.ParameterVersion;
                                            context.TestPointCustomParameterMapping.Add(expression);
                                        }
                                    }
                                }
                                // A null or empty list adds no test method mappings.
                                if (testPointViewModel.SelectedTestTypes != null && testPointViewModel.SelectedTestTypes.Count > 0)
                                {
                                    foreach (int TestMethodId in testPointViewModel.SelectedTestTypes)
                                    {
                                        var testPointTestMethodMapping = new TestPointTestMethodMapping();
                                        testPointTestMethodMapping.TestPointId = testPointViewModel.TestPointId;
                                        testPointTestMethodMapping.TestPointVersion = testPointViewModel.TestPointVersion;
                                        testPointTestMethodMapping.TestMethodId = (short)TestMethodId;
                                        testPointTestMethodMapping.OrganizationId = testPointViewModel.OrganizationId;
                                        // The override flags are keyed by the method id as text,
                                        // such as "7". A missing key throws, and the call then
                                        // returns -1.
                                        testPointTestMethodMapping.IsThresholdOverridden = testPointViewModel.IsThresholdOverridden[TestMethodId.ToString()];
                                        {
                                            var expression = new TestPointTestMethodMapping();
                                            expression.TestPointId = testPointTestMethodMapping.TestPointId;
                                            expression.TestPointVersion = testPointTestMethodMapping.TestPointVersion;
                                            expression.TestMethodId = testPointTestMethodMapping.TestMethodId;
                                            // Finds the organization's current version of this
                                            // test method, whose ThresholdType is copied onto the
                                            // mapping below.
                                            var currentTestMethodVersion = context.OrganizationTestMethodMaster.Where(expressionvalue => expressionvalue.OrganizationId == testPointTestMethodMapping.OrganizationId && expressionvalue.TestMethodId == (int)testPointTestMethodMapping.TestMethodId).SelectMany(testMethodMaster => context.OrganizationTestMethodVersions.Where(testMethodVersion => testMethodVersion.OrganizationId == testPointTestMethodMapping.OrganizationId && testMethodVersion.TestMethodId == testMethodMaster.TestMethodId && testMethodVersion.IsCurrent == true)).ToList().FirstOrDefault();

                                            expression.OrganizationId = testPointTestMethodMapping.OrganizationId;
                                            expression.IsThresholdOverridden = testPointTestMethodMapping.IsThresholdOverridden;
                                            if (expression.IsThresholdOverridden)
                                            {
                                                // Commas become dots and parsing uses invariant
                                                // culture, so "12,5" and "12.5" both give 12.5. Pass
                                                // and fail thresholds are set only when the override
                                                // flag is true.
                                                expression.ATPPassThreshold = Convert.ToDecimal(testPointViewModel.SelectedTestTypePassValues[TestMethodId.ToString()].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                                expression.ATPFailThreshold = Convert.ToDecimal(testPointViewModel.SelectedTestTypeFailValues[TestMethodId.ToString()].Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                                            }
                                            // When no current version record is found,
                                            // currentTestMethodVersion is null, this line throws,
                                            // and the call returns -1.
                                            expression.ThresholdType = currentTestMethodVersion.ThresholdType;
                                            context.TestPointTestMethodMapping.Add(expression);
                                        }

                                    }
                                }
                            }
                            // The new id becomes the result for this pass and is replaced again if
                            // more locations follow.
                            returnvalue = (AreadyCopiedTestPoint.TestPointId);
                        }
                    }
                    else
                    {
                        // An existing copy at this location is kept unchanged, and its id becomes
                        // the result for this pass.
                        returnvalue = AreadyCopiedTestPoint.TestPointId;
                    }
                    #endregion
                }
                #endregion <<New copy of Test Point>>

                // Commits the edited copies, plan dates, retired copies and new copies with their
                // mappings in one call.
                context.SaveChanges();
                // These follow-up methods run only after the save succeeds, and they take the
                // snapshot gathered before the edits.
                UpdateAllCopiesOfTestPoint(AllLastUpdatedCopyOfTestPoint);
                UpdateTestPlanStatus(organizationId, userId);
                RemoveTestPlanMapping(AllLastUpdatedCopyOfTestPoint);
                return returnvalue;
            }
            catch (Exception exception)
            {
                // Only the inner exception goes to the trace. A failure in the follow-up methods
                // also returns -1, although the changes saved above stay stored.
                Trace.WriteLine(exception.InnerException);
                return -1;
            }
            finally
            {
                if (context != null)
                {
                    context.Dispose();
                }
            }
        }
        #endregion<<UpdateTestPoints>>
        #endregion<<PublicMethods>>
    }
}
