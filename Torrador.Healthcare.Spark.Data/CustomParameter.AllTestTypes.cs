/*
 * Builds one organization's test methods, each paired with its current version, and can narrow the
 * result to chosen locations. A single query is composed inside a short-lived context. For each
 * row, the query also looks up the location name and whether the method is mapped to any of the
 * organization's test points. The query runs and is materialized before the context is disposed.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Model;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Custom class for getting all Orgnization Test Methods.
    /// </summary>
    public partial class CustomParameter
    {
        /// <summary>
        /// Gets all test Method based on organization id
        /// </summary>
        /// <param name="organizationId">The Organization Identifier</param>
        /// <param name="locationFilterId">The Location Identifier</param>
        /// <returns>The List of all types</returns>
        public List<OrganizationTestMethodMasterModel> GetAllTestTypes(int organizationId, List<int> locationFilterId)
        {
            List<OrganizationTestMethodMasterModel> viewModel;
            // The context is disposed when this block ends, so the query must be materialized
            // inside it by the ToList calls below.
            using (var context = new DataModelContainer())
            {
                // With lazy loading and proxy creation off, navigation properties are not loaded
                // on access and entities come back as plain types.
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;
                // Placeholder only; both branches below replace this list.
                viewModel = new List<OrganizationTestMethodMasterModel>();

                // The second from acts as an inner join. A master row with no current version is
                // dropped, and a master row with two current versions appears twice.
                IQueryable<OrganizationTestMethodMasterModel> result = from testType in context.OrganizationTestMethodMaster
                                                                       where testType.OrganizationId == organizationId
                                                                       from testTypeVersions in context.OrganizationTestMethodVersions.Where(expression => expression.OrganizationId == organizationId && expression.TestMethodId == testType.TestMethodId && expression.IsCurrent)
                                                                       select new OrganizationTestMethodMasterModel
                                                                       {
                                                                           // LocationName is null when no location matches.
                                                                           // IsAssociatedToTestPoint is true only if a mapping
                                                                           // for this method joins to a test point of the same
                                                                           // organization, so mappings pointing at unknown test
                                                                           // points do not count.
                                                                           TestMethodId = testType.TestMethodId,
                                                                           TestMethodName = testTypeVersions.TestMethodName,
                                                                           FailThreshold = testTypeVersions.FailThreshold,
                                                                           PassThreshold = testTypeVersions.PassThreshold,
                                                                           ThresholdType = testTypeVersions.ThresholdType,
                                                                           TestMethodSelected = testType.IsApplicable,
                                                                           LocationId = testType.LocationId,
                                                                           ShortName = testTypeVersions.ShortName,
                                                                           LocationName = (from location in context.LocationMaster
                                                                                           where location.OrganizationId == organizationId && testType.LocationId == location.LocationId
                                                                                           select location.LocationName).FirstOrDefault(),
                                                                           IsAssociatedToTestPoint = context.TestPointTestMethodMapping
                                                                                           .Where(expression => expression.OrganizationId == organizationId && expression.TestMethodId == testType.TestMethodId)
                                                                                           .Join(
                                                                                           context.TestPointMaster
                                                                                           .Where(expression => expression.OrganizationId == organizationId),
                                                                                           tPTMMapping => tPTMMapping.TestPointId,
                                                                                           testPoint => testPoint.TestPointId,
                                                                                           (tPTMMapping, testPoint) => tPTMMapping.TestMethodId)
                                                                                           .ToList().Count > 0 ? true : false,
                                                                           Order = testType.Order,
                                                                           TestMethodDeleted = testType.IsDeleted
                                                                       };

                // A null or empty filter means every location is returned.
                if (locationFilterId != null && locationFilterId.Count > 0)
                {
                    // Rows with no location are treated as location 0, so they are kept only if 0
                    // is in the filter. For example, a filter of [0, 5] keeps rows at location 5
                    // plus rows without a location.
                    viewModel = result.Where(x => locationFilterId.Contains(x.LocationId ?? 0)).ToList();
                }
                else
                {
                    // The query executes here against the still-open context.
                    viewModel = result.ToList();
                }
            }

            // When nothing matches, the result is an empty list rather than null.
            return viewModel;
        }
    }
}
