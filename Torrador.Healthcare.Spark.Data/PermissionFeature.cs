/*
 * Reads and updates role permission data for an organization through a DataModelContainer. Each
 * method opens its own context and runs its query before that context is disposed. Readers return
 * feature groups, features joined to their group names, a role's permission rows, the common tasks
 * a role may use, menus and the latest install date. The two list-based updaters overwrite
 * Permission on a role's stored rows and keep a per-role snapshot in RolePermissionsForAudit,
 * replacing it only when its compared contents differ; the role-level one then passes the snapshot
 * changes to AuditLog. The reports-page updater writes two fixed feature group keys directly.
 */
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Defines the <see cref="PermissionFeature" />
    /// </summary>
    public class PermissionFeature
    {
        /// <summary>
        /// The get features.
        /// </summary>
        /// <returns>The list of FeatureGroup</returns>
        public List<FeatureGroup> GetFeatures()
        {
            // The context lives only for this call, and ToList runs the query inside the using
            // block, so the returned list is already loaded when the context is disposed.
            using (DataModelContainer context = new DataModelContainer())
            {
                // Rows whose FeatureGroupKey is in this list are left out, and because Contains is
                // part of the query, excluded groups are never fetched. Changing these keys
                // changes which groups every caller sees.
                List<short> ignoredFeatures = new List<short>() { 7, 11 };
                var features = context.FeatureGroup
                    .Where(e => !ignoredFeatures.Contains(e.FeatureGroupKey))
                    .Select(feature => feature).ToList();
                return features;
            }
        }

        /// <summary>
        /// Gets RoleFeatures.
        /// </summary>
        /// <returns>List of RoleFeatureViewModel.</returns>
        public List<RoleFeatureViewModel> GetRoleFeatures()
        {
            List<RoleFeatureViewModel> roleFeatures;
            using (DataModelContainer context = new DataModelContainer())
            {
                roleFeatures = new List<RoleFeatureViewModel>();
                // The two from clauses with an equality where act as an inner join on
                // FeatureGroupId. A feature whose group id has no row in RoleFeaturesGroup is
                // dropped, and a feature appears once per matching group row.
                var features = from feature in context.RoleFeatureMaster
                               from featureGroup in context.RoleFeaturesGroup
                               where feature.FeatureGroupId == featureGroup.FeatureGroupId
                               select new RoleFeatureViewModel()
                               {
                                   FeatureId = feature.FeatureId,
                                   FeatureName = feature.FeatureName,
                                   FeatureGroupId = feature.FeatureGroupId,
                                   FeatureGroupName = featureGroup.FeatureGroupName,
                                   FeatureOrder = feature.Order,
                                   FeatureGroupOrder = featureGroup.Order
                               };
                    // Sorting by group order first and feature order second keeps each group's
                    // features together. For example, (group, feature) orders (1,2), (2,1), (1,1)
                    // come out as (1,1), (1,2), (2,1).
                    roleFeatures = features.OrderBy(x => x.FeatureGroupOrder)
                                     .ThenBy(x => x.FeatureOrder).ToList();
            }

            return roleFeatures;
        }

        /// <summary>
        /// The get role permission.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="roleId">The role id.</param>
        /// <returns>The list of RolePermissions</returns>
        public List<RolePermissions> GetRolePermission(int organizationId, short roleId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Returns every stored row for this organization and role with no permission
                // filter, so rows with Permission 0 are included. An unknown pair gives an empty
                // list.
                var permissionList = context.RolePermissions
                    .Where(expression => expression.OrganizationId == organizationId && expression.RoleId == roleId)
                    .Select(permission => permission).ToList();
                return permissionList;
            }
        }

        /// <summary>
        /// The get role feature permission.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="roleId">The role id.</param>
        /// <returns>The list of PermissionMaster</returns>
        public List<PermissionMaster> GetRoleFeaturePermission(int organizationId, short roleId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Same shape as GetRolePermission but over PermissionMaster, the table that
                // UpdateRolePermission edits.
                var permissionList = context.PermissionMaster
                    .Where(expression => expression.OrganizationId == organizationId && expression.RoleId == roleId)
                    .Select(permission => permission).ToList();
                return permissionList;
            }
        }

        /// <summary>
        /// The update permission.
        /// </summary>
        /// <param name="updatedPermission">The updated permission.</param>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="roleId">The role id.</param>
        /// <param name="userId">The user id.</param>
        public void UpdatePermission(List<RolePermissions> updatedPermission, int organizationId, short roleId, int userId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Both queries are deferred. originalPermissions is enumerated twice below, once
                // to copy values into the snapshot and once to edit rows, and each enumeration
                // runs the query again for the same organization and role.
                var originalPermissions = context.RolePermissions
                    .Where(expression => expression.OrganizationId == organizationId && expression.RoleId == roleId)
                    .Select(permission => permission);
                var originalPermissionsForAudit = context.RolePermissionsForAudit
                    .Where(expression => expression.OrganizationId == organizationId && expression.RoleId == roleId)
                    .Select(permission => permission);
                List<RolePermissionsForAudit> oldPermissions = new List<RolePermissionsForAudit>();

                // create old oldPermissions List
                oldPermissions = originalPermissionsForAudit.ToList();

                List<RolePermissionsForAudit> newPermissions = new List<RolePermissionsForAudit>();
                // The new snapshot starts as a copy of the stored rows with the same Id values, so
                // the loop below can find each copy and overwrite only its Permission.
                originalPermissions.ToList().ForEach(item =>
                {
                    newPermissions.Add(new RolePermissionsForAudit
                    {
                        Id = item.Id,
                        FeatureGroupKey = item.FeatureGroupKey,
                        OrganizationId = item.OrganizationId,
                        Permission = item.Permission,
                        RoleId = item.RoleId
                    });
                });

                // update permission
                foreach (RolePermissions item in originalPermissions)
                {
                    // Precondition: updatedPermission must hold an entry for each stored row's Id.
                    // For a missing Id, FirstOrDefault returns null, reading Permission throws
                    // NullReferenceException, and nothing is saved because SaveChanges has not
                    // run. Entries whose Id matches no stored row are ignored.
                    item.Permission = updatedPermission.FirstOrDefault(expression => expression.Id == item.Id).Permission;
                    // Keeps the snapshot copy in step with the edited row, so the comparison sees
                    // permissions as they will be after saving.
                    newPermissions.Where(x => x.Id == item.Id).FirstOrDefault().Permission = item.Permission;
                }

                // Both user fields are set to the caller on every new snapshot row, because the
                // whole snapshot is rewritten rather than edited in place.
                newPermissions.ForEach(x => { x.CreatedBy = userId; x.LastEditedBy = userId; });

                if (oldPermissions != null && newPermissions != null)
                {
                    // Only role, organization, feature group key and permission are compared,
                    // while Id and the user fields are left out. A save by a different user with
                    // the same values therefore causes no snapshot change. Anonymous types compare
                    // by value, so Except matches rows with equal fields.
                    var oldFeature = oldPermissions.Select(x => new { x.RoleId, x.OrganizationId, x.FeatureGroupKey, x.Permission }).ToList();
                    var newFeature = newPermissions.Select(x => new { x.RoleId, x.OrganizationId, x.FeatureGroupKey, x.Permission }).ToList();
                    // Except is a set difference that also removes duplicates. For example, old
                    // {key 1 perm 2, key 3 perm 1} and new {key 1 perm 4, key 3 perm 1} give
                    // deletedcount 1 and addedcount 1, so the snapshot is replaced. Identical
                    // lists give 0 and 0, and the stored audit rows stay untouched.
                    int deletedcount = oldFeature.ToList().Except(newFeature).ToList().Count();
                    int addedcount = newFeature.ToList().Except(oldFeature.ToList()).ToList().Count();
                    if (deletedcount > 0 || addedcount > 0)
                    {
                        // All old rows are removed and all new rows added, not just the changed
                        // ones, so after saving the snapshot holds exactly the role's current
                        // rows.
                        context.RolePermissionsForAudit.RemoveRange(oldPermissions);
                        context.RolePermissionsForAudit.AddRange(newPermissions);
                    }
                }

                // A single SaveChanges writes the permission edits together with any snapshot
                // replacement.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// The update permission for reports page.
        /// </summary>
        /// <param name="updatedReportPermission">The updated report permission.</param>
        /// <param name="updatedResultPermission">The updated result permission.</param>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="roleId">The role id.</param>
        public void UpdatePermissionForReportsPage(int updatedReportPermission, int updatedResultPermission, int organizationId, short roleId)
        {
            // Unlike the list-based updaters, this sets one value on every row of a fixed feature
            // group and writes no audit snapshot.
            using (DataModelContainer context = new DataModelContainer())
            {
                // Rows with FeatureGroupKey 6 take updatedReportPermission, and rows with key 5
                // take updatedResultPermission. If the role has no rows for a key, that value is
                // not written anywhere.
                var originalPermissions = context.RolePermissions
                    .Where(expression => expression.OrganizationId == organizationId && expression.RoleId == roleId && expression.FeatureGroupKey == 6)
                    .Select(permission => permission);
                var originalPermissionsForResults = context.RolePermissions
                    .Where(expression => expression.OrganizationId == organizationId && expression.RoleId == roleId && expression.FeatureGroupKey == 5)
                    .Select(permission => permission);

                // update permission
                foreach (RolePermissions item in originalPermissions)
                {
                    // The int arguments are narrowed to short. In C#'s default unchecked context,
                    // a value outside the short range wraps instead of failing; for example, 40000
                    // is stored as -25536.
                    item.Permission = (short)updatedReportPermission;
                }

                foreach (RolePermissions item in originalPermissionsForResults)
                {
                    item.Permission = (short)updatedResultPermission;
                }

                context.SaveChanges();
            }
        }

        /// <summary>
        /// The update role permission.
        /// </summary>
        /// <param name="updatedPermission">The updated permission.</param>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="roleId">The role id.</param>
        /// <param name="userId">The user id.</param>
        public void UpdateRolePermission(List<PermissionMaster> updatedPermission, int organizationId, short roleId, int userId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Follows the same flow as UpdatePermission, but over PermissionMaster rows, and
                // adds an audit log entry after saving.
                var originalPermissions = context.PermissionMaster
                    .Where(expression => expression.OrganizationId == organizationId && expression.RoleId == roleId)
                    .Select(permission => permission);
                var originalPermissionsForAudit = context.RolePermissionsForAudit
                    .Where(expression => expression.OrganizationId == organizationId && expression.RoleId == roleId)
                    .Select(permission => permission);
                List<RolePermissionsForAudit> oldPermissions = new List<RolePermissionsForAudit>();

                // create old oldPermissions List
                oldPermissions = originalPermissionsForAudit.ToList();

                List<RolePermissionsForAudit> newPermissions = new List<RolePermissionsForAudit>();
                originalPermissions.ToList().ForEach(item =>
                {
                    // FeatureId, Permission and RoleId are cast to short for the snapshot, so here
                    // the snapshot's FeatureGroupKey holds the PermissionMaster feature id.
                    newPermissions.Add(new RolePermissionsForAudit
                    {
                        Id = item.Id,
                        FeatureGroupKey = (short)item.FeatureId,
                        OrganizationId = item.OrganizationId,
                        Permission = (short)item.Permission,
                        RoleId = (short)item.RoleId
                    });
                });

                // update permission
                foreach (PermissionMaster item in originalPermissions)
                {
                    // The same precondition as in UpdatePermission holds: a stored row with no
                    // matching Id in updatedPermission throws before anything is saved.
                    item.Permission = updatedPermission.FirstOrDefault(expression => expression.Id == item.Id)
                        .Permission;
                    newPermissions.Where(x => x.Id == item.Id).FirstOrDefault().Permission = (short)item.Permission;
                }

                newPermissions.ForEach(x => { x.CreatedBy = userId; x.LastEditedBy = userId; });

                if (oldPermissions != null && newPermissions != null)
                {
                    var oldFeature = oldPermissions.Select(x => new { x.RoleId, x.OrganizationId, x.FeatureGroupKey, x.Permission }).ToList();
                    var newFeature = newPermissions.Select(x => new { x.RoleId, x.OrganizationId, x.FeatureGroupKey, x.Permission }).ToList();
                    int deletedcount = oldFeature.ToList().Except(newFeature).ToList().Count();
                    int addedcount = newFeature.ToList().Except(oldFeature.ToList()).ToList().Count();
                    if (deletedcount > 0 || addedcount > 0)
                    {
                        context.RolePermissionsForAudit.RemoveRange(oldPermissions);
                        context.RolePermissionsForAudit.AddRange(newPermissions);
                    }
                }

                // The log entry is made only after SaveChanges returns, so a failed save writes no
                // entry. The entry is built from the context's Changes, filtered to the snapshot
                // table's name.
                context.SaveChanges();
                // A replaced snapshot is the role's audit log entry: the permissions before
                // (deleted) and after (added).
                new AuditLog().MakeAuditLogEntry(organizationId, userId, "User role management", context.Changes.Where(change => change.TableName == nameof(RolePermissionsForAudit)).ToList());
            }
        }

        /// <summary>
        /// The get common task permissions.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="roleId">The role id.</param>
        /// <returns>The list of CommonTaskPermissionEntity</returns>
        public List<CommonTaskPermissionEntity> GetCommonTaskPermissions(int organizationId, short roleId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {

                // Only rows with a nonzero Permission are kept. The SelectMany over a filtered
                // CommonTasks set acts as an inner join on both CommonTaskId and FeatureGroupKey:
                // a permission with no matching task is dropped, and one that matches several
                // tasks yields one entry per task.
                var commonTaskPermissions = context.RolePermissions
                    .Where(expression => expression.OrganizationId == organizationId && expression.RoleId == roleId && expression.Permission != 0)
                    .SelectMany(permission => context
                    .CommonTasks
                    .Where(expression => expression.CommonTaskId == permission.CommonTaskId && expression.FeatureGroupKey == permission.FeatureGroupKey), (permission, commonTask) => new
                    {
                        CommonTaskId = permission.CommonTaskId,
                        CommonTaskKey = commonTask.CommonTaskKey,
                        DisplayOrder = permission.Order,
                        MenuId = permission.MenuId,
                        Permission = permission.Permission,
                        AddUrl = commonTask.AddUrl,
                        ViewUrl = commonTask.ViewUrl,
                        IsDisplay = permission.Display,
                        ImageName = commonTask.ImageName,
                        OpeningMode = permission.OpeningMode
                    })

                    .OrderBy(expression => expression.MenuId)
                    .ThenBy(expression => expression.DisplayOrder)
                    .Select(selectedValue => new CommonTaskPermissionEntity()
                    {
                        CommonTaskId = selectedValue.CommonTaskId,
                        CommonTaskKey = selectedValue.CommonTaskKey,
                        DisplayOrder = selectedValue.DisplayOrder,
                        MenuId = selectedValue.MenuId,
                        Permission = selectedValue.Permission,
                        AddUrl = selectedValue.AddUrl,
                        ViewUrl = selectedValue.ViewUrl,
                        IsDisplay = selectedValue.IsDisplay,
                        ImageName = selectedValue.ImageName,
                        OpeningMode = selectedValue.OpeningMode
                    })
                    .ToList();

                // Results are sorted by MenuId and then by the permission row's Order, so each
                // menu's tasks come together in display order.
                return commonTaskPermissions;
            }
        }

        /// <summary>
        /// The get menu.
        /// </summary>
        /// <returns>The menu entity</returns>
        public List<Menu> GetMenu()
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Loads every Menu row with no filter or ordering, so the row order is not fixed
                // by this query.
                var menu = context.Menu.ToList();
                return menu;
            }
        }

        /// <summary>
        /// Gets Application Install Date.
        /// </summary>
        /// <returns>returns Application Install Date.</returns>
        public System.DateTime GetApplicationInstallDate()
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // The row with the highest Id is taken as the current install. With no rows,
                // FirstOrDefault yields the default DateTime, which is DateTime.MinValue.
                var applicationInstallationDate = context.ApplicationInformation.OrderByDescending(appversion => appversion.Id).Select(appversion => appversion.InstallationDate).FirstOrDefault();
                return applicationInstallationDate;
            }
        }
    }
}
