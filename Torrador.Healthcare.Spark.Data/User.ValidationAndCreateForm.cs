/*
 * Extends the partial User data class with three Entity Framework queries, each of which opens its
 * own DataModelContainer and disposes it in a finally block. ValidateUser looks up a login name
 * and returns the user's default organization id with a text payload. GetCreateUserDdlData gathers
 * the role and test-plan lists for one organization. UpdateFlagAndStatusResetUserPassword flags a
 * user for a password reset. The methods share no state, and no call order is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Common;
using System.ComponentModel.DataAnnotations;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
namespace Torrador.Healthcare.Spark.Data
{
    public partial class User
    {
        /// <summary>
        /// Returns default(KeyValuePair), with key 0 and a null value, when no user joined to a
        /// default organization matches.
        /// </summary>
        public KeyValuePair<int, string> ValidateUser(string logOnId, string domain)
        {
            KeyValuePair<int, string> userOrganization = new KeyValuePair<int, string>();
            var context = new DataModelContainer();
            try
            {
                // A null or empty domain selects a lookup by login alone that skips users in
                // ResetPassword status. Otherwise the domain name is matched without regard to
                // case, with no status filter.
                if (string.IsNullOrEmpty(domain))
                {
                    var validateUser = context.UserMaster.Where(expression => expression.LoginName == logOnId && expression.Status != (int)UserStatus.ResetPassword);
                    // Joins each user to their default organization. The final OrderBy replaces
                    // the earlier CreatedDate orderings, so the first row is a match with the
                    // lowest status value.
                    var validUser = validateUser.OrderByDescending(expression => expression.CreatedDate).SelectMany(user => context.OrganizationMaster.Where(expression => expression.OrganizationId == user.DefaultOrganization).OrderByDescending(e => e.CreatedDate), (user, organization) => new { organizationId = user.DefaultOrganization, organizationKey = organization.OrganizationKey, organizationName = organization.OrganizationName, userStatus = user.Status, lastLoginDateTime = user.LastLoginDateTime }).OrderBy(e => e.userStatus);
                    var lstDefaultOrg = validUser.ToList();
                    if (lstDefaultOrg.Count > 0)
                    {
                        // The value packs four fields separated by "|". For example, key K1, name
                        // Clinic and status 1 give "K1|Clinic|1|" followed by the last login time.
                        userOrganization = new KeyValuePair<int, string>(lstDefaultOrg[0].organizationId, lstDefaultOrg[0].organizationKey + "|" + lstDefaultOrg[0].organizationName + "|" + lstDefaultOrg[0].userStatus + "|" + lstDefaultOrg[0].lastLoginDateTime);
                    }
                }
                else
                {
                    var validateUser = context.UserMaster.Where(expression => expression.LoginName == logOnId && expression.DomainName.ToLower() == domain.ToLower());
                    // On the domain path, the value holds only the organization key. Rows are
                    // unordered, so with several matches the row taken is up to the database.
                    var validUser = validateUser.SelectMany(user => context.OrganizationMaster.Where(expression => expression.OrganizationId == user.DefaultOrganization), (user, organization) => new { organizationId = user.DefaultOrganization, organizationKey = organization.OrganizationKey });
                    var lstvalidUser = validUser.ToList();
                    if (lstvalidUser.Count > 0)
                    {
                        userOrganization = new KeyValuePair<int, string>(lstvalidUser[0].organizationId, lstvalidUser[0].organizationKey);
                    }
                }
            }
            finally
            {
                if (context != null)
                    context.Dispose();
            }
            return userOrganization;
        }

        /// <summary>
        /// GetCreateUserDdlData - Initial data for page load for Create and Detail User
        /// </summary>
        public CreateDDlEntity GetCreateUserDdlData(int organizationId)
        {
            var context = new DataModelContainer();
            try
            {
                // Entities are projected into plain pairs before the context is disposed, so no
                // navigation loading is needed.
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;
                var createDDlEntity = new CreateDDlEntity();

                createDDlEntity.OrganizationRoles = new List<KeyValuePair<short, string>>();
                createDDlEntity.SamplePlans = new List<KeyValuePair<int, string>>();
                // Keeps roles whose RoleLevel is at or above ClientSuperAdmin, sorted by name in
                // the database. AsEnumerable moves the pair construction into memory. The key is
                // the role level, so roles that share a level give equal keys.
                createDDlEntity.OrganizationRoles = context.OrganizationRoleMaster.Where(exp => exp.OrganizationId == organizationId && exp.RoleLevel>=(int)RoleLevel.ClientSuperAdmin).OrderBy(ex => ex.RoleName).AsEnumerable().Select(exp => new KeyValuePair<short, string>(exp.RoleLevel,exp.RoleName)).ToList();
                // Returns the organization's active test plans except plan id 1, in no set order.
                createDDlEntity.SamplePlans = context.TestPlanMaster.Where((expression) => expression.OrganizationId == organizationId && expression.TestPlanId != 1 && expression.Status == (int)TestPlanStatus.Active).AsEnumerable().Select(exp => new KeyValuePair<int, string>(exp.TestPlanId, exp.TestPlanName)).ToList();
                return createDDlEntity;
            }
            finally
            {
                if (context != null)
                    context.Dispose();
            }
        }

        /// <summary>
        /// UpdateFlagAndStatusResetUserPassword
        /// </summary>
        public bool UpdateFlagAndStatusResetUserPassword(int userId)
        {
            bool isResetPasswordUpdated = false;
            var context = new DataModelContainer();
            try
            {
                // A user already in ResetPassword status does not match, so the method returns
                // false for that user and for an unknown id.
                var users = from user in context.UserMaster.Where(expression => expression.UserId == userId && expression.Status != (int)UserStatus.ResetPassword)
                            select user;

                List<UserMaster> lstUsers = users.ToList();
                if (lstUsers.Count > 0)
                {
                    UserMaster user = lstUsers[0];

                    user.ResetPassword = true;
                    // The flag is set and the status becomes Active, so a later call for the same
                    // user still matches.
                    user.Status = (short)UserStatus.Active;
                    context.Entry(user).State = EntityState.Modified;
                    context.SaveChanges();
                    // This is reached only after SaveChanges succeeds. An exception propagates
                    // once the context is disposed.
                    isResetPasswordUpdated = true;
                }
            }
            finally
            {
                if (context != null)
                    context.Dispose();
            }

            return isResetPasswordUpdated;
        }
    }
}
