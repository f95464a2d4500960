/*
 * Reads and writes which locations a user is assigned to within an organization, using the Entity
 * Framework context DataModelContainer. Each method that touches the database opens and disposes
 * its own context, so calls share no state and need no fixed order. Assignments are
 * EntityLocationMapping rows with EntityType 1. Top-level locations are those with
 * ParentLocationId 0, and user id 2 gets special handling when rows are inserted.
 * GetLocationsUserwise expands a user's direct assignments into their full subtrees through a
 * recursive helper. Other methods store a dashboard location filter as a comma list and read
 * facility time-zone data through a stored procedure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using Torrador.Healthcare.Spark.Entities;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class Locations
    {

        /// <summary>
        /// Returns the active locations mapped directly to the user, excluding the one named
        /// unspecifiedLocationName, together with every descendant of those locations. Descendants
        /// come first and the direct locations are added after them. Nothing is de-duplicated.
        /// </summary>
        public List<LocationMaster> GetLocationsUserwise(int organizationId, int userid, string unspecifiedLocationName)
        {
            try
            {
                using (var dbContext = new DataModelContainer())
                {
                    var locations = new List<LocationMaster>();
                    var allLocations = new List<LocationMaster>();
                    var locationsAll = new List<LocationMaster>();
                    // The organization's full location list, from GetLocations. It is the pool the
                    // helper searches for children, so descendants are limited to what this list
                    // contains.
                    allLocations = this.GetLocations(organizationId, unspecifiedLocationName);
                    // A location is listed once for each matching mapping row, so two mappings of
                    // the same location give two entries.
                    locations = (from loc in dbContext.LocationMaster
                                 join entityMapping in dbContext.EntityLocationMapping
                                 on loc.LocationId equals entityMapping.LocationId
                                 where loc.OrganizationId == organizationId && loc.Status == (int)Common.LocationStatus.Active
                                 && loc.LocationName != unspecifiedLocationName
                                 && entityMapping.EntityType == 1
                                 && entityMapping.EntityID == userid
                                 select loc).ToList();
                    // Fills locationsAll in place; the return value is not needed because the same
                    // list is mutated.
                    this.GetHasChildrenValueOfLocationModel(locations, allLocations, locationsAll);
                    // Example: the user is mapped to A (id 1), and allLocations has B and C with
                    // parent 1, and D with parent B. The helper yields B, C, D, and this loop then
                    // appends A, giving B, C, D, A.
                    foreach (var loc in locations)
                    {
                        locationsAll.Add(loc);
                    }
                    return locationsAll;
                }
            }
            catch
            {
                // Rethrows unchanged, so the caller sees the original exception and stack.
                throw;
            }
        }

        /// <summary>
        /// Appends every descendant of each location in locations to locationsAll and returns that
        /// same list. For each node it first adds all of that node's direct children, then recurses
        /// into them. The children are found only in allLocations by matching ParentLocationId, so
        /// that list must already hold the whole tree.
        /// </summary>
        public List<LocationMaster> GetHasChildrenValueOfLocationModel(List<LocationMaster> locations, List<LocationMaster> allLocations, List<LocationMaster> locationsAll)
        {
            try
            {
                var childlocationlist = new List<LocationMaster>();
                foreach (var location in locations)
                {
                    // This is a linear scan of allLocations for each parent, so the cost grows
                    // with the number of parents times the size of allLocations.
                    childlocationlist = allLocations.Where(loc => loc.ParentLocationId == location.LocationId).ToList();
                    if (childlocationlist.Count > 0)
                    {
                        foreach (var locationModel in childlocationlist)
                        {
                            locationsAll.Add(locationModel);
                        }
                        // The recursion stops only when a level has no children.
                        this.GetHasChildrenValueOfLocationModel(childlocationlist, allLocations, locationsAll); // Nested recursion  
                    }
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception that carries just the message; the original
                // exception type and stack trace are not kept.
                throw new Exception(ex.Message);
            }
            return locationsAll;
        }

        /// <summary>
        /// Returns the organization's name for hierarchy level 1, or null when the organization has
        /// no level-1 row.
        /// </summary>
        public string GetLevelOneName(int organizationId)
        {
            try
            {
                using (var db = new DataModelContainer())
                {
                    // The filter already pins LevelId to 1. If several rows match, FirstOrDefault
                    // takes whichever one the database returns first.
                    string LevelOneName = (from exp in db.LocationLevelMaster
                                           where (exp.OrganizationId == organizationId && exp.LevelId == 1)
                                           orderby exp.LevelId descending
                                           select exp.LevelName).FirstOrDefault();
                    return LevelOneName;
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Returns id and name pairs for active top-level locations of the organization that are
        /// mapped to the user.
        /// </summary>
        public List<KeyValuePair<int, string>> GetLevelOneLocationsAssignedToUser(int organizationId, int userId)
        {
            try
            {
                using (var dbContext = new DataModelContainer())
                {
                    // This query and the next are not executed here. They are composed into the
                    // join below and run as a single query at ToList.
                    var level_One_Locations = (from exp in dbContext.LocationMaster
                                               where exp.OrganizationId == organizationId 
                                               && exp.ParentLocationId == 0
                                               && exp.Status == (int)Common.LocationStatus.Active
                                               select exp);
                    // The mapping rows are not filtered by organization. The organization limit
                    // comes only from the location side of the join.
                    var entity_Location_Mapping = (from x in dbContext.EntityLocationMapping where x.EntityType == 1 && x.EntityID == userId select x);
                    var query = (from location in level_One_Locations
                                 join entityMapping in entity_Location_Mapping on location.LocationId equals entityMapping.LocationId
                                 select location).ToList();
                    // A location mapped more than once to the user yields more than one pair.
                    return query.Select(x => new KeyValuePair<int, string>(x.LocationId, x.LocationName)).ToList();
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Stores the user's selected location ids as a comma-separated string on their dashboard
        /// filter row. It returns true even when the user has no such row, in which case nothing is
        /// changed.
        /// </summary>
        public bool SaveGlobalLocationFilter(int userId, List<int> selectedLocations)
        {
            try
            {
                using (var dbContext = new DataModelContainer())
                {
                    var userModule = dbContext.UserDashboardFilters.Where(ex => ex.UserId == userId).FirstOrDefault();
                    if (userModule != null)
                    {
                        // Example: [3, 7, 12] becomes "3,7,12". Both a null list and an empty list
                        // store an empty string.
                        userModule.locationHierarchy = selectedLocations != null && selectedLocations.Count > 0 ? string.Join(",", selectedLocations) : "";
                    }
                    // This runs even when no row was found; with nothing tracked as changed, it
                    // writes nothing.
                    dbContext.SaveChanges();
                    return true;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Inserts mapping rows that assign the given top-level locations to the user, and, for any
        /// user other than id 2, a matching row for id 2 as well. Rows are only added here;
        /// existing mappings are not looked up or removed.
        /// </summary>
        public void AddUpdateAssignedUserToLevelOne(List<int> addedLocations, int orgId, int userId)
        {
            try
            {
                using (var dbContext = new DataModelContainer())
                {
                    var entities = new List<EntityLocationMapping>();
                    if (addedLocations != null && addedLocations.Count > 0)
                    {
                        // Contains is translated to an SQL IN list. Ids that are outside the
                        // organization, unknown, or not top-level are silently dropped.
                        var addedLocationsModels = dbContext.LocationMaster.Where
                            (ex =>
                                    ex.OrganizationId == orgId
                                     && addedLocations.Contains(ex.LocationId)
                                     && ex.ParentLocationId == 0
                            ).ToList();

                        if (addedLocationsModels.Count > 0)
                        {
                            // For user 2 only one row per location is created, and it has no
                            // PrimaryLocationId.
                            if (userId != 2)
                            {
                                // Takes PrimaryLocationId from the first mapping row of the user
                                // of any EntityType. It is null when the user has no rows or the
                                // column is null.
                                int? primaryLocationId = dbContext.EntityLocationMapping.Where(x => x.EntityID == userId).Select(x => x.PrimaryLocationId).FirstOrDefault();

                                try
                                {
                                    // Both null and 0 count as "no primary location" here.
                                    if (primaryLocationId == null || primaryLocationId == 0)
                                    {
                                        // Falls back to the user's lowest mapped LocationId. Min
                                        // over a non-nullable int throws when the user has no
                                        // mapping rows, and that case lands in the catch below.
                                        primaryLocationId = (from x in dbContext.EntityLocationMapping where x.EntityID == userId select x.LocationId).Min();


                                    }
                                }
                                catch
                                {
                                    // Used when the user has no existing mappings at all, so the
                                    // primary location becomes 1.
                                    primaryLocationId = 1;
                                }

                                foreach (var model in addedLocationsModels)
                                {
                                    var entityModel = new EntityLocationMapping
                                    {
                                        OrganizationId = model.OrganizationId,
                                        EntityType = 1,
                                        EntityID = userId,
                                        LocationId = model.LocationId,
                                        PrimaryLocationId = primaryLocationId
                                    };
                                    entities.Add(entityModel);
                                    // The id 2 row copies the same primary location id as the
                                    // user's row.
                                    var entityModelAdmin = new EntityLocationMapping
                                    {
                                        OrganizationId = model.OrganizationId,
                                        EntityType = 1,
                                        EntityID = 2,
                                        PrimaryLocationId = primaryLocationId,
                                        LocationId = model.LocationId
                                    };
                                    entities.Add(entityModelAdmin);
                                }
                            }
                            else
                            {
                                // Runs when userId is 2.
                                foreach (var model in addedLocationsModels)
                                {
                                    var entityModel = new EntityLocationMapping
                                    {
                                        OrganizationId = model.OrganizationId,
                                        EntityType = 1,
                                        EntityID = userId,
                                        LocationId = model.LocationId
                                    };
                                    entities.Add(entityModel);
                                }
                            }
                        }
                    }
                    // When nothing qualified, an empty range is added and SaveChanges writes
                    // nothing.
                    dbContext.EntityLocationMapping.AddRange(entities);
                    dbContext.SaveChanges();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Works the same as AddUpdateAssignedUserToLevelOne, with three differences. A primary
        /// location of 0 is kept rather than replaced. No mappings at all give 0 instead of 1. The
        /// id 2 rows get no PrimaryLocationId.
        /// </summary>
        public void AddLevelOne(List<int> addedLocations, int orgId, int userId)
        {
            try
            {
                using (var dbContext = new DataModelContainer())
                {
                    var entities = new List<EntityLocationMapping>();
                    if (addedLocations != null && addedLocations.Count > 0)
                    {
                        var addedLocationsModels = dbContext.LocationMaster.Where
                            (ex =>
                                    ex.OrganizationId == orgId
                                     && addedLocations.Contains(ex.LocationId)
                                     && ex.ParentLocationId == 0
                            ).ToList();

                        if (addedLocationsModels.Count > 0)
                        {
                            if (userId != 2)
                            {
                                // FirstOrDefault yields null both when the user has no rows and
                                // when the first row's column is null.
                                int? primaryLocationId = (from x in dbContext.EntityLocationMapping where x.EntityID == userId select x.PrimaryLocationId).FirstOrDefault();
                                // Only null triggers the fallback; an existing 0 is left as is.
                                if (primaryLocationId == null)
                                {
                                    // Casting to int? makes Min return null on an empty set
                                    // instead of throwing, and ?? then turns that null into 0.
                                    primaryLocationId = (from x in dbContext.EntityLocationMapping where x.EntityID == userId select (int?)x.LocationId).Min() ?? 0;
                                }

                                foreach (var model in addedLocationsModels)
                                {
                                    var entityModel = new EntityLocationMapping
                                    {
                                        OrganizationId = model.OrganizationId,
                                        EntityType = 1,
                                        EntityID = userId,
                                        LocationId = model.LocationId,
                                        PrimaryLocationId = primaryLocationId
                                    };
                                    entities.Add(entityModel);
                                    // Unlike the user's row, this row leaves PrimaryLocationId
                                    // unset.
                                    var entityModelAdmin = new EntityLocationMapping
                                    {
                                        OrganizationId = model.OrganizationId,
                                        EntityType = 1,
                                        EntityID = 2,
                                        LocationId = model.LocationId,
                                    };
                                    entities.Add(entityModelAdmin);
                                }
                            }
                            else
                            {
                                foreach (var model in addedLocationsModels)
                                {
                                    var entityModel = new EntityLocationMapping
                                    {
                                        OrganizationId = model.OrganizationId,
                                        EntityType = 1,
                                        EntityID = userId,
                                        LocationId = model.LocationId
                                    };
                                    entities.Add(entityModel);
                                }
                            }
                        }
                    }
                    // Inserts all collected rows in one SaveChanges; an empty list writes nothing.
                    dbContext.EntityLocationMapping.AddRange(entities);
                    dbContext.SaveChanges();
                }
            }
            catch
            {
                throw;
            }
        }

        //USP_GetTimeZoneCoutryByFacility
        public Tuple<string, string, string, string> GetCountryTimeZoneByFacility(int organizationId, int facilityId)
        {
            // The default of four empty strings is returned when the procedure yields no rows. The
            // items are, in order, DisplayTimezone, CountryName, Name and CityName.
            Tuple<string, string, string, string> CountryTimeZone = new Tuple<string, string, string, string>("", "", "", "");

            using (DataModelContainer db = new DataModelContainer())
            {



                try
                {
                    string spName = "USP_GetTimeZoneCoutryByFacility";

                    // Uses the context's underlying connection directly, so the procedure runs
                    // outside Entity Framework's change tracking.
                    DbCommand cmd = db.Database.Connection.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = spName;

                    DbParameter param = cmd.CreateParameter();
                    param.ParameterName = "@OrganizationId";
                    param.Value = organizationId;

                    DbParameter param2 = cmd.CreateParameter();
                    param2.ParameterName = "@FacilityId";
                    param2.Value = facilityId;

                    cmd.Parameters.Add(param);
                    cmd.Parameters.Add(param2);

                    // The connection is opened explicitly because the command runs on the raw
                    // connection rather than through a context query.
                    db.Database.Connection.Open();

                    using (var reader = cmd.ExecuteReader())
                    {
                        try
                        {
                            if (reader.HasRows)
                            {
                                // Each row replaces the tuple, so when several rows come back the
                                // last one read wins.
                                while (reader.Read())
                                {
                                    // Convert.ToString turns a database null into an empty string,
                                    // so a missing column value gives "" rather than null.
                                    CountryTimeZone = new Tuple<string, string, string, string>(
                                                Convert.ToString(reader["DisplayTimezone"]),
                                                Convert.ToString(reader["CountryName"]),
                                                Convert.ToString(reader["Name"]),
                                                Convert.ToString(reader["CityName"])

                                                );

                                }
                            }

                        }
                        finally
                        {
                            // Closes the connection as soon as reading ends, whether or not it
                            // succeeded.
                            db.Database.Connection.Close();
                        }
                    }






                }
                finally
                {
                    // Also covers failures that happen before the reader exists, such as in Open
                    // or ExecuteReader. Calling Close on an already closed connection does
                    // nothing.
                    db.Database.Connection.Close();
                }
                // Exceptions are not caught here and pass to the caller once the connection has
                // been closed.
                return CountryTimeZone;
            }



        }
    }
}
