/*
 * Lists an organization's test methods by pairing each non-deleted master row with its current
 * version row, adding the location name and whether the method is mapped to any non-deleted test
 * point, then optionally narrowing the result to chosen locations. The query stays deferred until
 * a single ToList call runs it inside the context's lifetime.
 */
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class CustomParameter
    {
        /// <summary>
        /// Type of tests which are available for testing
        /// </summary>
        /// <param name="organizationId">Selected Organization.</param>
        /// <param name="locationFilterId">Location id that will be used to filter the records.</param>
        /// <returns>List of OrganizationTestMethodMasterModel.</returns>
        public List<OrganizationTestMethodMasterModel> GetTestTypes(int organizationId, List<int> locationFilterId)
        {
            List<OrganizationTestMethodMasterModel> lst;
            using (var context = new DataModelContainer())
            {
                // Lazy loading and proxy creation are switched off, so entities come back as plain
                // objects and no related data loads on access.
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;

                lst = new List<OrganizationTestMethodMasterModel>();
                // SelectMany drops a master row that has no current version and repeats it if
                // several versions are current. IsAssociatedToTestPoint is true when at least one
                // mapping for this method joins to a test point whose status is not Deleted.
                IQueryable<OrganizationTestMethodMasterModel> result = context.OrganizationTestMethodMaster
                    .Where(testType => testType.OrganizationId == organizationId && testType.IsDeleted != true)
                    .SelectMany(testType => context.OrganizationTestMethodVersions.Where(expression => expression.OrganizationId == organizationId && expression.TestMethodId == (int)testType.TestMethodId && expression.IsCurrent == true), (testType, testTypeVersions) => new OrganizationTestMethodMasterModel
                    {
                        TestMethodId = testType.TestMethodId,
                        TestMethodName = testTypeVersions.TestMethodName,
                        FailThreshold = testTypeVersions.FailThreshold,
                        PassThreshold = testTypeVersions.PassThreshold,
                        ThresholdType = testTypeVersions.ThresholdType,
                        TestMethodSelected = testType.IsApplicable,
                        LocationId = (int)testType.LocationId,
                        ShortName = testTypeVersions.ShortName,
                        TestType = testType.TestType,
                        Order = testType.Order,
                        MinRangeValue = testTypeVersions.MinRange,
                        MaxRangeValue = testTypeVersions.MaxRange,
                        LocationName = context.LocationMaster.Where(location => location.OrganizationId == organizationId && location.LocationId == (int)testType.LocationId).Select(location => location.LocationName).FirstOrDefault(),
                        IsAssociatedToTestPoint = context.TestPointTestMethodMapping.Where(expression => expression.OrganizationId == organizationId).Join(context.TestPointMaster.Where(expression => expression.OrganizationId == organizationId && expression.Status != (int)Common.TestPointStatus.Deleted), tPTMMapping => tPTMMapping.TestPointId, testPoint => testPoint.TestPointId, (tPTMMapping, testPoint) => tPTMMapping.TestMethodId).Where(testMethodId => testMethodId == testType.TestMethodId).ToList().Count > 0 ? true : false
                    }
                    );

                // A null or empty filter list means no location filtering.
                if (locationFilterId != null && locationFilterId.Count > 0)
                {
                    // The filter is composed into the query before it runs, and a null LocationId
                    // counts as 0. For example, filter [3, 5] keeps only rows at locations 3 or 5.
                    lst = result.Where(x => locationFilterId.Contains(x.LocationId ?? 0)).ToList();
                }
                else
                {
                    lst = result.ToList();
                }
            }

            // The list was filled before the context was disposed, so the returned models no
            // longer depend on it.
            return lst;
        }
    }
}
