/*
 * These methods turn location ids into test plan ids by running stored procedures on the raw
 * connection of a DataModelContainer, passing location ids as one comma-joined string in
 * @LocationArray. The two GetSamplePlansWithAssignedLocation(s) methods first expand the caller's
 * locations through GetLocationHierarchy and collect FinalPlanId values. They pass those values to
 * a test point procedure and read back TestPlanId values. The results are then intersected with
 * GetAssignedPlansIdsListForEditUser and with active TestPlanMaster rows of the organization.
 * Those two methods differ in the name of the second procedure they call.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using Entities;
    using CustomEntities = Entities.CustomEntities;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity.Infrastructure;
    using System.Linq;

    public partial class SamplePlan
    {
        /// <summary>
        /// This method is used to get the plan list having read access to the selected locations
        /// </summary>
        /// <param name="locationIds"></param>
        /// <returns></returns>
        public List<int> getTestPlanHavingAccessToLocations(List<int> locationIds)
        {
            // Starts empty, so a procedure that returns no rows yields an empty id list.
            var list = new List<CustomEntities.ListSamplePlanEntity>();
            using (DataModelContainer context = new DataModelContainer())
            {
                try
                {
                    // For locationIds [3, 7, 12] the parameter becomes "3,7,12", and an empty list
                    // gives an empty string; a null list makes string.Join throw
                    // ArgumentNullException.
                    var locationIdsArray = string.Join(",", locationIds);
                    string spName = "GetTestPointListForSelectedLocations";
                    // The command is created on the context's own connection, so it uses the same
                    // connection string as the entity model.
                    var cmd = context.Database.Connection.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = spName;
                    var paramArray = cmd.CreateParameter();
                    paramArray.ParameterName = "@LocationArray";
                    paramArray.Value = locationIdsArray;
                    cmd.Parameters.Add(paramArray);
                    // The connection is opened by hand because the command runs outside Entity
                    // Framework's query pipeline, which would otherwise open it.
                    context.Database.Connection.Open();
                    using (var reader = cmd.ExecuteReader())
                    {
                        try
                        {
                            // Translate maps result columns to ListSamplePlanEntity properties by
                            // name, and ToList reads every row before the finally block closes the
                            // connection.
                            var testPointList = ((IObjectContextAdapter)context).ObjectContext.Translate<CustomEntities.ListSamplePlanEntity>(reader).ToList();
                            list = testPointList.ToList();
                        }
                        finally
                        {
                            context.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    // Closes the connection when Open or ExecuteReader throws before the inner
                    // finally is reached.
                    context.Database.Connection.Close();
                }
            }
            // Keeps the procedure's row order and any repeated TestPlanId values.
            List<int> returnedList = new List<int>();
            for (int i = 0; i < list.Count; i++)
            {
                returnedList.Add(list[i].TestPlanId);
            }

            return returnedList;
        }

        // This function is for getting Sample plans of selected location ids
        /// <summary>
        ///   This function is for  getting sample plans of selected location Ids
        /// </summary>
        /// <param name="organizationId"> </param> 
        /// <param name="locationPlantArray">location Ids as a array</param> 
        /// <param name="userId"> user Location Id</param>
        /// <returns>Sample plan Ids as filterd list</returns>
        public List<int> GetSamplePlansWithAssignedLocations(int organizationId, int userId, int[] locationPlantArray)
        {
            // Holds the expanded ids from GetLocationHierarchy, which are used twice: as input to
            // the second procedure and as the location filter for
            // GetAssignedPlansIdsListForEditUser.
            var allLocationPlant = new List<int>();
            var list = new List<CustomEntities.ListSamplePlanEntity>();
            using (var context = new DataModelContainer())
            {
                try
                {
                    // A null array is sent as an empty string instead of throwing.
                    var locationPlantIdsArray = locationPlantArray != null ? string.Join(",", locationPlantArray) : string.Empty;
                    var locationHierarchySP = "GetLocationHierarchy";
                    var cmd = context.Database.Connection.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = locationHierarchySP;
                    var parameterOrginization = cmd.CreateParameter();
                    parameterOrginization.ParameterName = "@OrganizationId";
                    parameterOrginization.Value = organizationId;
                    var paramArrayLocation = cmd.CreateParameter();
                    paramArrayLocation.ParameterName = "@LocationArray";
                    paramArrayLocation.Value = locationPlantIdsArray;
                    cmd.Parameters.Add(parameterOrginization);
                    cmd.Parameters.Add(paramArrayLocation);
                    context.Database.Connection.Open();
                    using (var reader = cmd.ExecuteReader())
                    {
                        try
                        {
                            // With no rows, allLocationPlant stays empty and the second procedure
                            // receives an empty string.
                            if (reader.HasRows)
                            {
                                while (reader.Read())
                                {
                                    // Convert.ToInt32 throws InvalidCastException if FinalPlanId
                                    // comes back as a database NULL.
                                    allLocationPlant.Add(Convert.ToInt32(reader["FinalPlanId"]));
                                }
                            }
                        }
                        finally
                        {
                            // Closing here lets the same connection be opened again for the second
                            // command below.
                            context.Database.Connection.Close();
                        }
                    }

                    // allLocationPlant is never null at this point, so the join always runs; for
                    // hierarchy ids [4, 8] the value is "4,8".
                    locationPlantIdsArray = allLocationPlant != null ? string.Join(",", allLocationPlant) : string.Empty;
                    locationHierarchySP = "GetTestPointListForSelectedLocations";
                    // A fresh command replaces the first one, so @OrganizationId is not sent to
                    // this procedure.
                    cmd = context.Database.Connection.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = locationHierarchySP;
                    paramArrayLocation = cmd.CreateParameter();
                    paramArrayLocation.ParameterName = "@LocationArray";
                    paramArrayLocation.Value = locationPlantIdsArray;
                    cmd.Parameters.Add(paramArrayLocation);
                    // Needs a new Open because the connection was closed after the first reader.
                    context.Database.Connection.Open();
                    using (var reader = cmd.ExecuteReader())
                    {
                        try
                        {
                            var testPointList = ((IObjectContextAdapter)context).ObjectContext.Translate<CustomEntities.ListSamplePlanEntity>(reader).ToList();
                            list = testPointList.ToList();
                        }
                        finally
                        {
                            context.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    context.Database.Connection.Close();
                }
            }

            // Runs after the first context is disposed and is given the expanded hierarchy ids
            // rather than the caller's array.
            var selectedSamplePlans = GetAssignedPlansIdsListForEditUser(organizationId, userId, allLocationPlant);
            var testPlanIds = new List<int>();
            for (int i = 0; i < list.Count; i++)
            {
                testPlanIds.Add(list[i].TestPlanId);
            }

            using (var context = new DataModelContainer())
            {
                // The local lists are used with Contains inside the query, so Entity Framework
                // sends their values to the database as an IN-style filter. A plan passes only if
                // it is in both lists, belongs to the organization, is Active and is not
                // TestPlanId 1. For example, assigned {4, 5, 9} and test point plans {5, 9, 11}
                // leave at most {5, 9}.
                var returnData = context.TestPlanMaster
                    .Where(expression => expression.OrganizationId == organizationId
                    && expression.TestPlanId != 1
                    && expression.Status == (int)Common.TestPlanStatus.Active
                    && selectedSamplePlans.Contains(expression.TestPlanId) && testPlanIds.Contains(expression.TestPlanId))
                    .Select(testPlan => testPlan.TestPlanId);

                // ToList runs the query while this context is still open; returning the IQueryable
                // would fail once the context is disposed.
                return returnData.ToList();
            }
        }

        // This function is for getting Sample plans of selected location 
        /// <summary>
        ///   This function is for  getting Sample plans of selected location Ids
        /// </summary>
        /// <param name="organizationId"> </param> 
        /// <param name="locationPlantArray">location Ids as a array</param> 
        /// <param name="userId"> user Location Id</param>
        /// <returns>Sample plan Ids as filterd list</returns>
        public List<int> GetSamplePlansWithAssignedLocation(int organizationId, int userId, int[] locationPlantArray)
        {
            // Same sequence as GetSamplePlansWithAssignedLocations, so a change to one of these
            // two methods usually needs the same change in the other.
            var allLocationPlant = new List<int>();
            var list = new List<CustomEntities.ListSamplePlanEntity>();
            using (var context = new DataModelContainer())
            {
                try
                {
                    // A null array becomes an empty string for @LocationArray.
                    var locationPlantIdsArray = locationPlantArray != null ? string.Join(",", locationPlantArray) : string.Empty;
                    var locationHierarchySP = "GetLocationHierarchy";
                    var cmd = context.Database.Connection.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = locationHierarchySP;
                    var parameterOrginization = cmd.CreateParameter();
                    parameterOrginization.ParameterName = "@OrganizationId";
                    parameterOrginization.Value = organizationId;
                    var paramArrayLocation = cmd.CreateParameter();
                    paramArrayLocation.ParameterName = "@LocationArray";
                    paramArrayLocation.Value = locationPlantIdsArray;
                    cmd.Parameters.Add(parameterOrginization);
                    cmd.Parameters.Add(paramArrayLocation);
                    context.Database.Connection.Open();
                    using (var reader = cmd.ExecuteReader())
                    {
                        try
                        {
                            if (reader.HasRows)
                            {
                                while (reader.Read())
                                {
                                    // Each row contributes one FinalPlanId; a NULL value would
                                    // make Convert.ToInt32 throw.
                                    allLocationPlant.Add(Convert.ToInt32(reader["FinalPlanId"]));
                                }
                            }
                        }
                        finally
                        {
                            // Closed so that the second command can open the connection again.
                            context.Database.Connection.Close();
                        }
                    }

                    locationPlantIdsArray = allLocationPlant != null ? string.Join(",", allLocationPlant) : string.Empty;
                    // This procedure name is where this method differs from
                    // GetSamplePlansWithAssignedLocations.
                    locationHierarchySP = "GetTestPointListForLocations";
                    cmd = context.Database.Connection.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = locationHierarchySP;
                    paramArrayLocation = cmd.CreateParameter();
                    paramArrayLocation.ParameterName = "@LocationArray";
                    paramArrayLocation.Value = locationPlantIdsArray;
                    cmd.Parameters.Add(paramArrayLocation);
                    context.Database.Connection.Open();
                    using (var reader = cmd.ExecuteReader())
                    {
                        try
                        {
                            // Rows are mapped by column name to ListSamplePlanEntity and fully
                            // read before the connection closes.
                            var testPointList = ((IObjectContextAdapter)context).ObjectContext.Translate<CustomEntities.ListSamplePlanEntity>(reader).ToList();
                            list = testPointList.ToList();
                        }
                        finally
                        {
                            context.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    // Also covers failures that happen before a reader exists.
                    context.Database.Connection.Close();
                }
            }

            // Filters by the user's assigned plans, using the hierarchy-expanded location ids.
            var selectedSamplePlans = GetAssignedPlansIdsListForEditUser(organizationId, userId, allLocationPlant);
            var testPlanIds = new List<int>();
            for (int i = 0; i < list.Count; i++)
            {
                testPlanIds.Add(list[i].TestPlanId);
            }

            using (var context = new DataModelContainer())
            {
                // Intersects the assigned plans and the test point plans with active plans of the
                // organization, excluding TestPlanId 1.
                var returnData = context.TestPlanMaster
                    .Where(expression => expression.OrganizationId == organizationId
                    && expression.TestPlanId != 1
                    && expression.Status == (int)Common.TestPlanStatus.Active
                    && selectedSamplePlans.Contains(expression.TestPlanId) && testPlanIds.Contains(expression.TestPlanId))
                    .Select(testPlan => testPlan.TestPlanId);

                // Executes the query before the context is disposed.
                return returnData.ToList();
            }
        }
    }
}
