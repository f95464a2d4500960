/*
 * Reads and writes location records and the data tied to them through the Entity Framework context
 * DataModelContainer, and every method opens its own context and disposes it before returning. The
 * read methods look up location levels, one location with the child list GetChildLocations
 * supplies, active test plans and non-deleted test points for a set of location ids, and timezone
 * and country names and ids. CheckAssociationWithLocation reports whether any of several tables
 * still refers to the given locations. AddLocation and AddLocationAtLevelOne give a new location
 * the next free id within its organization while holding a database application lock, commit, and
 * then seed default test method data for root locations. UpdateLocation overwrites a few fields of
 * an existing row.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Common.Enums;

#endregion

namespace Torrador.Healthcare.Spark.Data
{
    public partial class Locations
    {
        #region public functions

        /// <summary>
        /// Method to get Location Levels
        /// </summary>
        /// <param name="organizationId">organizationId</param>
        /// <returns>location level</returns>
        public List<LocationLevelMaster> GetLocationLevels(int organizationId)
        {
            using (var entities = new DataModelContainer())
            {
                // The query runs when ToList is called, inside the using block, so the returned
                // list stays usable after the context is disposed; an organization with no levels
                // gives an empty list.
                var locationLevelList =
                    entities.LocationLevelMaster.Where(
                        loclevel => loclevel.OrganizationId == organizationId).ToList();
                return locationLevelList;
            }
        }

        /// <summary>
        /// Method to get Location hierarchy according to organisation
        /// </summary>
        /// <param name="organizationId">organizationId</param>
        /// <param name="locationId">locationId</param>
        /// <returns></returns>
        public List<LocationMaster> GetLocationHierarchy(int organizationId, int locationId)
        {
            // The first list ends up holding the root location followed by its children, and the
            // second gathers the children while the first is being enumerated.
            var locationMasterList = new List<LocationMaster>();
            var childLocationNodes = new List<LocationMaster>();
            using (var entities = new DataModelContainer())
            {
                LocationMaster result =
                    entities.LocationMaster.FirstOrDefault(
                        expression =>
                        expression.OrganizationId == organizationId && expression.LocationId == locationId);
                // When no location matches the organization and id, the list stays empty, the loop
                // below does nothing and an empty list is returned.
                if (result != null)
                {
                    locationMasterList.Add(result);
                }
                //getting child locations 
                
                foreach (LocationMaster locationMasters in locationMasterList)
                {
                    // The list holds at most the root here, so this loop runs at most once; the
                    // children go into a separate list because adding to locationMasterList inside
                    // its own foreach would throw InvalidOperationException.
                    childLocationNodes.AddRange(
                        GetChildLocations(organizationId, locationMasters.LocationId));
                }
                locationMasterList.AddRange(childLocationNodes);
                return locationMasterList;
            }
        }


        /// <summary>
        /// Returns the test plans of the organization whose location is in locationList and whose
        /// status is Active; an empty locationList matches nothing.
        /// </summary>
        public List<TestPlanMaster> GetTestPlanList(int organizationId, List<int> locationList)
        {
            using (var entities = new DataModelContainer())
            {
                var testPlanList =
                    entities.TestPlanMaster.Where(
                        x => x.OrganizationId == organizationId && locationList.Contains(x.LocationId.Value) && x.Status ==(int)TestPlanStatus.Active).ToList();
                return testPlanList;
            }
        }

        /// <summary>
        /// Returns the test points of the organization at any of the given locations, leaving out
        /// only those whose status is Deleted.
        /// </summary>
        public List<TestPointMaster> GetTestPointList(int organizationId, List<int> locationList)
        {
            using (var entities = new DataModelContainer())
            {
                var testPointList = entities.TestPointMaster.Where(
                    x => x.OrganizationId == organizationId && locationList.Contains(x.LocationId) && x.Status != (int)TestPointStatus.Deleted).ToList();
                return testPointList;
            }
        }

        /// <summary>
        /// Returns true when at least one of five checks finds a row tied to any of the given
        /// locations, and false when none does.
        /// </summary>
        public bool CheckAssociationWithLocation(int organizationId, List<int> locationList)
        {
            bool isAssociation = false;
            using (var entities = new DataModelContainer())
            {
                // Test point results are matched on location id alone, without the organization
                // filter that the other checks apply.
                var testPointResultCount = entities.TestPointResult.Where(x => locationList.Contains(x.TestPointLocationId)).ToList().Count() > 0 ? true : false;
                // User mappings count only when the mapped user is not the user who created that
                // location and the user id is above 2.
                var user =entities.EntityLocationMapping.Join(entities.LocationMaster,entity => entity.LocationId, location => location.LocationId,(entity, location) => new { entity, location }).Where(h => locationList.Contains(h.entity.LocationId) && (h.entity.EntityType == (int)LocationMapping.UserWise && h.entity.EntityID != h.location.CreatedBy && h.entity.EntityID > 2))
                                                    .Select(h => h.entity.EntityID).ToList().Count() > 0;

                // This check and the next two look at test type mappings, custom parameter
                // mappings and luminometer plant mappings within the organization.
                var testMethodMappedWithTest = entities.EntityLocationMapping.Where(x => x.OrganizationId == organizationId && locationList.Contains(x.LocationId) && x.EntityType == (int)LocationMapping.TestType).ToList().Count() > 0 ? true : false;
                var testMethodMappedWithTestWth = entities.CustomParameterLocationMapping.Where(x => x.OrganizationId == organizationId && locationList.Contains(x.LocationId)).ToList().Count() > 0 ? true : false;
                var plantMapping = entities.LuminometerPlantMapping.Where(x => x.OrganizationId == organizationId && locationList.Contains(x.LocationId)).ToList().Count() > 0 ? true:false;
                isAssociation = testPointResultCount || user || testMethodMappedWithTest || testMethodMappedWithTestWth || plantMapping;
            }
            return isAssociation;
        }
        /// <summary>
        /// This method will get the Timezone from name
        /// </summary>
        /// <param name="timezone">timezone name</param>
        /// <returns>returns timezone name from dimension timezone</returns>
        public string GetTimeZone(string timezone)
        {
            using (var entities = new DataModelContainer())
            {
                // SingleOrDefault throws if two rows share the same display name and yields null
                // when none matches.
                var timezonecode = entities.TimezoneMaster.Where(x => x.DisplayTimezone == timezone).Select(x => x.Timezone).SingleOrDefault();
                // An unknown or blank display name falls back to UTC, so this method always
                // returns a non-empty code.
                if (string.IsNullOrEmpty(timezonecode))
                {
                    timezonecode = "UTC";
                }
                return timezonecode;
            }

        }
        /// <summary>
        /// This method will get the Country Id from name
        /// </summary>
        /// <param name="countryName">Country Name</param>
        /// <returns>returns countryID from CountryName</returns>
        public short? GetCountryId(string countryName)
        {
            using (var entities = new DataModelContainer())
            {
                // SingleOrDefault throws if more than one country has this name.
                var countryId = entities.CountryMaster.Where(x => x.CountryName == countryName).Select(x => x.CountryId).SingleOrDefault();
                return countryId;
            }
        }

        /// <summary>
        /// This method will get the countryname from CountryId
        /// </summary>
        /// <param name="countryId">CountryId</param>
        /// <returns>return countryname from Country Master from countryId</returns>
        public string GetCountryName(int countryId)
        {
            using (var entities = new DataModelContainer())
            {
                // Yields null when no country has this id, and throws if more than one does.
                var countryname = entities.CountryMaster.Where(x => x.CountryId == countryId).Select(x => x.CountryName).SingleOrDefault();
                return countryname;
            }
        }


        /// <summary>
        /// This method will get the display name from timezone
        /// </summary>
        /// <param name="timezone">timezone</param>
        /// <returns></returns>
        public string GetDisplayTimeZoneName(string timezone)
        {
            using (var entities = new DataModelContainer())
            {
                // This is the reverse of GetTimeZone, but with no fallback: an unknown timezone
                // code gives null.
                var timezonesname = entities.TimezoneMaster.Where(x => x.Timezone == timezone).Select(x => x.DisplayTimezone).SingleOrDefault();
                return timezonesname;
            }
        }

        /// <summary>
        /// Method to add the location
        /// </summary>
        /// <param name="location">Location hierarchy object details</param>
        /// <param name="userId">Userid</param>
        /// <returns>The location id</returns>
        public int AddLocation(LocationMaster location, int userId)
        {
            using (var entities = new DataModelContainer())
            using (var transaction = entities.Database.BeginTransaction())
            {
                // An exclusive application lock held until the transaction ends lets only one caller
                // at a time work out and save a new id (as AddFacilityDetails takes it).
                entities.Database.ExecuteSqlCommand("EXEC sp_getapplock @Resource = 'LocationMaster_NewLocationId', @LockMode = 'Exclusive', @LockOwner = 'Transaction'");
                // Ids are counted per organization, which matches how UpdateLocation finds a row
                // by organization and id: with existing ids 1, 4 and 7 the new id is 8, and an
                // organization with no locations starts at 1.
                int? LocationId = (entities.LocationMaster.Where(expression => expression.OrganizationId == location.OrganizationId).Count() > 0 ? entities.LocationMaster.Where(expression => expression.OrganizationId == location.OrganizationId).Max(maxId => maxId.LocationId) : 0) + 1;
                location.LocationId = (int)LocationId;

                // Only a root location, with ParentLocationId 0, passes its new id on to its
                // preference object.
                if (location.LocationPreference != null && location.ParentLocationId == 0)
                {
                    location.LocationPreference.LocationId = (int)LocationId;
                }
                location.CreatedBy = userId;
                location.CreatedDate = DateTime.Now;
                location.LastEditedBy = userId;
                location.LastEditDate = DateTime.Now;
                entities.LocationMaster.Add(location);
                entities.SaveChanges();
                // Committing ends the transaction and with it the application lock, so the next
                // caller sees this row when it works out its own maximum.
                transaction.Commit();
                // insert default data in EntityLocationMapping for site level
                if (location.ParentLocationId == 0)
                {
                    // This runs after the commit, so an exception thrown here leaves the new
                    // location saved.
                    var dal = new DefaultData();
                    dal.InsertDefaultTestMethodData(location.OrganizationId, location.CreatedBy, location.LocationId);
                }
                
                return (int)LocationId;
            }
        }

        /// <summary>
        /// Method to add the location at level 1
        /// </summary>
        /// <param name="location">Location hierarchy object details</param>
        /// <param name="userId">Userid</param>
        /// <returns>The location id</returns>
        public int AddLocationAtLevelOne(LocationMaster location, int userId)
        {
            using (var entities = new DataModelContainer())
            {
                using (var trans = entities.Database.BeginTransaction())
                {
                    try
                    {
                        // An exclusive application lock held until the transaction ends lets only one caller
                        // at a time work out and save a new id (as AddFacilityDetails takes it).
                        entities.Database.ExecuteSqlCommand("EXEC sp_getapplock @Resource = 'LocationMaster_NewLocationId', @LockMode = 'Exclusive', @LockOwner = 'Transaction'");
                        // The id is worked out the same way as in AddLocation: the organization's
                        // highest id plus one, or 1 when it has none.
                        int? LocationId = (entities.LocationMaster.Where(expression => expression.OrganizationId == location.OrganizationId).Count() > 0 ? entities.LocationMaster.Where(expression => expression.OrganizationId == location.OrganizationId).Max(maxId => maxId.LocationId) : 0) + 1;
                        location.LocationId = (int)LocationId;

                        if (location.LocationPreference != null && location.ParentLocationId == 0)
                        {
                            location.LocationPreference.LocationId = (int)LocationId;
                        }

                        // Unlike AddLocation, the last-edited user and date are not set here.
                        location.CreatedBy = userId;
                        location.CreatedDate = DateTime.Now;
                        entities.LocationMaster.Add(location);
                        entities.SaveChanges();
                        trans.Commit();
                        // insert default data in EntityLocationMapping for site level

                        if (location.ParentLocationId == 0)
                        {
                            var dal = new DefaultData();
                            dal.InsertDefaultTestMethodData(location.OrganizationId, location.CreatedBy, location.LocationId);
                        }

                        return (int)LocationId;
                    }
                    catch (Exception e)
                    {
                        // Any exception inside the try, from taking the lock to seeding the
                        // default data, leads here.
                        trans.Rollback();
                        // The rethrown exception is a plain Exception that carries only the
                        // original message, not the original type or stack trace.
                        throw new Exception(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Method to update the location
        /// </summary>
        /// <param name="location"></param>
        public void UpdateLocation(LocationMaster location)
        {
            using (var entities = new DataModelContainer())
            {
                // A location is identified by its organization and id together, so ids repeated
                // across organizations don't clash.
                var locQuery = entities.LocationMaster.Where(loc => loc.OrganizationId == location.OrganizationId
                    && loc.LocationId == location.LocationId);
                List<LocationMaster> loclist = locQuery.ToList();
                // When no row matches, the method returns without saving anything and without
                // signalling the caller.
                if (loclist.Count > 0)
                {
                    var locationmaster = loclist[0];
                    locationmaster.LocationName = location.LocationName;
                    locationmaster.Description = location.Description;
                    // Only name, description, parent, level and the edit stamp are copied, so
                    // every other field keeps its stored value.
                    locationmaster.ParentLocationId = location.ParentLocationId;
                    locationmaster.Level = location.Level;
                    // The edit date is stored in UTC here, while the add methods stamp the local
                    // server time.
                    locationmaster.LastEditDate = DateTime.UtcNow;
                    locationmaster.LastEditedBy = location.LastEditedBy;
                    entities.SaveChanges();
                }
            }
        }
        #endregion
    }
}
