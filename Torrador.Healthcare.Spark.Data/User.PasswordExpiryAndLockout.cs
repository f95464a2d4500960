/*
 * Reads and updates user accounts for password expiry and login lockout. Each method opens and
 * disposes its own DataModelContainer, so no context is shared between calls. Password age is
 * measured from LastChangePasswordDate against a six-month limit. One method lists emails of users
 * not yet notified whose password is within fifteen days of that limit or past it, and another
 * marks users past it as Locked. The rest read a login's status, list active administrator ids,
 * and clear recorded failed logins.
 */
using Torrador.Healthcare.Spark.Common.Logging;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Transactions;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// Provides functionality to add / update / delete / retrieve data for user in database.
    /// </summary>
    #region User
    public partial class User
    {
        public List<string> GetUsersForIntimationPasswordExpiry( )
        {
            using ( DataModelContainer dbContext = new DataModelContainer( ) )
            {

                var dateToday = DateTime.UtcNow.Date;
                // Only rows with a change date and no earlier notification are fetched here; the
                // month arithmetic is applied in memory after ToList.
                var userCollection = dbContext.UserMaster.Where( user => user.LastChangePasswordDate.HasValue
                                                                          && ( !user.IsUserNotifiedForPasswordExpiry ) )
                                            .Select( user => new
                                            {
                                                Email = user.Email,
                                                LastChangePasswordDate = user.LastChangePasswordDate

                                            } ).ToList( );

                // Example: a change date of 1 Jan gives a threshold of 1 Jul minus 15 days, which
                // is 16 Jun, so the user is included from 17 Jun onward. There is no upper bound,
                // so already expired users stay in the list.
                userCollection = userCollection.Where( expression => dateToday > expression.LastChangePasswordDate.Value.AddMonths( 6 ).AddDays( -15 ).Date ).ToList( );

                List<string> emails = new List<string>( );
                userCollection.ForEach( expression => emails.Add( expression.Email ) );

                return emails;
            }
        }

        /// <summary>
        /// get list of active admi users
        /// </summary>
        /// <returns>list of admin user ids</returns>
        public List<int> GetActiveAdminUsers( )
        {
            List<int> adminUserIds = new List<int>( );
            using ( DataModelContainer dbContext = new DataModelContainer( ) )
            {
                // Accounts whose first name is "Default" are excluded; status and role are
                // compared as short codes of the Common enums.
                var list = dbContext.UserMaster.Where( user => user.FirstName != "Default" && user.Status == ( short ) Common.UserStatus.Active
                    && user.CurrentRole == ( short ) Common.RoleId.Administrator )
                    .Select( user => new
                    {
                        user.UserId

                    } ).ToList( );

                list.ForEach( x => adminUserIds.Add( x.UserId ) );
            }

            return adminUserIds;
        }

        /// <summary>
        /// Method used to get user status by login name
        /// </summary>
        /// <param name="logOnId"></param>
        /// <returns></returns>
        public Int16 GetUserStatus( string logOnId )
        {
            using ( DataModelContainer dbContext = new DataModelContainer( ) )
            {
                Int16 result = 0;
                // When several rows share a login name, the most recently created one decides the
                // status; 0 is returned when none matches.
                UserMaster currentUser = dbContext.UserMaster.OrderByDescending( expression => expression.CreatedDate ).FirstOrDefault( expression => expression.LoginName == logOnId );
                if ( currentUser != null )
                {
                    result = currentUser.Status;
                }
                return result;
            }
        }

        /// <summary>
        /// Method to lock the user if password is expired
        /// </summary>
        public void LockUserForPasswordExpired( )
        {
            using ( DataModelContainer dbContext = new DataModelContainer( ) )
            {
                // The limit keeps the time of day, so a run at 15 Jul 10:00 locks passwords
                // changed before 15 Jan 10:00. Users who are already locked are matched and marked
                // again.
                var dateLimit = DateTime.UtcNow.AddMonths( -6 );
                var userMasterList = dbContext.UserMaster.Where( user => user.LastChangePasswordDate.HasValue && user.LastChangePasswordDate.Value < dateLimit );
                var userMasterListFiltered = userMasterList.ToList( );

                foreach ( UserMaster u in userMasterListFiltered )
                {
                    u.Status = ( Int16 ) Common.UserStatus.Locked;

                    dbContext.Entry( u ).State = EntityState.Modified;

                    // Saving inside the loop commits each lock on its own, so an exception partway
                    // leaves the earlier users locked.
                    dbContext.SaveChanges( );
                }
            }
        }

        /// <summary>
        /// Remove failed attempts for the user based on login id
        /// </summary>
        /// <param name="loginName"></param>
        /// <returns></returns>
        public bool RemoveInvalidAttempts( string loginName )
        {
            using ( DataModelContainer dataBaseModel = new DataModelContainer( ) )
            {
                var attempts = dataBaseModel.FailedLoginAttempts.Where( expression => expression.LoginName == loginName );
                foreach ( FailedLoginAttempts attempt in attempts )
                {
                    dataBaseModel.FailedLoginAttempts.Remove( attempt );
                }
                // One SaveChanges deletes every matched attempt; true is returned even when no
                // attempts existed.
                dataBaseModel.SaveChanges( );

                return true;
            }
        }
    }

    #endregion User
}
