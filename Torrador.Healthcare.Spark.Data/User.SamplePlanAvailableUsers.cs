/*
 * Builds the list of active users of an organization who can be picked for a test plan, each
 * paired with one of their roles at or above the client super admin level. A user with several
 * such roles appears once per role. Users in the page's LocationID list and user id 1 are left
 * out. If the organization's configuration is complete, only users mapped to the given plant are
 * included; otherwise the plant is ignored. The database rows are then filtered in memory by role
 * and search text, and sorted by name.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Collections.Generic;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using System.Data.Entity.Validation;
using System.Transactions;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class User
    {
        ///<Description>Get User For test Plan</Description>

        public List<UserListViewModel> GetUsersForTestPlan(int? organizationId, PageViewModel pageViewModel, List<Int16> roleFilterArray, int plantId)
        {
            List<UserListViewModel> userList = new List<UserListViewModel>();
            // LocationID is used here as the set of user ids to exclude; null excludes nobody.
            List<int> selectedIds = pageViewModel.LocationID != null ? pageViewModel.LocationID : new List<int>();
            using (DataModelContainer context = new DataModelContainer())
            {
                // Only a matching organization whose flag is true takes this branch; a missing
                // organization or a false flag falls to the else branch.
                if (context.OrganizationMaster.Where(x => x.OrganizationId == organizationId).Select(x => x.ConfigurationComplete).FirstOrDefault() == true)
                {
                    // do not fetch users that are not assigned to this plant.
                    userList = context.UserMaster.Where(x => context.EntityLocationMapping.Any(y => y.LocationId == plantId && y.EntityID == x.UserId) && x.DefaultOrganization == organizationId && x.UserId != 1 && x.Status == (int)UserStatus.Active && !selectedIds.Contains(x.UserId)).SelectMany(user => user.OrganizationRoleMaster, (user, role) => new { user, role }).Where(h => h.role.RoleLevel >= (int)RoleLevel.ClientSuperAdmin).Select(h => new UserListViewModel()
                    {
                        UserId = h.user.UserId,
                        Name = h.user.FirstName + " " + h.user.LastName,
                        RoleName = h.role.RoleName,
                        RoleId = h.role.RoleId,
                        Email = h.user.Email
                    }).ToList();
                }
                else
                {
                    // Same query as above, but without the plant mapping condition.
                    userList = context.UserMaster.Where(user => user.DefaultOrganization == organizationId && user.UserId != 1 && user.Status == (int)UserStatus.Active && !selectedIds.Contains(user.UserId)).SelectMany(user => user.OrganizationRoleMaster, (user, role) => new { user, role }).Where(h => h.role.RoleLevel >= (int)RoleLevel.ClientSuperAdmin).Select(h => new UserListViewModel()
                    {
                        UserId = h.user.UserId,
                        Name = h.user.FirstName + " " + h.user.LastName,
                        RoleName = h.role.RoleName,
                        RoleId = h.role.RoleId,
                        Email = h.user.Email
                    }).ToList();
                }

                if (roleFilterArray != null && roleFilterArray.Count > 0)
                {
                    // Role ids are converted to Int16 to match the filter, so a role id outside
                    // the Int16 range makes Convert throw.
                    userList = userList.Where(x => roleFilterArray.Contains(Convert.ToInt16(x.RoleId))).ToList();

                }
                if (!String.IsNullOrEmpty(pageViewModel.SearchText))
                {
                    // Case-insensitive substring match on id, name or email. For example, "smi"
                    // matches the name "Ann Smith".
                    userList = userList.Where(x =>
                         (x.UserId != null && x.UserId.ToString().ToUpper().Contains(pageViewModel.SearchText.ToUpper()))
                         || (x.Name != null && x.Name.ToUpper().Contains(pageViewModel.SearchText.ToUpper())) ||
                         (x.Email != null && x.Email.ToUpper().Contains(pageViewModel.SearchText.ToUpper()))
                         ).ToList();
                }

                //sorting
                if (pageViewModel.Sorting == "Asc")
                {
                    userList = userList.OrderBy(x => x.Name).ToList();
                }
                else
                {
                    // Any Sorting value other than exactly "Asc", null included, sorts descending.
                    userList = userList.OrderByDescending(x => x.Name).ToList();
                }
            }
            // When nothing matches, this is an empty list, not null.
            return userList;
        }

    }
}
