/*
 * Updates stored user records: their status, password, password-change bookkeeping, last log-on
 * time and password-expiry notice flag. Each method opens its own DataModelContainer, looks up
 * UserMaster rows by id, log-on name or email, changes a few fields and saves. The methods share a
 * set of flags on the same row. Delete (when a password is supplied) and
 * UpdateLastChangePasswordDate set ResetPassword true, while UpdatePassword, SavePassword and
 * ResetLastChangePasswordDate set it false. UpdateUserNotifiedPasswordExpiry sets
 * IsUserNotifiedForPasswordExpiry, and UpdatePassword and SavePassword clear it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Common;
using System.Data.Entity;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class User
    {

        /// <summary>
        /// Update user profile in database
        /// </summary>
        public bool Delete(IList<UserMaster> userMasterList, int editedBy)
        {
            // Despite its name, this sets each row's Status to whatever status the matching input
            // entry carries. All rows share one context, so everything is written by the single
            // SaveChanges after the loop.
            using (DataModelContainer context = new DataModelContainer())
            {
                try
                {
                    foreach (UserMaster userM in userMasterList)
                    {
                        // Rows are matched by UserId alone. An input id with no stored row is
                        // skipped silently. Only the input's Status, Password and LoginName are
                        // used.
                        UserMaster userMaster = context.UserMaster.FirstOrDefault(expression => expression.UserId == userM.UserId);
                        if (userMaster != null)
                        {
                            userMaster.Status = userM.Status;
                            userMaster.LastEditDate = DateTime.UtcNow;
                            userMaster.LastEditedBy = editedBy;

                            // A supplied password is encrypted before it is stored, and
                            // ResetPassword is set true. The lockout is cleared by the input's
                            // LoginName, not the stored one.
                            if (userM.Password != null)
                            {
                                string password = EncryptionHelper.Encrypt(userM.Password);
                                userMaster.Password = password;
                                userMaster.ResetPassword = true;
                                //Remove the user lockout
                                RemoveInvalidAttempts(userM.LoginName);
                            }

                            // Marking the entry Modified makes Entity Framework write every column
                            // of the row, not just the ones changed above.
                            context.Entry(userMaster).State = System.Data.Entity.EntityState.Modified;
                        }
                    }
                    context.SaveChanges();
                    return true;
                }
                catch (Exception ex)
                {
                    // Callers receive a plain Exception that carries only the original message.
                    throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// Stores the password string exactly as given; unlike Delete, it does no encryption here.
        /// It also clears ResetPassword and the expiry-notice flag and stamps the change date in
        /// UTC. Returns false when no row has this id.
        /// </summary>
        public bool UpdatePassword(int userId, string password)
        {
            using (var context = new DataModelContainer())
            {
                UserMaster userMaster = context.UserMaster.FirstOrDefault(expression => expression.UserId == userId);
                if (userMaster != null)
                {
                    userMaster.Password = password;
                    userMaster.ResetPassword = false;
                    userMaster.LastChangePasswordDate = DateTime.UtcNow;
                    userMaster.IsUserNotifiedForPasswordExpiry = false;
                    context.Entry(userMaster).State = System.Data.Entity.EntityState.Modified;
                    context.SaveChanges();
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Does the same as UpdatePassword, and also clears PreferencesSet on the row.
        /// </summary>
        public bool SavePassword(int userId, string password)
        {
            using (var context = new DataModelContainer())
            {
                UserMaster userMaster = context.UserMaster.FirstOrDefault(expression => expression.UserId == userId);
                if (userMaster != null)
                {
                    userMaster.Password = password;
                    userMaster.ResetPassword = false;
                    userMaster.PreferencesSet = false;
                    userMaster.LastChangePasswordDate = DateTime.UtcNow;
                    userMaster.IsUserNotifiedForPasswordExpiry = false;
                    context.Entry(userMaster).State = System.Data.Entity.EntityState.Modified;
                    context.SaveChanges();
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Stamps the change date with the current UTC time but sets ResetPassword true, the
        /// reverse of what UpdatePassword does with that flag.
        /// </summary>
        public bool UpdateLastChangePasswordDate(int userId)
        {
            using (var context = new DataModelContainer())
            {
                UserMaster userMaster = context.UserMaster.FirstOrDefault(expression => expression.UserId == userId);
                if (userMaster != null)
                {
                    userMaster.LastChangePasswordDate = DateTime.UtcNow;
                    userMaster.ResetPassword = true;
                    context.Entry(userMaster).State = System.Data.Entity.EntityState.Modified;
                    context.SaveChanges();
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Writes the caller's date back as given, so null clears it, and clears ResetPassword.
        /// Nothing is returned, and an unknown id changes nothing.
        /// </summary>
        public void ResetLastChangePasswordDate(int userId, DateTime? lastSetDateTime)
        {
            using (var context = new DataModelContainer())
            {
                UserMaster userMaster = context.UserMaster.FirstOrDefault(expression => expression.UserId == userId);
                if (userMaster != null)
                {
                    userMaster.LastChangePasswordDate = lastSetDateTime;
                    userMaster.ResetPassword = false;
                    context.Entry(userMaster).State = System.Data.Entity.EntityState.Modified;
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Records a log-on (UTC) of the active user with this log-on name, once its details are
        /// read for the session (which keeps the one before), so the next one is no first log-on
        /// (ValidateUser).
        /// </summary>
        public void UpdateLastLoginDateTime(string logOnId)
        {
            using (var context = new DataModelContainer())
            {
                // Only an Active row matches. The row is tracked by this context, so SaveChanges
                // picks up the new time without the entry being marked Modified.
                var userMaster = context.UserMaster.FirstOrDefault(user => user.LoginName == logOnId && user.Status == (int)UserStatus.Active);
                if (userMaster != null)
                {
                    userMaster.LastLoginDateTime = DateTime.UtcNow;
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// To disable User, use this method.
        /// </summary>
        public bool UpdateStatus(string logOnId, short status)
        {
            bool result = false;
            using (var context = new DataModelContainer())
            {
                // Deleted rows are excluded. If several rows share the log-on name, the first one
                // returned is changed, and with no ordering the database decides which one that
                // is. Any short value is accepted as the new status.
                var data = (from user in context.UserMaster
                            where user.LoginName == logOnId && user.Status != (int)UserStatus.Deleted
                            select user).ToList();

                if (data.Count > 0)
                {
                    var userMaster = data[0];
                    userMaster.Status = status;

                    context.Entry(userMaster).State = System.Data.Entity.EntityState.Modified;
                    context.SaveChanges();
                    result = true;
                }
            }

            return result;
        }

        public void UpdateUserNotifiedPasswordExpiry(List<string> emails)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Each email is saved on its own, so emails already handled stay flagged if a
                // later save throws. Unknown emails are skipped. Only the first row matching an
                // email is flagged.
                foreach (var email in emails)
                {
                    UserMaster userMaster = context.UserMaster.Where(x => x.Email == email).FirstOrDefault();
                    if (userMaster == null)
                    {
                        continue;
                    }
                    userMaster.IsUserNotifiedForPasswordExpiry = true;
                    context.Entry(userMaster).State = System.Data.Entity.EntityState.Modified;
                    context.SaveChanges();
                }
            }
        }
    }
}
