using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class User
    {
        /// <summary>
        /// This method gets all Users
        /// </summary>
        /// <param name="organizationId">Organization Id</param>
        /// <param name="lastSyncTime">LastSyncTime</param>
        /// <param name="locationsAssignedToLm">User level one location ids</param>
        /// <returns> User objects</returns>
        public List<UserInformation> GetAllUsers(int organizationId, DateTime lastSyncTime, List<int> locationsAssignedToLm)
        {
            using (var context = new DataModelContainer())
            {
                // The inner join drops users without a UserPreferences row and repeats a user once
                // per extra preference row. Both dates must be strictly later than lastSyncTime. The
                // users are filtered in SQL and projected in memory, the look-ups one query each,
                // as SQLite has no APPLY join.
                var users = (from user in context.UserMaster.Where(user => user.DefaultOrganization == organizationId && (user.CreatedDate > lastSyncTime || user.LastEditDate > lastSyncTime) && user.IsEnableLuminometerPin == true &&
                          user.Status == (int)Common.UserStatus.Active && user.UserId != 2).AsEnumerable()
                    join preference in context.UserPreferences on user.UserId equals preference.UserId
                    let roleId = user.OrganizationRoleMaster.FirstOrDefault().RoleId
                          select new UserInformation
                          {
                              // A missing Pin becomes 0, and a missing permission row leaves that
                              // flag at its default value.
                              Language = preference.PreferredLocale,
                              UserId = user.UserId,
                              UserName = user.LoginName,
                              UserPin = user.Pin.HasValue ? user.Pin.Value : 0,
                              FirstName = user.FirstName,
                              LastName = user.LastName,
                              Status = user.Status,
                              IsLoginRequired = user.IsLoginRequired,
                              UserRole = user.OrganizationRoleMaster.FirstOrDefault(role => role.OrganizationId == user.DefaultOrganization).RoleLevel,
                              AssignedLevelOneLocation = context.EntityLocationMapping.Where(ex => ex.EntityID == user.UserId && ex.EntityType == (int)Common.LocationMapping.UserWise).Select(x => x.LocationId).ToList(),
                              LuminometerReset = context.PermissionMaster.Where(ex => ex.FeatureId == 10 && ex.RoleId == roleId).Select(x => x.Permission).FirstOrDefault(),
                              CommentsPermission = context.PermissionMaster.Where(ex => ex.FeatureId == 4 && ex.RoleId == roleId).Select(x => x.Permission).FirstOrDefault(),
                          });
               
                // Keeps only users with at least one mapped location in the given list, so an
                // empty list, or a user with no mapped locations, gives no match.
                var userList = from ex in users where ex.AssignedLevelOneLocation.Intersect(locationsAssignedToLm).Any() select ex;
                // Materialize inside the using block, because the query is deferred and would
                // otherwise run against a disposed context.
                return userList.ToList();
            }
        }
    }
}
