/*
 * Collects the email addresses of admin-level users whose default organization matches the given
 * id. Matching users are loaded from the data context and projected into user list view models
 * that carry their role levels. The list is then filtered in memory to those holding an admin role
 * level.
 */
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Common;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class User
    {
        public List<string> GetAdminEmailList(int organizationId)
        {
            // The context must stay open until the final ToList, because the projection below runs
            // further queries against it for each user's organization name.
            using (DataModelContainer objSparkEntities = new DataModelContainer())
            {
                // Only the Where runs in the database. After the first ToList, ordering and
                // projection happen in memory, so the organization name lookup issues one extra
                // query per user. Deleted users and those with a null or empty email are excluded
                // here. Status names map Active to the Enabled description, Inactive to Disabled,
                // and anything else to the Deleted description.
                var userList = objSparkEntities.UserMaster.Where(x =>
                                                            x.DefaultOrganization == organizationId
                                                            && x.Status != (int)UserStatus.Deleted
                                                            && x.Email != null
                                                            && x.Email != "").ToList()
                                                        .OrderBy(x => x.UserId)
                                                        .Select(x => new UserListViewModel
                                                        {

                                                            UserId = x.UserId,
                                                            UserName = x.UserName,
                                                            Email = x.Email,
                                                            UserFirstName = x.FirstName,
                                                            UserLastName = x.LastName,
                                                            DefaultOrganizationName = objSparkEntities.OrganizationMaster.Where(organization => organization.OrganizationId == x.DefaultOrganization).Select(organization => organization.OrganizationName).FirstOrDefault() ?? string.Empty,
                                                            Status = x.Status,
                                                            StatusName =
                                                                x.Status == (int)UserStatus.Active
                                                                    ? EnumExtension.GetDescription(
                                                                        ConfigurationStatus.Enabled)
                                                                    : (x.Status == (int)UserStatus.Inactive
                                                                        ? EnumExtension.GetDescription(
                                                                            ConfigurationStatus.Disabled)
                                                                        : EnumExtension.GetDescription(UserStatus.Deleted)),
                                                            RolesList = x.OrganizationRoleMaster.Select(role => role.RoleName).ToList(),
                                                            RoleLevelsList = x.OrganizationRoleMaster.Select(role =>
                                                                                                role.RoleLevel).Distinct().ToList(),
                                                        }).ToList();


                // A user qualifies if any of their organization roles is admin level. Emails are
                // not deduplicated, so two users sharing an address give two entries, and order
                // follows UserId ascending.
                var emailList = userList.Where(x => x.RoleLevelsList.Contains((short)RoleLevel.Admin)).Select(x => x.Email).ToList();
                // Returns an empty list when no user matches, never null.
                return emailList;
            }
        }
    }
}
