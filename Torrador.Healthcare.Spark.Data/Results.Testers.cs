/*
 * Builds the list of testers a user may choose within an organization. A stored procedure first
 * expands the given locations into a set of location ids. An Entity Framework query then keeps the
 * user's own location mappings inside that set and returns the active users of the organization
 * who are mapped to any of those locations. The two steps use separate DataModelContainer
 * instances and share only the anonymous object that carries the ids.
 */
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// This class is used for results related functions
    /// </summary>
    public partial class Results
    {
        /// <summary>
        /// Get Tester Users list
        /// </summary>
        /// <param name="organizationId">organizationId</param>
        /// <param name="userId">userId</param>
        /// <param name="locationPlantArray">locationPlantArray</param>
        /// <returns>Returns the list of tester users</returns>
        public List<ResultsViewModel> GetTesterUsersList(int organizationId, int userId, int[] locationPlantArray = null)
        {
            var getActiveLocations = new { locationIds = new List<int>(), organizationId, userId };
            // Locations go to the procedure as one comma-joined string, so {3, 7} becomes "3,7"; a
            // null array yields an empty string.
            var userLocationsCheck = locationPlantArray != null ? string.Join(",", locationPlantArray) : string.Empty;

            using (var dataModelContainer = new DataModelContainer())
            {
                try
                {
                    var command = "GetLocationHierarchy";
                    var cmd = dataModelContainer.Database.Connection.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = command;
                    var mDyParam = cmd.CreateParameter();
                    mDyParam.ParameterName = "@OrganizationId";
                    mDyParam.Value = getActiveLocations.organizationId;
                    var mDyParam1 = cmd.CreateParameter();
                    mDyParam1.ParameterName = "@LocationArray";
                    mDyParam1.Value = userLocationsCheck;
                    cmd.Parameters.Add(mDyParam);
                    cmd.Parameters.Add(mDyParam1);

                    // The raw command runs outside Entity Framework's own connection handling, so
                    // the connection is opened here and closed in the finally blocks even when
                    // reading fails.
                    dataModelContainer.Database.Connection.Open();
                    using (var getComponent = cmd.ExecuteReader())
                    {
                        try
                        {
                            if (getComponent.HasRows)
                            {
                                while (getComponent.Read())
                                {
                                    // Each returned row adds its FinalPlanId as one location id;
                                    // with no rows the list stays empty and the user's mappings
                                    // below match nothing.
                                    getActiveLocations.locationIds.Add(Convert.ToInt32(getComponent["FinalPlanId"]));
                                }
                            }
                        }
                        finally
                        {
                            dataModelContainer.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    dataModelContainer.Database.Connection.Close();
                }
            }

            using (var context = new DataModelContainer())
            {
                // This query is deferred and is not run here; it is composed into the tester query
                // below as a subquery.
                var plants = context.EntityLocationMapping.Where(x => x.EntityID == getActiveLocations.userId && x.OrganizationId == getActiveLocations.organizationId && getActiveLocations.locationIds.Contains(x.LocationId)).Select(x => x.LocationId);
                // A user qualifies when active, not id 2, defaulting to this organization, and
                // either mapped to one of the plants or having an id of 2 or less; with id 2
                // excluded, ids of 1 and lower pass without a mapping.
                var tester = (from user in context.UserMaster where ((user.Status == (int)Common.UserStatus.Active && user.UserId != 2) && user.DefaultOrganization == getActiveLocations.organizationId) && (context.EntityLocationMapping.Where(x1 => plants.Contains(x1.LocationId) && x1.EntityID == user.UserId).Any() || user.UserId <= 2) select new ResultsViewModel { TesterId = user.UserId, TesterName = user.FirstName + " " + user.LastName }).ToList();
                return tester;
            }
        }
    }
}
