using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data.Constants;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System.Security.Cryptography;
using System.Transactions;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class User
    {
        /// <summary>
        /// Builds the session values for a signed-in user: the roles, one view model per role,
        /// comma-separated organization names, pipe-separated encrypted organization tokens,
        /// whether the short date format equals Constants.Date, the long date and time formats, and
        /// a session expiration time.
        /// </summary>
        public Tuple<List<OrganizationRoleMaster>, List<OrganizationRolesViewModel>, string, string, bool,string,string, int> GetSessionValues(UserMaster User)
        {
            List<OrganizationRolesViewModel> lstOrgRoleVM = new List<OrganizationRolesViewModel>();
            string orgNames = null;
            string orgStrings = null;
            // Nothing below assigns this, so the last tuple item is always 0.
            int sessionExpirationTime = 0;
            List<int> orgIdList = new List<int>();
            using (var context = new DataModelContainer())
            {
                // Each setting is read with FirstOrDefault, so a missing key yields null rather
                // than an exception.
                var shortDateFormat = (from dateformat in context.VwApplicationSettings
                                       where dateformat.ApplicationKey == "DATEFORMAT"
                                       select dateformat.ApplicationValue).FirstOrDefault();
                var longDateFormat = (from dateformat in context.VwApplicationSettings
                                      where dateformat.ApplicationKey == "LONGDATEFORMAT"
                                      select dateformat.ApplicationValue).FirstOrDefault();

                var timeDisplayFormat = (from dateformat in context.VwApplicationSettings
                                         where dateformat.ApplicationKey == "TIMEFORMAT"
                                         select dateformat.ApplicationValue).FirstOrDefault();

                // The user's own Status is part of the filter. A user whose Status is not 1 gets
                // no roles, orgNames and orgStrings stay null, and both lists come back empty.
                // Only roles in organizations with Status 1 are kept.
                var organizationRoles = context.OrganizationRoleMaster.Where(m => m.UserId == User.UserId
                                                    && (User.Status == 1 && m.OrganizationMaster.Status == 1)
                                                    ).ToList();

                foreach (var roleItem in organizationRoles)
                {
                    orgIdList.Add(roleItem.OrganizationId);
                }
                // A user with several roles in one organization adds that id more than once.
                // Contains acts as a set test here, so each organization is returned once.
                var applicableOrgNames = context.OrganizationMaster.Where(m => orgIdList.Contains(m.OrganizationId)).Select(m => new { m.OrganizationName, m.OrganizationId }).ToList();

                foreach (var itemInforListing in applicableOrgNames)
                {
                    // The separator is added only after the first entry. For example,
                    // organizations "North" and "South" give "North,South".
                    orgNames += ((string.IsNullOrEmpty(orgNames) ? "" : ",")) + itemInforListing.OrganizationName;
                    // Each token encrypts "name~id~roleLevel~currentDate" for one organization,
                    // and the tokens are joined with "|". USP_GET_CURRENTDATE runs once per
                    // organization.
                    orgStrings += ((string.IsNullOrEmpty(orgStrings) ? "" : "|")) + Cryptography.Encrypt(itemInforListing.OrganizationName + "~" + itemInforListing.OrganizationId + "~" + User.RoleLevel + "~" + USP_GET_CURRENTDATE(User.UserId, itemInforListing.OrganizationId));
                }
                // Every role's organization is in applicableOrgNames, because orgIdList was built
                // from these same roles.
                lstOrgRoleVM = organizationRoles.Select(roleItem => new OrganizationRolesViewModel()
                    {
                        OrganizationId = roleItem.OrganizationId,
                        OrganizationName = applicableOrgNames.Find(obj => obj.OrganizationId == roleItem.OrganizationId).OrganizationName,
                        RoleId = roleItem.RoleId,
                        RoleName = roleItem.RoleName,
                        RoleLevel = roleItem.RoleLevel,
                        PermissionXML = roleItem.PermissionXML,
                        CreatedDate=DateTime.UtcNow
                    }).ToList();
                // The boolean item is true only when the stored short date format equals
                // Constants.Date.
                return new Tuple<List<OrganizationRoleMaster>, List<OrganizationRolesViewModel>, string, string, bool,string,string,int>(organizationRoles, lstOrgRoleVM, orgNames, orgStrings, shortDateFormat == Constants.Constants.Date, longDateFormat, timeDisplayFormat, sessionExpirationTime);
            }
        }
        public List<UsernameViewModel> SearchUserNames(string userName)
        {
            List<UsernameViewModel> existingUserNames = new List<UsernameViewModel>();
            using (var context = new DataModelContainer())
            {
                existingUserNames = context.OrganizationMaster.Where(organization => organization.OrganizationId == 1).Select(organization => new UsernameViewModel
                {
                    Password = userName.Trim(),
                    PasswordExpiryDate = null,
                    Duration = null,
                    PasswordChars = null,
                    PasswordCase = null,
                    Organizationid = organization.OrganizationId,
                    OrganizationName = organization.OrganizationName
                }).ToList();
            }
            return existingUserNames;
        }
        public List<UsernameViewModel> SearchLogOnIds(string logOnId)
        {
            List<UsernameViewModel> existingLogOnId = new List<UsernameViewModel>();
            return existingLogOnId;
        }

        /// <summary>
        /// Method to get list of Users
        /// </summary>
        /// <param name="selectedIds">List of selected organization Ids</param>
        /// <param name="searchText">name of the user to get few</param>
        /// <param name="organizationId"></param>
        /// <param name="plantId"></param>
        /// <param name="pageIndex"></param>
        /// <param name="resultCount"></param>
        public List<UserListViewModel> GetNameList(List<int> selectedIds, string searchText, int? organizationId = 0, int plantId = 0, int pageIndex = 1, int resultCount = Constants.Constants.SearchResultCount)
        {
            // rowLimit counts rows through the end of the requested page. With a page size of 20,
            // page 3 gives 60. Both values go to the stored procedure.
            var rowLimit = pageIndex * Constants.Constants.LookupPageSize;
            // A null organizationId is sent as 0, both when picking the connection string and to
            // the procedure.
            using (var context = new SparkEntities(DataHelper.GetEntityConnectionStringByNameForCurrentUser(organizationId ?? 0, "SparkEntities")))
            {
                // A non-empty selection goes to USP_GETEDITEDUSERS as one comma-joined string, so
                // [4, 7] becomes "4,7". A null or empty selection uses the started-editing
                // procedure, which takes no ids.
                if (selectedIds != null && selectedIds.Count > 0)
                {
                    return context.USP_GETEDITEDUSERS(organizationId ?? 0, string.Join(",", selectedIds), plantId, searchText, rowLimit, Constants.Constants.LookupPageSize).Select(aut => new UserListViewModel()
                    {
                        UserId = aut.UserId,
                        FirstName = aut.FirstName,
                        LastName = aut.LastName,
                        Name = aut.FirstName + " " + aut.LastName
                    }).ToList();
                }
                else
                {
                    return context.USP_GETSTARTEDITINGUSERS(organizationId ?? 0, plantId, searchText, rowLimit, Constants.Constants.LookupPageSize).Select(aut => new UserListViewModel()
                    {
                        UserId = aut.UserId,
                        FirstName = aut.FirstName,
                        LastName = aut.LastName,
                        Name = aut.FirstName + " " + aut.LastName
                    }).ToList();
                }
            }
        }

        /// <summary>
        /// Method to get list of users for nonstarted organization
        /// </summary>
        /// <param name="searchText">The search text to perform the list operation.</param>
        /// <param name="organizationId">Organization  identifier</param>
        /// <param name="plantId">Plant identifier (default to 0)</param>
        /// <param name="roleFilter">Role Id to filter users by those with this role. Remove the role filter by entering a roleId of 0 (default to 0)</param>
        /// <param name="pageIndex">The index of the page to be returned.</param>
        /// <param name="pageSize">Size of the page.</param>
        public List<UserListViewModel> GetNameList_v1(string searchText, int? organizationId = 0, int plantId = 0, string roleFilter = "0", int pageIndex = 1, int resultCount = Constants.Constants.SearchResultCount)
        {
            // Paging works as in GetNameList, but this overload always uses the started-editing
            // procedure. The page's users are then kept only in the roles of roleFilter.
            var roleFilterArray = roleFilter.ToRoleArrayListOfAll();
            var rowLimit = pageIndex * Constants.Constants.LookupPageSize;
            using (var context = new SparkEntities(DataHelper.GetEntityConnectionStringByNameForCurrentUser(organizationId ?? 0, "SparkEntities")))
            {
                return context.USP_GETSTARTEDITINGUSERS(organizationId ?? 0, plantId, searchText, rowLimit, Constants.Constants.LookupPageSize).Select(aut => new UserListViewModel()
                {
                    UserId = aut.UserId,
                    FirstName = aut.FirstName,
                    LastName = aut.LastName,
                    Name = aut.FirstName + " " + aut.LastName,
                    RoleId = aut.RoleId
                })
                    .Where(x => roleFilterArray.Contains(x.RoleId))
                    .Distinct()
                    .ToList();
            }
        }

        /// <summary>
        /// Method to get nonlist non_started organization users based on searchkey
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="selectedUserId"></param>
        /// <param name="searchkey"></param>
        /// <returns></returns>
        public List<UserListViewModel> GetNonStartedNonListNameList(int organizationId, List<int> selectedUserId, string searchkey)
        {
            var rolelevel = (short)RoleLevel.Author; //default return lower than author,return lowest roleid
            int plantId = 0;
            var roleFilterArray = DataHelper.GetRoleFilterArray(rolelevel, ModuleKeyCategory.Analytics);
            using (var context = new DataModelContainer())
            {
                // Paging and search text are passed as null, so every matching row is loaded and
                // the role and name filters run in memory. selectedUserId must not be null,
                // because string.Join throws on a null list. searchkey must not be null and must
                // already be lowercase, because only the name is lowercased before Contains.
                var result = context.USP_GETEDITEDUSERS(organizationId, string.Join(",", selectedUserId), plantId, null, null, null).ToList()
                    .Select(x => new UserListViewModel()
                    {
                        UserId = x.UserId,
                        FirstName = x.FirstName,
                        LastName = x.LastName,
                        Name = x.FirstName + " " + x.LastName,
                        RoleId = x.RoleId
                    })
                    .Where(x => roleFilterArray.Contains(x.RoleId))
                    .Where(exp => exp.Name.ToLower().Contains(searchkey))
                    .Distinct()
                    .ToList();
                return result;
            }
        }


        /// <summary>
        /// Method to get list of users for nonstarted organization
        /// </summary>
        /// <param name="selectedIds">List of selected organization Ids</param>
        /// <param name="searchText">The search text to perform the list operation.</param>
        /// <param name="organizationId">Organization  identifier</param>
        /// <param name="plantId">Plant identifier (default to 0)</param>
        /// <param name="roleFilter">Role Id to filter users by those with this role. Remove the role filter by entering a roleId of 0 (default to 0)</param>
        /// <param name="pageIndex">The index of the page to be returned.</param>
        /// <param name="pageSize">Size of the page.</param>
        public List<UserListViewModel> GetNameList_v1(List<int> selectedIds, string searchText, int? organizationId = 0, int plantId = 0, string roleFilter = "0", int pageIndex = 1, int resultCount = Constants.Constants.SearchResultCount)
        {
            // A null selectedIds makes string.Join throw ArgumentNullException. Unlike
            // GetNameList, there is no fallback to the started-editing procedure for an empty
            // selection. The page's users are kept only in the roles of roleFilter.
            var roleFilterArray = roleFilter.ToRoleArrayListOfAll();
            var rowLimit = pageIndex * Constants.Constants.LookupPageSize;
            using (var context = new SparkEntities(DataHelper.GetEntityConnectionStringByNameForCurrentUser(organizationId ?? 0, "SparkEntities")))
            {
                return context.USP_GETEDITEDUSERS(organizationId ?? 0, string.Join(",", selectedIds), plantId, searchText, rowLimit, Constants.Constants.LookupPageSize).Select(aut => new UserListViewModel()
                {
                    UserId = aut.UserId,
                    FirstName = aut.FirstName,
                    LastName = aut.LastName,
                    Name = aut.FirstName + " " + aut.LastName,
                    RoleId = aut.RoleId
                })
                    .Where(x => roleFilterArray.Contains(x.RoleId))
                    .Distinct()
                    .ToList();
            }
        }

        /// <summary>
        /// Method to get list of roles in edited or started switch for autocomplete
        /// </summary>
        /// <param name="selectedIds">list of organization users selected</param>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="plantId">Plant identifier (default to 0)</param>
        /// <param name="roleFilter">Role Id to filter users by those with this role (default to 0)</param>
        /// <param name="pageViewModel">page view model for paging</param>
        /// <returns>
        /// list of roles
        /// </returns>
        public List<UserListViewModel> GetEditedOrStartedRoleNameList(List<int> selectedIds, int? organizationId, int plantId, string roleFilter, PageViewModel pageViewModel)
        {
            // The procedure receives only the organization id. selectedIds and plantId never reach
            // it, and all filtering happens in memory after ToList.
            var roleFilterArray = roleFilter.ToRoleArrayListOfAll();
            using (var context = new DataModelContainer())
            {
                // Name must equal pageViewModel.SearchText exactly, including case, in the form
                // "First Last". A null first or last name counts as empty, so a user with no last
                // name becomes "Ann " with a trailing space. pageViewModel must not be null.
                return context.USP__GET_ACTIVELINKEDORSTARTEDROLES(organizationId ?? 0).ToList()
                    .Select(user => new UserListViewModel()
                    {
                        FirstName = user.FirstName,
                        LastName = user.LastName,
                        Name = user.FirstName + " " + user.LastName,
                        RoleId = user.RoleId,
                        RecRowNo = user.recRowNo,
                        TotalPages = user.TotalPages
                    })
                    .Where(x => roleFilterArray.Contains(x.RoleId))
                    .Where(x => x.Name.Equals(pageViewModel.SearchText))
                    .Distinct()
                    .ToList();
            }
        }

        /// <summary>
        /// Method to get list of roles in non edited or non started  switch for autocomplete
        /// </summary>
        /// <param name="selectedIds">list of organization users selected</param>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="plantId">Plant identifier (default to 0)</param>
        /// <param name="roleFilter">Role Id to filter users by those with this role (default to 0)</param>
        /// <param name="pageViewModel">page view model for paging</param>
        /// <returns>
        /// list of roles
        /// </returns>
        public List<UserListViewModel> GetNonEditedOrNonStartedRoleNameList(List<int> selectedIds, int? organizationId, int plantId, string roleFilter, PageViewModel pageViewModel)
        {
            // This runs the same procedure and filters as GetEditedOrStartedRoleNameList.
            // selectedIds and plantId are not used, and the name must match
            // pageViewModel.SearchText exactly.
            var roleFilterArray = roleFilter.ToRoleArrayListOfAll();
            using (var context = new DataModelContainer())
            {
                return context.USP__GET_ACTIVELINKEDORSTARTEDROLES(organizationId ?? 0).ToList()
                    .Select(user => new UserListViewModel()
                    {
                        FirstName = user.FirstName,
                        LastName = user.LastName,
                        Name = user.FirstName + " " + user.LastName,
                        RoleId = user.RoleId,
                        RecRowNo = user.recRowNo,
                        TotalPages = user.TotalPages
                    })
                    .Where(x => roleFilterArray.Contains(x.RoleId))
                    .Where(x => x.Name.Equals(pageViewModel.SearchText))
                    .Distinct()
                    .ToList();
            }
        }

        /// <summary>
        /// This works the same as the PageViewModel overload, but searchText is matched exactly in
        /// place of pageViewModel.SearchText.
        /// </summary>
        public List<UserListViewModel> GetEditedOrStartedRoleNameList(List<int> selectedIds, int? organizationId, int plantId, string roleFilter, string searchText)
        {
            var roleFilterArray = roleFilter.ToRoleArrayListOfAll();
            using (var context = new DataModelContainer())
            {
                return context.USP__GET_ACTIVELINKEDORSTARTEDROLES(organizationId ?? 0).ToList()
                    .Select(user => new UserListViewModel()
                    {
                        FirstName = user.FirstName,
                        LastName = user.LastName,
                        Name = user.FirstName + " " + user.LastName,
                        RoleId = user.RoleId,
                        RecRowNo = user.recRowNo,
                        TotalPages = user.TotalPages,
                    })
                    .Distinct()
                    .Where(x => roleFilterArray.Contains(x.RoleId))
                    .Where(x => x.Name.Equals(searchText)).ToList();
            }
        }


    }
}
