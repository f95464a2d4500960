/*
 * Stores results of test plans, ad hoc test plans and their test points, and answers the lookups
 * used while syncing them: whether a result or measurement already exists, and which version of a
 * plan, point, method or custom parameter was current at a sync time. It also returns a few names.
 * Each public method opens its own DataModelContainer, does its work and disposes it, so no state
 * is shared between calls. The ResultId returned for a plan result is the key that the
 * point-result, existence-check and completion methods take. Adding a point result saves the row
 * and runs a stored procedure keyed by that result id in one transaction. Two further methods run
 * the same procedures on their own.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using System;
    using System.Data.Common;
    using System.Data.Entity.Core.EntityClient;
    using System.Linq;
    using Torrador.Healthcare.Spark.Entities;
    using CustomEntities = Torrador.Healthcare.Spark.Entities.CustomEntities;

    /// <summary>
    /// Class for Result Manager
    /// </summary>
    public class ResultManager
    {
        /// <summary>
        /// Adds the test plan result.
        /// </summary>
        /// <param name="testPlanResult">The test plan result.</param>
        /// <returns>Returns measurement id of result</returns>
        public CustomEntities.ResultModelEntity AddTestPlanResult(TestPlanResult testPlanResult)
        {
            // The insert, the optional schedule mapping and the sync stamp are three separate
            // SaveChanges calls, not one transaction, so if a later step throws, the rows saved
            // before it stay stored.
            using (var context = new DataModelContainer())
            {
                // Add returns the tracked entity, and ResultId is read only after SaveChanges,
                // once Entity Framework has copied any store-generated key back into it.
                testPlanResult = context.TestPlanResult.Add(testPlanResult);
                context.SaveChanges();
                // The returned model carries the new ResultId and a MeasurementId fixed at 1,
                // whatever rows already exist.
                CustomEntities.ResultModelEntity result = new CustomEntities.ResultModelEntity();
                result.ResultId = testPlanResult.ResultId;
                result.MeasurementId = 1;

                ////Adding logic for completing sample plan scheduling
                var mapCount = (from scheduleDefinition in context.ScheduleDefinitionMaster
                                 from schedule in context.SamplePlanSchedule
                                 where scheduleDefinition.OrganizationId == testPlanResult.OrganizationId && scheduleDefinition.ScheduleType == 1
                                 && scheduleDefinition.ScheduleSourceId == testPlanResult.TestPlanId && scheduleDefinition.ScheduleSourceSubId == testPlanResult.TestPlanVersion && schedule.OrganizationId == testPlanResult.OrganizationId && schedule.ScheduleDefinitionMasterId == scheduleDefinition.ScheduleId && schedule.ScheduleDate < testPlanResult.OpenedDate
                                 select schedule).Count();

                // The query pairs each type 1 schedule definition matching this organization, plan
                // id and plan version with its SamplePlanSchedule rows dated strictly before
                // OpenedDate. Only when at least one such row exists is the same query run again
                // to fetch one.
                if (mapCount > 0)
                {
                    // The latest ScheduleDate wins. With schedules on the 1st and the 8th and
                    // OpenedDate on the 10th, the 8th is mapped. A schedule dated exactly at
                    // OpenedDate is not a candidate.
                    var sampleSchedule = (from scheduleDefinition in context.ScheduleDefinitionMaster
                                    from schedule in context.SamplePlanSchedule
                                    where scheduleDefinition.OrganizationId == testPlanResult.OrganizationId && scheduleDefinition.ScheduleType == 1
                                    && scheduleDefinition.ScheduleSourceId == testPlanResult.TestPlanId && scheduleDefinition.ScheduleSourceSubId == testPlanResult.TestPlanVersion && schedule.OrganizationId == testPlanResult.OrganizationId && schedule.ScheduleDefinitionMasterId == scheduleDefinition.ScheduleId && schedule.ScheduleDate < testPlanResult.OpenedDate
                                    select schedule).OrderByDescending(x => x.ScheduleDate).FirstOrDefault();
                    if (sampleSchedule != null)
                    {
                        // At most one mapping is written per call, tying the new result to that
                        // schedule's ReportScheduleId in the result's organization.
                        ResultScheduleMapping resultSchedule = new ResultScheduleMapping();
                        resultSchedule.OrganizationId = testPlanResult.OrganizationId;
                        resultSchedule.ReportScheduleId = sampleSchedule.ReportScheduleId;
                        resultSchedule.ResultId = result.ResultId;
                        context.ResultScheduleMapping.Add(resultSchedule);
                        context.SaveChanges();
                    }
                }

                // The master row must match organization, plan id and version. When none does, the
                // result is still returned and no sync date is set.
                var testPlan = context.TestPlanMaster.FirstOrDefault(expression => expression.OrganizationId == testPlanResult.OrganizationId && expression.TestPlanId == testPlanResult.TestPlanId && expression.TestPlanVersion == testPlanResult.TestPlanVersion);
                if (testPlan != null)
                {
                    testPlan.LastResultSyncDate = DateTime.UtcNow;
                    // The sync stamp is UTC. Setting the entry's state to Modified marks every
                    // column for the update, not only LastResultSyncDate.
                    context.Entry(testPlan).State = System.Data.Entity.EntityState.Modified;
                    context.SaveChanges();
                }

                return result;
            }
        }

        /// <summary>
        /// Adds the test point result.
        /// </summary>
        /// <param name="testPointResult">The test point result.</param>
        /// <returns> Returns the Measurement id of test point </returns>
        public short AddTestPointResult(TestPointResult testPointResult)
        {
            using (var context = new DataModelContainer())
            {
                // DefaultIfEmpty(0) keeps Max from failing on a result with no measurements yet.
                // No rows gives 0 and so id 1, while rows 1, 2 and 5 give 6. Numbering is per
                // ResultId, not global.
                var maxMeasurementId = (from result in context.TestPointResult where result.ResultId == testPointResult.ResultId select result.MeasurementId).DefaultIfEmpty(0).Max();
                short measurementId = (short)(maxMeasurementId + 1);
                testPointResult.MeasurementId = measurementId;
                // An empty or null time zone name skips the lookup. A non-empty one must exactly
                // match a TimezoneMaster row, or the method throws before anything is written.
                if (string.IsNullOrEmpty(testPointResult.TimeZoneName))
                {
                    context.TestPointResult.Add(testPointResult);
                }
                else
                {
                    if (context.TimezoneMaster.Any(x => x.Timezone == testPointResult.TimeZoneName))
                    {
                        context.TestPointResult.Add(testPointResult);
                    }
                    else
                    {
                        throw new Exception("This timezone is not available in our system.");
                    }
                }

                string updateIsFinalProcedureName = "UpdateTestOrderIsFinalInTestPointResult";

                // SaveChanges inserts the point row inside this transaction, so the stored
                // procedure, which takes the result id, runs against it, and a failure in either
                // step rolls both back.
                using (var trans = context.Database.BeginTransaction())
                {
                    try
                    {
                        context.SaveChanges();
                        var cmd = context.Database.Connection.CreateCommand();
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandText = updateIsFinalProcedureName;
                        var p = cmd.CreateParameter();
                        p.ParameterName = "@ResultId";
                        p.Value = testPointResult.ResultId;
                        cmd.Parameters.Add(p);
                        // A command made straight from the connection does not join the open
                        // transaction by itself, so it is attached to the underlying one here
                        // before it runs.
                        cmd.Transaction = trans.UnderlyingTransaction;
                        cmd.ExecuteNonQuery();
                        trans.Commit();
                    }
                    catch (Exception)
                    {
                        // On any failure the insert is undone and the original exception is
                        // rethrown, so the caller gets no measurement id.
                        trans.Rollback();
                        throw;
                    }
                    finally
                    {
                        // The connection is closed whether the transaction committed or rolled
                        // back, before the context is disposed.
                        context.Database.Connection.Close();
                    }
                }

                // The id returned is the one computed above and set on the entity before the
                // insert.
                return measurementId;
            }
        }

        /// <summary>
        /// Adds the adhoc test plan result.
        /// </summary>
        /// <param name="testPlanResult">The test plan result.</param>
        /// <returns>Returns measurement id of result</returns>
        public CustomEntities.ResultModelEntity AddAdhocTestPlanResult(AdhocTestPlanResult testPlanResult)
        {
            using (var context = new DataModelContainer())
            {
                // Ad hoc results take their key from AdhocResultId, read after SaveChanges. Like
                // plan results, they report MeasurementId 1, and no schedule mapping is made for
                // them.
                testPlanResult = context.AdhocTestPlanResult.Add(testPlanResult);
                context.SaveChanges();
                CustomEntities.ResultModelEntity result = new CustomEntities.ResultModelEntity();
                result.ResultId = testPlanResult.AdhocResultId;
                result.MeasurementId = 1;

                // This match uses organization and plan id only, with no version, so it stamps the
                // first master row the query returns for that pair.
                var testPlan = context.TestPlanMaster.FirstOrDefault(expression => expression.OrganizationId == testPlanResult.OrganizationId && expression.TestPlanId == testPlanResult.TestPlanId);
                if (testPlan != null)
                {
                    testPlan.LastResultSyncDate = DateTime.UtcNow;
                    context.Entry(testPlan).State = System.Data.Entity.EntityState.Modified;
                    context.SaveChanges();
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the type of the test.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="testMethodId">The test method identifier.</param>
        /// <returns>Returns test type</returns>
        public short GetTestType(int organizationId, short testMethodId)
        {
            using (var context = new DataModelContainer())
            {
                // TestType is read from the first OrganizationTestMethodMaster row for the
                // organization and test method pair.
                var testType = (from testType1 in context.OrganizationTestMethodMaster where testType1.OrganizationId == organizationId && testType1.TestMethodId == testMethodId select testType1).FirstOrDefault().TestType;
                return testType;
            }
        }

        /// <summary>
        /// Adds the test point result of adhoc plan.
        /// </summary>
        /// <param name="testPointResult">The test point result of adhoc plan.</param>
        /// <returns> Returns the Measurement id of test point </returns>
        public short AddAdhocTestPointResult(AdhocTestPointResult testPointResult)
        {
            using (var context = new DataModelContainer())
            {
                // Same max-plus-one numbering as AddTestPointResult, counted per AdhocResultId:
                // the first point of an ad hoc result gets 1 and the next gets 2.
                var maxMeasurementId = (from result in context.AdhocTestPointResult where result.AdhocResultId == testPointResult.AdhocResultId select result.AdhocMeasurementId).DefaultIfEmpty((short)0).Max();
                short measurementId = (short)(maxMeasurementId + 1);
                testPointResult.AdhocMeasurementId = measurementId;

                // The time zone rule matches AddTestPointResult: a blank name skips the check, and
                // an unknown name throws before any write.
                if (string.IsNullOrEmpty(testPointResult.TimeZoneName))
                {
                    context.AdhocTestPointResult.Add(testPointResult);
                }
                else
                {
                    if (context.TimezoneMaster.Any(x => x.Timezone == testPointResult.TimeZoneName))
                    {
                        context.AdhocTestPointResult.Add(testPointResult);
                    }
                    else
                    {
                        throw new Exception("This timezone is not available in our system.");
                    }
                }

                // The ad hoc procedure takes @AdhocResultId. As in AddTestPointResult, the insert
                // and this call commit or roll back together.
                string updateIsFinalProcedureName = "UpdateTestOrderIsFinalInAdhocTestPointResult";

                using (var trans = context.Database.BeginTransaction())
                {
                    try
                    {
                        context.SaveChanges();
                        var cmd = context.Database.Connection.CreateCommand();
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandText = updateIsFinalProcedureName;
                        var p = cmd.CreateParameter();
                        p.ParameterName = "@AdhocResultId";
                        p.Value = testPointResult.AdhocResultId;
                        cmd.Parameters.Add(p);
                        // Without this assignment the raw command would stand outside the
                        // transaction that holds the new row.
                        cmd.Transaction = trans.UnderlyingTransaction;
                        cmd.ExecuteNonQuery();
                        trans.Commit();
                    }
                    catch (Exception)
                    {
                        // The insert is undone and the exception rethrown, so no measurement id
                        // reaches the caller.
                        trans.Rollback();
                        throw;
                    }
                    finally
                    {
                        // Runs in every outcome, after commit or after rollback and rethrow.
                        context.Database.Connection.Close();
                    }
                }

                return measurementId;
            }
        }

        /// <summary>
        /// Adds the test result custom parameter.
        /// </summary>
        /// <param name="resultParameter">The result parameter.</param>
        public void AddTestResultCustomParameter(TestResultCustomParameterMapping resultParameter)
        {
            using (var context = new DataModelContainer())
            {
                // The mapping row is inserted as given, in a single SaveChanges with no checks
                // here.
                context.TestResultCustomParameterMapping.Add(resultParameter);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Checks the measurement exist.
        /// </summary>
        /// <param name="resultId">The result identifier.</param>
        /// <param name="testPointId">The test point identifier.</param>
        /// <param name="resultDate">The result date.</param>
        /// <param name="isAdhoc">if set to <c>true</c> [is adhoc].</param>
        /// <returns>Returns the measurement id</returns>
        public int CheckMeasurementExist(long resultId, int testPointId, DateTime resultDate, bool isAdhoc)
        {
            using (var context = new DataModelContainer())
            {
                // Zero means no match. Otherwise the stored measurement id of the matching row is
                // returned.
                int measurementId = 0;
                if (isAdhoc)
                {
                    // Rows are loaded into memory and then compared by date, hour, minute and
                    // second, so fractions of a second are ignored. A stored 10:15:30.900 matches
                    // a requested 10:15:30.200, while 10:15:31 does not. Rows with no
                    // UtcResultDate never match. This branch filters by AdhocResultId only.
                    var results = context.AdhocTestPointResult.Where(expression => expression.AdhocResultId == resultId).ToList();
                    var adhoc = results.Where(x => x.UtcResultDate != null && x.UtcResultDate.Value.Date == resultDate.Date && x.UtcResultDate.Value.Hour == resultDate.Hour && x.UtcResultDate.Value.Minute == resultDate.Minute && x.UtcResultDate.Value.Second == resultDate.Second).FirstOrDefault();
                    if (adhoc != null)
                    {
                        measurementId = adhoc.AdhocMeasurementId;
                    }
                }
                else
                {
                    // The plan branch also requires the test point id. If several rows fall in the
                    // same second, the first one returned is used.
                    var results = context.TestPointResult.Where(expression => expression.ResultId == resultId && expression.TestPointId == testPointId).ToList();
                    var testpoint = results.Where(x => x.UtcResultDate != null && x.UtcResultDate.Value.Date == resultDate.Date && x.UtcResultDate.Value.Hour == resultDate.Hour && x.UtcResultDate.Value.Minute == resultDate.Minute && x.UtcResultDate.Value.Second == resultDate.Second).FirstOrDefault();
                    if (testpoint != null)
                    {
                        measurementId = testpoint.MeasurementId;
                    }
                }

                return measurementId;
            }
        }

        /// <summary>
        /// Checks the result exist.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="testPlanId">The test plan identifier.</param>
        /// <param name="openedDate">The opened date.</param>
        /// <param name="isAdhoc">if set to <c>true</c> [is adhoc].</param>
        /// <returns>Returns the result id</returns>
        public long CheckResultExist(int organizationId, int testPlanId, DateTime openedDate, bool isAdhoc)
        {
            using (var context = new DataModelContainer())
            {
                // Returns 0 when no result matches, otherwise the existing ResultId or
                // AdhocResultId.
                long resultId = 0;
                if (isAdhoc)
                {
                    // All ad hoc results of the organization and plan are fetched, then OpenedDate
                    // is compared in memory down to the second. Opened times of 09:00:00.1 and
                    // 09:00:00.8 both match 09:00:00.
                    var adhoctestPlans = context.AdhocTestPlanResult.Where(expression => expression.OrganizationId == organizationId && expression.TestPlanId == testPlanId).ToList();
                    var adhoctestPlan = adhoctestPlans.Where(x => x.OpenedDate.Value.Date == openedDate.Date && x.OpenedDate.Value.Hour == openedDate.Hour && x.OpenedDate.Value.Minute == openedDate.Minute && x.OpenedDate.Value.Second == openedDate.Second).FirstOrDefault();
                    if (adhoctestPlan != null)
                    {
                        resultId = adhoctestPlan.AdhocResultId;
                    }
                }
                else
                {
                    // Plan results are compared the same way, and the plan version plays no part
                    // in the match.
                    var testPlans = context.TestPlanResult.Where(expression => expression.OrganizationId == organizationId && expression.TestPlanId == testPlanId).ToList();
                    var testPlan = testPlans.Where(x => x.OpenedDate.Date == openedDate.Date && x.OpenedDate.Hour == openedDate.Hour && x.OpenedDate.Minute == openedDate.Minute && x.OpenedDate.Second == openedDate.Second).FirstOrDefault();
                    if (testPlan != null)
                    {
                        resultId = testPlan.ResultId;
                    }
                }

                return resultId;
            }
        }

        /// <summary>
        /// Gets the downloaded sample plan version.
        /// </summary>
        /// <param name="lastSyncTime">The last synchronize time.</param>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="planId">The plan identifier.</param>
        /// <returns> Returns the version number of sample plan </returns>
        public short GetDownloadedSamplePlanVersion(DateTime lastSyncTime, int organizationId, int planId)
        {
            using (var context = new DataModelContainer())
            {
                // Version 1 is the fallback when no row of the plan was edited at or before
                // lastSyncTime. With edits at 08:00 giving version 2 and at 12:00 giving version
                // 3, a sync time of 10:00 returns 2.
                short version = 1;
                var testPlan = context.TestPlanMaster.Where(expression => expression.OrganizationId == organizationId && expression.TestPlanId == planId && expression.LastEditDate <= lastSyncTime).OrderByDescending(e => e.LastEditDate).FirstOrDefault();
                if (testPlan != null)
                {
                    version = testPlan.TestPlanVersion;
                }

                return version;
            }
        }

        /// <summary>
        /// Checks the d bi d.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="planId">The plan identifier.</param>
        /// <param name="dbId">The d bi d.</param>
        /// <returns>Returns check value</returns>
        public bool CheckDBId(int organizationId, int planId, string dbId)
        {
            using (var context = new DataModelContainer())
            {
                // An unknown plan gives false. A stored DBId of null gives true only when dbId is
                // null or empty. Otherwise the stored value, as text, must equal dbId ignoring
                // case, so a null dbId gives false.
                bool check = false;
                var testPlan = context.TestPlanMaster.FirstOrDefault(expression => expression.OrganizationId == organizationId && expression.TestPlanId == planId);
                if (testPlan != null)
                {
                    if (testPlan.DBId == null && string.IsNullOrEmpty(dbId))
                    {
                        check = true;
                    }
                    else if (testPlan.DBId != null)
                    {
                        if (dbId != null && testPlan.DBId.ToString().ToLower() == dbId.ToLower())
                        {
                            check = true;
                        }
                    }
                }

                return check;
            }
        }

        /// <summary>
        /// Gets the downloaded test point point version.
        /// </summary>
        /// <param name="lastSyncTime">The last synchronize time.</param>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="pointId">The point identifier.</param>
        /// <returns>Returns the version number of testpoint </returns>
        public short GetDownloadedTestPointVersion(DateTime lastSyncTime, int organizationId, int pointId)
        {
            using (var context = new DataModelContainer())
            {
                short version = 1;
                // Same rule applied to TestPointMaster: the newest point edited at or before
                // lastSyncTime supplies the version, and 1 is the fallback.
                var testPoint = context.TestPointMaster.Where(expression => expression.OrganizationId == organizationId && expression.TestPointId == pointId && expression.LastEditDate <= lastSyncTime).OrderByDescending(e => e.LastEditDate).FirstOrDefault();
                if (testPoint != null)
                {
                    version = testPoint.TestPointVersion;
                }

                return version;
            }
        }

        /// <summary>
        /// Gets the downloaded test method version.
        /// </summary>
        /// <param name="lastSyncTime">The last synchronize time.</param>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="testId">The test identifier.</param>
        /// <returns>
        /// Returns the version number of testmethod.
        /// </returns>
        public short GetDownloadedTestMethodVersion(DateTime lastSyncTime, int organizationId, int testId)
        {
            using (var context = new DataModelContainer())
            {
                short version = 1;
                // Method versions are dated by CreatedDate rather than LastEditDate. A version
                // created after the sync time is skipped, and with none left the result is 1.
                var testMethod = context.OrganizationTestMethodVersions.Where(expression => expression.OrganizationId == organizationId && expression.TestMethodId == testId && expression.CreatedDate <= lastSyncTime).OrderByDescending(e => e.CreatedDate).FirstOrDefault();
                if (testMethod != null)
                {
                    version = testMethod.TestMethodVersion;
                }

                return version;
            }
        }

        /// <summary>
        /// Gets the name of the downloaded test method.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="testId">The test identifier.</param>
        /// <param name="version">The version.</param>
        /// <returns>Returns the name of testmethod</returns>
        public string GetDownloadedTestMethodName(int organizationId, int testId, int version)
        {
            using (var context = new DataModelContainer())
            {
                string testMethodName = string.Empty;
                // Returns an empty string, not null, when that exact organization, method and
                // version triple has no row.
                var testMethod = context.OrganizationTestMethodVersions.Where(expression => expression.OrganizationId == organizationId && expression.TestMethodId == testId && expression.TestMethodVersion == version).FirstOrDefault();
                if (testMethod != null)
                {
                    testMethodName = testMethod.TestMethodName;
                }

                return testMethodName;
            }
        }

        /// <summary>
        /// Gets the name of the unit.
        /// </summary>
        /// <param name="unitId">The unit identifier.</param>
        /// <returns>Returns the name of unit</returns>
        public string GetUnitName(int unitId)
        {
            using (var context = new DataModelContainer())
            {
                string unitName = string.Empty;
                // Unknown unit ids give an empty string.
                var unit = context.UnitMaster.Where(expression => expression.UnitId == unitId).FirstOrDefault();
                if (unit != null)
                {
                    unitName = unit.UnitName;
                }

                return unitName;
            }
        }

        /// <summary>
        /// Gets the downloaded customparameter version.
        /// </summary>
        /// <param name="lastSyncTime">The last synchronize time.</param>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="categoryId">The category identifier.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        /// <returns>Returns the version number of custom parameter</returns>
        public short GetDownloadedCustomparameterVersion(DateTime lastSyncTime, int organizationId, int categoryId, int parameterId)
        {
            using (var context = new DataModelContainer())
            {
                short version = 1;
                // The custom parameter must also match the category id. Versions created after
                // lastSyncTime do not count, and 1 is the fallback.
                var customParameterVersion = context.OrganizationCustomParameterVersions.Where(expression => expression.OrganizationId == organizationId && expression.OrganizationCategoryId == categoryId && expression.ParameterId == parameterId && expression.CreatedDate <= lastSyncTime).OrderByDescending(e => e.CreatedDate).FirstOrDefault();
                if (customParameterVersion != null)
                {
                    version = customParameterVersion.ParameterVersion;
                }

                return version;
            }
        }

        /// <summary>
        /// Completes the test result synchronization.
        /// </summary>
        /// <param name="resultId">The result identifier.</param>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="isAdhoc">if set to <c>true</c> [is adhoc].</param>
        public void CompleteTestResultSynchronization(long resultId, int organizationId, bool isAdhoc)
        {
            using (var context = new DataModelContainer())
            {
                // isAdhoc selects AdhocTestPlanResult keyed by AdhocResultId, otherwise
                // TestPlanResult keyed by ResultId. In both branches the row must also belong to
                // the given organization.
                if (isAdhoc)
                {
                    var adhocResult = context.AdhocTestPlanResult.Where(expression => expression.AdhocResultId == resultId && expression.OrganizationId == organizationId).FirstOrDefault();
                    if (adhocResult != null)
                    {
                        // Status 1 marks the result's sync as complete, and an unknown id, or one
                        // of another organization, changes nothing.
                        adhocResult.Status = 1;
                        context.SaveChanges();
                    }
                }
                else
                {
                    var result = context.TestPlanResult.Where(expression => expression.ResultId == resultId && expression.OrganizationId == organizationId).FirstOrDefault();
                    if (result != null)
                    {
                        // Same Status value as the ad hoc branch, saved at once.
                        result.Status = 1;
                        context.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Updates the test order is final flag.
        /// </summary>
        /// <param name="resultId">The result identifier.</param>
        public void UpdateTestOrderIsFinalFlag(long resultId)
        {
            using (var context = new DataModelContainer())
            {
                // Any exception from opening the connection, running the procedure or saving ends
                // in the empty catch, so the method returns normally either way.
                try
                {
                    // Runs the same procedure as AddTestPointResult for a result that is already
                    // stored, but with no transaction.
                    string updateIsFinalProcedure = "UpdateTestOrderIsFinalInTestPointResult";
                    DbCommand cmd = context.Database.Connection.CreateCommand();
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.CommandText = updateIsFinalProcedure;
                    var p = cmd.CreateParameter();
                    p.ParameterName = "@ResultId";
                    p.Value = resultId;
                    cmd.Parameters.Add(p);
                    // The command runs on the raw connection, so it is opened explicitly first.
                    context.Database.Connection.Open();
                    cmd.ExecuteNonQuery();
                    // No entities are tracked in this context, so SaveChanges has nothing to write
                    // here.
                    context.SaveChanges();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Updates the ad hoc test reult test order is final flag.
        /// </summary>
        /// <param name="resultId">The result identifier.</param>
        public void UpdateAdhocTestReultTestOrderIsFinalFlag(long resultId)
        {
            using (var context = new DataModelContainer())
            {
                try
                {
                    // Ad hoc counterpart of UpdateTestOrderIsFinalFlag using @AdhocResultId. It
                    // has no SaveChanges step.
                    string updateIsFinalProcedure = "UpdateTestOrderIsFinalInAdhocTestPointResult";
                    DbCommand cmd = context.Database.Connection.CreateCommand();
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.CommandText = updateIsFinalProcedure;
                    var p = cmd.CreateParameter();
                    p.ParameterName = "@AdhocResultId";
                    p.Value = resultId;
                    cmd.Parameters.Add(p);
                    // Opened explicitly because the command runs on the raw connection, not
                    // through the context.
                    context.Database.Connection.Open();
                    cmd.ExecuteNonQuery();
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The connection is closed whether the procedure ran or an exception was
                    // caught and discarded.
                    context.Database.Connection.Close();
                }
            }
        }
    }
}
