/*
 * Reads users from the data model for the business services. It checks and looks up users by id,
 * finds a user's role in an organization, lists ids, builds report and list pages and search
 * suggestions, runs the last-administrator check and loads the log-on details. Each public method
 * opens its own DataModelContainer and disposes it before returning, so every result is built into
 * a list or view model inside the using block. The list page and the suggestion search both start
 * from the private UsersOf, which loads the organization's users and narrows them by plant mapping
 * and role; searching, status filtering, sorting and paging then run in memory on that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// User reads and checks the business services call.
    /// </summary>
    public partial class User
    {
        /// <summary>
        /// Days before a password expires in which the user is told.
        /// </summary>
        private const int PasswordValidityDays = 90;

        /// <summary>
        /// Whether a user of this id exists.
        /// </summary>
        public bool CheckUserIDExists(int userId)
        {
            using (var context = new DataModelContainer())
            {
                return context.UserMaster.Any(x => x.UserId == userId);
            }
        }

        /// <summary>
        /// A user by id.
        /// </summary>
        public UserMaster GetEmailByUserId(int userId)
        {
            using (var context = new DataModelContainer())
            {
                return context.UserMaster.FirstOrDefault(x => x.UserId == userId);
            }
        }

        /// <summary>
        /// The user's first and last name, as "first|last".
        /// </summary>
        public string GetUserDetailsByLastEditedFirstName(int userId)
        {
            using (var context = new DataModelContainer())
            {
                var user = context.UserMaster.FirstOrDefault(x => x.UserId == userId);
                // A missing user gives just the separator, so a caller splitting on "|" still gets
                // two parts, both empty; a null first or last name joins as empty.
                return user == null ? "|" : user.FirstName + "|" + user.LastName;
            }
        }

        /// <summary>
        /// The role the user has in the organization (0 when none).
        /// </summary>
        public short GetRoleIdFromUserId(int organizationId, int userId)
        {
            using (var context = new DataModelContainer())
            {
                // OrganizationRoleMaster is loaded with the user, so the role lookup below runs on
                // the loaded collection.
                var user = context.UserMaster.Include("OrganizationRoleMaster").FirstOrDefault(x => x.UserId == userId);
                if (user == null)
                {
                    return 0;
                }

                // A role row for the organization wins; with several rows the first one loaded is
                // taken, and with none the user's CurrentRole is the fallback.
                return user.OrganizationRoleMaster.Where(x => x.OrganizationId == organizationId).Select(x => x.RoleId).DefaultIfEmpty(user.CurrentRole).First();
            }
        }

        /// <summary>
        /// The ids of the organization's users (not deleted), the logged-on user first.
        /// </summary>
        public List<int> GetAllUsersIds(int organizationId, int logInUser)
        {
            using (var context = new DataModelContainer())
            {
                // The ids are fetched first and ordered in memory: the logged-on user gets key 0,
                // the rest key 1, then ascending id. For ids 5, 2 and 9 with logInUser 9 the
                // result is 9, 2, 5; a logInUser not in the list leaves plain ascending order.
                return context.UserMaster.Where(x => x.DefaultOrganization == organizationId && x.Status != (short)UserStatus.Deleted && x.UserId != 1)
                    .Select(x => x.UserId).ToList().OrderBy(x => x == logInUser ? 0 : 1).ThenBy(x => x).ToList();
            }
        }

        /// <summary>
        /// The active users mapped to one of the locations.
        /// </summary>
        public List<UserListViewModel> GetActiveUserForReport(int organizationId, List<int> locations)
        {
            using (var context = new DataModelContainer())
            {
                // A user must be active in the organization and have at least one UserWise
                // location mapping to a location in the list, so an empty list returns no users;
                // rows are materialised before projecting, so Name is joined in memory.
                return context.UserMaster
                    .Where(u => u.DefaultOrganization == organizationId && u.Status == (short)UserStatus.Active
                        && context.EntityLocationMapping.Any(m => m.OrganizationId == organizationId && m.EntityType == (int)LocationMapping.UserWise && m.EntityID == u.UserId && locations.Contains(m.LocationId)))
                    .ToList()
                    .Select(u => new UserListViewModel { UserId = u.UserId, FirstName = u.FirstName, LastName = u.LastName, LoginName = u.LoginName, Email = u.Email, Status = u.Status, Name = u.FirstName + " " + u.LastName })
                    .ToList();
            }
        }

        /// <summary>
        /// One page of the organization's users at the plants (sorted and searched as the page
        /// asks); a page size of 0 gives them all.
        /// </summary>
        public List<UserListViewModel> GetUsersByOrganizationId(int? organizationId, int? userId, PageViewModel pageView, int[] locationPlantArray)
        {
            // Forwards with no role filter, so users of every role are listed.
            return this.GetUsersByOrganizationId(organizationId, pageView, userId, locationPlantArray, null);
        }

        /// <summary>
        /// One page of the organization's users at the plants with one of the roles (sorted and
        /// searched as the page asks); a page size of 0 gives them all.
        /// </summary>
        public List<UserListViewModel> GetUsersByOrganizationId(int? organizationId, PageViewModel pageView, int? userId, int[] locationPlantArray, List<int> userRoles)
        {
            // A null pageView skips search, status filtering and paging, returning the whole
            // sorted list.
            var users = this.UsersOf(organizationId, locationPlantArray, userRoles);
            if (pageView != null && !string.IsNullOrEmpty(pageView.SearchText))
            {
                string text = pageView.SearchText.ToLower();
                // The search text is matched case-insensitively against first name, last name,
                // e-mail and log-on name joined with spaces, so "ann smith" matches a user named
                // Ann Smith and a text can span two fields.
                users = users.Where(x => (x.FirstName + " " + x.LastName + " " + x.Email + " " + x.LoginName).ToLower().Contains(text)).ToList();
            }

            if (pageView != null && pageView.Status != null && pageView.Status.Count > 0)
            {
                users = users.Where(x => pageView.Status.Contains(x.Status)).ToList();
            }

            // Sorting happens before paging so each page is a fixed slice: by status value, then
            // by full name.
            users = users.OrderBy(x => x.Status).ThenBy(x => x.Name).ToList();
            if (pageView != null && pageView.PageSize > 0)
            {
                // PageNumber is one-based and a value below 1 is read as the first page:
                // PageNumber 3 with PageSize 10 skips 20 and takes 10, and a page past the end is
                // empty.
                users = users.Skip(Math.Max(pageView.PageNumber - 1, 0) * pageView.PageSize).Take(pageView.PageSize).ToList();
            }

            return users;
        }

        /// <summary>
        /// Names and e-mail addresses of the organization's users at the plants with one of the
        /// roles that contain the page's search text.
        /// </summary>
        public List<string> GetUserSearchSuggestion(int organizationId, int[] locationPlantArray, PageViewModel pageViewModel, List<int> userRoles)
        {
            // A null page or search text becomes the empty string, which every non-empty name and
            // address contains, so all of them are suggested.
            string text = pageViewModel == null || pageViewModel.SearchText == null ? string.Empty : pageViewModel.SearchText.ToLower();
            // Each user yields two candidates, the full name and the e-mail; null or empty ones
            // are dropped, duplicates across users are merged and the rest sorted.
            return this.UsersOf(organizationId, locationPlantArray, userRoles)
                .SelectMany(x => new[] { x.FirstName + " " + x.LastName, x.Email })
                .Where(x => !string.IsNullOrEmpty(x) && x.ToLower().Contains(text))
                .Distinct().OrderBy(x => x).ToList();
        }

        /// <summary>
        /// Whether deleting the users would leave the organization without an active
        /// administrator: scenario 1 (and the users that may be deleted) when it would, 0 when not.
        /// </summary>
        public List<SingleAdminUserListModel> checkUserIsLastAdmin(int? organizationId, int loginUserId, int[] userIds)
        {
            using (var context = new DataModelContainer())
            {
                // Administrators are counted by CurrentRole among the organization's active users
                // only.
                var admins = context.UserMaster.Where(x => x.DefaultOrganization == organizationId && x.Status == (short)UserStatus.Active && x.CurrentRole == (short)RoleId.Administrator)
                    .Select(x => x.UserId).ToList();
                // True only when the organization has at least one such administrator and every
                // one of them is among the users to delete. Admins 3 and 7 with userIds 3, 7 and 9
                // give true and DeleteUserIds of just 9; userIds 3 and 9 give false and keep all
                // ids; no administrators gives false.
                bool lastAdmin = admins.Count > 0 && admins.All(userIds.Contains);
                return new List<SingleAdminUserListModel>
                {
                    new SingleAdminUserListModel
                    {
                        scenario = lastAdmin ? 1 : 0,
                        DeleteUserIds = lastAdmin ? userIds.Where(x => !admins.Contains(x)).ToArray() : userIds
                    }
                };
            }
        }

        /// <summary>
        /// The details of the user with this log-on name: organization, its configuration and
        /// set-up state, the user's roles and preferences; null when there is none.
        /// </summary>
        public UserViewModel GetUserDetail(string logOnId)
        {
            using (var context = new DataModelContainer())
            {
                // Deleted users are skipped; if several remaining users share the log-on name, the
                // one with the lowest Status value is taken.
                var user = context.UserMaster.Include("OrganizationRoleMaster")
                    .Where(x => x.LoginName == logOnId && x.Status != (short)UserStatus.Deleted)
                    .OrderBy(x => x.Status).FirstOrDefault();
                if (user == null)
                {
                    return null;
                }

                // The organization, its configuration, the logo and the user's preferences are
                // read in separate queries and any of them may be null, so the organization fields
                // below are guarded.
                var organization = context.OrganizationMaster.FirstOrDefault(x => x.OrganizationId == user.DefaultOrganization);
                var configuration = context.OrganizationConfiguration.FirstOrDefault(x => x.OrganizationId == user.DefaultOrganization);
                var logo = context.OrganizationImageMaster.Where(x => x.OrganizationId == user.DefaultOrganization).Select(x => x.Logo).FirstOrDefault();
                // Whole days since the last password change, truncated; no change date counts as 0
                // days. A change 30.8 days ago gives 30, so PExpireInDays is 90 - 30 = 60, and an
                // age beyond 90 days gives 0, never a negative count.
                int passwordAge = user.LastChangePasswordDate.HasValue ? (int)(DateTime.UtcNow - user.LastChangePasswordDate.Value).TotalDays : 0;
                // Every role entry carries the default organization's name, whatever organization
                // its role row belongs to.
                return new UserViewModel
                {
                    UserId = user.UserId,
                    Title = user.Title,
                    FirstName = user.FirstName,
                    LastName = user.LastName,
                    Email = user.Email,
                    PhoneNo = user.PhoneNo,
                    ResetPassword = user.ResetPassword,
                    PreferenceSet = user.PreferencesSet,
                    IsDashboardLoaded = user.IsDashboardLoaded,
                    LastLoginDateTime = user.LastLoginDateTime,
                    PExpireInDays = Math.Max(PasswordValidityDays - passwordAge, 0),
                    DefaultOrganization = user.DefaultOrganization,
                    BaseOrganizationId = user.DefaultOrganization,
                    ContractOrganization = user.ContractOrganization,
                    DefaultOrganizationName = organization == null ? null : organization.OrganizationName,
                    DefaultOrganizationConfigurationStep = organization == null ? 0 : organization.CurrentStep.GetValueOrDefault(),
                    IsConfigurationComplete = organization != null && organization.ConfigurationComplete == true,
                    OrganizationLocale = organization == null ? null : organization.OrganizationLocale,
                    OrganizationLogo = logo,
                    OrganizationConfiguration = configuration,
                    Preferences = context.UserPreferences.FirstOrDefault(x => x.UserId == user.UserId),
                    UserOrganizationRoles = user.OrganizationRoleMaster.Select(r => new OrganizationRolesViewModel
                    {
                        OrganizationId = r.OrganizationId,
                        OrganizationName = organization == null ? null : organization.OrganizationName,
                        RoleId = r.RoleId,
                        RoleName = r.RoleName,
                        RoleLevel = r.RoleLevel,
                        PermissionXML = r.PermissionXML,
                        CreatedDate = r.CreatedDate,
                        CreatedBy = r.CreatedBy
                    }).ToList()
                };
            }
        }

        /// <summary>
        /// Loads the organization's non-deleted users into memory, then narrows them. A non-empty
        /// plant array keeps only users with a UserWise mapping to one of those locations, and a
        /// non-empty role list keeps only users whose CurrentRole is in it; a null or empty filter
        /// is skipped.
        /// </summary>
        private List<UserListViewModel> UsersOf(int? organizationId, int[] locationPlantArray, List<int> userRoles)
        {
            using (var context = new DataModelContainer())
            {
                var users = context.UserMaster.Where(x => x.DefaultOrganization == organizationId && x.UserId != 1 && x.Status != (short)UserStatus.Deleted).ToList();
                if (locationPlantArray != null && locationPlantArray.Length > 0)
                {
                    // The mapped user ids are collected once and matched against the loaded users
                    // in memory.
                    var mapped = context.EntityLocationMapping.Where(m => m.OrganizationId == organizationId && m.EntityType == (int)LocationMapping.UserWise && locationPlantArray.Contains(m.LocationId)).Select(m => m.EntityID).ToList();
                    users = users.Where(x => mapped.Contains(x.UserId)).ToList();
                }

                if (userRoles != null && userRoles.Count > 0)
                {
                    users = users.Where(x => userRoles.Contains(x.CurrentRole)).ToList();
                }

                // The organization's role rows are read once and each user's level and name are
                // looked up in memory; a CurrentRole with no matching row gives the default level
                // and a null name.
                var roles = context.OrganizationRoleMaster.Where(r => r.OrganizationId == organizationId).ToList();
                return users.Select(u => new UserListViewModel
                {
                    UserId = u.UserId,
                    Title = u.Title,
                    FirstName = u.FirstName,
                    LastName = u.LastName,
                    Name = u.FirstName + " " + u.LastName,
                    UserName = u.UserName,
                    LoginName = u.LoginName,
                    Email = u.Email,
                    EmailAddress = u.Email,
                    PhoneNo = u.PhoneNo,
                    Pin = u.Pin,
                    Status = u.Status,
                    DefaultOrganization = u.DefaultOrganization,
                    RoleId = u.CurrentRole,
                    RoleLevel = roles.Where(r => r.RoleId == u.CurrentRole).Select(r => r.RoleLevel).FirstOrDefault(),
                    RoleName = roles.Where(r => r.RoleId == u.CurrentRole).Select(r => r.RoleName).FirstOrDefault(),
                    IsLoginRequired = u.IsLoginRequired,
                    IsEnableLuminometerPin = u.IsEnableLuminometerPin,
                    ResetPassword = u.ResetPassword,
                    LastChangePasswordDate = u.LastChangePasswordDate,
                    LastLoginDateTime = u.LastLoginDateTime,
                    CreatedBy = u.CreatedBy,
                    LastEditDate = u.LastEditDate,
                    LastEditedBy = u.LastEditedBy
                }).ToList();
            }
        }
    }
}
