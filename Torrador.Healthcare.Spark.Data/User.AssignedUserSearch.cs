/*
 * Builds a suggestion list of at most five user names for a search box. It reads the active users
 * among the selected ids whose default organization matches, paired with each of their roles at
 * ClientSuperAdmin level or above. When the organization's configuration is complete, it also
 * keeps only users mapped to the given plant. An optional role filter runs in memory, and the
 * names containing the search text are ranked by where the match starts.
 */
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Validation;
using System.Linq;
using System.Transactions;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class User
    {
        #region Public Methods  
        public List<string> GetSearchResultForAssignedUsers(int? organizationId, PageViewModel pageViewModel, List<int> selectedUserId, List<short> roleFilterArray, int plantId)
        {
            List<UserListViewModel> users = new List<UserListViewModel>();

            // A null id list becomes empty, so the Contains calls in the queries still work but
            // then match no user.
            if (selectedUserId == null)
            {
                selectedUserId = new List<int>();
            }
            using (DataModelContainer context = new DataModelContainer())
            {
                // The value is null when no organization row exists; null and false both take the
                // else branch, which has no plant restriction.
                bool? configuration = context.OrganizationMaster
                    .Where(x => x.OrganizationId == organizationId)
                    .Select(x => x.ConfigurationComplete).FirstOrDefault();
                if (configuration == true && configuration.HasValue)
                {
                    // The subquery keeps only users that have a mapping row for plantId; user id 1
                    // is excluded in both branches.
                    users = context.UserMaster
                        .Where(x => context.EntityLocationMapping.Where(x1 => x1.LocationId == plantId && x1.EntityID == x.UserId).Any())
                        .Where(user => user.DefaultOrganization == organizationId &&
                        user.UserId != 1 &&
                        user.Status == (int)UserStatus.Active &&
                         selectedUserId.Contains(user.UserId))
                        .SelectMany(user => user.OrganizationRoleMaster, (user, role) => new { user, role })
                        .Where(h => h.role.RoleLevel >= (int)RoleLevel.ClientSuperAdmin)
                        .Select(x => new UserListViewModel
                        {
                            Name = x.user.FirstName + Constants.SpaceSeparator + x.user.LastName,
                            RoleName = x.role.RoleName,
                            RoleId = x.role.RoleId
                        }).ToList();
                }
                else
                {
                    // SelectMany yields one row per user and qualifying role, so a user with two
                    // such roles appears twice in the result.
                    users = context.UserMaster
                        .Where(user => user.DefaultOrganization == organizationId &&
                        user.UserId != 1 &&
                        user.Status == (int)UserStatus.Active &&
                        selectedUserId.Contains(user.UserId))
                        .SelectMany(user => user.OrganizationRoleMaster, (user, role) => new { user, role })
                        .Where(h => h.role.RoleLevel >= (int)RoleLevel.ClientSuperAdmin)
                        .Select(x => new UserListViewModel
                        {
                            Name = x.user.FirstName + Constants.SpaceSeparator + x.user.LastName,
                            RoleName = x.role.RoleName,
                            RoleId = x.role.RoleId
                        }).ToList();
                }

                if (roleFilterArray != null && roleFilterArray.Count > 0)
                {
                    // This is applied after the database query, matching each row's RoleId against
                    // the filter.
                    users = users.Where(h => roleFilterArray.Contains(h.RoleId)).ToList();
                }

                List<string> names = new List<string>();

                if (users.Count > 0)
                {
                    // A null search text becomes empty, which every name contains at position 0.
                    var searchkey = (pageViewModel.SearchText ?? string.Empty).ToLower();
                    names = users.Where(x => x.Name.ToLower().Contains(searchkey.ToLower())).Select(x => x.Name).ToList();
                    names.Sort();

                    List<int> matchPositions = new List<int>();
                    foreach (string item in names)
                    {
                        // Each name here already contains the key, so every position is zero or
                        // more.
                        int matchPosition = item.ToLower().IndexOf(searchkey.ToLower());
                        matchPositions.Add(matchPosition);
                    }

                    // This bubble sort orders by match position and swaps only on a strictly
                    // greater position, so names with equal positions keep their alphabetical
                    // order. For example, with key "ann", "Ann Lee" (position 0) comes before "Bob
                    // Annis" (position 4).
                    for (int i = 0; i < names.Count - 1; i++)
                    {
                        for (int j = 0; j < names.Count - i - 1; j++)
                        {
                            if (matchPositions[j] > matchPositions[j + 1])
                            {
                                int ctemp = matchPositions[j];
                                string temp = names[j];
                                matchPositions[j] = matchPositions[j + 1];
                                names[j] = names[j + 1];
                                matchPositions[j + 1] = ctemp;
                                names[j + 1] = temp;
                            }
                        }
                    }

                    // Only the first five ranked names are returned.
                    names = names.Take(5).ToList();
                }
                return names;
            }
        }
        #endregion
    }
}
