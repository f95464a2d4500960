/*
 * Resolves location data for a user within an organization through Entity Framework. One method
 * finds the user's primary location and the other checks whether the user is the only active
 * administrator mapped to any of their locations. Each method opens and disposes its own
 * DataModelContainer, so no state is shared between calls and they can be called in any order.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Linq;
    using CommonModel = Torrador.Healthcare.Spark.Common;
    using Entity = Torrador.Healthcare.Spark.Entities;
    using Entities = Torrador.Healthcare.Spark.Entities.CustomEntities;
    using Model = Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Common;
    using System.Security.Cryptography;

    public partial class User
    {
        /// <summary>
        /// Returns 0 when neither the preference query nor the fallback query finds a location.
        /// </summary>
        public int GetUserPrimaryLocation(int organizationId, int userId)
        {
            int result = 0;
            using (Entity.DataModelContainer context = new Entity.DataModelContainer())
            {
                // Ordering by !HasValue puts rows with a PrimaryLocationId first, since false
                // sorts before true. The result is null only when there are no rows or every row's
                // PrimaryLocationId is null.
                int? locationId = (from locPreference in context.LocationPreference
                                   join entityLocMapping in context.EntityLocationMapping
                                    on new { locPreference.OrganizationId, locPreference.LocationId } equals new { entityLocMapping.OrganizationId, entityLocMapping.LocationId }
                                   where locPreference.OrganizationId == organizationId && entityLocMapping.EntityID == userId && entityLocMapping.EntityType == (int)LocationMapping.UserWise
                                   select entityLocMapping.PrimaryLocationId).OrderBy(lc => !lc.HasValue).FirstOrDefault();
                if (!locationId.HasValue)
                {
                    // The fallback takes the lowest LocationId among the user's mappings that also
                    // exist in LocationMaster. For example, mappings to 7 and 3 give 3.
                    locationId = (from entityLocMapping in context.EntityLocationMapping
                                  join locMaster in context.LocationMaster
                                   on new { entityLocMapping.OrganizationId, entityLocMapping.LocationId } equals new { locMaster.OrganizationId, locMaster. LocationId }
                                  where entityLocMapping.OrganizationId == organizationId && entityLocMapping.EntityID == userId && entityLocMapping.EntityType == (int)LocationMapping.UserWise
                                  select locMaster.LocationId).OrderBy(loc => loc).FirstOrDefault();
                }

                if (locationId.HasValue)
                {
                    result = locationId.Value;
                }

                return result;
            }
        }
        /// <summary>
        /// Returns true if at least one of the user's mapped locations has exactly one qualifying
        /// administrator, and that administrator is this user.
        /// </summary>
        public bool CheckOnlyAdminUserWithPlantAccess(int organizationId, int userId)
        {
            bool userHasAccess = false;
            List<int> listOfPlants = new List<int>();
            using (Entity.DataModelContainer context = new Entity.DataModelContainer())
            {
                listOfPlants = context.EntityLocationMapping.Where(entity => entity.OrganizationId == organizationId &&
                entity.EntityType == (int)LocationMapping.UserWise && entity.EntityID == userId).Select(entity => entity.LocationId).ToList();
                // Candidate administrators must be active, hold the Administrator role as their
                // current role, have this organization as their default, and not be UserId 1.
                var userlist = context.UserMaster.Where(user => user.DefaultOrganization == organizationId && user.UserId != 1
                && user.Status == (int)UserStatus.Active && user.CurrentRole == (int)RoleId.Administrator)
                .Select(user => user.UserId).ToList();
                foreach (int plant in listOfPlants)
                {
                    // Runs one query per mapped location, filtered to the candidate
                    // administrators.
                    List<int> assignedLocationList =
                        context.EntityLocationMapping.Where(a => a.OrganizationId == organizationId && a.EntityType == (int)LocationMapping.UserWise && a.LocationId == plant
                    && userlist.Contains(a.EntityID)).Select(a => a.EntityID).ToList();

                    // For example, with userId 5, a location with administrators {5} sets the
                    // flag, but {5, 9} does not. The loop never resets the flag to false once it
                    // is set.
                    if (assignedLocationList.Count() == 1 && assignedLocationList[0] == userId)
                    {
                        userHasAccess = true;
                    }
                }
            }

            return userHasAccess;
        }
    }
}
