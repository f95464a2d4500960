/*
 * Methods on the partial Locations class clean up records tied to a set of locations within one
 * organization, each opening and disposing its own DataModelContainer context. Callers pass either
 * LocationMaster lists, reduced to their LocationId values, or plain location IDs. Some records
 * are physically removed with RemoveRange, test methods are soft-deleted through IsDeleted, and
 * cleaning-variable mappings go to Common.DeleteCategoryLocation. One method instead checks
 * whether a city row matches a given country and state. The methods share no state and need no
 * call order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using EntityState = System.Data.Entity.EntityState;
using System.Data.Entity;
namespace Torrador.Healthcare.Spark.Data
{
    public partial class Locations
    {
        /// <summary>
        /// Delete CAPA comment
        /// </summary>
        /// <param name="locationHierarchy"></param>
        /// <param name="organizationId"></param>
        public void DeleteCapaComment(List<LocationMaster> locationHierarchy, int organizationId, int userId)
        {
            // The context lives only for this call, so its deletes are saved together by the
            // single SaveChanges below.
            using (var context = new DataModelContainer())
            {
                //Delete CAPA comment location mapping
                var locations = locationHierarchy.Select(x => x.LocationId).ToList();

                // The filter keeps mappings whose EntityType equals 4 in this organization.
                // Contains on the local list becomes an IN condition, and ToList reads the entity
                // IDs into memory before the rows are removed.
                var locationIds = context.EntityLocationMapping
                        .Where(x => locations.Contains(x.LocationId) && x.EntityType == 4 && x.OrganizationId == organizationId).Select(y => y.EntityID).ToList();
                // This query is not materialized. RemoveRange enumerates it, marking each matching
                // row Deleted, and SaveChanges issues the deletes. An empty location list matches
                // nothing.
                var result = context.EntityLocationMapping
                        .Where(x => locations.Contains(x.LocationId) && x.EntityType == 4 && x.OrganizationId == organizationId);
                context.EntityLocationMapping.RemoveRange(result);
                context.SaveChanges();

                var loc = new List<int>();
                locationIds.ForEach(x => loc.Add(x));
            }
        }

        /// <summary>
        /// Checking city is assigend to country and state or not 
        /// </summary>
        /// <param name="countryId">countryId</param>
        /// <param name="stateId">stateId</param>
        /// <param name="cityId">cityId</param>
        /// <returns>boolean value </returns>
        public bool CheckCityByCountryState(int countryId, int stateId, int cityId)
        {
            using (DataModelContainer objAccountContainer = new DataModelContainer())
            {
                // Any is true only when one row matches all three IDs. For example, city 7 stored
                // under state 3 in country 2 gives false when country 1 is passed.
                return objAccountContainer.Cities_Master.Any(x => x.CountryId == countryId && x.StateId == stateId && x.CityID == cityId);
            }
        }

        /// <summary>
        /// Delete Cleaning variables
        /// </summary>
        /// <param name="locationIds"></param>
        /// <param name="organizationId"></param>
        public void DeleteCleaningVariables(List<int> locationIds, int organizationId, int userId)
        {
            using (var context = new DataModelContainer())
            {
                // Get category locations mapping based on location
                var categories = context.CustomParameterLocationMapping.Where(x => locationIds.Contains(x.LocationId) && x.OrganizationId == organizationId)
                    .Select(y => new CustomParameterViewModel { CategoryId = y.CategoryId, ParameterId = y.ParameterId, OrganizationId = y.OrganizationId, AssignedLocation = context.EntityLocationMapping.Where(ex => ex.EntityID == y.ParameterId && ex.EntityType == 3).Select(x => x.LocationId).ToList() }).ToList();
                // The open context is passed along, so the helper works inside it before it is
                // disposed.
                categories.ForEach(x => Common.Common.DeleteCategoryLocation(context, x));
            }
        }

        /// <summary>
        /// Method to delete test type
        /// </summary>
        /// <param name="locationHierarchy"></param>
        /// <param name="organizationId"></param>
        public void DeleteTestType(List<LocationMaster> locationHierarchy, int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                var locations = locationHierarchy.Select(x => x.LocationId).ToList();
                // The IDs are cast to nullable ints so Contains matches the nullable LocationId
                // column. Rows with a null LocationId never match.
                List<int?> loc = Enumerable.Cast<int?>(locations).ToList();
                var categories =
                    context.OrganizationTestMethodMaster.Where(
                        x => loc.Contains(x.LocationId) && x.OrganizationId == organizationId).ToList();
                // This is a soft delete. The rows stay in the table, and the tracked IsDeleted
                // changes are saved as updates.
                categories.ForEach(x =>
                {
                    x.IsDeleted = true;
                });
                context.SaveChanges();
            }
        }

        /// <summary>
        /// function to delete the luminometer
        /// </summary>
        /// <param name="locationHierarchy"></param>
        /// <param name="organizationId"></param>
        public void DeleteLuminometerForLocation(List<LocationMaster> locationHierarchy, int organizationId)
        {
            using (var context = new DataModelContainer())
            {
                var locations = locationHierarchy.Select(x => x.LocationId).ToList();
                // Matching luminometer mappings are loaded and then removed outright, unlike the
                // soft-deleted test methods above.
                var locs = context.LuminometerPlantMapping.Where(x => locations.Contains(x.LocationId) && x.OrganizationId == organizationId).ToList();
                context.LuminometerPlantMapping.RemoveRange(locs);
                context.SaveChanges();
            }
        }
    }
}
