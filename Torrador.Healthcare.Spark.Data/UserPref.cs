/*
 * Reads and writes per-user preference rows and the matching UserMaster row, with each method
 * opening its own DataModelContainer and disposing it before it returns, so no state is shared
 * between calls. The two write methods save the preference row first and then update the user row
 * in a second SaveChanges, so a failure in the second step leaves the first already stored. The
 * read methods find a user by id or login name and follow its DefaultOrganization to the
 * organization tables for the strong-password flag and the locale.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using System.Collections.Generic;
    using System.Linq;
    using Torrador.Healthcare.Spark.Entities;
    using Model;

    public partial class UserPref
    {
        /// <summary>
        /// AddUserPreferences
        /// </summary>
        /// <param name="userPreferences">UserPreferences</param>
        /// <param name="pin">pin</param>
        /// <param name="firstname">first name</param>
        /// <param name="lastname">last name</param>
        /// <param name="PreferencesSet">preferences set</param>
        public void AddUserPreferences(UserPreferences userPreferences, int? pin, string firstname, string lastname, bool PreferencesSet)
        {
            using (var context = new DataModelContainer())
            {
                context.UserPreferences.Add(userPreferences);
                // The preference row is stored here, before the user lookup, so if no UserMaster
                // row has this UserId the null user makes the next assignment throw with the
                // preferences already saved.
                context.SaveChanges();
                var user = context.UserMaster.Where(expression => expression.UserId == userPreferences.UserId).FirstOrDefault();
                user.Pin = pin;
                user.FirstName = firstname;
                user.LastName = lastname;
                user.PreferencesSet = PreferencesSet;
                // The user's creation audit fields are taken from the preferences object rather
                // than from separate parameters.
                user.CreatedDate = userPreferences.CreatedDate;
                user.CreatedBy = userPreferences.CreatedBy;
                context.UserMaster.Add(user);
                // Add marks the already tracked user as Added, and this line switches it to
                // Modified so SaveChanges issues an update of every column instead of an insert.
                context.Entry(user).State = System.Data.Entity.EntityState.Modified;
                context.SaveChanges();
                return;
            }
        }

        /// <summary>
        /// Gets Password type
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns>boolean</returns>
        public bool GetPasswordType(int userId)
        {
            using (var context = new DataModelContainer())
            {
                // The inner query yields the user's DefaultOrganization, so configuration rows are
                // filtered by that organization in a single database query.
                var orgList = context.OrganizationConfiguration.Where(organization => organization.OrganizationId == context.UserMaster.Where(user => user.UserId == userId).Select(user => user.DefaultOrganization).FirstOrDefault()).ToList();

                // ToList never returns null, so only the count decides; when several configuration
                // rows match, the first one decides.
                if (orgList != null && orgList.Count > 0)
                {
                    return orgList.FirstOrDefault().RequireStrongPassword;
                }

                // Defaults to requiring a strong password, for example when the user id is unknown
                // or the organization has no configuration row.
                return true;
            }
        }

        /// <summary>
        /// Gets User preferences
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns>user preferences</returns>
        public UserPreferences GetUserPreferences(int userId)
        {
            using (var context = new DataModelContainer())
            {
                // Only these six columns are read; the rows are materialized here and then copied
                // into new UserPreferences objects, so LastEditDate and LastEditedBy stay at their
                // defaults in the result.
                var userPreferences = (from expression in context.UserPreferences
                                       where expression.UserId == userId
                                       select new
                                       {
                                           UserId = expression.UserId,
                                           SecretQuestion = expression.SecretQuestion,
                                           SecretAnswer = expression.SecretAnswer,
                                           PreferredLocale = expression.PreferredLocale,
                                           CreatedBy = expression.CreatedBy,
                                           CreatedDate = expression.CreatedDate
                                       }).ToList();
                IEnumerable<UserPreferences> resultData = from x in userPreferences
                    select new UserPreferences()
                    {
                        UserId = x.UserId,
                        SecretQuestion = x.SecretQuestion,
                        SecretAnswer = x.SecretAnswer,
                        PreferredLocale = x.PreferredLocale,
                        CreatedBy = x.CreatedBy,
                        CreatedDate = x.CreatedDate
                    };
                // Returns null when the user has no preference row, and the first one when there
                // are several.
                return resultData.FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets User preferences
        /// </summary>
        /// <param name="loginName">user name</param>
        /// <returns>user preferences</returns>
        public UserPreferences GetUserPreferencesByLoginName(string loginName)
        {
            using (var context = new DataModelContainer())
            {
                var filteredUsers = context.UserMaster.Where(user => user.LoginName == loginName);
                // The cross join followed by the UserId filter acts as an inner join between the
                // matching users and their preference rows.
                var joinedTable =
                    filteredUsers.SelectMany(
                                            filteredUser => context.UserPreferences, 
                                            (filteredUser, preferences) => new { filteredUser, preferences });
                var userPreferences =
                    joinedTable.Where(h => h.preferences.UserId == h.filteredUser.UserId)
                              .Select(h => h.preferences)
                              .FirstOrDefault();
                // Null when the login name is unknown or the user has no preferences; the returned
                // entity comes from a context that is disposed on return.
                return userPreferences;
            }
        }

        /// <summary>
        /// Updates User pins
        /// </summary>
        /// <param name="userPreferences">user preferences</param>
        /// <param name="Pin">pin</param>
        /// <param name="firstName">first name</param>
        /// <param name="lastName">last name</param>
        /// <param name="PreferencesSet">preferences set</param>
        public void UpdateUserPreferences(UserPreferences userPreferences, int? Pin, string firstName, string lastName, bool PreferencesSet)
        {
            using (var context = new DataModelContainer())
            {
                // The row is tracked by this context, so the plain SaveChanges below writes the
                // edited fields; if no row exists, the next line throws before anything is saved.
                var preferences = context.UserPreferences.Where(expression => expression.UserId == userPreferences.UserId).FirstOrDefault();
                preferences.PreferredLocale = userPreferences.PreferredLocale;
                preferences.SecretAnswer = userPreferences.SecretAnswer;
                preferences.LastEditDate = userPreferences.LastEditDate;
                preferences.LastEditedBy = userPreferences.LastEditedBy;
                // CreatedBy and CreatedDate are left unchanged on update.
                preferences.SecretQuestion = userPreferences.SecretQuestion;
                context.SaveChanges();
                var user = context.UserMaster.Where(expression => expression.UserId == userPreferences.UserId).FirstOrDefault();
                user.Pin = Pin;
                user.FirstName = firstName;
                user.LastName = lastName;
                user.PreferencesSet = PreferencesSet;             
                // Same Add-then-Modified sequence as in AddUserPreferences, but the user's
                // creation fields are not touched here.
                context.UserMaster.Add(user);
                context.Entry(user).State = System.Data.Entity.EntityState.Modified;
                context.SaveChanges();
                return;
            }
        }

        /// <summary>
        /// Gets User pins
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns>user pin</returns>
        public int? GetUserPinCode(int userId)
        {
            using (var context = new DataModelContainer())
            {
                var user = context.UserMaster.Where(expression => expression.UserId == userId).FirstOrDefault();
                // Throws when no user has this id; returns null when the user exists but has no
                // pin.
                return user.Pin;
            }
        }

        /// <summary>
        /// Gets Organization Locale
        /// </summary>
        /// <param name="loginName">login name</param>
        /// <returns>locale</returns>
        public string GetOrganizationLocale(string loginName)
        {
            using (var context = new DataModelContainer())
            {
                // This initial value is always overwritten by the query result below.
                string orgLocale = string.Empty;
                string defaultLocale = "en-us";
                var filteredUsers = context.UserMaster.Where(user => user.LoginName == loginName);
                var joinedTable =
                    filteredUsers.SelectMany(filteredUser => context.OrganizationMaster, 
                                                       (filteredUser, locale) => new { filteredUser, locale });
                // Pairs the user with the organization whose id equals the user's
                // DefaultOrganization and takes that organization's locale.
                orgLocale = joinedTable.Where(h => h.locale.OrganizationId == h.filteredUser.DefaultOrganization)
                                        .Select(h => h.locale.OrganizationLocale)
                                        .FirstOrDefault();
                // Only null falls back to "en-us", for example an unknown login name or a user
                // with no matching organization; an empty locale string is returned as it is.
                if (orgLocale == null)
                {
                    return defaultLocale;
                }
                else
                {
                    return orgLocale;
                }
            }
        }
    }
}
