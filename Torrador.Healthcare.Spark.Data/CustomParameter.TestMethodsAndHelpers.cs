/*
 * Handles organization test methods: adding a new method with its first version, soft-deleting
 * methods, listing method ids linked to live test points, and resolving which plant locations a
 * method is tied to. Each public method opens and disposes its own DataModelContainer, so calls
 * share no state. The two private helpers only build version entities and leave saving to their
 * callers. GetTestTypeLocationIdHasAssociatedTestPoint depends on GetPlantIdForLocationList, which
 * runs a stored procedure on a separate context and returns ids that are then matched against
 * EntityLocationMapping.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System.Configuration;
using System.Net.Http;
using System;
using System.Net.Mail;
using System.Data.SqlClient;
using System.Data;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class CustomParameter
    {
        #region TestMethod
        /// <summary>
        /// Method to add new test method by the organization
        /// </summary>
        /// <param name="testMethodViewModel"></param>
        /// <param name="userId"></param>
        public void AddTestMethod(OrganizationTestMethodMaster testMethodViewModel, int userId)
        {
            using(var context = new DataModelContainer())
            {
                // The query is deferred, so each Max and FirstOrDefault below sends its own round
                // trip. The organization must already have at least one test method row: with
                // none, Max has no value to return, the call fails, and nothing is saved.
                var organizationTestMethodIdWhere = context.OrganizationTestMethodMaster.Where(expression => expression.OrganizationId == testMethodViewModel.OrganizationId);
                // The new id is the organization's highest TestMethodId plus one. For example,
                // existing ids 1, 2 and 5 give 6, even though 3 and 4 are free.
                var maxTestMethodId = organizationTestMethodIdWhere.Max(expression => expression.TestMethodId) + 1;
                // Order comes from the same TestMethodId maximum, not from the existing Order
                // values, so a new method always gets an Order equal to its new id (6 in the
                // example above).
                var order = organizationTestMethodIdWhere.Max(expression => expression.TestMethodId) + 1;
                var organizationTestMethodVersion = new OrganizationTestMethodVersions();
                var organizationTestMethod = new OrganizationTestMethodMaster();
                organizationTestMethodVersion.OrganizationId = testMethodViewModel.OrganizationId;
                // TestMethodId is stored as a short, so the int produced by Max plus one is
                // narrowed here and on the master row.
                organizationTestMethodVersion.TestMethodId = (short)maxTestMethodId;
                organizationTestMethodVersion.TestMethodVersion = 1;
                // Only the first entry of the view model's version collection is used, and it is
                // looked up again for every field. If the collection is empty, FirstOrDefault
                // returns null and these property reads throw.
                organizationTestMethodVersion.TestMethodName = testMethodViewModel.OrganizationTestMethodVersions.FirstOrDefault().TestMethodName;
                organizationTestMethodVersion.ThresholdType = testMethodViewModel.OrganizationTestMethodVersions.FirstOrDefault().ThresholdType;
                organizationTestMethodVersion.PassThreshold = testMethodViewModel.OrganizationTestMethodVersions.FirstOrDefault().PassThreshold;
                organizationTestMethodVersion.FailThreshold = testMethodViewModel.OrganizationTestMethodVersions.FirstOrDefault().FailThreshold;
                organizationTestMethodVersion.PassThresholdMax = testMethodViewModel.OrganizationTestMethodVersions.FirstOrDefault().PassThresholdMax;
                organizationTestMethodVersion.FailThresholdMin = testMethodViewModel.OrganizationTestMethodVersions.FirstOrDefault().FailThresholdMin;
                organizationTestMethodVersion.MinRange = testMethodViewModel.OrganizationTestMethodVersions.FirstOrDefault().MinRange;
                organizationTestMethodVersion.MaxRange = testMethodViewModel.OrganizationTestMethodVersions.FirstOrDefault().MaxRange;
                // ShortName and UnitId get fixed values here whatever the caller sent, unlike
                // setPropertiesToTestMethodVersion, which copies them from its input.
                organizationTestMethodVersion.ShortName = "OT";
                organizationTestMethodVersion.UnitId = 1;
                // A brand-new method starts at version 1, and that version is marked current.
                organizationTestMethodVersion.IsCurrent = true;
                organizationTestMethodVersion.CreatedDate = DateTime.UtcNow;
                organizationTestMethodVersion.CreatedBy = userId;
                organizationTestMethod.OrganizationId = testMethodViewModel.OrganizationId;
                organizationTestMethod.TestMethodId = (short)maxTestMethodId;
                organizationTestMethod.LocationId = testMethodViewModel.LocationId;
                // ApplicationId is not taken from the input; it is copied from whichever existing
                // row of the organization comes back first.
                organizationTestMethod.ApplicationId = organizationTestMethodIdWhere.FirstOrDefault().ApplicationId;
                organizationTestMethod.TestType = testMethodViewModel.TestType;
                organizationTestMethod.IsApplicable = true;
                organizationTestMethod.EditedDate = DateTime.UtcNow;
                organizationTestMethod.EditedBy = userId;
                organizationTestMethod.CreatedDate = DateTime.UtcNow;
                organizationTestMethod.CreatedBy = userId;
                organizationTestMethod.Order = order;
                // The master row and its first version are both added before one SaveChanges, so
                // the two are written in a single save.
                context.OrganizationTestMethodMaster.Add(organizationTestMethod);
                context.OrganizationTestMethodVersions.Add(organizationTestMethodVersion);
                context.SaveChanges();
            }            
        }
        /// <summary>
        /// Method to delete TestMethods
        /// </summary>
        /// <param name="lstDeleteTestTypes"></param>
        /// <param name="userId"></param>
        /// <param name="organizationID"></param>
        public void DeleteTestMethods(List<int> lstDeleteTestTypes, int userId,int organizationID)
        {
            using (var context = new DataModelContainer())
            {
                // Only rows of the given organization whose ids are in the list are loaded. Ids
                // with no matching row are ignored, and an empty list loads nothing, so
                // SaveChanges then writes no changes.
                var testTypeList = context.OrganizationTestMethodMaster.Where(expression => expression.OrganizationId == organizationID && lstDeleteTestTypes.Contains(expression.TestMethodId)).ToList();
                testTypeList.ForEach(expression =>
                {
                    expression.EditedBy = userId;
                    expression.EditedDate = DateTime.UtcNow;
                    // This is a soft delete: rows stay in the table with IsDeleted set, stamped
                    // with the editing user and UTC time.
                    expression.IsDeleted = true;
                });
                context.SaveChanges();
            }
        }
        /// <summary>
        /// Method to get Test types which assoicated to test point
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public List<short> GetTestTypesAssociatedToTestPoints(int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                // Lazy loading and proxy creation are switched off because only plain id values
                // are projected and the context is disposed on return.
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;
                // Joins the organization's test point to test method mappings with test points
                // whose status is not Deleted, then returns each linked TestMethodId once. The
                // organization filter applies only to the mapping side of the join.
                return context.TestPointTestMethodMapping.Where(expression => expression.OrganizationId == organizationId).Join(context.TestPointMaster.Where(expression => expression.Status != (int)TestPointStatus.Deleted), tPTMMapping => tPTMMapping.TestPointId, testPoint => testPoint.TestPointId, (tPTMMapping, testPoint) => tPTMMapping.TestMethodId).Distinct().ToList();
            }
        }
        #endregion

        #region Common functions
        /// <summary>
        /// Method to set properties to OrganizationCustomParameterVersions
        /// </summary>
        /// <param name="custmParameterModel"></param>
        /// <param name="newCustmParamVersion"></param>
        /// <param name="isNumericType"></param>
        /// <returns></returns>
        private OrganizationCustomParameterVersions setPropertiesToCustmParameterVersion(CustomParameterViewModel custmParameterModel, short newCustmParamVersion, bool isNumericType)
        {
            // Builds a detached entity that is never added to a context here; the caller chooses
            // the version number and saves it.
            OrganizationCustomParameterVersions customParameterVersions = new OrganizationCustomParameterVersions();
            customParameterVersions.ParameterVersion = newCustmParamVersion;
            customParameterVersions.IsCurrent = true;
            customParameterVersions.ParameterId = custmParameterModel.ParameterId;
            customParameterVersions.OrganizationCategoryId = custmParameterModel.CategoryId;
            customParameterVersions.OrganizationId = custmParameterModel.OrganizationId;
            customParameterVersions.ParameterNumericValue = custmParameterModel.ParameterNumericValue;
            customParameterVersions.CreatedBy = custmParameterModel.CreatedBy;
            // For numeric parameters the value comes from the text in ParameterName, which
            // overrides the numeric value copied above. For example, "42" becomes 42, a blank or
            // whitespace-only name keeps the model's ParameterNumericValue, and non-numeric text
            // such as "4a" makes Convert.ToInt32 throw a FormatException. In this branch
            // ParameterName itself stays unset.
            if (isNumericType)
            {
                if (!string.IsNullOrEmpty(custmParameterModel.ParameterName) && !string.IsNullOrEmpty(custmParameterModel.ParameterName.Trim()))
                {
                    customParameterVersions.ParameterNumericValue = Convert.ToInt32(custmParameterModel.ParameterName);
                }
            }
            else
            {
                // Only non-numeric parameters keep their name text, and their numeric value stays
                // as copied from the model.
                customParameterVersions.ParameterName = custmParameterModel.ParameterName;
            }
            customParameterVersions.CreatedDate = DateTime.UtcNow;
            return customParameterVersions;
        }

        /// <summary>
        /// Method to set properties to OrganizationTestMethodVersions
        /// </summary>
        /// <param name="testMethodVersioViewModel"></param>
        /// <param name="newTestMethodVersion"></param>
        /// <returns></returns>
        private OrganizationTestMethodVersions setPropertiesToTestMethodVersion(OrganizationTestMethodVersions testMethodVersioViewModel, short newTestMethodVersion)
        {
            // Copies the threshold, range, unit and identity fields from the given version and
            // marks the copy current. CreatedBy is not set here, so the caller must fill it in
            // before saving.
            OrganizationTestMethodVersions testMethodVersion = new OrganizationTestMethodVersions
            {
                TestMethodVersion = newTestMethodVersion,
                TestMethodName = testMethodVersioViewModel.TestMethodName,
                ThresholdType = testMethodVersioViewModel.ThresholdType,
                PassThreshold = testMethodVersioViewModel.PassThreshold,
                FailThreshold = testMethodVersioViewModel.FailThreshold,
                PassThresholdMax = testMethodVersioViewModel.PassThresholdMax,
                FailThresholdMin = testMethodVersioViewModel.FailThresholdMin,
                MinRange = testMethodVersioViewModel.MinRange,
                MaxRange = testMethodVersioViewModel.MaxRange,
                OrganizationId = testMethodVersioViewModel.OrganizationId,
                TestMethodId = testMethodVersioViewModel.TestMethodId,
                ShortName = testMethodVersioViewModel.ShortName,
                UnitId = testMethodVersioViewModel.UnitId,
                IsCurrent = true,
                CreatedDate = DateTime.UtcNow
            };
            return testMethodVersion;
        }
        /// <summary>
        /// Method to list assigned Plants(Locations) to Custom parameter
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="testMethodId"></param>
        /// <returns></returns>
        public int[] GetAssignedLocationToEntity(int organizationId, int testMethodId)
        {
            using (var context = new DataModelContainer())
            {
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;
                // Selects rows mapped to the test type entity kind whose EntityID equals the
                // method id. No Distinct is applied, so duplicate mappings give duplicate location
                // ids.
                int[] locationAssign = context.EntityLocationMapping.Where(ex => ex.OrganizationId == organizationId && ex.EntityType == (int)LocationMapping.TestType && ex.EntityID == testMethodId).Select(x => x.LocationId).ToArray();
                return locationAssign;
            }
        }
        /// <summary>
        /// Returns the organization's test type location ids that fall within the plants of test
        /// points using the given test method.
        /// </summary>
        public int[] GetTestTypeLocationIdHasAssociatedTestPoint(int organizationId, int testMethodId)
        {
            using (var context = new DataModelContainer())
            {
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;
                // Collects each distinct location of the organization's Active or Draft test
                // points mapped to this test method; points with any other status are ignored.
                List<int> result = (from tpm in context.TestPointMaster
                                    join tptm in context.TestPointTestMethodMapping on tpm.TestPointId equals tptm.TestPointId
                                    where tptm.TestMethodId == (short)testMethodId && tpm.OrganizationId == organizationId
                                      && (tpm.Status == (int)TestPointStatus.Active || tpm.Status == (int)TestPointStatus.Draft)
                                    select tpm.LocationId).Distinct().ToList();
                // Turns the point locations into the level-one location ids returned by the stored
                // procedure, so a point's location is matched through its plant.
                var noTree = GetPlantIdForLocationList(organizationId, result);
                // Keeps the level-one ids that appear in any test type location mapping of the
                // organization. The mapping's EntityID is not compared here, only its EntityType,
                // and each id is returned once.
                int[] termLocationIds = (from ex in context.EntityLocationMapping
                                         where ex.OrganizationId == organizationId && ex.EntityType == (int)LocationMapping.TestType
                                         && noTree.Contains(ex.LocationId)
                                         select ex.LocationId).Distinct().ToArray();
                return termLocationIds;
            }
        }
        /// <summary>
        /// Calls the GetLevelOneLocations stored procedure directly over the context's underlying
        /// connection, bypassing entity queries, and collects the FinalPlanId column of every row
        /// in reader order.
        /// </summary>
        public List<int> GetPlantIdForLocationList(int organizationId, List<int> locationList)
        {
            List<int> planWiseList = new List<int>();
            using (var context = new DataModelContainer())
            {
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;
                try
                {
                    // The procedure takes the ids as one comma-separated string, so [3, 7] is sent
                    // as "3,7", while a null list is sent as an empty string.
                    var list = locationList != null ? string.Join(",", locationList) : string.Empty;
                    string cmdText = $"GetLevelOneLocations";
                    var conn = context.Database.Connection;
                    var cmd = conn.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = cmdText;
                    var param = cmd.CreateParameter();
                    param.ParameterName = "@OrganizationId";
                    param.Value = organizationId;
                    var param1 = cmd.CreateParameter();
                    param1.ParameterName = "@LocationList";
                    param1.Value = list;
                    cmd.Parameters.Add(param);
                    cmd.Parameters.Add(param1);
                    // Entity Framework does not open the raw connection for a hand-built command,
                    // so it is opened explicitly before the reader runs.
                    context.Database.Connection.Open();
                    using (var result = cmd.ExecuteReader())
                    {
                        try
                        {
                            if (result.HasRows)
                            {
                                while (result.Read())
                                {
                                    // Each row must carry a FinalPlanId; a database null would
                                    // make Convert.ToInt32 throw an InvalidCastException.
                                    var finalPlanId = Convert.ToInt32(result["FinalPlanId"]);
                                    planWiseList.Add(finalPlanId);
                                }
                            }
                        }
                        finally
                        {
                            // The connection is closed as soon as reading ends, even when a row
                            // conversion throws.
                            context.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    // This outer close also covers a failure in Open or ExecuteReader, which
                    // happens before the inner try is reached.
                    context.Database.Connection.Close();
                }
            }

            // If the procedure returns no rows, the result is an empty list rather than null.
            return planWiseList;
        }
        #endregion
    }
}
