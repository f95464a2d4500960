/*
 * Reads and writes test point results for scheduled and adhoc orders through the Entity Framework
 * context `DataModelContainer`; each method opens its own context and disposes it before
 * returning. Threshold lookup prefers a test point's ATP override and otherwise falls back to the
 * organization's current test method version, and those thresholds can later be passed in to
 * re-grade adhoc measurements when they are mapped to a test point. New measurements get the next
 * per-result measurement id and are inserted in a transaction with a stored procedure keyed by the
 * result id. Edits store an audit row and overwrite the live measurement, and the fail rate is
 * computed as a percentage of Fail results.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Entities.Enum;
using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Linq;
using System.Diagnostics;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class Results
    {
        /// <summary>
        /// Get all the test method base thresholds for the test method
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="testPointId"></param>
       /// <param name="testMethodId"></param>
        /// <returns></returns>
        public TestMethodThresholdsEntity GetThresholdsForTestMethod(int organizationId, int testPointId, int testMethodId)
        {
            // A fresh context per call means nothing is cached between calls; every query below
            // hits the database.
            using (var entity = new DataModelContainer())
            {
                    // Filled from exactly one of two sources: a test point override in the mapping
                    // table, or the organization's current test method version.
                    TestMethodThresholdsEntity testMethodThresholdsEntity = new TestMethodThresholdsEntity();

                    //fetch ATP(Assosciate Threshold Pair) threshold if the test point has threshold override
                    var testPointTestMethodMapping = entity.TestPointTestMethodMapping.FirstOrDefault(expression => expression.OrganizationId == organizationId
                                                                                                && expression.TestMethodId == testMethodId
                                                                                                && expression.TestPointId == testPointId
                                                                                                && expression.IsThresholdOverridden == true
                                                                                                && (expression.ThresholdType == (int)ThresholdType.ATPThreshold
                                                                                                || expression.ThresholdType == (int)ThresholdType.LoadingATPThreshold));

                    //If ATP threshold is not available then fetch ATP pair threshold, for test Method
                    if (testPointTestMethodMapping == null)
                    {
                        // Fallback path for when the test point has no overridden ATP or loading
                        // ATP threshold. It requires a current version row for this organization
                        // and method, because its fields are read below without a null check.
                        OrganizationTestMethodVersions pairTestMethod = entity.OrganizationTestMethodVersions.FirstOrDefault(expression => expression.OrganizationId == organizationId
                                                                                                        && expression.TestMethodId == testMethodId
                                                                                                        && expression.IsCurrent == true);


                        // The id and name come from the current version row, so a renamed method
                        // reports its current name here.
                        testMethodThresholdsEntity.TestMethodId =(int)pairTestMethod.TestMethodId;
                        testMethodThresholdsEntity.TestMethodName = pairTestMethod.TestMethodName;
                        // Test type is taken from the organization's master row marked applicable.
                        // A matching row must exist, since `TestType` is cast directly.
                        var testType = entity.OrganizationTestMethodMaster.FirstOrDefault(expression => expression.OrganizationId == organizationId
                                                                                                        && expression.TestMethodId == testMethodId
                                                                                                        && expression.IsApplicable == true);
                        testMethodThresholdsEntity.TestType = (int)testType.TestType;
                        // Threshold type and both limits come from the version row, so every test
                        // point without an override shares these values.
                        testMethodThresholdsEntity.ThresholdType = (int)pairTestMethod.ThresholdType;
                        testMethodThresholdsEntity.PassThreshold = pairTestMethod.PassThreshold;
                        testMethodThresholdsEntity.FailThreshold = pairTestMethod.FailThreshold;
                }
                    else
                    {
                        // Override path: the id, threshold type and ATP limits come from the test
                        // point mapping row found above.
                        testMethodThresholdsEntity.TestMethodId = (int)testPointTestMethodMapping.TestMethodId;
                        // Unlike the fallback path, this query has no `IsCurrent` filter, so the
                        // name comes from whichever version row the query returns first.
                        var testMethodVersions = entity.OrganizationTestMethodVersions.FirstOrDefault(expression => expression.OrganizationId == organizationId
                                                                                                       && expression.TestMethodId == testMethodId);
                        testMethodThresholdsEntity.TestMethodName = testMethodVersions.TestMethodName;

                        // Same applicable-master lookup as the fallback path; the test type does
                        // not depend on whether an override exists.
                        var testType = entity.OrganizationTestMethodMaster.FirstOrDefault(expression => expression.OrganizationId == organizationId
                                                                                                          && expression.TestMethodId == testMethodId
                                                                                                          && expression.IsApplicable == true);
                        testMethodThresholdsEntity.TestType = (int)testType.TestType;
                       // The stored threshold type is either ATPThreshold or LoadingATPThreshold,
                       // because the override query accepts only those two.
                       testMethodThresholdsEntity.ThresholdType = (int)testPointTestMethodMapping.ThresholdType;
                        // The limits come from the mapping's ATP columns rather than the version
                        // row. This lets one test point tighten or loosen the method-wide limits.
                        testMethodThresholdsEntity.PassThreshold = testPointTestMethodMapping.ATPPassThreshold;
                        testMethodThresholdsEntity.FailThreshold = testPointTestMethodMapping.ATPFailThreshold;
                }
                    // The two branches fill the same six properties, so callers can use the entity
                    // without knowing which source supplied it.
                    return testMethodThresholdsEntity;
             
            }
        }

        /// <summary>
        /// Get test Type of the adhoctest for given testmethodId, organization Id
        /// </summary>
        /// <param name="testMethodId"></param>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public short GetTestType(int testMethodId, int organizationId)
        {
            using (var entity = new DataModelContainer())
            {
                // Returns the first master row for the organization and method without an
                // `IsApplicable` filter. A matching row must exist, or reading `TestType` fails.
                return entity.OrganizationTestMethodMaster.FirstOrDefault(expression => expression.OrganizationId == organizationId
                                                                                   && expression.TestMethodId == testMethodId).TestType;
            }
        }

        /// <summary>
        /// Adding AdhocTestPointResult for Adhoc order for adhoc retest.
        /// </summary>
        /// <param name="adhocTestPointResult"></param>
        public void AddAdhocRetestResult(AdhocTestPointResult adhocTestPointResult)
        {
            using (var entity = new DataModelContainer())
            {
                // Starts as null and stays null when the adhoc result has no measurements yet.
                // That case is mapped to id 1 below.
                int? maxId = new int?();
                // The count check runs before loading, so an empty result skips the query and the
                // `Max` call, which would throw on an empty list.
                if (entity.AdhocTestPointResult.Count(x => x.AdhocResultId == adhocTestPointResult.AdhocResultId) > 0)
                {
                    var testPointResult = entity.AdhocTestPointResult
                        .Where(x => x.AdhocResultId == adhocTestPointResult.AdhocResultId).ToList();

                    // The highest existing adhoc measurement id for this result, computed in
                    // memory over the loaded rows.
                    maxId = (int)(testPointResult.Max(x => x.AdhocMeasurementId));

                    // The first measurement's unit is copied onto the retest, so every retest of a
                    // result reports in the same unit as the original reading.
                    var testPointResult1 = testPointResult.Where(x => x.AdhocMeasurementId == 1);
                    if (testPointResult1.Count() > 0)
                    {
                        adhocTestPointResult.UnitId = testPointResult1.FirstOrDefault().UnitId;
                        adhocTestPointResult.UnitName = testPointResult1.FirstOrDefault().UnitName;
                    }
                }
                //For first retest, maxid will be null
                if (!maxId.HasValue || maxId <= 0)
                {
                    // Example: a result with no measurements gets id 1. Existing ids 1, 2 and 3
                    // give a maximum of 3, so the new row gets id 4.
                    maxId = 1;
                }
                else
                {
                    maxId = maxId + 1;
                }
                // Post-increment assigns the computed value before incrementing. The id is
                // narrowed to short because that is the column type.
                adhocTestPointResult.AdhocMeasurementId = (short)maxId++;

                // Only queued here. The insert is sent by `SaveChanges` inside the transaction
                // below.
                entity.AdhocTestPointResult.Add(adhocTestPointResult);
                // Stored procedure run after the insert with the same adhoc result id, inside the
                // same transaction.
                const string sp = "UpdateTestOrderIsFinalInAdhocTestPointResult";
                // Beginning the transaction opens the context's connection. The raw command below
                // reuses that connection.
                using (DbContextTransaction transaction = entity.Database.BeginTransaction())
                {
                    try
                    {
                        // Writes the new row inside the transaction, so the procedure below can
                        // see it before commit.
                        entity.SaveChanges();

                        // A raw ADO.NET command is used because the procedure is called directly
                        // on the context's open connection rather than through the model.
                        DbCommand command = entity.Database.Connection.CreateCommand();
                        command.CommandType = CommandType.StoredProcedure;
                        command.CommandText = sp; DbParameter dbParameter = command.CreateParameter();
                        dbParameter.ParameterName = "@AdhocResultId";
                        dbParameter.Value = adhocTestPointResult.AdhocResultId;
                        command.Parameters.Add(dbParameter);
                        // Enlisting the command in the context's transaction makes the insert and
                        // the procedure commit or roll back together.
                        command.Transaction = transaction.UnderlyingTransaction;
                        command.ExecuteNonQuery();

                        transaction.Commit();
                    }

                    catch (Exception)
                    {
                        // On any failure both the insert and the procedure's changes are undone,
                        // and the exception is rethrown to the caller.
                        transaction.Rollback();
                        throw;
                    }
                    finally
                    {
                        // Runs on success and on failure and closes the connection the transaction
                        // opened. The context is disposed afterwards by the outer `using`.
                        entity.Database.Connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Adding test point results for new order.
        /// </summary>
        /// <param name="testPointResult"></param>                
        public void AddTestPointResult(TestPointResult testPointResult)
        {
            using (var entity = new DataModelContainer())
            {
                int? maxId = new int?();
                // The existence check avoids calling `Max` over an empty set. It matches the adhoc
                // version of this logic but computes the maximum on the server.
                if (entity.TestPointResult.Count(x => x.ResultId == testPointResult.ResultId) > 0)
                {
                    maxId = entity.TestPointResult.Where(x => x.ResultId == testPointResult.ResultId)
                                                              .Max(x => x.MeasurementId);
                }

                // Same numbering rule as adhoc retests: the first measurement is 1, and later ones
                // are the current maximum plus one. For example, a maximum of 5 gives 6.
                if (!maxId.HasValue || maxId <= 0)
                {
                    maxId = 1;
                }
                else
                {
                    maxId = maxId + 1;
                }
                testPointResult.MeasurementId = (int)maxId++;
                // The creation time is stamped in UTC here, so any value the caller set is
                // overwritten.
                testPointResult.CreatedDate = DateTime.UtcNow;

                //Setting the unit id and unit name for unit of measurement getting from mapping table
                if (testPointResult.TestType == (short)TestType.Functional && testPointResult.ThresholdType == (short)ThresholdType.FunctionalThreshold)
                {
                    // Functional tests graded by a functional threshold are always recorded in the
                    // PSI unit. Its display name is read from `UnitMaster`, which must contain
                    // that row.
                    testPointResult.UnitId = (int)Spark.Entities.Enum.UnitOfMeasurement.PSIUnitId;
                    testPointResult.UnitName = entity.UnitMaster.FirstOrDefault(expression => expression.UnitId == (int)Spark.Entities.Enum.UnitOfMeasurement.PSIUnitId).UnitName;
                }
                else if ((testPointResult.TestType == (short)TestType.LoadedFunctional && testPointResult.ThresholdType == (short)ThresholdType.LoadingFalloffThreshold)
                   || (testPointResult.TestType == (short)TestType.OperationalPressure && testPointResult.ThresholdType == (short)ThresholdType.LoadingFalloffThreshold))
                {
                    // Loaded functional and operational pressure tests graded by a loading falloff
                    // threshold are recorded as a percentage. Any other combination keeps the unit
                    // the caller supplied.
                    testPointResult.UnitId = (int)Spark.Entities.Enum.UnitOfMeasurement.PercentageUnitId;
                    testPointResult.UnitName = entity.UnitMaster.FirstOrDefault(expression => expression.UnitId == (int)Spark.Entities.Enum.UnitOfMeasurement.PercentageUnitId).UnitName;
                }

                // Queued only. The insert and the stored procedure run together in the transaction
                // that follows.
                entity.TestPointResult.Add(testPointResult);
                // Scheduled-order counterpart of the adhoc procedure, called with the result id of
                // the row just inserted.
                const string sp = "UpdateTestOrderIsFinalInTestPointResult";
                using (DbContextTransaction transaction = entity.Database.BeginTransaction())
                {
                    try
                    {
                        entity.SaveChanges();

                        // The command shares the context's connection and is bound to its
                        // transaction, so a failure in the procedure also undoes the insert.
                        DbCommand command = entity.Database.Connection.CreateCommand();
                        command.CommandType = CommandType.StoredProcedure;
                        command.CommandText = sp; 
                        DbParameter dbParameter = command.CreateParameter();
                        dbParameter.ParameterName = "@ResultId";
                        dbParameter.Value = testPointResult.ResultId;
                        command.Parameters.Add(dbParameter);
                        command.Transaction = transaction.UnderlyingTransaction;
                        command.ExecuteNonQuery();

                        transaction.Commit();
                    }

                    catch (Exception)
                    {
                        // On any failure the insert and the procedure's changes are rolled back
                        // together, and the exception is rethrown.
                        transaction.Rollback();
                        throw;
                    }
                    finally
                    {
                        // Closes the connection opened by `BeginTransaction`, whether the commit
                        // succeeded or the exception was rethrown.
                        entity.Database.Connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Method used to edit test point result. It will also edit the Mapping information if test order is mapped with test point
        /// </summary>
        /// <param name="adhocTestPointResult"></param>
        /// <param name="thresholdInfo"></param>
        public void AddTestPointMappingToAdhocResult(AdhocTestPointResult adhocTestPointResult,TestMethodThresholdsEntity thresholdInfo)
        {
            using (var entity = new DataModelContainer())
            {
                // Loads the target measurement and every row whose `OriginalAdhocMeasurementId`
                // points at it, so linked rows receive the same test point and thresholds.
                var measurementsToUpdate = entity.AdhocTestPointResult.Where(expression => expression.AdhocResultId == adhocTestPointResult.AdhocResultId
                                                                                           && (expression.AdhocMeasurementId == adhocTestPointResult.AdhocMeasurementId
                                                                                           || expression.OriginalAdhocMeasurementId == adhocTestPointResult.AdhocMeasurementId)).ToList();
                // `ToList` returns an empty list rather than null when nothing matches. In that
                // case the loop below makes no changes.
                if (measurementsToUpdate != null)
                {
                    // A missing pass or fail limit is treated as 0 when grading and when stored on
                    // each row.
                    double passThreshold = 0;
                    double failThreshold = 0;

                    //Assigning threshold values
                    if (thresholdInfo.PassThreshold != null)
                    {
                        passThreshold = (double)thresholdInfo.PassThreshold;
                    }

                    if (thresholdInfo.FailThreshold != null)
                    {
                        failThreshold = (double)thresholdInfo.FailThreshold;
                    }
                    // Every linked row is overwritten with the caller's test point, location and
                    // mapping flag. The editor recorded is the caller's `ResultTakenBy`.
                    foreach (var measurement in measurementsToUpdate)
                    {
                        measurement.TestPointId = adhocTestPointResult.TestPointId;
                        measurement.TestPointName = adhocTestPointResult.TestPointName;
                        measurement.TestPointVersion = adhocTestPointResult.TestPointVersion;
                        measurement.TestPointLocationId = adhocTestPointResult.TestPointLocationId;
                        measurement.LocationName = adhocTestPointResult.LocationName;
                        measurement.LastEditDate = DateTime.UtcNow;
                        measurement.LastEditedBy = adhocTestPointResult.ResultTakenBy;
                        measurement.IsMapped = adhocTestPointResult.IsMapped;
                        // Stored as decimals in the ATP threshold columns, so the mapped limits
                        // stay on each measurement for later display.
                        measurement.ATPPassThreshold = Convert.ToDecimal(passThreshold);
                        measurement.ATPFailThreshold = Convert.ToDecimal(failThreshold);

                        //Updating the result according to threshold if result value of the measurement is changed
                        if (thresholdInfo.TestType != (int)TestType.GoNoGo)
                        {
                            // Lower readings are better. With pass 150 and fail 300, a reading of
                            // 100 is Pass, 200 is Caution and 300 or more is Fail. If fail is not
                            // above pass, Caution can never be chosen. GoNoGo tests keep their
                            // existing result.
                            if (measurement.ResultValue <= passThreshold)
                            {
                                measurement.Result = ((int)TestResult.Pass);
                            }
                            else if (measurement.ResultValue > passThreshold && measurement.ResultValue < failThreshold)
                            {
                                measurement.Result = ((int)TestResult.Caution);
                            }
                            else if (measurement.ResultValue >= failThreshold)
                            {
                                measurement.Result = ((int)TestResult.Fail);
                            }
                        }

                        // Each row is saved inside the loop without a transaction. If a later save
                        // fails, the rows already saved stay changed.
                        entity.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Adding AdhocEditMeasurement for Adhoc order for adhoc TestPointResult edit.
        /// </summary>
        /// <param name="adhocEditMeasurement"></param>
        public void AddAdhocEditMeasurement(AdhocEditMeasurement adhocEditMeasurement)
        {

            using (var entity = new DataModelContainer())
            {
                // The edit time is stamped in UTC on the audit row, replacing any value the caller
                // set.
                adhocEditMeasurement.EditDate = DateTime.UtcNow;
                entity.AdhocEditMeasurement.Add(adhocEditMeasurement);
                // The audit row is saved on its own. `UpdateAdhocResultValue` must be called
                // separately to change the live measurement.
                entity.SaveChanges();
            }
        }

        /// <summary>
        /// Updating AdhocTesthPointResult table with latest value for adhoc TestPointResult edit.
        /// </summary>
        /// <param name="adhocEditMeasurement"></param>
        public void UpdateAdhocResultValue(AdhocEditMeasurement adhocEditMeasurement, int assignedUserId, string assignedUserName)
        {
            using (var entity = new DataModelContainer())
            {
                // The measurement is located by its adhoc result id and measurement id, taken from
                // the edit record.
                AdhocTestPointResult adhocTestPointResult = entity.AdhocTestPointResult.FirstOrDefault(expression => expression.AdhocResultId == adhocEditMeasurement.AdhocResultId && expression.AdhocMeasurementId == adhocEditMeasurement.AdhocMeasurementId);
                if (adhocTestPointResult != null)
                {
                    adhocTestPointResult.CapaComments = adhocEditMeasurement.NewCapaComments;
                    adhocTestPointResult.Result = adhocEditMeasurement.NewResult;
                    // `NewResultValue` must have a value. Reading `.Value` on an empty nullable
                    // throws `InvalidOperationException`.
                    adhocTestPointResult.ResultValue = adhocEditMeasurement.NewResultValue.Value;
                    adhocTestPointResult.LastEditDate = DateTime.UtcNow;
                    adhocTestPointResult.LastEditedBy = adhocEditMeasurement.EditedBy;
                    // The result's taker is replaced with the assigned user, while `LastEditedBy`
                    // records who made the edit.
                    adhocTestPointResult.ResultTakenBy = assignedUserId;
                    adhocTestPointResult.ResultTakenByName = assignedUserName;
                    // Marks the measurement as edited so it can be told apart from an untouched
                    // reading.
                    adhocTestPointResult.IsEdited = true;
                }

                // Called even when no measurement matched; in that case there are no pending
                // changes to save.
                entity.SaveChanges();
            }
        }
      
        /// <summary>
        /// To get test point result
        /// </summary>
        /// <param name="resultId"></param>
        /// <param name="measurementId"></param>
        /// <returns></returns>
        public DashBoardView GetTestPointResult(long resultId, int? measurementId)
        {
            using (var entity = new DataModelContainer())
            {
                // Reads the dashboard view by result id and measurement id, and returns null when
                // no row matches.
                return entity.DashBoardView.FirstOrDefault(x => x.ResultId == resultId && measurementId == x.MeasurementId);
            }
        }

        /// <summary>
        /// Method used to get the failrate of the given testMethod
        /// For testMethod - 'Leak test with pressure/time',
        /// We may also need to select the Result values to get the correct failRate
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="testPointName"></param>
        /// <returns>FailRate</returns>
        public double GetFailRate(DateTime startDate, DateTime endDate, string testPointName, string testTypeName)
        {
            // Stays 0 when there are no matching results or no failures.
            double failRate = 0;
            using (var entity = new DataModelContainer())
            {
                try
                {
                    // Joins results to the test point master to filter by name. Results are kept
                    // when their date falls within the inclusive range and their test method name
                    // matches. Only the `Result` column is loaded.
                    var resultData = entity.TestPointResult.Join(entity.TestPointMaster,
                           testPointResult => testPointResult.TestPointId,
                           testpointmaster => testpointmaster.TestPointId,
                           (testPointResult, testpointmaster) => new { testPointResult, testpointmaster })
                           .Where(t => t.testPointResult.ResultDate >= startDate && t.testPointResult.ResultDate <= endDate &&
                       t.testpointmaster.TestPointName.Equals(testPointName) && t.testPointResult.TestMethodName.Equals(testTypeName))
                      .Select(t => t.testPointResult.Result).ToList();

                    // Total counts every result in the range, including Pass and Caution.
                    int totalMeasurements = resultData.Count();
                    int failedMeasurements = resultData.Where(x => x == (int)TestResult.Fail).Count();

                    // For example, 2 Fail results out of 8 give 25. With no failures the division
                    // is skipped, which also avoids dividing by zero when nothing matched.
                    failRate = failedMeasurements != 0 ? ((failedMeasurements / (double)totalMeasurements) * 100) : (failedMeasurements);
                }
                catch (Exception exception)
                {
                    // Prefers the inner exception's message, which for Entity Framework errors
                    // usually holds the database error text.
                    string message = (exception.InnerException ?? exception).Message;
                    // Logs the message with the current stack frame before rethrowing.
                    PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, message);
                    // Callers receive a plain `Exception` carrying only that message, not the
                    // original exception type.
                    throw new Exception(message);
                }
            }
            // Returned as a percentage from 0 to 100, not as a fraction.
            return failRate;
        }        
    }
}
