/*
 * Reads location rows from the entity data model to walk parent-to-child location trees, build id
 * lists or plant mappings for given plants, rename a location level, and fetch locations or device
 * location details. Both GetChildLocations overloads recurse depth-first over active children: one
 * queries the database on each call, the other filters a list already loaded in memory. The two
 * hierarchy methods load every LocationMaster row once and pass that list to the in-memory
 * overload. Each public method opens and disposes its own DataModelContainer, so no state is
 * shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Transactions;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class Locations
    {
        /// <summary>
        /// Gets child locations.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="parentLocationId">The parent location id.</param>
        /// <returns>Child Locations</returns>
        public List<LocationMaster> GetChildLocations(int organizationId, int parentLocationId)
        {
            // Direct children are collected first and their descendants are appended after them,
            // so the result lists all direct children followed by each child's subtree in turn.
            var locations = new List<LocationMaster>();
            var childLocations = new List<LocationMaster>();
            using (var dataContext = new DataModelContainer())
            {
                // Only active rows match, so an inactive location and its whole subtree are left
                // out; each recursive call opens another context and runs another query.
                var childLocationList = dataContext.LocationMaster.Where(expression => expression.OrganizationId == organizationId && expression.ParentLocationId == parentLocationId && expression.Status == (int)Common.LocationStatus.Active);
                locations.AddRange(childLocationList.ToList());
                foreach (var locationMaster in locations)
                {
                    childLocations.AddRange(this.GetChildLocations(organizationId, locationMaster.LocationId));
                }

                locations.AddRange(childLocations);

                return locations;
            }
        }

        /// <summary>
        ///  Gets child Location Hierarchy Id for a Plant
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="plantList">The plant id list.</param>
        /// <returns>List of Locations with LocationHirarchyIds</returns>
        public Dictionary<int, int> GetLocationHierarchyIdsWithPlants(int organizationId, List<int> plantList)
        {
            var rootLocation = new List<LocationMaster>();
            var childLocations = new List<LocationMaster>();
            var locationsWithPlantId = new List<LocationMaster>();
            var locationHierarchyIdWithPlantId = new Dictionary<int, int>();
            using (var dataContext = new DataModelContainer())
            {
                // Every LocationMaster row, of any organization, is loaded once here; the
                // organization filter is applied in memory by the lookups below.
                locationsWithPlantId = dataContext.LocationMaster.ToList();

                foreach (var locationId in plantList)
                {
                    // A plant id that does not exist in this organization is skipped, but the root
                    // loop below still runs for the roots already collected.
                    var location = locationsWithPlantId.Where(expression => expression.OrganizationId == organizationId
                        && expression.LocationId == locationId).FirstOrDefault();

                    if (location != null)
                    {
                        rootLocation.Add(location);
                        // The first mapping for an id wins, so a plant already reached as the
                        // descendant of an earlier plant keeps that earlier plant as its value.
                        if (!locationHierarchyIdWithPlantId.ContainsKey(location.LocationId))
                        {
                            locationHierarchyIdWithPlantId.Add(location.LocationId, location.LocationId);
                        }
                    }

                    // The loop covers every root gathered so far, including earlier plants and
                    // their descendants, so already-mapped ids are looked up again and skipped by
                    // the key check.
                    foreach (var locationMaster in rootLocation)
                    {
                        var childLocationsList = this.GetChildLocations(locationsWithPlantId, organizationId, locationMaster.LocationId);
                        childLocations.AddRange(childLocationsList);

                        if (childLocationsList != null)
                        {
                            foreach (var child in childLocationsList)
                            {
                                if (!locationHierarchyIdWithPlantId.ContainsKey(child.LocationId))
                                {
                                    // Example: plants [10, 20], where 10 has child 11, 11 has
                                    // child 12, and 20 has child 21, give {10:10, 11:10, 12:10,
                                    // 20:20, 21:20}.
                                    locationHierarchyIdWithPlantId.Add(child.LocationId, locationMaster.LocationId);
                                }
                            }
                        }
                    }

                    // The descendants found so far join the roots, so later iterations also walk
                    // them; their ids are already mapped, so no values change.
                    rootLocation.AddRange(childLocations);
                }

                return locationHierarchyIdWithPlantId;
            }
        }

        /// <summary>
        ///  Gets child Location Hierarchy Id for a Plant
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="plantList">The plant id list.</param>
        /// <returns>List of Locations with LocationHirarchyIds</returns>
        public List<int> GetLocationHierarchyIds(int organizationId, List<int> plantList)
        {
            var rootLocation = new List<LocationMaster>();
            var locationsWithPlantId = new List<LocationMaster>();
            using (var dataContext = new DataModelContainer())
            {
                // One full load serves all plants, instead of one query per tree level as the
                // database-backed overload does.
                locationsWithPlantId = dataContext.LocationMaster.ToList();

                foreach (var locationId in plantList)
                {
                    var location = locationsWithPlantId.Where(expression => expression.OrganizationId == organizationId
                        && expression.LocationId == locationId).FirstOrDefault();

                    // Each plant is followed by its own child locations.
                    if (location != null)
                    {
                        rootLocation.Add(location);
                        rootLocation.AddRange(this.GetChildLocations(locationsWithPlantId, organizationId, location.LocationId));
                    }
                }

                // Each found plant is listed ahead of its active descendants, whatever the plant's
                // own status; ids are not deduplicated, so a repeated plant id adds its ids again.
                var locationHierarchyIds = rootLocation.Select(x => x.LocationId).ToList();

                return locationHierarchyIds;
            }
        }

        /// <summary>
        /// Gets child locations.
        /// </summary>
        /// <param name="masterLocationList">The Master locations list</param>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="parentLocationId">The parent location id.</param>
        /// <returns>List of Child Locations</returns>
        public List<LocationMaster> GetChildLocations(List<LocationMaster> masterLocationList, int organizationId, int parentLocationId)
        {
            var locations = new List<LocationMaster>();
            var childLocations = new List<LocationMaster>();
            using (var dataContext = new DataModelContainer())
            {
                // HasValue keeps rows with a null parent from matching, since GetValueOrDefault
                // turns null into 0 and would otherwise match a parentLocationId of 0.
                var childLocationList = masterLocationList.Where(expression => expression.OrganizationId == organizationId
                && expression.ParentLocationId.GetValueOrDefault() == parentLocationId
                && expression.ParentLocationId.HasValue
                && expression.Status == (int)Common.LocationStatus.Active);
                locations.AddRange(childLocationList.ToList());
                foreach (var locationMaster in locations)
                {
                    // The recursion only filters the supplied list, so it never queries the
                    // database for descendants.
                    childLocations.AddRange(this.GetChildLocations(masterLocationList, organizationId, locationMaster.LocationId));
                }

                locations.AddRange(childLocations);

                return locations;
            }
        }

        /// <summary>
        /// Update Location Name Single Record
        /// </summary>
        /// <param name="organizationId">organizationId as int type</param>
        /// <param name="userId">userId as int type</param>
        /// <param name="levelToUpdate">levelToUpdate as LocationLevelMaster type</param>
        public void UpdateLocationLevels(int organizationId, int userId, LocationLevelMaster levelToUpdate)
        {
            using (var dataContext = new DataModelContainer())
            {
                // A level is identified by organization and LevelId; when several rows match, only
                // the first is updated, and when none match nothing is saved.
                var location = from loclevel in dataContext.LocationLevelMaster
                               where loclevel.OrganizationId == organizationId && loclevel.LevelId == levelToUpdate.LevelId
                               select loclevel;

                var locationList = location.ToList();
                if (locationList.Count > 0 && locationList.Count > 0)
                {
                    var existingLocationLevel = locationList[0];
                    existingLocationLevel.LevelName = levelToUpdate.LevelName;
                    existingLocationLevel.EditedBy = userId;
                    // The edit time is stored in UTC, and SaveChanges writes the name, editor and
                    // time in one call.
                    existingLocationLevel.EditedDate = DateTime.UtcNow;
                    dataContext.SaveChanges();
                }
            }
        }

        public List<LocationViewModel> GetLocationForDevice(int organizationId, List<int> locationsAssignedToLm)
        {
            // The assigned location ids are expanded through GetLocationHierarchy before the
            // stored procedure is called.
            var locationHirarchyIds = this.GetLocationHierarchy(organizationId, locationsAssignedToLm.ToArray()).ToArray();
            List<LocationViewModel> result = new List<LocationViewModel>();

            using (var dataContext = new DataModelContainer())
            {
                try
                {
                    // The ids are sent as a single comma-separated string, for example [3, 7, 9]
                    // becomes "3,7,9".
                    var ids = locationHirarchyIds != null ? string.Join(",", locationHirarchyIds) : string.Empty;

                    string sqlQuery = "GetLocationDetailForDevice";

                    var command = dataContext.Database.Connection.CreateCommand();

                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.CommandText = sqlQuery;

                    // Parameters are created without an explicit type, so the provider infers it
                    // from each value: an int for the organization and a string for the id list.
                    var param = command.CreateParameter();
                    param.ParameterName = "@OrganizationId";
                    param.Value = organizationId;

                    var param2 = command.CreateParameter();
                    param2.ParameterName = "@LocationPlantArray";
                    param2.Value = ids;
                    command.Parameters.Add(param);
                    command.Parameters.Add(param2);

                    // The connection is opened by hand because the command runs on the raw
                    // connection of the context; the finally blocks close it again.
                    dataContext.Database.Connection.Open();

                    using (var reader = command.ExecuteReader())
                    {
                        try
                        {
                            if (reader.HasRows)
                            {
                                // Translate maps each reader column to the LocationViewModel
                                // property of the same name; when the reader has no rows, the
                                // empty list is returned.
                                result = ((System.Data.Entity.Infrastructure.IObjectContextAdapter)dataContext).ObjectContext.Translate<LocationViewModel>(reader).ToList();
                            }
                        }
                        finally
                        {
                            dataContext.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    dataContext.Database.Connection.Close();
                }
            }

            return result;
        }

        public List<LocationMaster> GetLocations(int organizationId, string unspecifiedLocationName)
        {
            using (var dataContext = new DataModelContainer())
            {
                // This returns every active location of the organization except those named
                // unspecifiedLocationName, with LocationPreference loaded eagerly so it can be
                // read after the context is disposed.
                var locations = dataContext.LocationMaster.Include("LocationPreference")
                    .Where(loc => loc.OrganizationId == organizationId
                        && loc.Status == (int)Common.LocationStatus.Active && loc.LocationName != unspecifiedLocationName).ToList();

                return locations;
            }
        }

        public LocationMaster GetPlantData(int organizationId, int plantId)
        {
            using (var dataContext = new DataModelContainer())
            {
                // There is no status filter here, and null is returned when no location in the
                // organization has the given id.
                var locationData = dataContext.LocationMaster.Include("LocationPreference")
                    .Where(loc => loc.OrganizationId == organizationId && loc.LocationId == plantId).FirstOrDefault();

                return locationData;
            }
        }
    }
}
