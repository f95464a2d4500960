/*
 * Returns the ids of active users whose default organization is the given one and who hold a role
 * at or above the client super admin level, excluding the user with id 1. The plant filter applies
 * only when the organization's configuration is marked complete; otherwise users from every plant
 * qualify. Role and text filters then run in memory over the query results.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Entities;
    using Entities.CustomEntities;

    /// <summary>
    /// User model
    /// </summary>
    public partial class User
    {
        /// <summary>
        /// To get users by user details and user location(plant) details
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="plantId"></param>
        /// <param name="searchText"></param>
        /// <param name="roleFilterArray"></param>
        /// <returns>List of ids of the users having the organization and plant provided</returns>
        public List<int> GetUsersIdForSamplePlan(int? organizationId, int plantId, string searchText, List<short> roleFilterArray)
        {
            List<UserListViewModel> listOfUsers = new List<UserListViewModel>();
            List<int> listOfUsersID = new List<int>();

            using (DataModelContainer context = new DataModelContainer())
            {
                // If no organization matches, FirstOrDefault yields null, which sends control to
                // the branch that ignores the plant.
                bool? configurationComplete = (from x in context.OrganizationMaster where x.OrganizationId == organizationId select x.ConfigurationComplete)
                    .FirstOrDefault();
                if (configurationComplete != null && configurationComplete == true)
                {
                    // A user qualifies for the plant only if some location mapping links their
                    // UserId to plantId. The role join yields one row per qualifying role.
                    listOfUsers = (from user in context.UserMaster.Where(x => context.EntityLocationMapping.Where(x1 => x1.LocationId == plantId && x1.EntityID == x.UserId).Any())
                                   where user.DefaultOrganization == organizationId
                                   where user.UserId != 1
                                   where user.Status == (int)Common.UserStatus.Active
                                   from role in user.OrganizationRoleMaster
                                   where role.RoleLevel >= (int)Common.RoleLevel.ClientSuperAdmin
                                   select new UserListViewModel
                                   {
                                       UserId = user.UserId,
                                       Name = user.FirstName + " " + user.LastName,
                                       RoleName = role.RoleName,
                                       RoleId = role.RoleId
                                    }).ToList();
                }
                else
                {
                    // This query matches the one above except that it has no location mapping
                    // check, so plantId has no effect here.
                    listOfUsers = (from user in context.UserMaster
                                    where user.DefaultOrganization == organizationId
                                    where user.UserId != 1
                                    where user.Status == (int)Common.UserStatus.Active
                                   from role in user.OrganizationRoleMaster
                                   where role.RoleLevel >= (int)Common.RoleLevel.ClientSuperAdmin
                                   select new UserListViewModel
                                       {
                                           UserId = user.UserId,
                                           Name =  user.FirstName + " " + user.LastName,
                                           RoleId = role.RoleId,
                                           RoleName = role.RoleName
                                       }).ToList();
                }

              
                // A null or empty role filter keeps every role, so only a non-empty list narrows
                // the rows.
                if (roleFilterArray != null && roleFilterArray.Count > 0)
                {
                    // The filter matches on the role id of each row, so a user keeps only the rows
                    // for roles in the list.
                    listOfUsers = listOfUsers.Where(X => (roleFilterArray.Contains(X.RoleId) == true)).ToList();
                }

                if (!string.IsNullOrEmpty(searchText))
                {
                    // The match is case-insensitive on either the role name or the "First Last"
                    // name. For example, "adm" keeps a row whose role name is "Admin".
                    listOfUsers = listOfUsers.Where(X => X.RoleName.ToLower().Contains(searchText.ToLower()) || X.Name.ToLower().Contains(searchText.ToLower())).ToList();
                }

                // Because rows are per role, a user who still has two matching roles appears twice
                // in the returned list.
                listOfUsersID = listOfUsers.Select(x => x.UserId).ToList();
            }

            return listOfUsersID;
        }
    }
}
