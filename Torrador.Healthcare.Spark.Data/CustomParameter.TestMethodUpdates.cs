/*
 * Applies a batch of edited organization test methods in one save, returning whether a name clash
 * stopped the batch and whether the first method has any test point mappings. For each item, the
 * stored master row and the stored current version are compared with the submitted current
 * version. When applicability changes, the master's type and order are also updated, and turning a
 * method off e-mails the managers of test points left without another applicable method. A changed
 * name or threshold setting (or, when applicability is unchanged, a changed range or order)
 * retires the stored version and adds a new one numbered one higher. All edits are tracked on one
 * DataModelContainer and written only by the single SaveChanges after the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using System.Data.Entity;
using System.Threading.Tasks;
using Torrador.Healthcare.Spark.Common;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class CustomParameter
    {
        /// <summary>
        /// Returns (true, false) as soon as CheckTestTypeExist reports a clash for any item.
        /// Otherwise it returns (false, x), where x tells whether any mapping rows exist for the
        /// first item's method id.
        /// </summary>
        public Tuple<bool, bool> UpdateTestMethods(List<OrganizationTestMethodMaster> testMethodViewModel, int userId)
        {
            // Stays false on the early return, because it is only set after the loop.
            bool assignedTestPoint = false;
            using (DataModelContainer context = new DataModelContainer())
            {
                // Collects test points whose managers are e-mailed when the method is turned off;
                // filled by the first query and topped up from the multi-mapped list.
                List<TestPointMaster> testPointListMappedSinglyTestMethodManualInActivated = new List<TestPointMaster>();
                // Holds test points whose point version also maps other methods; each is
                // re-checked below for applicable mappings.
                List<TestPointMaster> testPointListMappedSinglyTestMethodManualActivated = new List<TestPointMaster>();
                List<TestPointTestMethodMapping> mappedTestPoint;
                // Shared helper used for both the manager e-mails and the background notification.
                TestPoint tp = new TestPoint();
                List<int> newInactivatedTestPoints = new List<int>();
                // Every item is processed under the first item's organization; an empty list
                // throws here.
                int organizationId = testMethodViewModel[0].OrganizationId;
                for (int i = 0; i < testMethodViewModel.Count; i++)
                {
                    int testMethodId = testMethodViewModel[i].TestMethodId;
                    // The submitted values come from the first version flagged current; a later
                    // IsCurrent flag on the same item is ignored.
                    var testMethodVersioViewModel = testMethodViewModel[i].OrganizationTestMethodVersions.Where(x => x.IsCurrent == true).FirstOrDefault();
                    // A null LocationId is passed as 0.
                    if (CheckTestTypeExist(organizationId, testMethodId, testMethodVersioViewModel.TestMethodName, testMethodViewModel[i].LocationId??0))
                    {
                        // Returning here skips SaveChanges, so edits already tracked for earlier
                        // items are dropped when the context is disposed.
                        return new Tuple<bool, bool>(true, assignedTestPoint);
                    }
                    else
                    {
                        // The stored current version is the baseline for the change checks and
                        // supplies the number the next version is derived from.
                        var testMethodVersions = (from orgTestMethodMaster in context.OrganizationTestMethodMaster.Where(expression => expression.OrganizationId == organizationId && expression.TestMethodId == testMethodId)
                                                  from testMethodVersion in context.OrganizationTestMethodVersions.Where(expression => expression.OrganizationId == organizationId && expression.TestMethodId == orgTestMethodMaster.TestMethodId && expression.IsCurrent)
                                                  select testMethodVersion).FirstOrDefault();
                        var testMethodMaster = context.OrganizationTestMethodMaster.Where(expression => expression.OrganizationId == organizationId && expression.TestMethodId == testMethodId).FirstOrDefault();
                        // Branch taken when the submitted applicability differs from the stored
                        // one; otherwise only version fields and order are compared.
                        if (testMethodMaster.IsApplicable != testMethodViewModel[i].IsApplicable)
                        {
                            // Test points whose mapping group for (organization, point, point
                            // version) has exactly one row use this method as their only method.
                            // Trashed points are left out. The mappings are read in SQL and each
                            // one's group and point looked up in memory, as SQLite has no APPLY
                            // join.
                            testPointListMappedSinglyTestMethodManualInActivated = (from testPointMapped in context.TestPointTestMethodMapping.Where(mapping => mapping.OrganizationId == testMethodVersioViewModel.OrganizationId && mapping.TestMethodId == testMethodVersioViewModel.TestMethodId).AsEnumerable()
                                                                                    from singlyMappedtestpoints in context.TestPointTestMethodMapping.Where(testPoint => testPoint.OrganizationId == testMethodVersioViewModel.OrganizationId && testPoint.TestPointId == testPointMapped.TestPointId && testPoint.TestPointVersion == testPointMapped.TestPointVersion).GroupBy(testPoint => new { testPoint.OrganizationId, testPoint.TestPointId, testPoint.TestPointVersion }).Where(grp => grp.Count() == 1)
                                                                                    from testpoint in context.TestPointMaster.Where(tstPtMstr => tstPtMstr.OrganizationId == testMethodVersioViewModel.OrganizationId && tstPtMstr.TestPointId == testPointMapped.TestPointId && tstPtMstr.TestPointVersion == testPointMapped.TestPointVersion && tstPtMstr.Status != (int)TestPointStatus.Trashed)
                                                                                    select testpoint).ToList();
                            // Same shape as the query above but keeps groups with more than one
                            // row, giving points that also map other methods.
                            testPointListMappedSinglyTestMethodManualActivated = (from testPointMapped in context.TestPointTestMethodMapping.Where(mapping => mapping.OrganizationId == testMethodVersioViewModel.OrganizationId && mapping.TestMethodId == testMethodVersioViewModel.TestMethodId).AsEnumerable()
                                                                                  from singlyMappedtestpoints in context.TestPointTestMethodMapping.Where(testPoint => testPoint.OrganizationId == testMethodVersioViewModel.OrganizationId && testPoint.TestPointId == testPointMapped.TestPointId && testPoint.TestPointVersion == testPointMapped.TestPointVersion).GroupBy(testPoint => new { testPoint.OrganizationId, testPoint.TestPointId, testPoint.TestPointVersion }).Where(grp => grp.Count() > 1)
                                                                                  from testpoint in context.TestPointMaster.Where(tstPtMstr => tstPtMstr.OrganizationId == testMethodVersioViewModel.OrganizationId && tstPtMstr.TestPointId == testPointMapped.TestPointId && tstPtMstr.TestPointVersion == testPointMapped.TestPointVersion && tstPtMstr.Status != (int)TestPointStatus.Trashed)
                                                                                  select testpoint).ToList();
                            if (testPointListMappedSinglyTestMethodManualActivated.Count > 0)
                            {
                                foreach (TestPointMaster tstPoint in testPointListMappedSinglyTestMethodManualActivated)
                                {
                                    // Reads mapping rows for this point across all its versions,
                                    // with no organization filter, keeping those whose method is
                                    // marked applicable. The query runs against the database, so
                                    // it sees the stored applicability of the method being edited,
                                    // not the submitted value.
                                    mappedTestPoint = (from TPTM in context.TestPointTestMethodMapping.Where(ex => ex.TestPointId == tstPoint.TestPointId)
                                                       from OTM in context.OrganizationTestMethodMaster.Where(otm => otm.TestMethodId == TPTM.TestMethodId && otm.IsApplicable == true)
                                                       select TPTM).ToList();
                                    // A single applicable row means no other applicable method is
                                    // mapped. For example, if point P maps methods A and B and
                                    // only A is stored as applicable, the count is 1, so P is
                                    // added.
                                    if (mappedTestPoint.Count == 1)
                                    {
                                        testPointListMappedSinglyTestMethodManualInActivated.Add(tstPoint);
                                    }
                                }
                            }
                            // E-mails go out only when the method is being turned off; turning it
                            // on sends none even if the lists are filled.
                            if(testPointListMappedSinglyTestMethodManualInActivated.Count>0 && !testMethodViewModel[i].IsApplicable)
                            {
                                testPointListMappedSinglyTestMethodManualInActivated.ForEach(tstPoint => tp.SendEmailToTestPointManger(tstPoint, userId));
                            }
                            // These master edits are tracked even when the version check below
                            // skips to the next item, so they are still saved.
                            testMethodMaster.IsApplicable = testMethodViewModel[i].IsApplicable;
                            testMethodMaster.TestType = testMethodViewModel[i].TestType;
                            testMethodMaster.OrganizationId = organizationId;
                            testMethodMaster.EditedDate = DateTime.UtcNow;
                            testMethodMaster.EditedBy = userId;
                            testMethodMaster.Order = testMethodViewModel[i].Order;
                            // Continues to the next item when the name, both thresholds,
                            // PassThresholdMax, FailThresholdMin and ThresholdType all match the
                            // stored version.
                            if (!(testMethodVersions.TestMethodName != testMethodVersioViewModel.TestMethodName || testMethodVersions.PassThreshold != testMethodVersioViewModel.PassThreshold || testMethodVersions.FailThreshold != testMethodVersioViewModel.FailThreshold || testMethodVersions.PassThresholdMax != testMethodVersioViewModel.PassThresholdMax || testMethodVersions.FailThresholdMin != testMethodVersioViewModel.FailThresholdMin || testMethodVersions.ThresholdType != testMethodVersioViewModel.ThresholdType))
                            {
                                continue;
                            }
                            // The new version number is the stored one plus one; for example,
                            // stored version 3 yields version 4.
                            var newTestMethodVersion = setPropertiesToTestMethodVersion(testMethodVersioViewModel, ((short)(testMethodVersions.TestMethodVersion + 1)));
                            // The stored version is cleared as current so that, after the save,
                            // only the new row is current.
                            testMethodVersions.IsCurrent = false;
                            // For the temperature method, the unit comes from the location
                            // preference of the master's location and falls back to the
                            // organization configuration.
                            if (newTestMethodVersion.ShortName == "Temp")
                            {
                                var locationPreference = context.LocationPreference.Where(lp => lp.OrganizationId == organizationId && lp.LocationId == testMethodMaster.LocationId).FirstOrDefault();
                                if (locationPreference != null)
                                    newTestMethodVersion.UnitId = locationPreference.TemperatureUnit;
                                else
                                {
                                    var organizationConfig = context.OrganizationConfiguration.Where(expression => expression.OrganizationId == organizationId).FirstOrDefault();
                                    newTestMethodVersion.UnitId = organizationConfig.TemperatureUnit;
                                }
                            }
                            // For a pass range, all four threshold fields on the new version are
                            // cleared, whatever was submitted.
                            if (newTestMethodVersion.ThresholdType == (int)TestMethodThresholdType.PassRange)
                            {
                                newTestMethodVersion.PassThreshold = null;
                                newTestMethodVersion.FailThreshold = null;
                                newTestMethodVersion.PassThresholdMax = null;
                                newTestMethodVersion.FailThresholdMin = null;
                            }
                            // The new version is only tracked here; it is inserted by the
                            // SaveChanges after the loop.
                            context.OrganizationTestMethodVersions.Add(newTestMethodVersion);
                        }
                        else
                        {
                            // This branch compares MinRange and MaxRange instead of
                            // PassThresholdMax and FailThresholdMin, and includes Order. A change
                            // to Order alone therefore also produces a new version.
                            if (!(testMethodVersions.TestMethodName != testMethodVersioViewModel.TestMethodName || testMethodVersions.PassThreshold != testMethodVersioViewModel.PassThreshold || testMethodVersions.FailThreshold != testMethodVersioViewModel.FailThreshold || testMethodVersions.MinRange != testMethodVersioViewModel.MinRange || testMethodVersions.MaxRange != testMethodVersioViewModel.MaxRange || testMethodVersions.ThresholdType != testMethodVersioViewModel.ThresholdType || testMethodMaster.Order != testMethodViewModel[i].Order))
                            {
                                continue;
                            }
                            // When the submitted pass or fail threshold is missing, each mapping
                            // of this method whose threshold is not overridden is passed to
                            // ChangeTestPointVersion on the master.
                            if (testMethodVersioViewModel.PassThreshold == null || testMethodVersioViewModel.FailThreshold == null)
                            {
                                var result = context.TestPointTestMethodMapping.Where(mapping => mapping.OrganizationId == testMethodVersioViewModel.OrganizationId && mapping.TestMethodId == testMethodVersioViewModel.TestMethodId && mapping.IsThresholdOverridden == false).ToList();
                                result.ForEach(testPoint => testMethodMaster.ChangeTestPointVersion(testPoint));
                            }
                            var newTestMethodVersion = setPropertiesToTestMethodVersion(testMethodVersioViewModel, ((short)(testMethodVersions.TestMethodVersion + 1)));
                            testMethodVersions.IsCurrent = false;
                            if (newTestMethodVersion.ShortName == "Temp")
                            {
                                var locationPreference = context.LocationPreference.Where(lp => lp.OrganizationId == organizationId && lp.LocationId == testMethodMaster.LocationId).FirstOrDefault();
                                if (locationPreference != null)
                                    newTestMethodVersion.UnitId = locationPreference.TemperatureUnit;
                                else
                                {
                                    var organizationConfig = context.OrganizationConfiguration.Where(expression => expression.OrganizationId == organizationId).FirstOrDefault();
                                    newTestMethodVersion.UnitId = organizationConfig.TemperatureUnit;
                                }
                            }
                            // Only the edit stamp and order are changed on the master here;
                            // IsApplicable and TestType keep their stored values.
                            testMethodMaster.EditedDate = DateTime.UtcNow;
                            testMethodMaster.EditedBy = userId;
                            testMethodMaster.Order = testMethodViewModel[i].Order;
                            if (newTestMethodVersion.ThresholdType == (int)TestMethodThresholdType.PassRange)
                            {
                                newTestMethodVersion.PassThreshold = null;
                                newTestMethodVersion.FailThreshold = null;
                                newTestMethodVersion.PassThresholdMax = null;
                                newTestMethodVersion.FailThresholdMin = null;
                            }
                            context.OrganizationTestMethodVersions.Add(newTestMethodVersion);
                        }
                    }
                }
                // One save writes every item's master edits, retired versions and new versions
                // together.
                context.SaveChanges();
                if (newInactivatedTestPoints.Any())
                {
                    // The task is started and never awaited, so the notification runs in the
                    // background while the method returns.
                    Task task = new Task(() => tp.SendNotificationForDeactivatedTestPoints(newInactivatedTestPoints, userId));
                    task.Start();
                }
                // The list is known to be non-empty here, because indexing the first item on entry
                // would have thrown otherwise.
                var methodId = testMethodViewModel.FirstOrDefault().TestMethodId;
                // Counts mapping rows for the first method id without an organization filter. For
                // example, 2 rows makes the second result true and 0 makes it false.
                int TestPointCount = context.TestPointTestMethodMapping.Where(x => x.TestMethodId == methodId).Select(y => y.TestPointId).Count();
                assignedTestPoint = (TestPointCount > 0) ? true : false;
                return new Tuple<bool, bool>(false, assignedTestPoint);
            }
        }
    }
}
