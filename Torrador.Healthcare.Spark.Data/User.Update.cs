/*
 * Updates an existing user and the data tied to it: profile fields, password, the role for the
 * default organization, preferences, user-wise location mappings and test plan assignments. One
 * DataModelContainer is used throughout. The user is loaded and fields are copied from the
 * incoming entity. Location mappings are then reconciled and saved right away, and test plan
 * mappings are reconciled with the help of SamplePlan. Last, the user and remaining changes are
 * saved together. It returns false without writing anything when no user matches the given id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Common;
using System.Transactions;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Data Class for Users
    /// </summary>
    public partial class User
    {
        /// <summary>
        /// Update user
        /// </summary>
        /// <param name="userVM">User View model</param>
        /// <param name="editedBy">edited by</param>
        /// <param name="PlantIds">Plant Ids</param>
        /// <returns>true if user successfuly updated otherwise false</returns>
        public bool Update(Entities.UserMaster userVM, int editedBy, int[] samplePlanIds, int[] PlantIds, List<int> locationFilterId, int primaryLocation)
        {
            using (var context = new DataModelContainer())
            {
                context.Configuration.LazyLoadingEnabled = true;
                // The incoming entity must carry at least one role. With none, FirstOrDefault
                // yields null and reading RoleId throws.
                int roleId = userVM.OrganizationRoleMaster.FirstOrDefault().RoleId;

                // Finds the role row for the incoming default organization and role id. If no row
                // matches, this is null and is still added to the role list below.
                OrganizationRoleMaster selectedRole = context.OrganizationRoleMaster.Where(role => role.OrganizationId == userVM.DefaultOrganization && role.RoleId == roleId).FirstOrDefault();

                UserMaster user = context.UserMaster.FirstOrDefault(expression => expression.UserId == userVM.UserId);

                if (user != null)
                {
                    // Captured before Status is overwritten, so the status-change check near the
                    // end can compare old and new values.
                    short existingStatus = user.Status;
                    user.FirstName = userVM.FirstName;
                    user.LastName = userVM.LastName;
                    user.LoginName = userVM.LoginName;
                    user.Email = userVM.Email;
                    user.PhoneNo = userVM.PhoneNo;
                    user.Notes = userVM.Notes;
                    user.Pin = userVM.Pin;
                    user.LastEditDate = DateTime.UtcNow;
                    user.LastEditedBy = editedBy;
                    user.Status = userVM.Status;
                    // A null password keeps the stored one. A supplied password is encrypted,
                    // flagged for reset, and the failed login attempts for the login name are
                    // cleared.
                    if (userVM.Password != null)
                    {
                        string encryptPassword = EncryptionHelper.Encrypt(userVM.Password);
                        user.Password = encryptPassword;
                        user.ResetPassword = true;
                        RemoveInvalidAttempts(userVM.LoginName);
                    }

                    // Only the role for the default organization is replaced; roles in other
                    // organizations are kept. Example: roles in orgs 1 and 2 with default org 2
                    // leave the org-1 role and swap the org-2 one.
                    List<OrganizationRoleMaster> currentRoleList = user.OrganizationRoleMaster.ToList();
                    var existingRole = currentRoleList.FirstOrDefault(role => role.OrganizationId == userVM.DefaultOrganization);
                    if (existingRole != null)
                    {
                        currentRoleList.Remove(existingRole);
                    }
                    currentRoleList.Add(selectedRole);
                    user.OrganizationRoleMaster = currentRoleList;
                    // CurrentRole is the role selected for the default organization.
                    user.CurrentRole = (short)roleId;

                    user.IsLoginRequired = userVM.IsLoginRequired;
                    user.IsEnableLuminometerPin = userVM.IsEnableLuminometerPin;
                    user.UserPreferences.PreferredLocale = userVM.UserPreferences.PreferredLocale;
                    user.UserPreferences.LastEditedBy = editedBy;
                    user.UserPreferences.LastEditDate = DateTime.UtcNow;
                    user.PreferencesSet = userVM.PreferencesSet;

                    // A null PlantIds leaves all location mappings untouched.
                    if (PlantIds != null)
                    {
                        // Removes mappings absent from PlantIds, but only those inside
                        // locationFilterId. Example: existing {1,2,5}, PlantIds {1,3}, filter
                        // {1,2,3} removes 2 and keeps 5.
                        context.EntityLocationMapping.RemoveRange(context.EntityLocationMapping.Where(el => el.OrganizationId == user.DefaultOrganization && el.EntityType == (int)LocationMapping.UserWise && el.EntityID == user.UserId && !PlantIds.Contains(el.LocationId) && locationFilterId.Contains(el.LocationId)));

                        // This query reads the database, where the pending removals still exist.
                        // Those ids are not in PlantIds, so the result is unaffected. Continuing
                        // the example, this yields {3}.
                        List<int> newPlantIds = PlantIds.ToList().Except(context.EntityLocationMapping.Where(el => el.OrganizationId == user.DefaultOrganization && el.EntityType == (int)LocationMapping.UserWise && el.EntityID == user.UserId).Select(ex => ex.LocationId).ToList()).ToList();

                        if (newPlantIds != null && newPlantIds.Count > 0)
                        {
                            foreach (var item in newPlantIds)
                            {
                                EntityLocationMapping entityLocation = new EntityLocationMapping();
                                entityLocation.OrganizationId = user.DefaultOrganization;
                                entityLocation.LocationId = item;
                                entityLocation.EntityType = (int)LocationMapping.UserWise;
                                entityLocation.EntityID = user.UserId;
                                entityLocation.PrimaryLocationId = primaryLocation;
                                context.EntityLocationMapping.Add(entityLocation);
                            }
                        }

                        // Saving here commits the removals and inserts, so the per-location query
                        // below sees the new rows.
                        context.SaveChanges();

                        // Brings each selected mapping's PrimaryLocationId to primaryLocation,
                        // saving each changed row as it goes. Rows already matching are skipped by
                        // the query.
                        foreach (var locationId in PlantIds)
                        {
                            var primaryLocationMapping = context.EntityLocationMapping.Where(el => el.OrganizationId == user.DefaultOrganization && el.EntityType == (int)LocationMapping.UserWise && el.EntityID == user.UserId && el.LocationId == locationId && el.PrimaryLocationId != primaryLocation).FirstOrDefault();
                            if (primaryLocationMapping != null)
                            {
                                primaryLocationMapping.PrimaryLocationId = primaryLocation;

                                context.Entry(primaryLocationMapping).State = EntityState.Modified;
                                context.SaveChanges();
                            }
                        }
                    }

                    SamplePlan samplePlan = new SamplePlan();

                    List<int> testPlanIds = new List<int>();
                    // Ids of test plans currently mapped to the user in the user's stored default
                    // organization.
                    var existingTestPlanIds = samplePlan.GetTestPlanAssigntoUser(user.DefaultOrganization, user.UserId);
                    // A null samplePlanIds means every existing assignment is dropped. Otherwise
                    // only those not in the new list are dropped.
                    if (samplePlanIds != null)
                    {
                        testPlanIds = existingTestPlanIds.Where(a => !samplePlanIds.Contains(a)).ToList();
                    }
                    else
                    {
                        testPlanIds = existingTestPlanIds;
                    }

                    TestPlanMaster testPlanMaster = new TestPlanMaster();

                    foreach (var remove in testPlanIds)
                    {
                        // Deletes the user's mapping to the plan and stamps that plan's
                        // LastEditDate. These changes are written by the final SaveChanges.
                        context.TestPlanUserMapping.Remove(context.TestPlanUserMapping.FirstOrDefault(e => e.OrganizationId == userVM.DefaultOrganization && e.UserId == userVM.UserId && e.TestPlanId == remove));
                        testPlanMaster = context.TestPlanMaster.FirstOrDefault(expression => expression.OrganizationId == userVM.DefaultOrganization && expression.TestPlanId == remove);
                        testPlanMaster.LastEditDate = DateTime.UtcNow;
                    }

                    // Strips ids the user already has, so only new assignments are inserted.
                    // Example: existing {4,7} and samplePlanIds {7,9} drop 4 above and insert only
                    // 9.
                    var noChanges = new List<Int32>();
                    if (samplePlanIds != null)
                    {
                        noChanges = existingTestPlanIds.Where(a => samplePlanIds.Contains(a)).ToList();
                        foreach (var noChange in noChanges)
                        {
                            samplePlanIds = samplePlanIds.Where(a => a != noChange).ToArray();
                        }
                    }

                    if (samplePlanIds != null && samplePlanIds.Length > 0)
                    {
                        // Insertion is handed to SamplePlan with the remaining new ids only.
                        samplePlan.InsertSamplePlanUserMapping(samplePlanIds, userVM, user.UserId);
                    }

                    // On a status change, every test plan joined to this user gets a fresh
                    // LastEditDate. The join reads saved data, so mappings removed above but not
                    // yet saved are included.
                    if (existingStatus != userVM.Status)
                    {
                        var userWithTestPlan = (from tpm in context.TestPlanMaster
                                                join tpUserMapping in context.TestPlanUserMapping on tpm.TestPlanId equals tpUserMapping.TestPlanId
                                                select new
                                                {
                                                    tpm,
                                                    tpUserMapping
                                                }).Where(tpUserMapping => tpUserMapping.tpUserMapping.UserId == user.UserId).Select(tpm => tpm.tpm).ToList();

                        if (userWithTestPlan.Any())
                        {
                            userWithTestPlan.ForEach(tp => { tp.LastEditDate = DateTime.UtcNow; });
                        }
                    }

                    // Marks the user modified so the save commits its fields along with the
                    // pending role, preference and test plan changes.
                    context.Entry(user).State = EntityState.Modified;
                    context.SaveChanges();
                    return true;
                }

                return false;
            }
        }
    }
}
