/*
 * Reads lookup data for one organization: its applicable custom parameters with their current
 * versions and categories, its test points, the stored image of one test point version, and a " >
 * " separated path of location names. Each public method opens its own DataModelContainer and
 * materializes results before the using block ends. GetLocationNameInHierarchicalOrder and
 * GetLocationName call each other, climbing one parent link per round trip until a location has no
 * parent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Linq.Expressions;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Common;
using System.Transactions;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class TestPoint
    {
        /// <summary>
        /// GetCustomParameter
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public List<CustomParameterViewModel> GetCustomParameter(int organizationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Lazy loading and proxies are off so the query returns plain results that trigger
                // no further loads after the context is disposed.
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;
                // Each applicable parameter is paired with every version row of the same
                // organization, category and parameter that is marked current, then with its
                // category row. The parameter name and numeric value come from the version, so a
                // parameter with no current version or no category row drops out of the result.
                IQueryable<CustomParameterViewModel> result = context.OrganizationCustomParameterMaster.Where(parameter => parameter.OrganizationId == organizationId && parameter.IsApplicable)
                    .SelectMany(x => context.OrganizationCustomParameterVersions.Where(expression => expression.OrganizationId == organizationId && expression.OrganizationCategoryId == x.OrganizationCategoryId && expression.ParameterId == x.ParameterId && expression.IsCurrent), (parameter, version) => new { parameter, version })
                    .SelectMany(x => context.OrganizationCategoryMaster.Where(expression => expression.OrganizationCategoryId == x.parameter.OrganizationCategoryId && expression.OrganizationId == organizationId), (x, category) => new CustomParameterViewModel
                                                                                                                                                                                                                        {
                                                                                                                                                                                                                            CategoryId = category.OrganizationCategoryId,
                                                                                                                                                                                                                            CategoryName = category.CategoryName,
                                                                                                                                                                                                                            ParameterId = x.parameter.ParameterId,
                                                                                                                                                                                                                            ParameterName = x.version.ParameterName,
                                                                                                                                                                                                                            OrganizationId = x.parameter.OrganizationId,
                                                                                                                                                                                                                            IsApplicable = x.parameter.IsApplicable,
                                                                                                                                                                                                                            ParameterNumericValue = x.version.ParameterNumericValue
                                                                                                                                                                                                                        });
                // ToList runs the query while the context is still open; returning the IQueryable
                // would fail once the using block disposes it.
                return result.ToList();
            }
        }

        /// <summary>
        /// GetLocationNameInHierarchicalOrder
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="locationId"></param>
        /// <param name="locationName"></param>
        /// <returns></returns>
        public string GetLocationNameInHierarchicalOrder(int organizationId, int locationId, string locationName)
        {
            string parentName = string.Empty;
            using (DataModelContainer context = new DataModelContainer())
            {
                // Every LocationMaster row is loaded regardless of organization; GetLocationName
                // filters by organization and id in memory.
                List<LocationMaster> masterList = context.LocationMaster.ToList();
                // Example: location 5 has parent 2 and location 2 has no parent and is named
                // "Ward". A call with (org, 5, "X") recurses with (org, 2, "Room"), where "Room"
                // is location 5's stored name. That call returns "Ward > Room", and the outer call
                // returns "Ward > Room > X".
                parentName = this.GetLocationName(organizationId, locationId, locationName, masterList);
                return parentName;
            }
        }

        /// <summary>
        /// GetLocationName
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="locationId"></param>
        /// <param name="locationName"></param>
        /// <param name="masterList"></param>
        /// <returns></returns>
        public string GetLocationName(int organizationId, int locationId, string locationName, List<LocationMaster> masterList)
        {
            string parentName = string.Empty;
            using (DataModelContainer context = new DataModelContainer())
            {
                // Filtering runs in memory over the passed list. Because the recursion comes back
                // through GetLocationNameInHierarchicalOrder, the table is read again for each
                // ancestor level.
                IEnumerable<LocationMaster> locationMaster = masterList.ToList().
                    Where(loc => loc.OrganizationId == organizationId && loc.LocationId == locationId);
                // If no matching row exists, parentName stays empty and the method returns
                // locationName unchanged.
                if (locationMaster.ToList().Count > 0)
                {
                    // A root location has no parent id, so its own name starts the path.
                    int? parentLocationId = locationMaster.FirstOrDefault().ParentLocationId;
                    if (parentLocationId.HasValue)
                    {
                        int parentLocationIdValue = parentLocationId.Value;
                        // The parent id becomes the next lookup, and this location's own stored
                        // name is passed down as the suffix. The caller's locationName is appended
                        // only after the recursion returns.
                        parentName = GetLocationNameInHierarchicalOrder(organizationId, (int)locationMaster.FirstOrDefault().ParentLocationId, locationMaster.FirstOrDefault().LocationName);
                    }
                    else
                    {
                        parentName = locationMaster.FirstOrDefault().LocationName;
                    }
                }
            }

            // Joins the two parts with " > ". If one part is null or empty, the other is returned
            // alone, so there is never a leading or trailing separator.
            return string.IsNullOrEmpty(parentName) ? locationName : string.IsNullOrEmpty(locationName) ? parentName : parentName + " > " + locationName;
        }

        /// <summary>
        /// GetOrganizationTestPoints
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public List<TestPointMaster> GetOrganizationTestPoints(int organizationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // No version or status filter is applied, so every TestPointMaster row of the
                // organization is returned, including all versions of each test point.
                List<TestPointMaster> result = context.TestPointMaster.Where(x => x.OrganizationId == organizationId).ToList();
                return result;
            }
        }

        /// <summary>
        /// GetSelectedTestPointImage
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="testPointId"></param>
        /// <param name="testPointVersion"></param>
        /// <returns></returns>
        public byte[] GetSelectedTestPointImage(int organizationId, int testPointId, short testPointVersion)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;
                // Only the image column is projected, so the rest of the test point row is not
                // fetched.
                List<byte[]> imageStream = context.TestPointMaster.Where(expression => expression.OrganizationId == organizationId && expression.TestPointId == testPointId && expression.TestPointVersion == testPointVersion).Select(testPoint => testPoint.TestPointImage).ToList();
                // An image is returned only when exactly one row matches; zero or several matches
                // both give null.
                if (imageStream.Count == 1)
                {
                    return imageStream.FirstOrDefault<byte[]>();
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
