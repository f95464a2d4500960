/*
 * Copies a test point to another location inside one locked database transaction. It looks for a
 * live test point of the same group at the requested location. When none exists, it inserts a new
 * TestPointMaster under the next free id, along with the custom parameter and test method mappings
 * chosen in the view model. The stored source row supplies only the image, and the view model
 * supplies the mappings and receives the new id. Everything is saved and committed together, and
 * any exception yields -1 with no commit.
 */
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using SparkCommon = Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Transactions;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class TestPoint
    {
        /// <summary>
        /// Returns the new TestPointId when a row is inserted, or 1 when a live test point already
        /// exists for the group and location. It returns -1 when the table is empty or any step
        /// throws. For example, a highest existing id of 41 gives a new row with id 42, and the
        /// method returns 42.
        /// </summary>
        public int UpdateTestPointLocationDetails(TestPointMaster testPointMaster, int userId, TestPointViewModel testPointViewModel)
        {
            // Holds the current highest TestPointId until the commit, then is incremented once to
            // form the return value.
            int result;
            TestPointMaster randomizedTestPointMaster, referenceTestPointMaster;

            using (DataModelContainer contextForTrnsction = new DataModelContainer())
            {
                try
                {
                    // The transaction is begun before the app lock is taken, so the lock belongs
                    // to this transaction and lasts until it ends. Without it, two callers could
                    // read the same maximum id and both insert max + 1.
                    var idLockTransaction = contextForTrnsction.Database.BeginTransaction();
                    contextForTrnsction.Database.ExecuteSqlCommand("EXEC sp_getapplock @Resource = N'TestPointMaster_NewId', @LockMode = N'Exclusive'");
                    // The source row is read only for its image; if no row has this id, reading
                    // the image below throws and the method returns -1.
                    randomizedTestPointMaster = contextForTrnsction.TestPointMaster.Where(tstPt => tstPt.TestPointId == testPointMaster.TestPointId).Select(testpoints => testpoints).ToList<TestPointMaster>().FirstOrDefault();
                    // Rows with Deleted status are ignored, so a location whose copy was deleted
                    // can receive a new one.
                    referenceTestPointMaster = contextForTrnsction.TestPointMaster.Where(tstPt => tstPt.TestPointGroupId == testPointMaster.TestPointGroupId && tstPt.LocationId == testPointMaster.LocationId
                            && tstPt.Status != (int)Common.TestPointStatus.Deleted).Select(testpoints => testpoints).ToList<TestPointMaster>().FirstOrDefault();
                    result = 0;

                    // Only the no-existing-copy case writes anything; otherwise SaveChanges below
                    // has nothing pending.
                    if (referenceTestPointMaster == null)
                    {
                        referenceTestPointMaster = new TestPointMaster();
                        // An empty table returns -1 before any commit; the finally block still
                        // disposes the context.
                        if (contextForTrnsction.TestPointMaster.Count() > 0)
                        {
                            // The maximum is read while the exclusive app lock is held, so no
                            // concurrent caller can claim the same next id.
                            result =
                                    contextForTrnsction.TestPointMaster
                                        .Select(testpoints => testpoints.TestPointId).Max()
                                        ;
                        }
                        else
                        {
                            return -1;
                        }
                        referenceTestPointMaster.OrganizationId = testPointMaster.OrganizationId;
                        // The new id is one past the maximum, e.g. 41 becomes 42.
                        referenceTestPointMaster.TestPointId = result + 1;
                        referenceTestPointMaster.TestPointVersion = testPointMaster.TestPointVersion;
                        referenceTestPointMaster.LocationId = testPointMaster.LocationId;
                        referenceTestPointMaster.TestPointName = testPointMaster.TestPointName;
                        // Status is fixed to 1 whatever the source row's status is.
                        referenceTestPointMaster.Status = 1;
                        referenceTestPointMaster.IsCurrent = testPointMaster.IsCurrent;
                        referenceTestPointMaster.Description = testPointMaster.Description;
                        // The image comes from the stored source row, not from the passed-in
                        // testPointMaster.
                        referenceTestPointMaster.TestPointImage = randomizedTestPointMaster.TestPointImage;
                        referenceTestPointMaster.TestPointGroupId = testPointMaster.TestPointGroupId;
                        referenceTestPointMaster.CreatedDate = testPointMaster.CreatedDate;
                        // CreatedBy is the calling user, while CreatedDate is taken from the
                        // passed-in object.
                        referenceTestPointMaster.CreatedBy = userId;

                        // Add only stages the row; nothing reaches the database until SaveChanges.
                        contextForTrnsction.TestPointMaster.Add(referenceTestPointMaster);

                        // Mappings are only staged when the new id is not 1, that is when the
                        // previous maximum was not 0.
                        if (referenceTestPointMaster.TestPointId != 1)
                        {
                            // The view model is updated so the mapping rows below and the caller
                            // see the new id.
                            testPointViewModel.TestPointId = referenceTestPointMaster.TestPointId;

                            if (testPointViewModel.SelectedParameterIds != null)
                            {
                                if (testPointViewModel.SelectedParameterIds.Keys != null)
                                {
                                    if (testPointViewModel.SelectedParameterIds.Keys.Count > 0)
                                    {
                                        // Each key is a category id and its value a parameter id,
                                        // both parsed with Convert.ToInt32. For example, "3"
                                        // mapped to "17" gives CategoryId 3 and ParameterId 17,
                                        // while a non-numeric string throws and leads to -1.
                                        foreach (string categoryId in testPointViewModel.SelectedParameterIds.Keys)
                                        {
                                            TestPointCustomParameterMapping testPointCustomParameterMapping = new TestPointCustomParameterMapping();

                                            testPointCustomParameterMapping.TestPointId = testPointViewModel.TestPointId;
                                            testPointCustomParameterMapping.TestPointVersion = testPointViewModel.TestPointVersion;
                                            testPointCustomParameterMapping.OrganizationId = testPointViewModel.OrganizationId;
                                            testPointCustomParameterMapping.TestPointVersion = testPointViewModel.TestPointVersion;
                                            testPointCustomParameterMapping.CategoryId = Convert.ToInt32(categoryId);
                                            testPointCustomParameterMapping.ParameterId = Convert.ToInt32(testPointViewModel.SelectedParameterIds[categoryId]);

                                            // The values built above are copied into this second
                                            // object, which is the one actually added to the
                                            // context.
                                            TestPointCustomParameterMapping testPointCustomParameterMappingDataModel = new TestPointCustomParameterMapping();

                                            testPointCustomParameterMappingDataModel.TestPointId = testPointCustomParameterMapping.TestPointId;
                                            testPointCustomParameterMappingDataModel.OrganizationId = testPointCustomParameterMapping.OrganizationId;
                                            testPointCustomParameterMappingDataModel.TestPointVersion = testPointCustomParameterMapping.TestPointVersion;
                                            testPointCustomParameterMappingDataModel.ParameterId = testPointCustomParameterMapping.ParameterId;
                                            testPointCustomParameterMappingDataModel.CategoryId = testPointCustomParameterMapping.CategoryId;

                                            contextForTrnsction.TestPointCustomParameterMapping.Add(testPointCustomParameterMappingDataModel);
                                        }
                                    }
                                }
                            }

                            if (testPointViewModel.SelectedTestTypes != null)
                            {
                                if (testPointViewModel.SelectedTestTypes.Count > 0)
                                {
                                    // One TestPointTestMethodMapping is added per selected test
                                    // type. All the dictionaries are keyed by the type's decimal
                                    // string, e.g. 4 is looked up as "4".
                                    foreach (int testType in testPointViewModel.SelectedTestTypes)
                                    {
                                        {
                                            TestPointTestMethodMapping testPointTestMethodMapping = new TestPointTestMethodMapping();

                                            // Zero stands for "no value" here; the checks further
                                            // down treat 0 as absent.
                                            decimal atpPassThreshold = 0, atpFailThreshold = 0, atpPassThresholdMaxValue = 0, atpFailThresholdMinValue = 0;

                                            testPointTestMethodMapping.TestPointId = testPointViewModel.TestPointId;
                                            testPointTestMethodMapping.TestPointVersion = testPointViewModel.TestPointVersion;
                                            testPointTestMethodMapping.TestMethodId = (short)testType;
                                            testPointTestMethodMapping.OrganizationId = testPointViewModel.OrganizationId;
                                            testPointTestMethodMapping.IsThresholdOverridden = testPointViewModel.IsThresholdOverridden[testType.ToString()];

                                            // Pass and fail values are read only when both
                                            // dictionaries exist and the pass dictionary has this
                                            // key. The fail dictionary is then indexed with the
                                            // same key.
                                            if (testPointViewModel.SelectedTestTypePassValues != null && testPointViewModel.SelectedTestTypeFailValues != null)
                                            {
                                                if (testPointViewModel.SelectedTestTypePassValues.Keys.Where(x => x.Equals(testType.ToString())).ToList().Count > 0)
                                                {
                                                    // Commas become dots so either decimal separator
                                                    // parses under the invariant culture, e.g. "12,5"
                                                    // gives 12.5. A null entry gives 0, because
                                                    // Convert.ToDecimal returns 0 for a null string.
                                                    atpPassThreshold = Convert.ToDecimal(testPointViewModel.SelectedTestTypePassValues[testType.ToString()]?.Replace(",", "."), CultureInfo.InvariantCulture);
                                                    atpFailThreshold = Convert.ToDecimal(testPointViewModel.SelectedTestTypeFailValues[testType.ToString()]?.Replace(",", "."), CultureInfo.InvariantCulture);

                                                    // The max and min values are read only when both of
                                                    // their dictionaries contain the key; otherwise they
                                                    // stay 0.
                                                    if (testPointViewModel.SelectedTestTypePassThresholdMaxValues != null && testPointViewModel.SelectedTestTypeFailThresholdMinValues != null)
                                                    {
                                                        if (testPointViewModel.SelectedTestTypePassThresholdMaxValues.ContainsKey(testType.ToString()))
                                                        {
                                                            if (testPointViewModel.SelectedTestTypeFailThresholdMinValues.ContainsKey(testType.ToString()))
                                                            {
                                                                atpPassThresholdMaxValue = Convert.ToDecimal(testPointViewModel.SelectedTestTypePassThresholdMaxValues[testType.ToString()]?.Replace(",", "."), CultureInfo.InvariantCulture);
                                                                atpFailThresholdMinValue = Convert.ToDecimal(testPointViewModel.SelectedTestTypeFailThresholdMinValues[testType.ToString()]?.Replace(",", "."), CultureInfo.InvariantCulture);
                                                            }
                                                        }
                                                    }

                                                }
                                            }
                                            // This is the row actually added; the threshold fields
                                            // are filled in below only under the override
                                            // conditions.
                                            TestPointTestMethodMapping testPointTestMethodMappingDataModel = new TestPointTestMethodMapping();
                                            testPointTestMethodMappingDataModel.TestPointId = testPointTestMethodMapping.TestPointId;
                                            testPointTestMethodMappingDataModel.TestPointVersion = testPointTestMethodMapping.TestPointVersion;
                                            testPointTestMethodMappingDataModel.TestMethodId = testPointTestMethodMapping.TestMethodId;

                                            // Finds the organization's current version of this
                                            // test method, requiring a matching master row. If
                                            // nothing matches, the result is null, reading its
                                            // ThresholdType throws, and the method returns -1.
                                            OrganizationTestMethodVersions organizationTestMethodVersions =
                                                    (from testMethodMaster in contextForTrnsction.OrganizationTestMethodMaster
                                                     where
                                                        testMethodMaster.OrganizationId == testPointTestMethodMapping.OrganizationId
                                                        && testMethodMaster.TestMethodId == testPointTestMethodMapping.TestMethodId

                                                     from testMethodVersion in
                                                      contextForTrnsction.OrganizationTestMethodVersions
                                                    .Where(expression => expression.OrganizationId == testPointTestMethodMapping.OrganizationId
                                                     && expression.TestMethodId == testMethodMaster.TestMethodId
                                                     && expression.IsCurrent)
                                                     select testMethodVersion).ToList<OrganizationTestMethodVersions>().FirstOrDefault();

                                            testPointTestMethodMappingDataModel.OrganizationId = testPointTestMethodMapping.OrganizationId;
                                            testPointTestMethodMappingDataModel.IsThresholdOverridden = testPointTestMethodMapping.IsThresholdOverridden;

                                            // Override values are stored only when the user
                                            // overrode them, at least one of pass or fail is
                                            // nonzero, and the threshold type is not 1. For
                                            // example, an override with pass 0 and fail 0 stores
                                            // no thresholds.
                                            if (testPointTestMethodMapping.IsThresholdOverridden)
                                            {
                                                if (atpPassThreshold != 0 || atpFailThreshold != 0)
                                                {
                                                    // For a current version with ThresholdType 1, no
                                                    // override values are stored even when the override
                                                    // flag is set.
                                                    if (organizationTestMethodVersions.ThresholdType != 1)
                                                    {
                                                        testPointTestMethodMappingDataModel.ATPPassThreshold = atpPassThreshold;
                                                        testPointTestMethodMappingDataModel.ATPFailThreshold = atpFailThreshold;

                                                        // The range bounds are stored only when at least one
                                                        // of them is nonzero.
                                                        if (atpPassThresholdMaxValue != 0 || atpFailThresholdMinValue != 0)
                                                        {
                                                            testPointTestMethodMappingDataModel.PassThresholdMax = atpPassThresholdMaxValue;
                                                            testPointTestMethodMappingDataModel.FailThresholdMin = atpFailThresholdMinValue;
                                                        }
                                                    }
                                                }
                                            }

                                            // The threshold type always comes from the current
                                            // organization test method version, whether or not
                                            // thresholds were overridden.
                                            testPointTestMethodMappingDataModel.ThresholdType = organizationTestMethodVersions.ThresholdType;

                                            contextForTrnsction.TestPointTestMethodMapping.Add(testPointTestMethodMappingDataModel);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // A single SaveChanges writes the new master row and all staged mappings in
                    // the same transaction.
                    contextForTrnsction.SaveChanges();
                    // Committing ends the transaction and with it the app lock taken at the start.
                    idLockTransaction.Commit();
                    // After an insert, result was the old maximum, so this yields the new id; when
                    // a copy already existed, result was 0 and this yields 1.
                    result = result + 1;
                }

                catch (Exception)
                {
                    // Any exception, including parse errors and missing rows, returns -1 and
                    // leaves the transaction uncommitted.
                    result = -1;
                }
                finally
                {
                    if (contextForTrnsction != null)
                    {
                        contextForTrnsction.Dispose();
                    }
                }
            }
            // Reached after a commit or an exception; the empty-table case has already returned
            // -1.
            return result;
        }
    }
}
