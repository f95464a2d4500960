/*
 * Read-only lookups over user records and their organization roles. Each method opens its own
 * DataModelContainer, runs one query, copies the needed fields or returns the entity, and disposes
 * the context before returning, so the methods share no state and can be called in any order.
 * Several queries match on organization, on active status and on the administrator role using the
 * Common enum values cast to int. When nothing matches, some methods return an empty object, list
 * or string, while others return null.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class User
    {
        /// <summary>
        /// Returns the active administrator with the lowest UserId whose default organization is
        /// organizationId. If there is none, an empty view model comes back rather than null, so
        /// callers must check the fields, not the reference.
        /// </summary>
        public UserViewModel GetFirstClientAdminDetail(int organizationId)
        {
            var userViewModel = new UserViewModel();
            using (var dataContext = new DataModelContainer())
            {
                // The count query is a separate round trip. It only decides whether the ordered
                // query below runs at all.
                if (dataContext.UserMaster.Count(expression => expression.DefaultOrganization == organizationId && expression.Status == (int)Common.UserStatus.Active && expression.CurrentRole == (int)Common.RoleId.Administrator) > 0)
                {
                    // Ordering by UserId makes the choice repeatable: with administrators 7 and 4,
                    // user 4 is picked.
                    var userDetails = dataContext.UserMaster.Where(expression => expression.DefaultOrganization == organizationId && expression.Status == (int)Common.UserStatus.Active && expression.CurrentRole == (int)Common.RoleId.Administrator).OrderBy(expression => expression.UserId);
                    var user = userDetails.FirstOrDefault();
                    if (user != null)
                    {
                        userViewModel.FirstName = user.FirstName;
                        userViewModel.LastName = user.LastName;
                        userViewModel.Email = user.Email;
                        userViewModel.PhoneNo = user.PhoneNo;
                    }
                }

                return userViewModel;
            }
        }

        /// <summary>
        /// Lists active administrators across all organizations, ordered by UserId. Only the first
        /// name, last name and email are copied into each view model. Returns an empty list, never
        /// null.
        /// </summary>
        public List<UserViewModel> GetAllClientAdminDetailBeforeLogin()
        {
            var clientAdminUsers = new List<UserViewModel>();
            using (var dataContext = new DataModelContainer())
            {
                if (dataContext.UserMaster.Count(expression => expression.Status == (int)Common.UserStatus.Active && expression.CurrentRole == (int)Common.RoleId.Administrator) > 0)
                {
                    // Unlike the count above, this filter also leaves out UserId 1. So when that
                    // user is the only active administrator, the count passes but this query
                    // yields no rows and the empty list is returned.
                    var clientAdminUsersInfo =
                    dataContext.UserMaster.Where(expression => expression.Status == (int)Common.UserStatus.Active && expression.UserId != 1 && expression.CurrentRole == (int)Common.RoleId.Administrator).OrderBy(expression => expression.UserId);
                    var clientAdminUser = clientAdminUsersInfo.ToList();

                    if (clientAdminUser != null && clientAdminUser.Count > 0)
                    {
                        clientAdminUsers = clientAdminUser.Select(exp => new UserViewModel { FirstName = exp.FirstName, LastName = exp.LastName, Email = exp.Email }).ToList();
                    }
                }

                return clientAdminUsers;
            }
        }

        /// <summary>
        /// Returns the stored Password column for the user as it is held in the database, or null
        /// when no user has that id.
        /// </summary>
        public string GetPassword(int userId)
        {
            using (var dataContext = new DataModelContainer())
            {
                var password = dataContext.UserMaster.Where(user => user.UserId == userId).Select(user => user.Password).FirstOrDefault();
                return password;
            }
        }

        /// <summary>
        /// A nullable result separates an unknown user (null) from a known user's stored
        /// ResetPassword flag.
        /// </summary>
        public bool? GetResetPasswordStatus(int userId)
        {
            using (var dataContext = new DataModelContainer())
            {
                var userDetails = dataContext.UserMaster.Where(user => user.UserId == userId).FirstOrDefault();
                if (userDetails == null)
                {
                    return null;
                }

                return userDetails.ResetPassword;
            }
        }

        /// <summary>
        /// Finds the organization's role row with the given level and returns its RoleId. The first
        /// row the query yields is used if several roles share that level.
        /// </summary>
        public short GetRoleIdFromRoleLevel(int organizationId, short roleLevel)
        {
            using (var dataContext = new DataModelContainer())
            {
                var getRoleId = dataContext.OrganizationRoleMaster.Where(expression => expression.OrganizationId == organizationId && expression.RoleLevel == roleLevel).FirstOrDefault();
                return getRoleId.RoleId;
            }
        }

        /// <summary>
        /// Collects the emails of the organization's supervisors, in ascending UserId order. The
        /// candidates are users with that default organization whose status is anything but
        /// Inactive and whose UserId is above 2.
        /// </summary>
        public List<string> GetSupervisorEmailList(int organizationId)
        {
            List<UserListViewModel> users;
            using (var dataContext = new DataModelContainer())
            {
                var usersInformation = dataContext.UserMaster.Include(user => user.OrganizationRoleMaster).Where(expression => expression.DefaultOrganization == organizationId && expression.Status != (int)Common.UserStatus.Inactive && expression.UserId > 2);
                // ToList runs the query with the roles included. The projection below then runs in
                // memory, where picking each user's role for this organization works on loaded
                // objects.
                var userList = usersInformation.ToList();
                users = userList.Select(user =>
                    new UserListViewModel
                    {
                        Email = user.Email,
                        RoleLevel = user.OrganizationRoleMaster.Where(role => role.OrganizationId == organizationId).FirstOrDefault().RoleLevel,
                        UserId = user.UserId
                    }).OrderBy(user => user.UserId).ToList();
                // Matches users whose role for this organization has the Supervisor level. Each
                // user's level comes from the first of their roles tied to organizationId.
                var superVisors =
                    users.Where(super => super.RoleLevel == (int)Common.RoleLevel.Supervisor)
                        .Select(super => super.Email)
                        .ToList();

                return superVisors;
            }
        }

        /// <summary>
        /// Returns the user's saved dashboard filter entity, or null if none is stored. If several
        /// rows exist, only the first one the query yields is used.
        /// </summary>
        public UserDashboardFilters GetDashboardFilter(int userId)
        {
            using (var dataContext = new DataModelContainer())
            {
                var dashboardFilter = dataContext.UserDashboardFilters.Where(exp => exp.UserId == userId).FirstOrDefault();
                return dashboardFilter;
            }
        }

        /// <summary>
        /// When more than one account shares a login name, the most recently created one wins.
        /// </summary>
        public int GetUserId(string userName)
        {
            using (var dataContext = new DataModelContainer())
            {
                return dataContext.UserMaster.Where(expression => expression.LoginName == userName).OrderByDescending(expression => expression.CreatedDate).FirstOrDefault().UserId;
            }
        }

        /// <summary>
        /// Uses the same newest-first rule as GetUserId, but returns the whole entity, or null when
        /// the login name is unknown.
        /// </summary>
        public UserMaster GetUserDetailsByUserName(string userName)
        {
            using (var dataContext = new DataModelContainer())
            {
                var userDetails = dataContext.UserMaster.Where(expression => expression.LoginName == userName).OrderByDescending(expression => expression.CreatedDate).FirstOrDefault();
                return userDetails;
            }
        }

        /// <summary>
        /// Returns the entity for the id, or null. The CreatedDate ordering only matters if more
        /// than one row carries the same id.
        /// </summary>
        public UserMaster GetUserDetailsByUserId(int userid)
        {
            using (var dataContext = new DataModelContainer())
            {
                var userDetails = dataContext.UserMaster.Where(expression => expression.UserId == userid).OrderByDescending(expression => expression.CreatedDate).FirstOrDefault();
                return userDetails;
            }
        }

        /// <summary>
        /// Builds one user's full view model within an organization. Returns null when the user's
        /// default organization is not organizationId.
        /// </summary>
        public UserListViewModel GetUserInformation(int userId, int organizationId)
        {
            using (var dataContext = new DataModelContainer())
            {
                // With lazy loading and proxy creation off, the only related data loaded is the
                // role and preference data requested through Include. The entities are also plain
                // types rather than proxies.
                dataContext.Configuration.LazyLoadingEnabled = false;
                dataContext.Configuration.ProxyCreationEnabled = false;

                var usersInformation =
                    dataContext.UserMaster.Include(user => user.OrganizationRoleMaster).Include(user => user.UserPreferences).Where(user => user.UserId == userId && user.DefaultOrganization == organizationId);
                var userList = usersInformation.ToList();
                // RoleId, RoleName and RoleLevel all come from the user's first role in
                // organizationId. UserOrganizationRoles, by contrast, lists every role the user
                // holds, whatever the organization.
                var userCollection =
                    userList.Select(user => new UserListViewModel
                        {
                            UserId = user.UserId,
                            Title = user.Title,
                            FirstName = user.FirstName,
                            LastName = user.LastName,
                            Email = user.Email,
                            DefaultOrganization = user.DefaultOrganization,
                            LoginName = user.LoginName,
                            RoleId = user.OrganizationRoleMaster.Where(role => role.OrganizationId == organizationId).FirstOrDefault().RoleId,
                            RoleName = user.OrganizationRoleMaster.Where(role => role.OrganizationId == organizationId).FirstOrDefault().RoleName,
                            RoleLevel = user.OrganizationRoleMaster.Where(role => role.OrganizationId == organizationId).FirstOrDefault().RoleLevel,
                            PhoneNo = user.PhoneNo,
                            Pin = user.Pin,
                            Notes = user.Notes,
                            Status = user.Status,
                            CreatedBy = user.CreatedBy,
                            LastLoginDateTime = user.LastLoginDateTime,
                            UserOrganizationRoles = user.OrganizationRoleMaster.Select(userRole => new OrganizationRolesViewModel { RoleId = userRole.RoleId, RoleName = userRole.RoleName, RoleLevel = userRole.RoleLevel, CreatedDate = userRole.CreatedDate }).ToList(),
                            LanguagePreference = user.UserPreferences != null ? user.UserPreferences.PreferredLocale : null,
                            IsLoginRequired = user.IsLoginRequired,
                            IsEnableLuminometerPin = user.IsEnableLuminometerPin,
                            ResetPassword = user.ResetPassword,
                            LastChangePasswordDate = user.LastChangePasswordDate
                        }).FirstOrDefault();
                return userCollection;
            }
        }

        /// <summary>
        /// Returns the display name only when the user's default organization matches; otherwise it
        /// returns an empty string.
        /// </summary>
        public string GetUserName(int organizationId, int userId)
        {
            using (var dataContext = new DataModelContainer())
            {
                string userName = string.Empty;
                var userDetails = dataContext.UserMaster.Where(expression => expression.DefaultOrganization == organizationId && expression.UserId == userId).FirstOrDefault();
                if (userDetails != null)
                {
                    // Adding a char to a string yields a string, so first name Ann and last name
                    // Lee give "Ann Lee". A null part is treated as empty, so a null last name
                    // gives "Ann " with a trailing space.
                    userName = userDetails.FirstName + ' ' + userDetails.LastName;
                }

                return userName;
            }
        }

        /// <summary>
        /// Returns the login name of the first user the query yields with that email, or an empty
        /// string if no user has it.
        /// </summary>
        public string GetUserLoginNameByEmail(string email)
        {
            using (var dataContext = new DataModelContainer())
            {
                string userName = string.Empty;
                var userDetails = dataContext.UserMaster.Where(expression => expression.Email == email).FirstOrDefault();
                if (userDetails != null)
                {
                    userName = userDetails.LoginName;
                }

                return userName;
            }
        }
    }
}
