namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of UserPreferencesService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IUserPreferencesService
    {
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
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool AddUserPreferences(UserPreferencesMasterModel userPreferences, int? Pin, string FirstName, string LastName, bool PreferencesSet, Dictionary<string, string> parameters);

        /// <summary>
        /// Get the PasswordType
        /// </summary>
        /// <param name="userId">UserId of the user</param>
        /// <param name="parameters">Locale parameters like PreferredLocale</param>
        /// <returns>Returns true/false, true indicates SecretQuestion, false indicates PIN</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool GetPasswordType(int userId, Dictionary<string, string> parameters);

        /// <summary>
        /// Get the UserPreferences
        /// </summary>
        /// <param name="userId">UserId of the user</param>
        /// <param name="parameters">Locale parameters like PreferredLocale</param>
        /// <returns>Returns UserPreference model for success else null</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        UserPreferencesMasterModel GetUserPreferences(int userId, Dictionary<string, string> parameters);

        /// <summary>
        /// To Get the User Preferneces By LoginName
        /// </summary>
        /// <param name="loginName">LoginName of the User</param>
        /// <param name="parameters">Organization Name and Locale Information</param>
        /// <returns>Returns the UserPreferenceModel if success else null</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        UserPreferencesMasterModel GetUserPreferencesByLoginName(string loginName, Dictionary<string, string> parameters);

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
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool UpdateUserPreferences(UserPreferencesMasterModel userPreferences, int? Pin, string FirstName, string LastName, bool PreferencesSet, Dictionary<string, string> parameters);

        /// <summary>
        /// Get user pin code
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        int? GetUserPinCode(int userId);

        /// <summary>
        /// Save selected columns data
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool SaveSelectedColumnsData(MessageDetail messageDetails, string language, int userId, List<int> selectedColumns, List<int> columnsOrder);
    }
}
