/*
 * Location and plant lookups for the data layer, where each method opens its own
 * DataModelContainer and disposes it before returning. Two methods call stored procedures over the
 * context's raw connection, opening it by hand and closing it in finally blocks. The others run
 * LINQ queries over LocationMaster, EntityLocationMapping, States_Master and Cities_Master. Every
 * query is materialized into a list or string inside the using block, so nothing stays bound to a
 * disposed context.
 */
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
namespace Torrador.Healthcare.Spark.Data
{
    public partial class Locations
    {
        /// <summary>
        /// Collects the FinalPlanId column from every row the GetLocationHierarchy procedure
        /// returns, in reader order; when no rows come back the list is empty.
        /// </summary>
        public List<int> GetLocationHierarchy(int organizationId, int[] locationPlantArray)
        {
            List<int> locationHierarchyList = new List<int>();
            using (var context = new DataModelContainer())
            {
                try
                {
                    // The plant ids travel as one comma-joined string, so {3, 7, 12} becomes
                    // "3,7,12"; a null array sends an empty string rather than DBNull.
                    var locationIds = locationPlantArray != null ? string.Join(",", locationPlantArray) : String.Empty;
                    var sqlUsertext = "GetLocationHierarchy";
                    DbCommand command = context.Database.Connection.CreateCommand();
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = sqlUsertext;

                    DbParameter dbparameter = command.CreateParameter();
                    dbparameter.ParameterName = "@OrganizationId";
                    dbparameter.Value = organizationId;

                    DbParameter dbparameter1 = command.CreateParameter();
                    dbparameter1.ParameterName = "@LocationArray";
                    dbparameter1.Value = locationIds;

                    command.Parameters.Add(dbparameter);
                    command.Parameters.Add(dbparameter1);
                    // The command was built on the raw connection, so it must be opened explicitly
                    // before ExecuteReader or the call fails.
                    context.Database.Connection.Open();

                    using (DbDataReader result = command.ExecuteReader())
                    {
                        try
                        {
                            if (result.HasRows)
                            {
                                while (result.Read())
                                {
                                    // Each value is converted to int, so the procedure must return
                                    // a numeric FinalPlanId column.
                                    locationHierarchyList.Add(Convert.ToInt32(result["FinalPlanId"]));
                                }
                            }
                        }
                        finally
                        {
                            context.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    // This outer finally also closes the connection when Open or ExecuteReader
                    // throws; calling Close on an already closed connection does not raise an
                    // error.
                    context.Database.Connection.Close();
                }
            }

            return locationHierarchyList;
        }

        /// <summary>
        /// Returns locations in the given organization that are linked to the user by a mapping row
        /// with EntityType 1 and EntityID equal to the user id.
        /// </summary>
        public List<LocationViewModel> GetLocationByUserId(int organizationId, int userId)
        {
            using (var context = new DataModelContainer())
            {
                var locations = from location in context.LocationMaster
                                join entityMapping in context.EntityLocationMapping
                                    on location.LocationId
                                    equals entityMapping.LocationId
                                where entityMapping.EntityType == 1
                                && entityMapping.EntityID == userId
                                where location.OrganizationId == organizationId
                                select new LocationViewModel
                                {
                                    LocationId = location.LocationId,
                                    LocationParentId = (location.ParentLocationId.HasValue ? location.ParentLocationId.Value : 0),
                                    LocationName = location.LocationName,
                                    LocationStatus = location.Status
                                };
                // ToList runs the query while the context is still alive; returning the
                // unevaluated query would fail after disposal.
                return locations.ToList();
            }
        }

        /// <summary>
        /// Returns true when no active location has exactly this name, meaning the name is free;
        /// inactive locations with the same name are ignored.
        /// </summary>
        public bool GetLocationExistInDB(string locationName)
        {
            using (var context = new DataModelContainer())
            {
                // Distinct runs in memory after ToList and does not change whether Any finds a
                // row.
                var result = context.LocationMaster.Where(exp => exp.LocationName == locationName && exp.Status == (int)Common.LocationStatus.Active).Select(exp => exp.LocationName).ToList().Distinct();
                return !result.Any();
            }
        }

        public string GetPlantTZForLocation(int organizationId, int locationId)
        {
            // This default is returned unchanged when the procedure yields no rows.
            string plantTimeZone = "UTC";

            using (var context = new DataModelContainer())
            {
                try
                {
                    var sqlUsertext = "GetPlantTZForLocation";
                    DbCommand command = context.Database.Connection.CreateCommand();
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = sqlUsertext;

                    DbParameter dbparameter = command.CreateParameter();
                    dbparameter.ParameterName = "@OrganizationId";
                    dbparameter.Value = organizationId;

                    DbParameter dbparameter1 = command.CreateParameter();
                    dbparameter1.ParameterName = "@LocationId";
                    dbparameter1.Value = locationId;

                    command.Parameters.Add(dbparameter);
                    command.Parameters.Add(dbparameter1);
                    context.Database.Connection.Open();

                    using (DbDataReader result = command.ExecuteReader())
                    {
                        try
                        {
                            if (result.HasRows)
                            {
                                // Only the first row is read; any further rows are ignored.
                                result.Read();
                                // A DBNull value becomes an empty string here rather than keeping
                                // the UTC default.
                                plantTimeZone = result["PlantTimeZone"].ToString();
                            }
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

            return plantTimeZone;
        }

        /// <summary>
        /// this code is created to get the suggested plant name in first time configuration.
        /// </summary>
        /// <returns>String</returns>
        public string GetSuggestedPlantName(int stateId, int cityId)
        {
            List<NameTag> nameTagsData;
            using (var context = new DataModelContainer())
            {
                // SelectMany pairs every state matching stateId with every city matching cityId,
                // so any match on both ids gives at least one row.
                var stateCityList = context.States_Master
                    .Where(st => st.StateId == stateId)
                    .SelectMany(sm => context.Cities_Master.Where(ct => ct.CityID == cityId),
                      (sm, cm) => new NameTag
                      {
                          Name = cm.Name,
                          ShortName = sm.ShortName
                      }).ToList();

               // The list is materialized before the context is disposed, so it can be used after
               // the using block.
               nameTagsData = stateCityList;
            }

            // Uses only the first pair; for city "Springfield" and state short name "IL" it
            // returns "Springfield, IL", and First throws InvalidOperationException when either id
            // matches nothing.
            var suggestedName = nameTagsData.First().Name + ", " + nameTagsData.First().ShortName;
            return suggestedName;
        }

        /// <summary>
        /// this code is created to get the suggested plant name in first time configuration.
        /// </summary>
        /// <returns>String</returns>
        public string GetSuggestedPlantName(int stateId)
        {
            using (var context = new DataModelContainer())
            {
                var stateList = context.States_Master
                    .Where(st => st.StateId == stateId)
                    .Select(sm => new ShortName
                    {
                        ShortNameValue = sm.ShortName

                    }).ToList();

                // Produces only a comma, a space and the short name, e.g. ", IL", leaving the city
                // part empty; First throws when no state matches stateId.
                var suggestedName = string.Concat(", ",
                    stateList.First().ShortNameValue);

                return suggestedName;
            }
        }
    }
}
