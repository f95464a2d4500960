using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data.Masters
{
    public class EntityLocationMappings
    {

        /// <summary>
        /// Inserts the facility user mapping.
        /// </summary>
        /// <param name="PlantsIds">The plants ids.</param>
        /// <param name="OrganizationId">The organization identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="primaryLocation">The primary location identifier.</param>
        /// <returns>
        /// true on successful save
        /// </returns>
        public bool InsertFacilityUserMapping(int[] PlantsIds, int OrganizationId, int userId, int primaryLocation)
        {
            // This is only ever returned as true. Failures surface as exceptions.
            bool boolIsSaved = false;

            using (DataModelContainer dataContainer = new DataModelContainer())
            {

                // This removes the user's mappings in OrganizationId only.
                foreach (EntityLocationMapping entityLocation in dataContainer.EntityLocationMapping.Where(x => x.EntityType == 1 && x.EntityID == userId && x.OrganizationId == OrganizationId))
                {
                    dataContainer.EntityLocationMapping.Remove(entityLocation);
                }
                // Deletions are committed here, before the inserts. If the later save or loop
                // throws, the user keeps no mappings.
                dataContainer.SaveChanges();
                // An empty array leaves the user with no mappings. A null array throws here, after
                // the deletions were saved.
                foreach (int plantId in PlantsIds)
                {
                    // This lookup reads the database, so rows added in this loop and not yet saved
                    // are not found.
                    var location = dataContainer.EntityLocationMapping.Where(expr => expr.OrganizationId == OrganizationId
                                            && expr.LocationId == plantId
                                            && expr.EntityID == userId
                                            && expr.EntityType == 1).FirstOrDefault();
                    if (location == null)
                    {
                        EntityLocationMapping newEntryLocation = new EntityLocationMapping();

                        newEntryLocation.OrganizationId = OrganizationId;
                        newEntryLocation.LocationId = plantId;
                        newEntryLocation.EntityType = (int)LocationMapping.UserWise;
                        newEntryLocation.EntityID = userId; // user id
                        // Every new row gets the same primaryLocation, and it is not checked
                        // against PlantsIds.
                        newEntryLocation.PrimaryLocationId = primaryLocation;
                        dataContainer.EntityLocationMapping.Add(newEntryLocation);
                    }
                }
                dataContainer.SaveChanges();
                boolIsSaved = true;
            }
            return boolIsSaved;
        }

        /// <summary>
        /// It Gets the plant assigned to user.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="locationFilterId">The locationFilterId.</param>
        /// <returns> returns the plant assigned to a user list.</returns>
        public List<int> GetPlantAssigntoUser(int organizationId, int userId, List<int> locationFilterId)
        {
            List<int> plantAssignedToList = new List<int>();
            using (DataModelContainer dataContainer = new DataModelContainer())
            {
                // Contains becomes an IN filter. An empty locationFilterId gives an empty result.
                var items = dataContainer.EntityLocationMapping.Where(a => a.OrganizationId == organizationId)
                                          .Where(a => a.EntityType == (int)LocationMapping.UserWise)
                                          .Where(a => a.EntityID == userId)
                                          .Where(a => locationFilterId.Contains(a.LocationId))
                                          .Select(a => new { a.LocationId }); 
                foreach (var a in items.ToList())
                {
                    plantAssignedToList.Add(a.LocationId);
                }
            }
            return plantAssignedToList;
        }

        /// <summary>
        /// It Gets the Active plants assigned to user.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="locationFilterId">The locationFilterId.</param>
        /// <returns> returns the plant assigned to a user list.</returns>
        public List<int> GetActivePlantAssigntoUser(int organizationId, int userId, List<int> locationFilterId)
        {
            List<int> plantAssignedToList = new List<int>();
            using (DataModelContainer dataContainer = new DataModelContainer())
            {
                // The join drops mappings whose location is not Active, and locations missing from
                // LocationMaster.
                var items = from a in dataContainer.EntityLocationMapping.Where(a => a.OrganizationId == organizationId
                                && a.EntityType == (int)LocationMapping.UserWise
                                && a.EntityID == userId
                                && locationFilterId.Contains(a.LocationId))
                            join location in dataContainer.LocationMaster on a.LocationId equals location.LocationId
                            where location.Status == (int)LocationStatus.Active
                            select new { location.LocationId };
                foreach (var a in items.ToList())
                {
                    plantAssignedToList.Add(a.LocationId);
                }
            }
            return plantAssignedToList;
        }

        /// <summary>
        /// It Gets the primary plant assigned to user.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="locationFilterId">The locationFilterId.</param>
        /// <returns> returns the primary plant assigned to a user list.</returns>
        public List<int> GetPrimaryPlantAssigntoUser(int organizationId, int userId, List<int> locationFilterId)
        {
            List<int> plantAssignedToList = new List<int>();
            using (DataModelContainer dataContainer = new DataModelContainer())
            {
                // locationFilterId does not narrow this query.
                var items = dataContainer.EntityLocationMapping.Where(a => a.OrganizationId == organizationId)
                                 .Where(a => a.EntityType == (int)LocationMapping.UserWise)
                                .Where(a => a.EntityID == userId)
                                         .Select(a => new { a.PrimaryLocationId });
                // Only the first row's PrimaryLocationId is taken, and row order is unspecified.
                // The list has at most one item, and none when the user has no mappings.
                foreach (var a in items.ToList())
                {
                    // A null PrimaryLocationId becomes 0.
                    plantAssignedToList.Add(Convert.ToInt32(a.PrimaryLocationId));
                    break;
                }
            }
            return plantAssignedToList;
        }

        /// <summary>
        /// It Sets the default primary location for user.
        /// </summary>
        /// <returns>returns bool value</returns>
        public bool SetDefaultPrimaryLocationForUser()
        {
            bool boolIsSaved = false;
            using (DataModelContainer dataContainer = new DataModelContainer())
            {
                // This picks the lowest facility id. For facilities 7, 3 and 12 it is 3. It throws
                // when no facility-level location exists.
                int defaultPrimaryLocationId = dataContainer.LocationMaster.Where(x => x.Level == (int)LocationLevel.Level1).Select(x => x.LocationId).Min();
                // Every mapping row, for every organization and entity type, is loaded and
                // updated. Wait blocks until all rows are enumerated.
                dataContainer.EntityLocationMapping.ForEachAsync(x => x.PrimaryLocationId = defaultPrimaryLocationId).Wait();
                dataContainer.SaveChanges();
                boolIsSaved = true;
            }
            return boolIsSaved;
        }
    }
}
