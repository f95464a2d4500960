/*
 * Maintains location records through Entity Framework: one method copies edited fields onto stored
 * locations and keeps a current temperature test-method unit in step with a root location's
 * preference, another marks listed active locations as deleted, and a third re-runs a stored
 * procedure for users mapped to the given locations and marks as deleted users left with no active
 * root location. Each method creates its own DataModelContainer. The first two wrap their writes
 * in a transaction that is rolled back on any exception and rethrown as a new Exception carrying
 * only the original message, while the third saves per user without a transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Entities;
using System.Data.SqlClient;
using System.Data;
using Torrador.Healthcare.Spark.Common;
using System.Data.Entity.Infrastructure;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class Locations
    {
        /// <summary>
        /// Update location with description.
        /// </summary>
        /// <param name="locations"></param>
        /// <param name="userId"></param>
        public void UpdateLocationWithDescription(IList<LocationMaster> locations, int userId)
        {
            // An empty list returns at once without opening a context or transaction.
            if (locations.Count > 0)
            {
                using (DataModelContainer dataContext = new DataModelContainer())
                {
                    using (var transaction = dataContext.Database.BeginTransaction())
                    {
                        try
                        {
                            foreach (LocationMaster location in locations)
                            {
                                // The location is matched on both organization and location id, so
                                // an id from another organization finds nothing and the entry is
                                // skipped silently.
                                var locationsCol = dataContext.LocationMaster.Include("LocationPreference")
                                    .Where(loc => loc.OrganizationId == location.OrganizationId && loc.LocationId == location.LocationId);
                                // This looks up the submitted country id; when no country matches,
                                // SingleOrDefault yields 0 and that 0 is written to the location.
                                short countryId = dataContext.CountryMaster.Where(country => country.CountryId == location.CountryId)
                                    .Select(country => country.CountryId).SingleOrDefault();
                             
                                List<LocationMaster> locationToUpdateCol = locationsCol.ToList();
                                if (locationToUpdateCol.Count > 0)
                                {
                                    LocationMaster locationToUpdate = locationToUpdateCol[0];
                                    locationToUpdate.LocationName = location.LocationName;
                                    locationToUpdate.Description = location.Description;
                                    locationToUpdate.ParentLocationId = location.ParentLocationId;
                                    locationToUpdate.Level = location.Level;
                                    locationToUpdate.LastEditDate = DateTime.Now;
                                    locationToUpdate.LastEditedBy = userId;
                                    locationToUpdate.Timezone = location.Timezone;
                                    locationToUpdate.CountryId = countryId;
                                    locationToUpdate.StateId = location.StateId;
                                    locationToUpdate.CityId = location.CityId;
                                    // The preference, and the temperature sync below, are handled
                                    // only for root locations, meaning ParentLocationId is 0 or
                                    // null; child locations keep their stored preference.
                                    if (location.LocationPreference != null)
                                    {
                                        if (location.ParentLocationId == 0 || location.ParentLocationId == null)
                                        {
                                            locationToUpdate.LocationPreference = location.LocationPreference;

                                            // This finds a current test-method version named
                                            // "Temp" in the location's organization whose test
                                            // method belongs to this location, taking the first
                                            // match if several exist.
                                            OrganizationTestMethodVersions testModeWithTemp = dataContext.OrganizationTestMethodMaster
                                                .Where(otm => otm.LocationId == locationToUpdate.LocationId)
                                                .Join(dataContext.OrganizationTestMethodVersions.Where(tv => tv.OrganizationId == locationToUpdate.OrganizationId && tv.IsCurrent == true && tv.ShortName == "Temp"),
                                                    otmm => otmm.TestMethodId, otmv => otmv.TestMethodId, (otmm, otmv) => otmv)
                                                .FirstOrDefault();

                                            // The unit is written only when it differs, so the
                                            // change tracker sees no change otherwise; the write
                                            // is saved by the single SaveChanges after the loop.
                                            if (testModeWithTemp != null && testModeWithTemp.UnitId != location.LocationPreference.TemperatureUnit)
                                            {
                                                testModeWithTemp.UnitId = (int)location.LocationPreference.TemperatureUnit;
                                            }
                                        }
                                    }
                                }

                            }
                            // All updates are saved together after the loop, so one failing entry
                            // rolls back the whole batch.
                            dataContext.SaveChanges();
                            transaction.Commit();
                        }
                        catch (Exception ex)
                        {
                            transaction.Rollback();
                            throw new Exception(ex.Message);

                        }
                    }
                }
            }

        }


        /// <summary>
        /// Delete Location Hierarchy
        /// </summary>
        /// <param name="locationHierarchy"></param>
        /// <param name="organizationId"></param>
        public void DeleteLocationHierarchy(List<LocationMaster> locationHierarchy, int organizationId)
        {
            using (DataModelContainer dataContext = new DataModelContainer())
            {
                using (var transaction = dataContext.Database.BeginTransaction())
                {
                    try
                    {
                        // Active locations of the organization are loaded first, and the match
                        // against the given hierarchy is done in memory. Already deleted locations
                        // are not touched again.
                        List<LocationMaster> toBedeleted = dataContext.LocationMaster.Where(x => x.OrganizationId == organizationId && x.Status == (short)LocationStatus.ACTIVE).ToList().Where(x => locationHierarchy.Exists(y => y.LocationId == x.LocationId)).ToList();
                        toBedeleted.ForEach(x =>
                        {
                            // Locations are soft deleted: the row stays, and only the status, edit
                            // stamp and description change.
                            x.Status = (short)LocationStatus.DELETED;
                            x.LastEditDate = DateTime.UtcNow;
                            // The editor is taken from the first hierarchy entry. An empty
                            // hierarchy matches nothing, so this line never runs in that case.
                            x.LastEditedBy = locationHierarchy.FirstOrDefault().LastEditedBy;
                            x.Description = null;
                        });

                        dataContext.SaveChanges();
                        transaction.Commit();
                    }
                    catch (Exception Ex)
                    {
                        transaction.Rollback();
                        throw new Exception(Ex.Message);
                    }
                }
            }
        }


        /// <summary>
        /// Assign all locations to us well users
        /// </summary>
        /// <param name="locationHierarchy"></param>
        /// <param name="organizationId"></param>
        public void AssignAllLocations(List<LocationMaster> locationHierarchy, int organizationId)
        {
            using (DataModelContainer dataContext = new DataModelContainer())
            {
                #region if any user were mapped to deleted locations then those users should be mapped to unassigned location -- 5-Oct-2015 start
                // Entity ids are collected for every mapping to these locations. A user mapped to
                // two of them appears twice and is processed twice.
                List<int> locs = locationHierarchy.Select(x => x.LocationId).ToList();
                List<int> userMappedList = dataContext.EntityLocationMapping.Where(x => locs.Contains(x.LocationId)).Select(y => y.EntityID).ToList(); ;
                for (int j = 0; j < userMappedList.Count; j++)
                {
                    int userId = userMappedList[j];
                        // This lists the active root locations, those with ParentLocationId 0,
                        // that the user is still mapped to. It is read before the stored procedure
                        // runs below.
                        var rows = dataContext.EntityLocationMapping.Join(dataContext.LocationMaster, entity => entity.LocationId, location => location.LocationId, (entity, location) => new { entity, location }).Where(x => x.entity.EntityID == userId && x.location.Status == (short)LocationStatus.ACTIVE && x.location.ParentLocationId == 0).Select(x => x.location.LocationId).ToList();

                    //Execute the stored procedure for every user
                    var command = dataContext.Database.Connection.CreateCommand();
                    // A timeout of 0 lets the procedure run without a time limit.
                    command.CommandTimeout = 0;
                    command.CommandType = CommandType.StoredProcedure;
                    // The procedure is called with no parameters, so each pass of the loop runs
                    // the same unparameterized call, once per mapped entry.
                    command.CommandText = "UpdateUsersPrimaryLocationsOnDelete";
                    // The connection is opened and closed explicitly around the call because the
                    // command is created directly from the context's connection.
                    dataContext.Database.Connection.Open();
                    command.ExecuteNonQuery();
                    dataContext.Database.Connection.Close();

                        // A user with no remaining active root location is soft deleted, except
                        // the entity with id 2. For example, a user mapped only to locations that
                        // are now deleted gets an empty rows list and is marked DELETED.
                        if (rows.Count == 0 && userId!=2)
                        {
                            UserMaster user = dataContext.UserMaster.Where(expression => expression.UserId == userId && expression.Status != (short)UserStatus.DELETED).FirstOrDefault();
                            if (user != null)
                            {
                                // The status change is marked Modified and saved straight away, so
                                // every user's change is committed on its own.
                                user.Status = (short)UserStatus.DELETED;
                                dataContext.Entry(user).State = System.Data.Entity.EntityState.Modified;
                            }
                            //Save the user changes.
                            dataContext.SaveChanges();
                        }
                }
                #endregion
            }
        }

    }
}
