/*
 * Reads and writes per-user preferences, including preferred locale and secret question and
 * answer. It converts between the service model UserPreferencesMasterModel and the data type
 * UserPreferences and delegates storage to UserPref. Five of the seven public methods first apply
 * locale and read the organization name from the parameters dictionary via KeyValueExtractor, so
 * failures are logged under that organization. Every failure goes through
 * ExceptionManager.LogException, with a resource message as fallback, and is rethrown after the
 * try/catch. The rethrow is a FaultException, except in UpdateUserPreferences and
 * SaveSelectedColumnsData, which raise a WebFaultException with HTTP 400 and a MessageDetail body.
 */
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Net;

namespace Torrador.Healthcare.Spark.Business
{
    public class UserPreferencesService : IUserPreferencesService
    {
        /// <summary>
        /// Carries the failure message from a catch block or validation step to the throw check at
        /// the end of each method. Any non-empty value at that point turns into a fault instead of
        /// a return value.
        /// </summary>
        private string exceptionMessage = string.Empty;
        /// <summary>
        /// To Add the UserPreferences
        /// </summary>
        /// <param name="userPreferences">UserPreferences Model</param>
        /// <param name="Pin">Pin Number if exists</param>
        /// <param name="FirstName">FirstName of the user</param>
        /// <param name="LastName">LastName of the user</param>
        /// <param name="PreferencesSet">Flag to indicate user preference set or not</param>
        /// <param name="parameters">Locale parameters like PreferredLocale</param>
        /// <returns>Returns true if success else false</returns>
        public bool AddUserPreferences(UserPreferencesMasterModel userPreferences, int? Pin, string FirstName,
            string LastName, bool PreferencesSet, Dictionary<string, string> parameters)
        {
            string organizationName = string.Empty;
            bool status = false;
            try
            {
                // Locale and organization name are read first so that any later exception is
                // logged under the caller's organization.
                KeyValueExtractor.SetLocaleInformation(parameters);
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                // Stamps the creation time in UTC on the incoming model before it is copied, so
                // the data object built below carries it.
                userPreferences.CreatedDate = System.DateTime.UtcNow;
                if (userPreferences != null)
                {
                    // UserPref takes the data type, so the model is converted first; Pin, the
                    // names and the PreferencesSet flag travel as separate arguments.
                    UserPreferences userPredata = UserPreferenceModelToEF(userPreferences);
                    UserPref data = new UserPref();
                    data.AddUserPreferences(userPredata, Pin, FirstName, LastName, PreferencesSet);
                    // Success means the data call returned without throwing. A failing data call
                    // leaves status false, but the method then ends in a FaultException rather
                    // than returning false.
                    status = true;
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "User.AddUserPreferences");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.User_AddUserPreferences;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return status;
        }

        /// <summary>
        /// Get the PasswordType
        /// </summary>
        /// <param name="userId">UserId of the user</param>
        /// <param name="parameters">Locale parameters like PreferredLocale</param>
        /// <returns>Returns true/false, true indicates SecretQuestion, false indicates PIN</returns>
        public bool GetPasswordType(int userId, Dictionary<string, string> parameters)
        {
            string organizationName = string.Empty;
            try
            {
                KeyValueExtractor.SetLocaleInformation(parameters);
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);
                // Returns the data layer's answer directly. The false after the catch is reached
                // only if an exception occurred and both the logged message and the resource text
                // were empty.
                return new UserPref().GetPasswordType(userId);
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "User.GetPasswordType");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.User_GetPasswordType;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return false;
        }

        /// <summary>
        /// Get the UserPreferences
        /// </summary>
        /// <param name="userId">UserId of the user</param>
        /// <param name="parameters">Locale parameters like PreferredLocale</param>
        /// <returns>Returns UserPreference model for success else null</returns>
        public UserPreferencesMasterModel GetUserPreferences(int userId, Dictionary<string, string> parameters)
        {
            string organizationName = string.Empty;
            try
            {
                KeyValueExtractor.SetLocaleInformation(parameters);
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                var userPreferenceData = new UserPref().GetUserPreferences(userId);
                // A missing record skips conversion and falls through to return null, which is the
                // not-found result when no exception occurred.
                if (userPreferenceData != null)
                {
                    return UserPreferencesEFToModel(userPreferenceData);
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "User.GetUserPreferences");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.User_GetUserPreferences;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return null;
        }

        /// <summary>
        /// To Get the User Preferneces By LoginName
        /// </summary>
        /// <param name="loginName">LoginName of the User</param>
        /// <param name="parameters">Organization Name and Locale Information</param>
        /// <returns>Returns the UserPreferenceModel if success else null</returns>
        public UserPreferencesMasterModel GetUserPreferencesByLoginName(string loginName, Dictionary<string, string> parameters)
        {
            string organizationName = string.Empty;
            try
            {
                KeyValueExtractor.SetLocaleInformation(parameters);
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                // Same flow as GetUserPreferences but keyed by login name, and it shares the
                // User_GetUserPreferences fallback message.
                var userPreferenceData = new UserPref().GetUserPreferencesByLoginName(loginName);
                if (userPreferenceData != null)
                {
                    return UserPreferencesEFToModel(userPreferenceData);
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "User.GetUserPreferencesByLoginName");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.User_GetUserPreferences;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return null;
        }

        /// <summary>
        /// To Update the UserPreferences
        /// </summary>
        /// <param name="userPreferences">UserPreferences Model</param>
        /// <param name="Pin">Pin Number if exists</param>
        /// <param name="FirstName">FirstName of the user</param>
        /// <param name="LastName">LastName of the user</param>
        /// <param name="PreferencesSet">Flag to indicate user preference set or not</param>
        /// <param name="parameters">Locale parameters like PreferredLocale</param>
        /// <returns>Returns true if success else false</returns>
        public bool UpdateUserPreferences(UserPreferencesMasterModel userPreferences, int? Pin, string FirstName, string LastName,
            bool PreferencesSet, Dictionary<string, string> parameters)
        {
            string organizationName = string.Empty;
            bool status = false;
            try
            {
                KeyValueExtractor.SetLocaleInformation(parameters);
                organizationName = KeyValueExtractor.GetOrganizationNameParameter(parameters);

                // The edit time is stamped in UTC before validation, so the caller's model gets it
                // even when the names are rejected.
                userPreferences.LastEditDate = System.DateTime.UtcNow;
                // Both names are required. A null or empty first or last name sets the error
                // message without touching the data layer. For example, FirstName "Ann" with
                // LastName "" yields the DataMigration_EmptyValue text followed by ", Firstname or
                // LastName", and the caller gets a 400 response.
                if (string.IsNullOrEmpty(FirstName) || string.IsNullOrEmpty(LastName))
                {
                    exceptionMessage = string.Format("{0}, Firstname or LastName", Resources.Messages.DataMigration_EmptyValue);
                }
                else if (userPreferences != null)
                {
                    UserPreferences userPrefData = UserPreferenceModelToEF(userPreferences);
                    // The converted preferences and the separate PIN, name and flag arguments are
                    // handed to the data layer together in one update call.
                    new UserPref().UpdateUserPreferences(userPrefData, Pin, FirstName, LastName, PreferencesSet);
                    status = true;
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "User.UpdateUserPreferences");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.User_UpdateUserPreferences;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                // Both the name check above and any caught exception end here, as HTTP 400 with a
                // MessageDetail body whose Source is a fixed value.
                throw new WebFaultException<MessageDetail>(new MessageDetail() { ErrorMessage = exceptionMessage, Source = "SPARK_WEBAPP" }, HttpStatusCode.BadRequest);
            }
            return status;
        }

        //Convert Model object to DAO Objects
        internal static UserPreferences UserPreferenceModelToEF(UserPreferencesMasterModel userPreferences)
        {
            return new UserPreferences
            {
                CreatedBy = userPreferences.CreatedBy,
                CreatedDate = userPreferences.CreatedDate,
                LastEditDate = userPreferences.LastEditDate,
                LastEditedBy = userPreferences.LastEditedBy,
                PreferredLocale = userPreferences.PreferredLocale,
                SecretAnswer = userPreferences.SecretAnswer,
                SecretQuestion = userPreferences.SecretQuestion,
                UserId = userPreferences.UserId
            };
        }

        //Convert DAO object to Model Objects
        internal static UserPreferencesMasterModel UserPreferencesEFToModel(UserPreferences preferences)
        {
            return new UserPreferencesMasterModel
            {
                CreatedBy = preferences.CreatedBy,
                CreatedDate = preferences.CreatedDate,
                LastEditDate = preferences.LastEditDate,
                LastEditedBy = preferences.LastEditedBy,
                PreferredLocale = preferences.PreferredLocale,
                SecretAnswer = preferences.SecretAnswer,
                SecretQuestion = preferences.SecretQuestion,
                UserId = preferences.UserId
            };
        }

        /// <summary>
        /// Returns the PIN that UserPref reports for the user, which may be null. No parameters are
        /// taken, so no locale is applied and failures are logged with an empty organization name.
        /// </summary>
        public int? GetUserPinCode(int userId)
        {
            UserPref userPrefData = new UserPref();
            int? userPinCode = 0;
            string organizationName = string.Empty;
            try
            {
                userPinCode = userPrefData.GetUserPinCode(userId);
            }
            catch (Exception ex)
            {
                exceptionMessage = ExceptionManager.LogException(ex, organizationName, "User.GetUserPinCode");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.GetPinMessage;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
            return userPinCode;
        }

        /// <summary>
        /// Saves a user's column choices after the same kind of workflow check as
        /// TimeZoneService.GetTimeZones. Both lists go unchanged to UserPref, and the method
        /// returns that call's result, with failures surfaced as HTTP 400.
        /// </summary>
        public bool SaveSelectedColumnsData(MessageDetail messageDetails, string language, int userId, List<int> selectedColumns, List<int> columnsOrder)
        {
            bool status = false;
            short errorCode = 0;
            WorkFlowMaster workflow = null;
            try
            {
                //Validating WorkflowId and getting organization details for logging
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref errorCode);
                // The workflow is looked up only after the authentication check. A null result is
                // thrown as a FaultException into the catch below, logged with an empty
                // organization name, and surfaced to the caller as a 400 response.
                workflow = new WorkflowManager().GetWorkflowDetail(messageDetails.Source);

                if (workflow == null)
                {
                    errorCode = 609;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Locale from the language argument is applied only after the workflow check has
                // passed, just before the data call.
                KeyValueExtractor.SetLocaleInformation(language);
                status = new UserPref().SaveSelectedColumnsData(userId, selectedColumns, columnsOrder);
            }
            catch (Exception ex)
            {
                // The organization name comes from the workflow when the lookup succeeded,
                // otherwise an empty string is logged.
                exceptionMessage = ExceptionManager.LogException(ex, workflow == null ? string.Empty : workflow.OrganizationName, "User.SaveSelectedColumnsData");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Resources.Messages.User_UpdateUserPreferences;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new WebFaultException<MessageDetail>(new MessageDetail() { ErrorMessage = exceptionMessage, Source = "SPARK_WEBAPP" }, HttpStatusCode.BadRequest);
            }
            return status;
        }
    }
}
