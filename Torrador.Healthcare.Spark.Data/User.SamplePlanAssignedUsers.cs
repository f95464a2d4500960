/*
 * Returns the active users of one organization who are in the caller's selected IDs and hold a
 * role at or above the client super admin level. It first reads the organization's configuration
 * flag. If the flag is true, it also requires each user to be mapped to the given plant. The
 * database rows are then narrowed in memory by role and by search text, and sorted by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Provides an abstraction layer for manipulating the database for Users
    /// </summary>
    public partial class User
    {
        /// <summary>
        /// Retrieves a list of all users assigned to the passed in test plan
        /// </summary>
        /// <param name="organizationId">ID of the organization for which to retrieve the users</param>
        /// <param name="pageViewModel">Paging details</param>
        /// <param name="roleFilterArray">Role to be filtered upon</param>
        /// <param name="plantId">Plant to be filtered upon, placed in entitiesMapping's locationId</param>
        /// <returns>List of users given those parameters</returns>
        public List<UserListViewModel> GetAssignedUsersForTestPlan(
            int? organizationId,
            PageViewModel pageViewModel,
            List<short> roleFilterArray,
            int plantId)
        {
            var userList = new List<UserListViewModel>();
            // A null LocationID becomes an empty list, so the Contains test below matches no user
            // and the result is empty.
            var selectedIds = pageViewModel.LocationID ?? new List<int>();
            using (var context = new DataModelContainer())
            {
                // FirstOrDefault gives null when no organization row matches; null and false both
                // lead to the else branch, which skips the plant check.
                bool? configurationComplete = context.OrganizationMaster.Where(x => x.OrganizationId == organizationId).Select(x => x.ConfigurationComplete).FirstOrDefault();

                if (configurationComplete != null && configurationComplete == true)
                {
                    // A user with several qualifying roles yields one row per role, so the same
                    // UserId can appear more than once. User ID 1 is always excluded. The Any
                    // subquery keeps only users with an EntityLocationMapping row whose LocationId
                    // equals plantId.
                    userList = (from user in context.UserMaster
                                where user.DefaultOrganization == organizationId
                                      && user.UserId != 1
                                      && context.EntityLocationMapping.Any(x => x.LocationId == plantId && x.EntityID == user.UserId)
                                      && user.Status == (int)Common.UserStatus.Active
                                      && selectedIds.Contains(user.UserId)
                                from role in user.OrganizationRoleMaster
                                where role.RoleLevel >= (int)Common.RoleLevel.ClientSuperAdmin
                                select new UserListViewModel
                                {
                                    UserId = user.UserId,
                                    Name = user.FirstName + " " + user.LastName,
                                    RoleName = role.RoleName,
                                    RoleId = role.RoleId,
                                    Email = user.Email
                                }).ToList();
                }
                else
                {
                    // Same query as above but without the plant mapping condition, so users from
                    // every location of the organization can match.
                    userList = (from user in context.UserMaster
                                where user.DefaultOrganization == organizationId
                                      && user.UserId != 1
                                      && user.Status == (int)Common.UserStatus.Active
                                      && selectedIds.Contains(user.UserId)
                                from role in user.OrganizationRoleMaster
                                where role.RoleLevel >= (int)Common.RoleLevel.ClientSuperAdmin
                                select new UserListViewModel
                                {
                                    UserId = user.UserId,
                                    Name = user.FirstName + " " + user.LastName,
                                    RoleName = role.RoleName,
                                    RoleId = role.RoleId,
                                    Email = user.Email
                                }).ToList();
                }

                // Role filtering runs in memory after the query; a null or empty roleFilterArray
                // leaves the list unchanged. For example, filter {3} keeps only rows whose RoleId
                // is 3.
                if (roleFilterArray != null && roleFilterArray.Count > 0)
                {
                    userList = userList.Where(x => roleFilterArray.Exists(y => y == x.RoleId)).ToList();
                }

                if (!string.IsNullOrEmpty(pageViewModel.SearchText))
                {
                    // Case-insensitive substring match: searching "ann" matches the name "Joanna
                    // Smith" or any email containing "ann".
                    userList = userList.Where(x => x.Name.ToLower().Contains(pageViewModel.SearchText.ToLower()) || x.Email.ToLower().Contains(pageViewModel.SearchText.ToLower())).ToList();
                }

                // The comparison is exact and case-sensitive, so only "Asc" sorts ascending; null,
                // "asc" or any other value sorts descending.
                if (pageViewModel.Sorting == "Asc")
                {
                    userList = userList.OrderBy(x => x.Name).ToList();
                }
                else
                {
                    userList = userList.OrderByDescending(x => x.Name).ToList();
                }
            }

            return userList;
        }
    }
}
