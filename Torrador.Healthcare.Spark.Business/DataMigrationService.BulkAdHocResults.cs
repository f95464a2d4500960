/*
 * Turns a batch of imported test-result rows into one unplanned test plan result and saves it.
 * Each row becomes a result, and a second retest result when the row carries a retest. Each result
 * gets a test method looked up from the organization's methods and up to three custom parameters
 * matched by name. Once all rows are built, results are numbered in ResultDate order so each
 * retest directly follows its original, and each row's parameter mappings take its original's
 * number. The plan and the flattened mappings are saved through DataMigration, then test order is
 * updated; any exception while building becomes one fatal log entry and the save is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Diagnostics;
using FileHelpers;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Entities;

namespace Torrador.Healthcare.Spark.Business
{
    public partial class DataMigrationService : IDataMigrationService
    {
        /// <summary>
        /// Reports through the returned log entries rather than by throwing: one fatal entry if
        /// building fails, or one success entry once a plan was built. With an empty list no plan
        /// is built, the save is still called with an empty plan list, and the returned list is
        /// empty.
        /// </summary>
        private List<ImportLogContainer> AddBulkAdHocResults(List<TestResultImport> importData)
        {
            var importResult = new List<ImportLogContainer>();
            var successCount = 0;

            // Serves the user-name lookup here and both saves at the end.
            var dm = new DataMigration();

            var parameterMapping = new List<TestResultCustomParameterMapping>();

            object syncRoot = new Object();
            object addTestPointThreadLock = new Object();

            #region Get parameter mapping defaults
            // Keeps only parameters that have at least one version, each reduced to its category,
            // id, and the version and name of the last entry in its version collection; row
            // parameter names are matched against that name.
            var orgParametersSimplified = OrgCustomParameters.Where(x => x.OrganizationCustomParameterVersions.Count > 0)
                .Select(x => new
                {
                    catId = x.OrganizationCategoryId,
                    paramId = x.ParameterId,
                    version = x.OrganizationCustomParameterVersions.LastOrDefault().ParameterVersion,
                    name = x.OrganizationCustomParameterVersions.LastOrDefault().ParameterName
                }).ToList();
            #endregion

            // Looked up once and stamped as ResultTakenByName on every result.
            var userName = dm.GetUserName(UserId);

            AdhocTestPlanResult adHocTestPlanResult = null;

            // Each entry pairs a plan with the parameter mappings of all its rows; this method
            // adds at most one entry.
            List<KeyValuePair<AdhocTestPlanResult, List<TestResultCustomParameterMapping>>> testPlan = 
                new List<KeyValuePair<AdhocTestPlanResult, List<TestResultCustomParameterMapping>>>();

            // Key is the row's original result, Value its retest or null. It stays null until the
            // first row is read, which the later check relies on to detect that there were no
            // rows.
            List<KeyValuePair<AdhocTestPointResult, AdhocTestPointResult>> testResults = null;
            AdhocTestPointResult adHocTestPointResult = null;
            AdhocTestPointResult retest = null;
            OrganizationTestMethodMaster testMethod = null;
            // Each row's parameter mappings, kept with the row's result until it is numbered.
            var rowParameters = new Dictionary<AdhocTestPointResult, List<TestResultCustomParameterMapping>>();
            try
            {
                importData.ForEach(x =>
                {
                    testResults = testResults ?? new List<KeyValuePair<AdhocTestPointResult, AdhocTestPointResult>>();
                    // Cleared for every row so that a retest built for an earlier row cannot be
                    // paired with this one.
                    retest = null;
                    // ResultValue falls back to 0 when the row has none. UtcResultDate is the
                    // entered ResultDate read in the user's time zone and converted to UTC, while
                    // ResultDate keeps the entered value. TestPointId 0 and version 1 are used
                    // because no planned test point exists.
                    adHocTestPointResult = new AdhocTestPointResult
                    {
                        ATPFailThreshold = x.FailThreshold.HasValue ? (decimal?)x.FailThreshold.Value : null,
                        ATPPassThreshold = x.PassThreshold.HasValue ? (decimal?)x.PassThreshold.Value : null,
                        CreatedBy = UserId,
                        CreatedDate = DateTime.UtcNow,
                        ResultTakenByName = userName,
                        IsAdhoc = true,
                        IsEdited = false,
                        IsRetest = false,
                        LastEditedBy = null,
                        Result = x.Result,
                        ResultDate = x.ResultDate.HasValue ? x.ResultDate : null,
                        UtcResultDate = x.ResultDate.HasValue ? (DateTime?) TimeZoneInfo.ConvertTimeToUtc(x.ResultDate.Value, UserTimeZone): null,
                        ResultTakenBy = UserId,
                        ResultValue = x.ResultValue.HasValue ? x.ResultValue.Value : 0,
                        TestPointVersion = 1,
                        TestPointId = 0,
                        TestPointName = x.TestPointName,
                        CapaComments = x.ResultComment,
                        Is3MSwab = NG3Compatible
                    };

                    if (x.RetestResult.HasValue)
                    {
                        // The retest copies thresholds, test point name and comment from the row
                        // and takes only its result, value and date from the retest columns;
                        // IsRetest true marks it as the linked second measurement.
                        retest = new AdhocTestPointResult
                        {
                            ATPFailThreshold = x.FailThreshold.HasValue ? (decimal?)x.FailThreshold.Value : null,
                            ATPPassThreshold = x.PassThreshold.HasValue ? (decimal?)x.PassThreshold.Value : null,
                            CreatedBy = UserId,
                            CreatedDate = DateTime.UtcNow,
                            ResultTakenByName = userName,
                            IsAdhoc = true,
                            IsEdited = false,
                            IsRetest = true,
                            LastEditedBy = null,
                            Result = x.RetestResult,
                            ResultDate = x.RetestResultDate.HasValue ? x.RetestResultDate : null,
                            UtcResultDate = x.RetestResultDate.HasValue ? (DateTime?) TimeZoneInfo.ConvertTimeToUtc(x.RetestResultDate.Value, UserTimeZone) : null,
                            ResultTakenBy = UserId,
                            ResultValue = x.RetestResultValue.HasValue ? x.RetestResultValue.Value : 0,
                            TestPointVersion = 1,
                            TestPointId = 0,
                            TestPointName = x.TestPointName,
                            CapaComments = x.ResultComment,
                            Is3MSwab = NG3Compatible
                        };
                    }

                    testMethod = null;
                    // A new list for each row, because this list object is stored in rowParameters
                    // below and must not be shared between rows.
                    parameterMapping = new List<TestResultCustomParameterMapping>();

                    #region Parameter #1
                    // Names match ignoring case, and a name with no match is skipped without a log
                    // entry. MeasurementId 1 is overwritten during numbering below. The same steps
                    // repeat for parameters 2 and 3, so a row gets zero to three mappings.
                    if (!string.IsNullOrEmpty(x.Parameter1))
                    {
                        var param1Data = orgParametersSimplified.FirstOrDefault(y => y.name.ToLower() == x.Parameter1.ToLower());
                        if (param1Data != null)
                        {
                            parameterMapping.Add(new TestResultCustomParameterMapping {
                                MeasurementId = 1,
                                OrganizationCategoryId = param1Data.catId,
                                ParameterId = (short) param1Data.paramId,
                                ParameterVersion = param1Data.version
                            });
                        }
                    }
                    #endregion
                    #region Parameter #2
                    if (!string.IsNullOrEmpty(x.Parameter2))
                    {
                        var param1Data = orgParametersSimplified.FirstOrDefault(y => y.name.ToLower() == x.Parameter2.ToLower());
                        if (param1Data != null)
                        {
                            parameterMapping.Add(new TestResultCustomParameterMapping
                            {
                                MeasurementId = 1,
                                OrganizationCategoryId = param1Data.catId,
                                ParameterId = (short)param1Data.paramId,
                                ParameterVersion = param1Data.version
                            });
                        }
                    }
                    #endregion
                    #region Parameter #3
                    if (!string.IsNullOrEmpty(x.Parameter3))
                    {
                        var param1Data = orgParametersSimplified.FirstOrDefault(y => y.name.ToLower() == x.Parameter3.ToLower());
                        if (param1Data != null)
                        {
                            parameterMapping.Add(new TestResultCustomParameterMapping
                            {
                                MeasurementId = 1,
                                OrganizationCategoryId = param1Data.catId,
                                ParameterId = (short)param1Data.paramId,
                                ParameterVersion = param1Data.version
                            });
                        }
                    }
                    #endregion

                    #region Get test method
                    // Product names map to a method short name: Aqua-Trace Total and AQT200 to
                    // AQT, Aqua-Trace Free and AQF100 to AQF, and UXL100, ATP or any other value,
                    // null included, to UXL100. The lookup reads each method's current version; a
                    // method with no current version throws here, and that ends in the fatal log
                    // entry.
                    switch (x.TestMethod)
                    {
                        case "Aqua-Trace Total":
                            testMethod = OrgTestMethods.FirstOrDefault(tm => tm.OrganizationTestMethodVersions.FirstOrDefault(tv => tv.IsCurrent).ShortName == "AQT");
                            break;

                        case "Aqua-Trace Free":
                            testMethod = OrgTestMethods.FirstOrDefault(tm => tm.OrganizationTestMethodVersions.FirstOrDefault(tv => tv.IsCurrent).ShortName == "AQF");
                            break;

                        case "AQF100":
                            testMethod = OrgTestMethods.FirstOrDefault(tm => tm.OrganizationTestMethodVersions.FirstOrDefault(tv => tv.IsCurrent).ShortName == "AQF");
                            break;

                        case "AQT200":
                            testMethod = OrgTestMethods.FirstOrDefault(tm => tm.OrganizationTestMethodVersions.FirstOrDefault(tv => tv.IsCurrent).ShortName == "AQT");
                            break;

                        case "UXL100":
                            testMethod = OrgTestMethods.FirstOrDefault(tm => tm.OrganizationTestMethodVersions.FirstOrDefault(tv => tv.IsCurrent).ShortName == "UXL100");
                            break;

                        case "ATP":
                        default:
                            testMethod = OrgTestMethods.FirstOrDefault(tm => tm.OrganizationTestMethodVersions.FirstOrDefault(tv => tv.IsCurrent).ShortName == "UXL100");
                            break;
                    }
                    // When no method matches, the method fields keep their defaults and the row is
                    // still imported.
                    if (testMethod != null)
                    {
                        adHocTestPointResult.TestMethodId = testMethod.TestMethodId;
                        adHocTestPointResult.TestMethodVersion = testMethod.OrganizationTestMethodVersions.FirstOrDefault(tm => tm.IsCurrent).TestMethodVersion;
                        adHocTestPointResult.TestMethodName = testMethod.OrganizationTestMethodVersions.FirstOrDefault(tm => tm.IsCurrent).TestMethodName;

                        // The retest always carries the same method as its original.
                        if (x.RetestResult.HasValue)
                        {
                            retest.TestMethodId = testMethod.TestMethodId;
                            retest.TestMethodVersion = testMethod.OrganizationTestMethodVersions.FirstOrDefault(tm => tm.IsCurrent).TestMethodVersion;
                            retest.TestMethodName = testMethod.OrganizationTestMethodVersions.FirstOrDefault(tm => tm.IsCurrent).TestMethodName;
                        }
                    }
                    #endregion
                    #region Set Location

                        // Every result gets location id 0, the name UNPLANNED TEST and
                        // resultTimezone as its zone name; the plan's LocationId is read from the
                        // first of these results.
                        adHocTestPointResult.TestPointLocationId = 0;
                        adHocTestPointResult.LocationName = "UNPLANNED TEST";
                        adHocTestPointResult.TimeZoneName = resultTimezone;

                        if (x.RetestResult.HasValue)
                        {
                            retest.TestPointLocationId = 0;
                            retest.LocationName = "UNPLANNED TEST";
                            retest.TimeZoneName = resultTimezone;
                        }

                        #endregion

                    // The pair and the parameter list are stored together, keyed by the same
                    // result object that numbering later walks, so the lookup by x.Key below finds
                    // this row's list.
                    lock (addTestPointThreadLock)
                    {
                        testResults.Add(new KeyValuePair<AdhocTestPointResult, AdhocTestPointResult>(adHocTestPointResult, retest));
                        rowParameters.Add(adHocTestPointResult, parameterMapping);
                    }
                });

                // One counter is shared by originals and retests, so their numbers interleave.
                short measurementId = 1;
                if (testResults != null && testResults.Count > 0)
                {
                    // Ordering uses only the original's ResultDate; rows without a date sort first
                    // and ties keep file order. Example: row A dated 09:00 with a retest and row B
                    // dated 08:00 without one give B number 1, A number 2 and A's retest number 3
                    // with OriginalAdhocMeasurementId 2; B's parameters get 1 and A's get 2.
                    testResults.OrderBy(x => x.Key.ResultDate).ToList().ForEach(x =>
                    {
                        x.Key.AdhocMeasurementId = measurementId++;
                        // The row's parameters belong to its original measurement, not to the retest.
                        rowParameters[x.Key].ForEach(p => p.MeasurementId = x.Key.AdhocMeasurementId);
                        if (x.Value != null)
                        {
                            x.Value.AdhocMeasurementId = measurementId++;
                            x.Value.OriginalAdhocMeasurementId = x.Key.AdhocMeasurementId;
                        }
                    });

                    // The plan lists all originals first and then all retests, not in numbering
                    // order.
                    var plannedTestPointRes = testResults.Select(x => x.Key).ToList();
                    plannedTestPointRes.AddRange(testResults.Where(x => x.Value != null).Select(x => x.Value));

                    // OpenedDate is the earliest row ResultDate converted from the user's zone to
                    // UTC, or the current UTC time when no row has a date; retest dates are not
                    // considered. For rows dated 08:00 and 09:00 it is 08:00 in the user's zone,
                    // as UTC.
                    adHocTestPlanResult = new AdhocTestPlanResult
                    {                        
                        LocationId = plannedTestPointRes.FirstOrDefault().TestPointLocationId,
                        LocationVersion = 1,
                        DeviceId = "",
                        OpenedBy = UserId,
                        OpenedDate = importData.Any(x => x.ResultDate.HasValue) ? TimeZoneInfo.ConvertTimeToUtc(importData.Where(x => x.ResultDate.HasValue).Min(x => x.ResultDate.Value), UserTimeZone) : DateTime.UtcNow,
                        OrganizationId = OrganizationId,
                        Status = (short)AdhocTestPlanResultStatus.Completed,
                        TestPlanId = (int) ClientTestPlanType.AdhocFakeTestPlanId,
                        TestPlanVersion = (short) ClientTestPlanType.AdhocFakeTestPlanId,
                        TestPlanName = "Unplanned Test",
                        AdhocTestPointResult = plannedTestPointRes
                    };
                    lock (syncRoot)
                    {
                        // All rows' mappings are flattened into one list beside the plan, tied to
                        // their results only through the MeasurementId values set above.
                        // successCount counts this plan, so it reaches 1 at most.
                        testPlan.Add(new KeyValuePair<AdhocTestPlanResult, List<TestResultCustomParameterMapping>>(adHocTestPlanResult, rowParameters.Values.SelectMany(p => p).ToList()));
                        successCount += 1;
                        adHocTestPlanResult = null;
                    }
                   
                }
            }
            
            catch
            {
                // Any exception from the building steps is swallowed and replaced by this single
                // entry; its fatal flag stops the save below.
                importResult.Add(new ImportLogContainer
                {
                    Description = Messages.DataMigration_ErrSystemDataFetch,
                    IsFatal = true
                });
            }

            // Saving happens only when no fatal entry was logged, and the test order update runs
            // after the plan has been added.
            if (!importResult.Any(x => x.IsFatal))
            {
                dm.AddBulkAdHocTestPlanResult(testPlan, OrganizationId);
                // Writes timing marks to the performance log before and after the test order
                // update.
                PerfLogger.LogToFile( new StackTrace(true).GetFrame(0), DateTime.UtcNow, "UpdateTestOrderForAdhocTestPoint - Start");
                dm.UpdateTestOrderForAdhocTestPoint();
                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "UpdateTestOrderForAdhocTestPoint - End");

                // The message reports the number of plans saved, not the number of rows.
                if (successCount > 0)
                {
                    importResult.Add(new ImportLogContainer
                    {
                        Description = "Ad-Hoc " + Messages.DataMigration_AuditImportSuccess + " : " + successCount.ToString(),
                        IsFatal = false,
                        ImportAction = true
                    });
                }
            }

            // Holds at most one entry: either the fatal error or the success message.
            return importResult;
        }

        }
}
