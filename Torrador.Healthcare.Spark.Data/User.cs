/*
 * Stores and queries user accounts and failed sign-in records. Each method opens its own
 * DataModelContainer context and disposes of it before returning, so no state is shared between
 * calls. Add keeps only those requested roles that belong to the user's default organization. The
 * duplicate checks skip users whose status is Deleted, and given a nonzero user ID they skip that
 * user too. Failed-attempt records are added, counted by attempt type, and removed for each login
 * name and organization.
 */
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// UserRepository Class
    /// </summary>
    public partial class User 
    {
        /// <summary>
        /// Add
        /// </summary>
        /// <param name="userObject">userObject</param>
        /// <returns>userId</returns>
        public int Add(UserMaster userObject)
        {
            using (DataModelContainer dbConObj = new DataModelContainer())
            {
                var organizationRoles = dbConObj.OrganizationRoleMaster.Where(role => role.OrganizationId == userObject.DefaultOrganization);
                // Loading the default organization's roles into memory lets the next join run in
                // LINQ to Objects against the caller's in-memory role list.
                List<OrganizationRoleMaster> defaultOrganizationRoleMaster = organizationRoles.ToList();
                // The join on RoleId keeps the role entities loaded from the database, not the
                // caller's objects, and drops any requested role outside the default organization.
                // For example, if the organization has roles 1, 2 and 3 and the user asks for 2
                // and 5, only role 2 remains.
                List<OrganizationRoleMaster> organizationRoleMasterFinal = defaultOrganizationRoleMaster.Join(userObject.OrganizationRoleMaster, role => role.RoleId, userRole => userRole.RoleId, (role, userRole) => role).ToList();
                userObject.OrganizationRoleMaster = organizationRoleMasterFinal;
                userObject = dbConObj.UserMaster.Add(userObject);
                dbConObj.SaveChanges();
                // UserId is read only after SaveChanges, so any key the store generates has been
                // written back by then.
                return userObject.UserId;
            }
        }

        /// <summary>
        /// To add unsuccesful login attempts
        /// </summary>
        /// <param name="failedAttempt"></param>
        public void AddFailedAttempt(FailedLoginAttempts failedAttempt)
        {
            using (DataModelContainer dbConObj = new DataModelContainer())
            {
                dbConObj.FailedLoginAttempts.Add(failedAttempt);
                dbConObj.SaveChanges();
            }
        }

        /// <summary>
        /// To check duplicate email id
        /// </summary>
        /// <param name="emailId"></param>
        /// <param name="userId">User ID.</param>
        public bool CheckDuplicateEmailId(string emailId, int userId)
        {
            // A null email never counts as a duplicate, and no query is run.
            if (emailId == null)
            {
                return false;
            }
            else
            {
                using (DataModelContainer dbConObj = new DataModelContainer())
                {
                    if (userId == 0)
                    {
                        // A userId of 0 stands for a user not yet saved, so any non-deleted user
                        // with an equal email counts as a duplicate.
                        if (dbConObj.UserMaster.Where(x => x.Status != (short)UserStatus.Deleted).Count(expression => string.Compare(expression.Email, emailId) == 0) > 0)
                        {
                            return true;
                        }
                    }

                    if (userId != 0)
                    {
                        // For an existing user, that user's own row is left out, so saving a
                        // record without changing its email does not report a clash.
                        if (dbConObj.UserMaster.Where(x => x.Status != (short)UserStatus.Deleted).Count(expression => string.Compare(expression.Email, emailId) == 0 && expression.UserId != userId) > 0)
                        {
                            return true;
                        }
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// CheckDuplicate
        /// </summary>
        /// <param name="logOnName"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool CheckDuplicateLogOnName(string logOnName, int userId)
        {
            using (DataModelContainer dbConObj = new DataModelContainer())
            {
                if (userId == 0)
                {
                    // Both sides are lowercased, so "Admin" and "admin" count as the same login
                    // name; here any non-deleted match is a duplicate.
                    if (dbConObj.UserMaster.Where(x => x.Status != (short)UserStatus.Deleted).Any(expression => expression.LoginName.ToLower() == logOnName.ToLower()))
                    {
                        return true;
                    }
                }

                if (userId != 0)
                {
                    // As with email, the user being edited is left out, so it can keep its own
                    // login name.
                    if (dbConObj.UserMaster.Where(x => x.Status != (short)UserStatus.Deleted).Any(expression => expression.LoginName.ToLower() == logOnName.ToLower() && expression.UserId != userId))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Get total failed logon attempts
        /// </summary>
        /// <param name="logOnId"></param>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public int CheckFailedLogOnCount(string logOnId, int organizationId)
        {
            using (DataModelContainer dbConObj = new DataModelContainer())
            {
                //To get the Failed attempts count as per constants.cs with id=1 (Invalid login attempts)
                List<FailedLoginAttempts> failedAttemptsAll = dbConObj.FailedLoginAttempts.Where(expresion => expresion.LoginName == logOnId && expresion.AttemptType == (int)AttemptType.Fail).Where(failed => failed.OrganizationId == organizationId).ToList<FailedLoginAttempts>();
                // The matching rows are loaded and counted in memory. Only Fail attempts are
                // included, so forgot-password attempts do not add to this total. With no rows the
                // count is zero.
                return failedAttemptsAll.Count();
            }
        }

        /// <summary>
        /// Get total failed logon attempts for Forgot Password
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public int CheckFailedLogOnCountForForgotPassword(string loginName, int organizationId)
        {
            using (DataModelContainer dbConObj = new DataModelContainer())
            {
                // To get the Failed attempts count as per constants.cs with id=2 (Forgot password attempts)
                List<FailedLoginAttempts> failedAttemptsAll = dbConObj.FailedLoginAttempts.Where(expresion => expresion.LoginName == loginName && expresion.AttemptType == (int)AttemptType.Forgot).Where(failed => failed.OrganizationId == organizationId).ToList<FailedLoginAttempts>();
                // This counts only Forgot attempts for the same login and organization, so
                // forgot-password attempts are tallied apart from sign-in failures.
                return failedAttemptsAll.Count();
            }
        }

        /// <summary>
        /// Delete Failed login attempts records
        /// </summary>
        /// <param name="logOnId">LogOn Id</param>
        /// <param name="organizationId">Organization ID.</param>
        /// <returns></returns>
        public bool DeleteFailedAttempt(string logOnId, int organizationId)
        {
            var blnStatus = false;
            using (DataModelContainer dbConObj = new DataModelContainer())
            {
                // No AttemptType filter is applied here, so both Fail and Forgot records for this
                // login and organization are removed.
                List<FailedLoginAttempts> failedAttemptsAll = dbConObj.FailedLoginAttempts.Where(expresion => expresion.LoginName == logOnId).Where(failed => failed.OrganizationId == organizationId).ToList<FailedLoginAttempts>();
                foreach (FailedLoginAttempts failed in failedAttemptsAll)
                {
                    dbConObj.FailedLoginAttempts.Remove(failed);
                    // SaveChanges runs inside the loop, so each removal is committed on its own.
                    // If an exception occurs partway, the removals before it stay saved.
                    dbConObj.SaveChanges();
                    blnStatus = true;
                }
            }

            // The result is true when at least one record was removed and false when none matched.
            return blnStatus;
        }
    }
}
