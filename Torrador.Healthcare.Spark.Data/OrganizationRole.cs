/*
 * Manages an organization's role records in OrganizationRoleMaster. Each method opens and disposes
 * its own DataModelContainer, so calls share no context or state. AddDefaultRolesForOrganization
 * seeds an organization by copying an application's RoleMaster templates. The two update methods
 * change a role found by its RoleId and OrganizationId pair. The two readers split an
 * organization's roles at RoleLevel 3 and return them as OrganizationRolesViewModel lists sorted
 * by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Common;

namespace Torrador.Healthcare.Spark.Data
{
    public class OrganizationRole
    {
        /// <summary>
        /// Copies every RoleMaster template of the given application whose RoleLevel is above 3
        /// into the organization, numbering the new roles after the organization's current highest
        /// RoleId.
        /// </summary>
        public void AddDefaultRolesForOrganization(int organizationId, int applicationId, int requestorId)
        {
            using (DataModelContainer dataModelContainer = new DataModelContainer())
            {
                // This query is deferred and runs only when the foreach enumerates it. Templates
                // at exactly level 3 are not copied, although GetOrganizationRoles does return
                // level-3 roles.
                var roleMasterList = dataModelContainer.RoleMaster.Where(role => role.RoleLevel > 3 && role.ApplicationId == applicationId);

                // Finds the organization's highest RoleId, or null when it has no roles yet.
                // RoleIds are counted per organization here, not across all organizations.
                OrganizationRoleMaster lastAddedOrganizationRole =
                    dataModelContainer.OrganizationRoleMaster.Where(
                        role => role.OrganizationId == organizationId)
                        .OrderByDescending(expression => expression.RoleId)
                        .Take(1)
                        .SingleOrDefault();
                // Numbering starts at 1 for an organization with no roles. Otherwise it starts one
                // past the highest: with a highest RoleId of 7 and three matching templates, the
                // new roles get 8, 9 and 10.
                Int16 roleId = 1;
                if (lastAddedOrganizationRole != null)
                {
                    roleId = lastAddedOrganizationRole.RoleId;
                    roleId++;
                }

                foreach (var role in roleMasterList)
                {
                    // Only the level and name come from the template; PermissionXML is not copied.
                    dataModelContainer.OrganizationRoleMaster.Add(new OrganizationRoleMaster()
                    {
                        OrganizationId = organizationId,
                        CreatedBy = requestorId,
                        CreatedDate = DateTime.UtcNow,
                        RoleLevel = role.RoleLevel,
                        RoleName = role.RoleName,
                        RoleId = roleId++,
                    });
                }

                // Nothing is written until this call, so the whole batch goes to the database in
                // one SaveChanges.
                dataModelContainer.SaveChanges();
            }
        }

        /// <summary>
        /// Copies RoleName, PermissionXML and LastEditedBy from the passed object onto the stored
        /// role. RoleLevel keeps its stored value, and the passed LastEditDate is replaced by the
        /// current UTC time.
        /// </summary>
        public void Update(OrganizationRoleMaster organizationRole)
        {
            using (DataModelContainer dataModelContainer = new DataModelContainer())
            {
                dataModelContainer.Configuration.LazyLoadingEnabled = false;
                dataModelContainer.Configuration.ProxyCreationEnabled = false;

                // Single throws when no role, or more than one role, matches the pair, so the
                // caller must pass an existing role's keys.
                OrganizationRoleMaster organizationRoletoUpdate =
                    dataModelContainer.OrganizationRoleMaster.Single(expression => expression.RoleId == organizationRole.RoleId && expression.OrganizationId == organizationRole.OrganizationId);

                organizationRoletoUpdate.RoleName = organizationRole.RoleName;
                organizationRoletoUpdate.PermissionXML = organizationRole.PermissionXML;
                organizationRoletoUpdate.LastEditedBy = organizationRole.LastEditedBy;
                organizationRoletoUpdate.LastEditDate = DateTime.UtcNow;

                dataModelContainer.SaveChanges();
            }
        }

        /// <summary>
        /// Works like Update but changes only PermissionXML and the edit stamp, taking the keys and
        /// values as separate arguments.
        /// </summary>
        public void UpdateRolePermission(int roleId, int organizationId, string permissions, int editedBy)
        {
            using (DataModelContainer dataModelContainer = new DataModelContainer())
            {
                dataModelContainer.Configuration.LazyLoadingEnabled = false;
                dataModelContainer.Configuration.ProxyCreationEnabled = false;

                OrganizationRoleMaster organizationRoletoUpdate =
                    dataModelContainer.OrganizationRoleMaster.Single(
                        expression => expression.RoleId == roleId && expression.OrganizationId == organizationId);

                organizationRoletoUpdate.PermissionXML = permissions;
                organizationRoletoUpdate.LastEditedBy = editedBy;
                organizationRoletoUpdate.LastEditDate = DateTime.UtcNow;

                dataModelContainer.SaveChanges();
            }
        }

        /// <summary>
        /// Returns the organization's roles with RoleLevel 3 or higher, ordered by RoleName.
        /// </summary>
        public List<OrganizationRolesViewModel> GetOrganizationRoles(int organizationId)
        {
            using (DataModelContainer dataModelContainer = new DataModelContainer())
            {
                // With lazy loading and proxies off, the query works on plain entities; the
                // projection below only reads scalar columns.
                dataModelContainer.Configuration.LazyLoadingEnabled = false;
                dataModelContainer.Configuration.ProxyCreationEnabled = false;

                var organizationRoles =
                  dataModelContainer.OrganizationRoleMaster.Where(
                      organizationRole => (organizationRole.OrganizationId == organizationId && organizationRole.RoleLevel >= 3))
                      .OrderBy(organizationRole => organizationRole.RoleName)
                      .Select(
                          organizationRole => new OrganizationRolesViewModel
                              {
                                  RoleId = organizationRole.RoleId,
                                  RoleName = organizationRole.RoleName,
                                  RoleLevel = organizationRole.RoleLevel,
                                  CreatedDate = organizationRole.CreatedDate,
                                  PermissionXML = organizationRole.PermissionXML
                              });
                // ToList runs the query before the using block disposes the context. A deferred
                // query returned from here would be enumerated after the context is gone.
                return organizationRoles.ToList();
            }
        }

        /// <summary>
        /// Returns the organization's roles below level 3, with the same ordering and projection as
        /// GetOrganizationRoles. Together, the two lists cover every role of the organization.
        /// </summary>
        public List<OrganizationRolesViewModel> GetOrganization3MRoles(int organizationId)
        {
            using (DataModelContainer dataModelContainer = new DataModelContainer())
            {
                dataModelContainer.Configuration.LazyLoadingEnabled = false;
                dataModelContainer.Configuration.ProxyCreationEnabled = false;

                var organizationRoles =
                  dataModelContainer.OrganizationRoleMaster.Where(
                      organizationRole => (organizationRole.OrganizationId == organizationId && organizationRole.RoleLevel < 3))
                      .OrderBy(organizationRole => organizationRole.RoleName)
                      .Select(
                          organizationRole => new OrganizationRolesViewModel
                          {
                              RoleId = organizationRole.RoleId,
                              RoleName = organizationRole.RoleName,
                              RoleLevel = organizationRole.RoleLevel,
                              CreatedDate = organizationRole.CreatedDate,
                              PermissionXML = organizationRole.PermissionXML
                          });
                return organizationRoles.ToList();
            }
        }
    }
}
