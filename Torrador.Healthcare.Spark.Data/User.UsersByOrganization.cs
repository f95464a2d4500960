/*
 * Returns an organization's users as list view models, choosing one of three queries by whether
 * the organization's configuration is complete and whether location identifiers were passed. Each
 * query keeps users whose default organization matches and leaves out user 1. The chosen list of
 * UserMaster entities is then projected and sorted. The userId argument is read only in the
 * location-filtered branch.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using Spark.Entities;
    using Torrador.Healthcare.Spark.Common;
    using Spark.Entities.CustomEntities;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Class represents User
    /// </summary>
    public partial class User
    {
        #region Public Methods

        /// <summary>
        /// Get Users by organization identifier.
        /// </summary>
        /// <param name="organizationId">Organization Id. </param>
        /// <param name="userId">User Id. </param>
        /// <param name="LocationPlantArray">Location plant identifiers. </param>
        /// <returns>Returns list of Users</returns>
        public List<UserListViewModel> GetUsersByOrganizationId(int? organizationId, int? userId, int[] LocationPlantArray = null)
        {
            // The context is disposed on leaving this block, so every query is materialized with
            // ToList inside it.
            using (DataModelContainer context = new DataModelContainer())
            {
                List<UserMaster> result = new List<UserMaster>();
                bool? OrganisationStatus = false;
                // FirstOrDefault yields null when no organization matches, and null fails both ==
                // true tests below, so the unfiltered query in the else branch runs.
                OrganisationStatus = context.OrganizationMaster.Where(x => x.OrganizationId == organizationId).Select(x => x.ConfigurationComplete).FirstOrDefault();
                if (OrganisationStatus == true && LocationPlantArray != null)
                {
                    // Narrows the requested locations to those the given userId is itself mapped
                    // to in this organization; a requested location that user lacks is dropped.
                    var plants = context.EntityLocationMapping.Where(x => x.EntityID == userId && x.OrganizationId == organizationId && LocationPlantArray.Contains(x.LocationId)).Select(x => x.LocationId).ToList();
                    // A user qualifies through any mapping to one of those locations; this inner
                    // mapping lookup does not check OrganizationId.
                    IQueryable<UserMaster> expression2 = context.UserMaster.Where(expression => ((int?)expression.DefaultOrganization == organizationId) && (expression.UserId != 1) && (context.EntityLocationMapping.Any(x => (plants.Contains(x.LocationId) && x.EntityID == expression.UserId))));
                    result = expression2.ToList<UserMaster>();
                }
                else if (OrganisationStatus == true)
                {
                    // Deleted-location identifiers reached through this organization's mappings; a
                    // location can repeat once per mapping.
                    var Inactiveplants = (from entity in context.EntityLocationMapping.Where(x => x.OrganizationId == organizationId)
                                          join location in context.LocationMaster
                                          on entity.LocationId equals location.LocationId
                                          select new { entity, location }).Where(x => x.location.Status == (short)LocationStatus.Deleted)
                                          .Select(x => x.location.LocationId).ToList();
                    IQueryable<UserMaster> expression1 = context.UserMaster.Where(expression => ((int?)expression.DefaultOrganization == organizationId) && (expression.UserId != 1) && (context.EntityLocationMapping.Any(x => (Inactiveplants.Contains(x.LocationId) && x.EntityID == expression.UserId))));
                    var Activeplants = (from entity in context.EntityLocationMapping.Where(x => x.OrganizationId == organizationId)
                                        join location in context.LocationMaster
                                        on entity.LocationId equals location.LocationId
                                        select new { entity, location }).Where(x => x.location.Status == (short)LocationStatus.Active)
                                        .Select(x => x.location.LocationId).ToList();
                    IQueryable<UserMaster> expression2 = context.UserMaster.Where(expression => ((int?)expression.DefaultOrganization == organizationId) && (expression.UserId != 1) && (context.EntityLocationMapping.Any(x => (Activeplants.Contains(x.LocationId) && x.EntityID == expression.UserId))));
                    // Keeps users tied to a deleted location but to no active one. A user mapped
                    // to one deleted and one active location is removed, while a user mapped only
                    // to deleted locations stays. Except also drops duplicate entries.
                    result = expression1.ToList<UserMaster>().Except(expression2.ToList<UserMaster>()).ToList<UserMaster>();
                }
                else
                {
                    // Runs when configuration is not complete or no organization is found.
                    IQueryable<UserMaster> query = context.UserMaster.Where(expression => (int?)expression.DefaultOrganization == organizationId && expression.UserId != 1);
                    result = query.ToList<UserMaster>();
                }

                // Sorts by Status first, then by Name within each status.
                List<UserListViewModel> resultList =
                result.Select(s => new UserListViewModel { UserId = s.UserId, Status = s.Status, Name = s.Name, EmailAddress = s.EmailAddress,UserName= s.UserName })
                     .OrderBy(s => s.Status)
                     .ThenBy(n => n.Name)
                     .ToList();

                return resultList;
            }
        }
        #endregion
    }
}
