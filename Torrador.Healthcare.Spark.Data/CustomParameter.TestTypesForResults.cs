/*
 * Builds the list of test methods for one organization for the results screens, with location name
 * and test-point usage for each. Non-deleted master rows are paired with their current version
 * rows in a single LINQ-to-Entities query that runs only when materialized. An optional location
 * filter is added to that query before it runs. The rows are then deduplicated in memory by method
 * id plus name, keeping the first row seen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Data.Entity;
using Entities = Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities;
using Model = Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Common;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class CustomParameter
    {
        /// <summary>
        /// A null or empty locationFilterId means no location filtering.
        /// </summary>
        public List<Model.OrganizationTestMethodMasterModel> GetTestTypesForResults(int organizationId, List<int> locationFilterId)
        {
            List<Model.OrganizationTestMethodMasterModel> testMethodModelList;
            List<Model.OrganizationTestMethodMasterModel> testMethodModelList1 = new List<Model.OrganizationTestMethodMasterModel>();
            using (Entities.DataModelContainer context = new Entities.DataModelContainer())
            {
                // Results are projected into model objects, so no entity tracking features are
                // needed for them.
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;
                testMethodModelList = new List<Model.OrganizationTestMethodMasterModel>();
                // SelectMany acts as an inner join, so a master row with no current version is
                // dropped. A method with two current version rows named A and B yields two models.
                var list = context.OrganizationTestMethodMaster.Where(testType => testType.OrganizationId == organizationId && testType.IsDeleted != true)
                                    .SelectMany(testType => context.OrganizationTestMethodVersions.Where(expression => expression.OrganizationId == organizationId && expression.TestMethodId == testType.TestMethodId && expression.IsCurrent == true), (testType, testTypeVersions) => new Model.OrganizationTestMethodMasterModel
                                    {
                                        TestMethodId = testType.TestMethodId,
                                        TestMethodName = testTypeVersions.TestMethodName,
                                        FailThreshold = testTypeVersions.FailThreshold,
                                        PassThreshold = testTypeVersions.PassThreshold,
                                        ThresholdType = testTypeVersions.ThresholdType,
                                        TestMethodSelected = testType.IsApplicable,
                                        LocationId = testType.LocationId,
                                        LocationName = context.LocationMaster.Where(location => location.OrganizationId == organizationId && testType.LocationId == location.LocationId).Select(location => location.LocationName).FirstOrDefault(),
                                        IsAssociatedToTestPoint =
                        (
                            from tPTMMapping in context.TestPointTestMethodMapping.Where(tPTMMapping => tPTMMapping.OrganizationId == organizationId && tPTMMapping.TestMethodId == testType.TestMethodId)
                            join testPoint in context.TestPointMaster.Where(testPoint => testPoint.OrganizationId == organizationId && testPoint.Status != (int)TestPointStatus.Deleted) on tPTMMapping.TestPointId equals testPoint.TestPointId
                            select tPTMMapping.TestMethodId
                        ).ToList().Count > 0 ? true : false
                                    });
                
                // Narrowing here adds to the still-unexecuted query, so the filter runs in the
                // database.
                if (locationFilterId != null && locationFilterId.Count > 0)
                {
                    // A null LocationId is compared as 0, so such rows survive only if the filter
                    // contains 0.
                    testMethodModelList = list.Where(x => locationFilterId.Contains(x.LocationId ?? 0)).ToList();
                }
                else
                {
                    testMethodModelList = list.ToList();
                }

                foreach (Model.OrganizationTestMethodMasterModel testmethod in testMethodModelList)
                {

                    // Method 7 at locations 1 and 2 with the same name keeps only the first row
                    // returned. The query has no ordering, so which location survives is not
                    // fixed. Rows with the same id but different names are all kept.
                    if (!testMethodModelList1.Where(x => x.TestMethodId == testmethod.TestMethodId && x.TestMethodName == testmethod.TestMethodName).Any())
                    {
                        testMethodModelList1.Add(testmethod);
                    }

                }
            }
            // The result is never null; it is empty when nothing matches.
            return testMethodModelList1;
        }
    }
}
