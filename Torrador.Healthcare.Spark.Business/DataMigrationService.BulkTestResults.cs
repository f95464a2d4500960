/*
 * Converts a batch of imported test result rows into test plan results, each with its test point
 * results and custom parameter mappings, and saves them in one bulk call. Each row is resolved
 * against the organization's cached locations, sample plans, test points, parameters and test
 * methods. A row that can't be resolved is skipped without a log entry. A resolved row yields one
 * plan result holding a primary result and, when the row has one, a retest result. Saving and the
 * follow-up test order update run only if no fatal error was logged while building rows, and the
 * returned log reports how many plan results were imported.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Serialization;
using System.Web;

using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Entities;
using System.Diagnostics;

namespace Torrador.Healthcare.Spark.Business
{
    public partial class DataMigrationService : IDataMigrationService
    {
        /// <summary>
        /// Returns a log rather than throwing when row building fails: an exception there becomes
        /// one fatal entry and nothing is saved. Otherwise the log holds at most one success entry
        /// with the count. An empty importData passes an empty list to the bulk insert and returns
        /// an empty log.
        /// </summary>
        private List<ImportLogContainer> AddBulkTestResults(List<TestResultImport> importData)
        {
            string locDesc = string.Empty;
            List<ImportLogContainer> log = new List<ImportLogContainer>();
            // Counts plan results queued for insert; reported in the success entry.
            int auditImportCount = 0;

            DataMigration dataMigrationService = new DataMigration();
            List<TestResultCustomParameterMapping> parameterMapping = new List<TestResultCustomParameterMapping>();

            string unspecifiedLocationName = Resources.Messages.DataMigration_Unspecified;

            // Flattens custom parameters that have at least one version into category, parameter
            // id, version and name, taken from the last version in each collection. Import names
            // are matched only against that latest name, and parameters with no versions can never
            // be matched.
            List<SimplifiedCustomParameter<int, int, short, string>> orgParametersSimplified = OrgCustomParameters
                        .Where(x => x.OrganizationCustomParameterVersions.Count > 0)
                        .Select(x => new SimplifiedCustomParameter<int, int, short, string>(
                            x.OrganizationCategoryId,
                            x.ParameterId,
                            x.OrganizationCustomParameterVersions.LastOrDefault().ParameterVersion,
                            x.OrganizationCustomParameterVersions.LastOrDefault().ParameterName
                        ))
                    .ToList();



            // Looked up once and stamped on every result as ResultTakenByName.
            string userName = dataMigrationService.GetUserName(this.UserId);

            TestPlanResult testPlanResult = null;

            // Each entry pairs a plan result with the parameter mappings from the same row; all of
            // them are saved together after the loop.
            List<KeyValuePair<TestPlanResult, List<TestResultCustomParameterMapping>>> insertList = new List<KeyValuePair<TestPlanResult, List<TestResultCustomParameterMapping>>>();
            // Holds a primary result and its retest, which is null when there is none; recreated
            // for every row.
            List<KeyValuePair<TestPointResult, TestPointResult>> testResults = new List<KeyValuePair<TestPointResult, TestPointResult>>();

            LocationMaster testPointLocation = null;
            TestPointResult testPointResult = null;
            TestPointResult retest = null;
            OrganizationTestMethodMaster testMethod = null;
            LocationMaster resultLocation = null;

            // Loaded from the database once for the organization. The per-row plan lookup searches
            // this list, while the plan version and name come from the cached OrgSamplePlans.
            List<TestPlanMaster> dbSamplePlans = dataMigrationService.GetAllDBSamplePlans(this.OrganizationId);

            try
            {
                // separate test results in across test points
                importData.ForEach(x =>
                {

                    // Inside the ForEach lambda a return ends only the current row, like continue.
                    // State shared across iterations is cleared here so one row's values can't
                    // carry into the next.
                    testPointLocation = null;
                    testPointResult = null;
                    retest = null;
                    testMethod = null;
                    testResults = new List<KeyValuePair<TestPointResult, TestPointResult>>();

                    //Resetting location
                    locDesc = GetChildLocationDesc(x.Location1, x.Location2, x.Location3, x.Location4, x.Location5);
                    // Matched on the full description built from the five location levels, and the
                    // first match wins. A row whose location chain matches no organization
                    // location is dropped.
                    resultLocation = OrgLocations.Where(d => d.Description == locDesc).FirstOrDefault();
                    if (resultLocation == null)
                    {
                        return;
                    }

                    retest = null;

                    List<TestPointMaster> sampleTestPointList = new List<TestPointMaster>();

                    // Finds the top-level location (parent id 0) named Location1, excluding the
                    // Unspecified name. With no match, FirstOrDefault yields 0, so only a plan
                    // stored with LocationId 0 could then match.
                    int locId = OrgLocations.Where(l => l.LocationName == x.Location1 && (l.ParentLocationId == 0 && l.LocationName != unspecifiedLocationName)).Select(d => d.LocationId).FirstOrDefault();
                    // The plan must match both the name and that top-level location. No plan is
                    // found when the organization has no cached sample plans or when the resolved
                    // location is named Unspecified, and the row is then skipped below.
                    TestPlanMaster testPlan = OrgSamplePlans.Count > 0 ? dbSamplePlans.Where(s => s.TestPlanName == x.TestPlanName && s.LocationId == locId && resultLocation.LocationName != unspecifiedLocationName).FirstOrDefault() : null;


                    // Case-insensitive test point name at the resolved location; several test
                    // points may match and are narrowed to one by the plan mapping below.
                    sampleTestPointList = OrgTestPoints.Where(y => y.TestPointName.ToLower() == x.TestPointName.ToLower() && y.LocationId == resultLocation.LocationId).ToList();



                    // Fresh for each row, so each plan result carries only its own row's
                    // parameters.
                    parameterMapping = new List<TestResultCustomParameterMapping>();

                    if (!string.IsNullOrEmpty(x.Parameter1))
                    {
                        // Case-insensitive name match; unknown names are dropped silently. All
                        // mappings use MeasurementId 1, the id the primary result receives below.
                        SimplifiedCustomParameter<int, int, short, string> param1 = orgParametersSimplified.Where(y => y.name.ToLower() == x.Parameter1.ToLower()).FirstOrDefault();
                        if (param1 != null)
                        {
                            parameterMapping.Add(new TestResultCustomParameterMapping()
                            {
                                MeasurementId = 1,
                                OrganizationCategoryId = param1.OrganizationCategoryId,
                                ParameterId = (short)param1.ParameterId,
                                ParameterVersion = param1.version
                            });
                        }
                    }

                    if (!string.IsNullOrEmpty(x.Parameter2))
                    {
                        SimplifiedCustomParameter<int, int, short, string> param2 = orgParametersSimplified.Where(y => y.name.ToLower() == x.Parameter2.ToLower()).FirstOrDefault();
                        if (param2 != null)
                        {
                            parameterMapping.Add(new TestResultCustomParameterMapping()
                            {
                                MeasurementId = 1,
                                OrganizationCategoryId = param2.OrganizationCategoryId,
                                ParameterId = (short)param2.ParameterId,
                                ParameterVersion = param2.version
                            });
                        }
                    }

                    if (!string.IsNullOrEmpty(x.Parameter3))
                    {
                        SimplifiedCustomParameter<int, int, short, string> param3 = orgParametersSimplified.Where(y => y.name.ToLower() == x.Parameter3.ToLower()).FirstOrDefault();
                        if (param3 != null)
                        {
                            parameterMapping.Add(new TestResultCustomParameterMapping()
                            {
                                MeasurementId = 1,
                                OrganizationCategoryId = param3.OrganizationCategoryId,
                                ParameterId = (short)param3.ParameterId,
                                ParameterVersion = param3.version
                            });
                        }
                    }


                    // A row needs at least one test point, a plan and a result date. Parameter
                    // mappings already built for a skipped row are discarded.
                    if (sampleTestPointList == null || sampleTestPointList.Count == 0 || testPlan == null || !x.ResultDate.HasValue)
                    {
                        return;
                    }

                    if (sampleTestPointList != null && sampleTestPointList.Count > 0)
                    {
                        // Picks, from the candidate test points, the one mapped to this plan; the
                        // row is skipped if none is.
                        TestPointMaster testpoint = dataMigrationService.GetTestPlanTestPointMapping(sampleTestPointList, testPlan.TestPlanId);

                        if (testpoint == null)
                        {
                            return;
                        }

                        // UtcResultDate treats ResultDate as being in the user's time zone.
                        // ReasonToAdd temporarily carries the import id, which is moved to the
                        // plan result further down. TestPointVersion is fixed at 1.
                        testPointResult = new TestPointResult()
                        {
                            ATPFailThreshold = x.FailThreshold == null ? (decimal?)null : x.FailThreshold,
                            ATPPassThreshold = x.PassThreshold == null ? (decimal?)null : x.PassThreshold,
                            CreatedBy = UserId,
                            CreatedDate = DateTime.UtcNow,
                            ResultTakenByName = userName,
                            IsAdhoc = false,
                            IsEdited = false,
                            IsRetest = false,
                            LastEditedBy = null,
                            Result = x.Result,
                            ResultDate = x.ResultDate == null ? (DateTime?)null : x.ResultDate.Value,
                            UtcResultDate = x.ResultDate == null ? (DateTime?)null : TimeZoneInfo.ConvertTimeToUtc(x.ResultDate.Value, this.UserTimeZone),
                            ResultTakenBy = UserId,
                            ResultValue = x.ResultValue,
                            TestPointVersion = 1,
                            TestPointId = testpoint.TestPointId,
                            TestPointName = testpoint.TestPointName,
                            CapaComments = x.ResultComment,
                            Is3MSwab = this.NG3Compatible,
                            ReasonToAdd = x.ImportId
                        };

                        // A retest is built only when RetestResult has a value. It copies the
                        // thresholds and comment from the primary result but has its own value and
                        // date. Its date may be null even though the primary date is required.
                        if (x.RetestResult.HasValue)
                        {
                            retest = new TestPointResult()
                            {
                                ATPFailThreshold = x.FailThreshold == null ? (decimal?)null : x.FailThreshold,
                                ATPPassThreshold = x.PassThreshold == null ? (decimal?)null : x.PassThreshold,
                                CreatedBy = UserId,
                                CreatedDate = DateTime.UtcNow,
                                ResultTakenByName = userName,
                                IsAdhoc = false,
                                IsEdited = false,
                                IsRetest = true,
                                LastEditedBy = null,
                                Result = x.RetestResult,
                                ResultDate = x.RetestResultDate == null ? (DateTime?)null : x.RetestResultDate.Value,
                                UtcResultDate = x.RetestResultDate == null ? (DateTime?)null : TimeZoneInfo.ConvertTimeToUtc(x.RetestResultDate.Value, this.UserTimeZone),
                                ResultTakenBy = UserId,
                                ResultValue = x.RetestResultValue,
                                TestPointVersion = 1,
                                TestPointId = testpoint.TestPointId,
                                TestPointName = testpoint.TestPointName,
                                CapaComments = x.ResultComment,
                                Is3MSwab = this.NG3Compatible
                            };
                        }


                        // there should only be one test method

                        testMethod = null;

                        // Case-sensitive mapping: "Aqua-Trace Total" and "AQT200" go to AQT,
                        // "Aqua-Trace Free" and "AQF100" go to AQF, and everything else, including
                        // "UXL100", "ATP" and null, goes to UXL100. Each branch compares against
                        // the short name of each method's current version and takes the first
                        // match.
                        switch (x.TestMethod)
                        {
                            case "Aqua-Trace Total":
                                testMethod = OrgTestMethods.Where(tm => tm.OrganizationTestMethodVersions.Where(tv => tv.IsCurrent).FirstOrDefault().ShortName == "AQT").FirstOrDefault();
                                break;
                            case "Aqua-Trace Free":
                                testMethod = OrgTestMethods.Where(tm => tm.OrganizationTestMethodVersions.Where(tv => tv.IsCurrent).FirstOrDefault().ShortName == "AQF").FirstOrDefault();
                                break;
                            case "AQF100":
                                testMethod = OrgTestMethods.Where(tm => tm.OrganizationTestMethodVersions.Where(tv => tv.IsCurrent).FirstOrDefault().ShortName == "AQF").FirstOrDefault();
                                break;
                            case "AQT200":
                                testMethod = OrgTestMethods.Where(tm => tm.OrganizationTestMethodVersions.Where(tv => tv.IsCurrent).FirstOrDefault().ShortName == "AQT").FirstOrDefault();
                                break;
                            case "UXL100":
                                testMethod = OrgTestMethods.Where(tm => tm.OrganizationTestMethodVersions.Where(tv => tv.IsCurrent).FirstOrDefault().ShortName == "UXL100").FirstOrDefault();
                                break;
                            case "ATP":
                                testMethod = OrgTestMethods.Where(tm => tm.OrganizationTestMethodVersions.Where(tv => tv.IsCurrent).FirstOrDefault().ShortName == "UXL100").FirstOrDefault();
                                break;
                            default:
                                testMethod = OrgTestMethods.Where(tm => tm.OrganizationTestMethodVersions.Where(tv => tv.IsCurrent).FirstOrDefault().ShortName == "UXL100").FirstOrDefault();
                                break;
                        }

                        // If no method has that short name, both results are saved without a
                        // method id, version or name.
                        if (testMethod != null)
                        {
                            testPointResult.TestMethodId = testMethod.TestMethodId;
                            testPointResult.TestMethodVersion = testMethod.OrganizationTestMethodVersions.Where(tm => tm.IsCurrent).FirstOrDefault().TestMethodVersion;
                            testPointResult.TestMethodName = testMethod.OrganizationTestMethodVersions.Where(tm => tm.IsCurrent).FirstOrDefault().TestMethodName;

                            if (x.RetestResult.HasValue)
                            {
                                retest.TestMethodId = testMethod.TestMethodId;
                                retest.TestMethodVersion = testMethod.OrganizationTestMethodVersions.Where(tm => tm.IsCurrent).FirstOrDefault().TestMethodVersion;
                                retest.TestMethodName = testMethod.OrganizationTestMethodVersions.Where(tm => tm.IsCurrent).FirstOrDefault().TestMethodName;
                            }
                        }

                        // Both results take their location from the resolved row location and
                        // their time zone name from resultTimezone.
                        testPointLocation = resultLocation;
                        testPointResult.TestPointLocationId = testPointLocation.LocationId;
                        testPointResult.LocationName = testPointLocation.LocationName;
                        testPointResult.TimeZoneName = this.resultTimezone;

                        if (x.RetestResult.HasValue)
                        {
                            retest.TestPointLocationId = testPointLocation.LocationId;
                            retest.LocationName = testPointLocation.LocationName;
                            retest.TimeZoneName = this.resultTimezone;
                        }

                        // Exactly one pair is added per row.
                        testResults.Add(new KeyValuePair<TestPointResult, TestPointResult>(testPointResult, retest));
                    }

                    // Numbering follows result date order. For the single pair of a row, the
                    // primary gets 1 and the retest gets 2, with OriginalMeasurementId 1 pointing
                    // back at the primary.
                    short measurementId = 1;
                    if (testResults != null && testResults.Count > 0)
                    {
                        testResults
                            .OrderBy(tr => tr.Key.ResultDate)
                            .ToList()
                            .ForEach(tr =>
                            {
                                tr.Key.MeasurementId = measurementId++;
                                if (tr.Value != null)
                                {
                                    tr.Value.MeasurementId = measurementId++;
                                    tr.Value.OriginalMeasurementId = tr.Key.MeasurementId;
                                }
                            });

                        // Expand the tuples
                        List<TestPointResult> expandedTestPointResultList = testResults.Select(tr => tr.Key).ToList();
                        // Primaries come first and retests after them, so the first element is
                        // always the primary result. LocationId, LocationVersion and ImportId are
                        // read from that element.
                        expandedTestPointResultList.AddRange(testResults.Where(tr => tr.Value != null).Select(tr => tr.Value));
                        if (expandedTestPointResultList.Count == 2)
                        {
                            measurementId = 1;
                        }
                        // Status is 1 and OpenedDate is the primary result date converted to UTC.
                        // Plan version and name come from the first cached sample plan with the
                        // same name, compared case-insensitively and not filtered by location. A
                        // plan name missing from OrgSamplePlans throws and is reported as fatal.
                        testPlanResult = new TestPlanResult()
                        {
                            LocationId = expandedTestPointResultList.FirstOrDefault().TestPointLocationId,
                            LocationVersion = OrgLocations.Where(loc => loc.LocationId == expandedTestPointResultList.FirstOrDefault().TestPointLocationId).FirstOrDefault().LocationVersion,
                            DeviceId = "",
                            OpenedBy = this.UserId,
                            OpenedDate = TimeZoneInfo.ConvertTimeToUtc(x.ResultDate.Value, this.UserTimeZone),
                            OrganizationId = OrganizationId,
                            Status = 1,
                            TestPlanId = testPlan.TestPlanId,
                            TestPlanVersion = OrgSamplePlans.Where(tr => tr.TestPlanName.ToLower() == testPlan.TestPlanName.ToLower()).FirstOrDefault().TestPlanVersion,
                            TestPlanName = OrgSamplePlans.Where(tr => tr.TestPlanName.ToLower() == testPlan.TestPlanName.ToLower()).FirstOrDefault().TestPlanName,
                            TestPointResult = expandedTestPointResultList,
                            ImportId = expandedTestPointResultList.FirstOrDefault().ReasonToAdd

                        };
                        // The import id now lives only on the plan result and is cleared from the
                        // test point result.
                        expandedTestPointResultList.FirstOrDefault().ReasonToAdd = string.Empty;
                        insertList.Add(new KeyValuePair<TestPlanResult, List<TestResultCustomParameterMapping>>(testPlanResult, parameterMapping));
                        auditImportCount++;
                        testPlanResult = null;

                    }
                });

            }
            catch (Exception)
            {
                // Any exception while building rows, including a failed lookup above, stops the
                // loop and is logged as one fatal entry. Rows queued before it are not saved,
                // because the insert below runs only when there is no fatal entry.
                log.Add(new ImportLogContainer()
                {
                    Description = Messages.DataMigration_ErrSystemDataFetch,
                    IsFatal = true
                });
            }

            if (log.Any(x => x.IsFatal) == false)
            {
                // Saves all queued plan results and their mappings in one call. Exceptions raised
                // here are outside the try block and propagate to the caller.
                dataMigrationService.AddBulkTestPlanResult(insertList, OrganizationId);

                // PerfLogger writes timing markers around the test order update, which runs only
                // after the bulk insert.
                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "UpdateTestOrderForTestPointResult - Start");
                dataMigrationService.UpdateTestOrderForTestPointResult();
                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "UpdateTestOrderForTestPointResult - End");

                if (auditImportCount > 0)
                {
                    // A success entry is written with the imported count; when nothing was
                    // imported, no entry is added.
                    log.Add(new ImportLogContainer() { Description = Messages.DataMigration_AuditImportSuccess + " : " + auditImportCount.ToString(), IsFatal = false, ImportAction = true });
                }

            }
            return log;
        }
    }
}
