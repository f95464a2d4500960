/*
 * Data-access methods for the dashboard, each opening its own DataModelContainer and disposing it
 * before returning, so the methods share no state and need no call order. The read methods return
 * users by default organization, active top-level locations, current parameter versions for
 * "category,parameter" pairs, and a user's saved date filter. The write methods switch a test
 * point mapping between required and random while keeping the plan's RandomPointCount in step.
 * They also insert or update a single filter row per user for the dashboard and for the test point
 * date filter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using System.Linq;
using Torrador.Healthcare.Spark.Common;
using System.Linq.Expressions;
using System.Transactions;
namespace Torrador.Healthcare.Spark.Data
{
    public partial class Dashboard
    {
        /// <summary>
        /// Gets the user list for the organization id.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <returns>User masters list</returns>
        public List<UserMaster> GetUserList(int organizationId)
        {
            // ToList runs the query inside the using block, so the list is fully loaded before the
            // context is disposed.
            using (var context = new DataModelContainer())
            {
                // Matches on the user's DefaultOrganization only, and gives an empty list when no
                // user has it.
                var users = context.UserMaster.Where(x => x.DefaultOrganization == organizationId).ToList();
                return users;
            }
        }

        /// <summary>
        /// Gets the variable details.
        /// </summary>
        /// <returns>variable details</returns>
        public List<OrganizationCustomParameterVersions> GetVariableDetails(int organizationId, List<string> parameters)
        {
            // Each entry must look like "categoryId,parameterId": "12,7" gives category 12 and
            // parameter 7, and any parts after the second are ignored. An entry with no comma
            // throws IndexOutOfRangeException, and a non-numeric part throws FormatException.
            List<OrganizationCustomParameterVersions> paramList = new List<OrganizationCustomParameterVersions>();
            foreach (var categoryParam in parameters)
            {
                paramList.Add(new OrganizationCustomParameterVersions()
                {
                    OrganizationId = organizationId,
                    OrganizationCategoryId = Convert.ToInt32(categoryParam.Split(',')[0]),
                    ParameterId = Convert.ToInt32(categoryParam.Split(',')[1]),
                });
            }
            
            using (var context = new DataModelContainer())
            {
                // AsEnumerable loads the whole OrganizationCustomParameterVersions table into
                // memory, and the join then runs in LINQ to Objects. Anonymous-type keys compare
                // by value, so all three ids must match. Only IsCurrent rows are kept, and a pair
                // repeated in the input yields its row once per repeat.
                var varDetails =
                    context.OrganizationCustomParameterVersions.AsEnumerable().Join(
                        paramList,
                        o => new { o.OrganizationCategoryId, o.ParameterId, o.OrganizationId },
                        e => new { e.OrganizationCategoryId, e.ParameterId, e.OrganizationId },
                        (o, e) => new { o, e })
                        .Where(a => a.o.IsCurrent)
                        .Select(s => s.o).ToList();
                return varDetails;
            }
        }

        /// <summary>
        /// Update Required Flag Of TestPoint Mapping
        /// </summary>
        /// <param name="organizationId">organizationId</param>
        /// <param name="samplePlanId">samplePlanId</param>
        /// <param name="testPointId">testPointId</param>
        /// <param name="isTestPointRequired">required flag value</param>
        /// <returns></returns>
        public bool UpdateRequiredFlagOfTestPointsMapping(int organizationId, int samplePlanId, int testPointId, bool isTestPointRequired)
        {
            TestPlanTestPointMapping map = null;
            TestPlanMaster plan = null;
            bool isPointMappingUpdated = false;
            try
            {
                using (var context = new DataModelContainer())
                {
                    // Takes the current version of the plan and of the test point, then the
                    // mapping row tied to exactly those two versions. If either has no current
                    // row, or no mapping exists for those versions, map stays null, nothing is
                    // saved and the method returns false.
                    map = (from samplePlan in context.TestPlanMaster
                           from tstPt in context.TestPointMaster
                           where samplePlan.OrganizationId == organizationId
                           && samplePlan.TestPlanId == samplePlanId
                           && samplePlan.IsCurrent
                           && tstPt.OrganizationId == organizationId
                           && tstPt.TestPointId == testPointId
                           && tstPt.IsCurrent
                           from samplePlanTstPointMap in context.TestPlanTestPointMapping
                           where
                           samplePlanTstPointMap.OrganizationId == organizationId
                           && samplePlanTstPointMap.TestPlanId == samplePlanId
                           && samplePlanTstPointMap.TestPlanVersion == samplePlan.TestPlanVersion
                           && samplePlanTstPointMap.TestPointId == testPointId
                           && samplePlanTstPointMap.TestPointVersion == tstPt.TestPointVersion
                           select samplePlanTstPointMap).FirstOrDefault();

                    if (map != null)
                    {
                        // Loads the same current plan again as a tracked entity so its
                        // RandomPointCount can be changed and saved together with the mapping.
                        plan = context.TestPlanMaster.Where(samplePlan => samplePlan.OrganizationId == organizationId && samplePlan.TestPlanId == samplePlanId && samplePlan.IsCurrent).FirstOrDefault();
                        //if isTestpointRequired flag is false i.e test point is random so isRandom will be true and random count will be ++ else reverse it
                        if (isTestPointRequired)
                        {
                            // Update the is random value to false
                            map.IsRandom = false;
                            // Update random point count to reduce the count by 1
                            if (plan.RandomPointCount > 0)
                            {
                                // Making a point required lowers the random count, but not below
                                // zero: 3 becomes 2, and 0 stays 0. Arithmetic on the short count
                                // yields an int, so Convert.ToInt16 narrows it back.
                                plan.RandomPointCount = Convert.ToInt16(plan.RandomPointCount - 1);
                            }
                        }
                        else
                        {
                            // Update the is random value to true
                            map.IsRandom = true;
                            // Update random point count to increase the count by 1
                            plan.RandomPointCount = Convert.ToInt16(plan.RandomPointCount + 1);
                        }

                        // Change the map entity state to modified
                        context.Entry(map).State = System.Data.Entity.EntityState.Modified;
                        // The count changes on every call, whatever the mapping's previous
                        // IsRandom value was, so two calls with false add 2. Both entities are
                        // marked Modified so that one SaveChanges writes them together.
                        context.Entry(plan).State = System.Data.Entity.EntityState.Modified;
                        // An increment past short.MaxValue makes Convert.ToInt16 throw
                        // OverflowException before this point, and the catch below then returns
                        // false.
                        context.SaveChanges();
                        // True only after the mapping and the plan have both been saved.
                        isPointMappingUpdated = true;
                    }
                }
            }
            catch
            {

                // Any exception from the lookup, the conversion or the save is swallowed and
                // reported as false, so callers never see the exception.
                isPointMappingUpdated = false;
            }
            return isPointMappingUpdated;
        }

        /// <summary>
        /// Gets the first level locations.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <returns>location masters list</returns>
        public List<LocationMaster> GetFirstLevelLocations(int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                // A top-level location has ParentLocationId 0. Status is compared with the Active
                // member of LocationStatus cast to int.
                var locations = context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)LocationStatus.Active).ToList();
                return locations;
            }
        }

        /// <summary>
        /// Saves the dashboard filters.
        /// </summary>
        /// <param name="dashboardFilterXml">The dashboard filter XML.</param>
        /// <param name="locationPlantArray">The location plant array.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="isSelectNone">if set to <c>true</c> [is select none].</param>
        public void SaveDashboardFilters(string dashboardFilterXml, int[] locationPlantArray, int userId, bool isSelectNone)
        {
            using (var context = new DataModelContainer())
            {
                // One filter row per user is expected; if there are several, only the first one
                // found is updated.
                var userDashboard = context.UserDashboardFilters.Where(x => x.UserId == userId).FirstOrDefault();
                if (userDashboard != null)
                {
                    userDashboard.DashboardFilterXml = dashboardFilterXml;
                    // The location ids are stored comma-separated, so [4, 9, 15] becomes "4,9,15".
                    // A null or empty array stores an empty string.
                    userDashboard.locationHierarchy = locationPlantArray != null && locationPlantArray.Any() ? string.Join(",", locationPlantArray) : "";
                    userDashboard.IsSelectNone = isSelectNone;
                }
                else
                {
                    var userDashboardFilter = new UserDashboardFilters();
                    userDashboardFilter.UserId = userId;
                    userDashboardFilter.locationHierarchy = locationPlantArray != null && locationPlantArray.Any() ? string.Join(",", locationPlantArray) : "";
                    userDashboardFilter.DashboardFilterXml = dashboardFilterXml;
                    userDashboardFilter.IsSelectNone = isSelectNone;
                    context.UserDashboardFilters.Add(userDashboardFilter);
                }

                // Marks the dashboard as loaded for this user. If the user row is missing, the
                // filters are still saved.
                var userMaster = context.UserMaster.Where(exp => exp.UserId == userId).FirstOrDefault();
                if (userMaster != null)
                {
                    userMaster.IsDashboardLoaded = true;
                }

                // A single SaveChanges writes the filter insert or update together with the user
                // flag.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Saves the user testpoint filters.
        /// </summary>
        /// <param name="dateSelected">The selected date filter.</param>
        /// <param name="userId">The user identifier.</param>
        public void SaveUserTestpointFilters(string dateSelected, int userId)
        {
            using (var context = new DataModelContainer())
            {
                // Works the same way as the dashboard filter: it updates the user's existing row,
                // or adds one if there is none.
                var filters = context.UserTestPointFilters.Where(x => x.UserId == userId).FirstOrDefault();
                if (filters != null)
                {
                    filters.DateSelectedFilter = dateSelected;
                }
                else
                {
                    var userDashboardFilter = new UserTestPointFilters();
                    userDashboardFilter.UserId = userId;
                    userDashboardFilter.DateSelectedFilter = dateSelected;
                    context.UserTestPointFilters.Add(userDashboardFilter);
                }

                context.SaveChanges();
            }
        }

        /// <summary>
        /// Gets the user test point filter.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns>user test point filter</returns>
        public string GetUserTestPointFilter(int userId)
        {
            using (var context = new DataModelContainer())
            {
                var filters = context.UserTestPointFilters.Where(exp => exp.UserId == userId).FirstOrDefault();
                // A user with no saved filter gets an empty string instead of null.
                if (filters == null)
                {
                    return string.Empty;
                }

                // A stored value is returned as it is.
                return filters.DateSelectedFilter;
            }
        }
    }
}
