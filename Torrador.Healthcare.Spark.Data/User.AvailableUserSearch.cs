/*
 * Builds a ranked list of at most five user display names that match the page's search text. It
 * loads active users of the organization, leaving out user id 1 and any already selected ids, with
 * one row per role whose level is not below ClientSuperAdmin. When the organization's
 * configuration is complete, only users mapped to the given plant are kept. Role filtering and a
 * case-insensitive substring match then run in memory. Names are sorted alphabetically and then by
 * where the match starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity.Core.Objects;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Data;
using Torrador.Healthcare.Spark.Entities;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class User
    {
        /// <summary>
        /// Method to get available users by making search results
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="pageViewModel"></param>
        /// <param name="selectedUserId"></param>
        /// <param name="roleFilterArray"></param>
        /// <param name="plantId"></param>
        /// <returns>List of users in String</returns>
        public List<string> GetSearchResultForAvailableUsers(int organizationId, Entities.CustomEntities.PageViewModel pageViewModel, List<int> selectedUserId, List<short> roleFilterArray, int plantId)
        {
            List<Entities.CustomEntities.UserListViewModel> users = new List<Entities.CustomEntities.UserListViewModel>();
            // A null selection is treated as empty so the Contains check inside both queries can
            // run.
            if (selectedUserId == null)
                selectedUserId = new List<int>();
            using (DataModelContainer context = new DataModelContainer())
            {
                // ConfigurationComplete is nullable; a missing organization or a null value sends
                // the search to the unfiltered branch below.
                var configDone = context.OrganizationMaster.Where(x => x.OrganizationId == organizationId).Select(x => x.ConfigurationComplete).FirstOrDefault();

                if(configDone != null && configDone.Value)
                {
                    // The plant restriction keeps users that have an EntityLocationMapping row for
                    // plantId whose EntityID equals the user id. A user with several qualifying
                    // roles yields one entry per role, so a name can appear more than once.
                    var result = context.UserMaster.Where(
                    x => context.EntityLocationMapping.Any(y => y.LocationId == plantId && y.EntityID == x.UserId))
                    .Where(user => user.DefaultOrganization == organizationId && user.UserId != 1 && user.Status == (int)Common.UserStatus.Active && !selectedUserId.Contains(user.UserId)).SelectMany(user => user.OrganizationRoleMaster, (user, role) => new
                    {
                        Name = user.FirstName + " " + user.LastName,
                        RoleName = role.RoleName,
                        RoleId = role.RoleId,
                        RoleLevel = role.RoleLevel
                    })
                    .Where(h => h.RoleLevel >= (int)Common.RoleLevel.ClientSuperAdmin).Select(x => new Entities.CustomEntities.UserListViewModel { Name = x.Name, RoleName = x.RoleName, RoleId = x.RoleId }).ToList();
                    users = result;

                }
                else{
                // Same query as above, without the plant restriction.
                var result = context.UserMaster
                    .Where(user => user.DefaultOrganization == organizationId && user.UserId != 1 && user.Status == (int)Common.UserStatus.Active && !selectedUserId.Contains(user.UserId)).SelectMany(user => user.OrganizationRoleMaster, (user, role) => new
                    {
                        Name = user.FirstName + " " + user.LastName,
                        RoleName = role.RoleName,
                        RoleId = role.RoleId,
                        RoleLevel = role.RoleLevel
                    })
                    .Where(h => h.RoleLevel >= (int)Common.RoleLevel.ClientSuperAdmin).Select(x => new Entities.CustomEntities.UserListViewModel { Name = x.Name, RoleName = x.RoleName, RoleId = x.RoleId }).ToList();
                    users = result;
                }
            }

            // Filters in memory by RoleId; a null or empty list keeps every role.
            if (roleFilterArray != null && roleFilterArray.Count > 0)
            {
                users = users.Where(x => roleFilterArray.Contains(x.RoleId)).ToList();
            }

            List<string> finalResults = new List<string>();
            if (users.Count>0)
            {
                // Null search text becomes empty, which every name contains at index 0, so all
                // names pass and all get rank 0.
                string searchkey = (pageViewModel.SearchText ?? string.Empty).ToLower();
                finalResults = users
                                .Where(x => x.Name.ToLower().IndexOf(searchkey.ToLower()) != -1)
                                .Select(x => x.Name)
                                .ToList();
                // The alphabetical sort runs first because the bubble sort below swaps only on a
                // strictly greater rank, so names with equal match positions stay in alphabetical
                // order.
                finalResults.Sort();

                // Holds the match index of each name, kept in step with finalResults.
                List<int> prefixStartRank = new List<int>();
                foreach (var uniqueResult in finalResults)
                {
                    int matchPosition = uniqueResult.ToLower().IndexOf(searchkey.ToLower());
                    prefixStartRank.Add(matchPosition);
                }
                // Bubble sort by match position that moves names and ranks together. For example,
                // with search "an", "Alan" (2) and "Andy" (0) become "Andy", "Alan".
                for (int i = 0; i < finalResults.Count - 1; i++)
                {
                    for (int j = 0; j < finalResults.Count - i - 1; j++)
                    {
                        if (prefixStartRank[j] > prefixStartRank[j + 1])
                        {
                            int tempInt = prefixStartRank[j];
                            string tempResult = finalResults[j];
                            prefixStartRank[j] = prefixStartRank[j + 1];
                            finalResults[j] = finalResults[j + 1];
                            prefixStartRank[j + 1] = tempInt;
                            finalResults[j + 1] = tempResult;
                        }
                    }
                }
                // Only the top five ranked names are returned.
                finalResults = finalResults.Take(5).ToList();
            }
            return finalResults;
        }
	}
}
