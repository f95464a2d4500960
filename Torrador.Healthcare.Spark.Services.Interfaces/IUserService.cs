namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of UserService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IUserService
    {
        /// <summary>
        /// To get organization detail from key value pair
        /// </summary>
        /// <param name="messageDetails"> Message information</param>
        /// <param name="language">language to be used</param>
        /// <returns>Organization client admin details</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        UserModel GetFirstClientAdminDetail(MessageDetail messageDetails, string language);

        /// <summary>
        /// To check user has atleast one plant access
        /// </summary>
        /// <param name="messageDetails">Message information</param>
        /// <param name="language">language to be used</param>
        /// <param name="UncheckedPlants">All unchecked plant ids</param>
        /// <returns>true/false</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        Tuple<bool, List<int>> CheckUserWithPlantAccess(MessageDetail messageDetails, string language, List<int> UncheckedPlants);

        /// <summary>
        /// To get organization detail from key value pair
        /// </summary>
        /// <returns>Organization client admin all details</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<UserModel> GetAllClientAdminDetailPopup();

        /// <summary>
        /// This method will notify user about password expiration.
        /// </summary>
        /// <returns>boolean.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool NotifyUserForPasswordAboutToExpire();

        /// <summary>
        /// Send Notification Mail to User
        /// </summary>
        /// <param name="emails">emailId of user</param>
        /// <param name="flag">0 - password expiration email, 1 -3MTS login to custenv</param>
        /// <returns>bool status</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool SendNotificationMail(List<string> emails, int flag);

        /// <summary>
        /// This method will lock the user because of entering the invalid password for 5 time.
        /// </summary>
        /// <returns>boolean.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool LockUserForPasswordExpired();

        /// <summary>
        /// To get organization detail from key value pair
        /// </summary>
        /// <param name="messageDetails">Message information</param>
        /// <param name="language">language to be used</param>
        /// <returns>Organization client admin details</returns>
        [OperationContract(Name = "GetUserDetailByMessage")]
        [WebInvoke(Method = "POST", UriTemplate = "GetUserDetailByMessage", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        UserModel GetUserDetail(MessageDetail messageDetails, string language);

        /// <summary>
        /// To get user list for the users added in the organization.
        /// </summary>
        /// <param name="messageDetails">Message Informations</param>
        /// <param name="language">language detail.</param>
        /// <param name="timezoneName">Timezone name</param>
        /// <param name="pageModel">list of pagemodel object.</param>
        /// <param name="locationList">locationlist</param>
        /// <returns>List of Users.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<UserListModel> GetUsersByOrgId(MessageDetail messageDetails, string language, string timezoneName, string locationList, PageModel pageModel = null);

        /// <summary>
        /// To get user list for the users added in the organization.
        /// </summary>
        /// <param name="messageDetails">Message Informations</param>
        /// <param name="language">language detail.</param>
        /// <param name="timezoneName">Timezone name</param>
        /// <param name="locationList">locationlist</param>
        /// <returns>List of Users.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<UserListModel> GetUsersByOrganizationId(MessageDetail messageDetails, string language, string timezoneName, string locationList);

        /// <summary>
        /// To provide the list details required for Create under user
        /// </summary>
        /// <param name="messageDetails"> message information like event date time, workflow id etc</param>
        /// <param name="language">language to be used</param>
        /// <returns>Gets the organization roles and sample plans.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        CreateDDlModel GetCreateUserDdlData(MessageDetail messageDetails, string language);

        /// <summary>
        /// To get users for add screen
        /// </summary>
        /// <param name="messageDetails">Message Information</param>
        /// <param name="language">language to be used</param>
        /// <param name="pageModel">page information</param>
        /// <param name="roleFilterArray">List of roleId to be filtered</param>
        /// <param name="plantId">plantId for which user assigned need to fetch</param>
        /// <returns>Returns users for add screen</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<UserListModel> GetUsersForTestPlan(MessageDetail messageDetails, string language, PageModel pageModel, List<short> roleFilterArray, int plantId);

        /// <summary>
        /// To get assigned users for add screen
        /// </summary>
        /// <param name="messageDetails">Message Information</param>
        /// <param name="language">language to be used</param>
        /// <param name="pageModel">page information</param>
        /// <param name="roleFilterArray">List of roleId to be filtered</param>
        /// <param name="plantId">plantId for which user assigned need to fetch</param>
        /// <returns>Returns users for add screen</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<UserListModel> GetAssignedUsersForTestPlan(MessageDetail messageDetails, string language, PageModel pageModel, List<short> roleFilterArray, int plantId);

        /// <summary>
        /// This method will add user
        /// </summary>
        /// <param name="messageDetails">Message Information</param>
        /// <param name="user">User Model deatils</param>
        /// <param name="language">language to be used</param>
        /// <returns>success response message</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        short Add(MessageDetail messageDetails, UserListModel user, string language);

        /// <summary>
        /// To verify that the email setting configured or not.
        /// </summary>
        /// <returns>Email configured or not.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool isEmailSettingConfigured();

        /// <summary>
        /// This method will set the language for the specific UI call.
        /// </summary>
        /// <param name="loginName">current user name</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void SetCurrentThreadCulture(string loginName);

        /// <summary>
        /// This method will update user
        /// </summary>
        /// <param name="messageDetails">Message Information</param>
        /// <param name="userObject">UserListModel user object</param>
        /// <param name="editedBy">operator id.</param>
        /// <param name="language">language to be used</param>
        /// <param name="locationFilterId">location filter variable</param>
        /// <returns>Success flag for updation.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        short Update(MessageDetail messageDetails, UserListModel userObject, int editedBy, string language, List<int> locationFilterId);

        /// <summary>
        /// This method will delete the user
        /// </summary>
        /// <param name="messageDetails">Message Information</param>
        /// <param name="userObjs">UserModel user object</param>
        /// <param name="editedBy">operator id.</param>
        /// <returns>Success flag for deletion.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        short Delete(MessageDetail messageDetails, IList<UserListModel> userObjs, int editedBy);

        /// <summary>
        /// This method will get the User Id.
        /// </summary>
        /// <param name="userName">client-side user name.</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>User Id</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        int GetUserId(string userName, Dictionary<string, string> parameters);

        /// <summary>
        /// This method will get the User Id, last change password date & status.
        /// </summary>
        /// <param name="userName">client-side user name.</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>User Id</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        UserResetPasswordModal GetUserInfoResetPassword(string userName, Dictionary<string, string> parameters);

        /// <summary>
        /// Get user details for forgot password email
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        short GetUserDetailsForForgotPasswordEmail(string userName, Dictionary<string, string> parameters, string url);

        /// <summary>
        /// This method will the user password.
        /// </summary>
        /// <param name="userId">user Id.</param>
        /// <param name="password">The new password.</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <param name="url"> The URL</param>
        /// <returns>Success flag for user</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool UpdatePassword(int userId, string password, Dictionary<string, string> parameters, string url);

        /// <summary>
        /// This method will the user password.
        /// </summary>
        /// <param name="userId">user Id.</param>
        /// <param name="password">The new password.</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>Success flag for user</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool SavePassword(int userId, string password, Dictionary<string, string> parameters);

        /// <summary>
        /// This method will get the user password.
        /// </summary>
        /// <param name="userId">user Id.</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>The stored password value</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string GetPassword(int userId, Dictionary<string, string> parameters);

        /// <summary>
        /// This method will get the reset password flag.
        /// </summary>
        /// <param name="userId">user Id.</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>boolean passwordStatus</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool GetResetPasswordStatus(int userId, Dictionary<string, string> parameters);

        /// <summary>
        /// To get user information for created user
        /// </summary>
        /// <param name="organizationId">user organization</param>
        /// <param name="userId">created user id</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <param name="timezoneName">Timezone name</param>
        /// <returns>Model of created user  </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        UserListModel GetUserInformation(int organizationId, int userId, List<KeyValuePair<string, string>> parameters, string timezoneName);

        /// <summary>
        /// This method will check validate the user.
        /// </summary>
        /// <param name="logOnId">user log on id.</param>
        /// <param name="domain">user domain name</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>Returns the KeyValuePair of userId and OrganizationName</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        KeyValuePair<int, string> ValidateUser(string logOnId, string domain, Dictionary<string, string> parameters);

        /// <summary>
        /// This method will check validate the user.
        /// </summary>
        /// <param name="logOnId">user log on id.</param>
        /// <param name="status">status of the user account</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>Returns the status</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool UpdateStatus(string logOnId, short status, Dictionary<string, string> parameters);

        /// <summary>
        /// This method will lock the user account.
        /// </summary>
        /// <param name="logOnId">user log on id.</param>
        /// <param name="status">status of the user account</param>
        /// <param name="failedAttempCount">failed login attempt count.</param>
        /// <param name="organizationId">user organization id</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>Returns the status</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool UpdateStatusLocked(string logOnId, short status, int failedAttempCount, int organizationId, Dictionary<string, string> parameters);

        /// <summary>
        /// This method will delete failed login attempts.
        /// </summary>
        /// <param name="logOnId">user log on id.</param>
        /// <param name="organizationId">user organization id</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>Deletion status</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool DeleteFailedAttempt(string logOnId, int organizationId, Dictionary<string, string> parameters);

        /// <summary>
        /// This method will add login Attempt failed for forgot password.
        /// </summary>
        /// <param name="organizationId">organization id</param>
        /// <param name="loginName">login name</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void AddFailedAttemptForForgotPassword(int organizationId, string loginName, Dictionary<string, string> parameters);

        /// <summary>
        /// This method will check user failed login attempt count.
        /// </summary>
        /// <param name="logOnId">user LogOnId.</param>
        /// <param name="organizationId">organization id</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>Count</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        int CheckFailedLogOnCount(string logOnId, int organizationId, Dictionary<string, string> parameters);

        /// <summary>
        /// This method will check user failed login attempt count for forgot password.
        /// </summary>
        /// <param name="loginName">user Login Name.</param>
        /// <param name="organizationId">organization id</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>Count</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        int CheckFailedLogOnCountForForgotPassword(string loginName, int organizationId, Dictionary<string, string> parameters);

        /// <summary>
        /// This method will get the user detail.
        /// </summary>
        /// <param name="logOnId">user log on id.</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>User object</returns>
        [OperationContract(Name = "GetUserDetailByLogOnId")]
        [WebInvoke(Method = "POST", UriTemplate = "GetUserDetailByLogOnId", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        UserModel GetUserDetail(string logOnId, Dictionary<string, string> parameters);

        /// <summary>
        /// This method will get the user detail.
        /// </summary>
        /// <param name="logOnId">user log on id.</param>
        /// <param name="parameters">Parameters to be used by service logic</param>
        /// <returns>User object</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        UserModel GetUserDetailOnLogOn(string logOnId, Dictionary<string, string> parameters);

        /// <summary>
        /// This method will get the user status.
        /// </summary>
        /// <param name="logOnId">user log on id.</param>
        /// <param name="language">language to be used</param>
        /// <param name="messageDetails">message details</param>
        /// <returns>User status</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        short GetUserStatus(MessageDetail messageDetails, string logOnId, string language);

        /// <summary>
        /// This method will get the preferences of the primary location.
        /// </summary>
        /// <param name="messageDetails">message details</param>
        /// <param name="organizationId"> organization id</param>
        /// <param name="plantId">plant Id</param>
        /// <returns>Location preferences</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        LocationPreferenceModel GetPreferenceForPrimayLocation(MessageDetail messageDetails, int organizationId, int plantId);

        /// <summary>
        /// This method wilo read the email configuration stored in the database
        /// </summary>
        /// <param name="organizationName">organization name</param>
        /// <returns>email configuration object</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        EmailSettingModel ReadEmailConfiguration(string organizationName);

        /// <summary>
        /// To get plantId assigned to user
        /// </summary>
        /// <param name="messageDetails">Message Information</param>
        /// <param name="language">language detail.</param>
        /// <param name="organizationId">Organization Id</param>
        /// <param name="userId">User Id</param>
        /// <param name="locationFilterId">location filter variable</param>
        /// <returns>plantId list</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<int> GetPlantIdAssignedtoUser(MessageDetail messageDetails, string language, int organizationId, int userId, List<int> locationFilterId);

        /// <summary>
        /// To get primary plantId assigned to user
        /// </summary>
        /// <param name="messageDetails">Message Information</param>
        /// <param name="language">language detail.</param>
        /// <param name="organizationId">Organization Id</param>
        /// <param name="userId">User Id</param>
        /// <param name="locationFilterId">location filter variable</param>
        /// <returns>plantId list</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<int> GetPrimaryPlantIdAssignedtoUser(MessageDetail messageDetails, string language, int organizationId, int userId, List<int> locationFilterId);

        /// <summary>
        /// This method will check duplicate email id and Login Name.
        /// </summary>
        /// <param name="userId"> UserMaster user Id.</param>
        /// <param name="loginName">LoginName </param>
        /// <param name="email"> Email ID</param>
        /// <param name="messageDetails">Source message details</param>
        /// <returns>true or false. It is;s a return flag indicates that user exists nor not.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool CheckUserExists(int userId, string loginName, string email, MessageDetail messageDetails);

        /// <summary>
        /// To Update flag and status for reset user password
        /// </summary>
        /// <param name="user">UserModel</param>
        /// <param name="messageDetails">Message Information</param>
        /// <returns>updated flag</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        Tuple<bool, short> UpdateFlagAndStatusResetUserPassword(UserListModel user, MessageDetail messageDetails);

        /// <summary>
        /// To Update contract organization
        /// </summary>
        /// <param name="messageDetails">Message Information</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        void UpdateContractOrganization(MessageDetail messageDetails);

        /// <summary>
        /// To get all available users for the given search filters.
        /// </summary>
        /// <param name="messageDetails">Message Informations</param>
        /// <param name="language">language of customer.</param>
        /// <param name="pageModel">Object model related to search filters.</param>
        /// <param name="selectedUserId">selectedUserId list</param>
        /// <param name="roleFilterArray">Array of all the role Ids in user role filter dropdown.</param>
        /// <param name="plantId">plantIds selected for dashboard filter</param>
        /// <returns>A list of user ids</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<string> GetSearchResultForAvailableUsers(MessageDetail messageDetails, string language, PageModel pageModel, List<int> selectedUserId, List<short> roleFilterArray, int plantId);

        /// <summary>
        /// To get all available user ids for the given search filters.
        /// </summary>
        /// <param name="messageDetails">Message Informations</param>
        /// <param name="language">language of customer.</param>
        /// <param name="pageModel">Object model related to search filters.</param>
        /// <param name="selectedUserId">selectedUserId list</param>
        /// <param name="roleFilterArray">Array of all the role Ids in user role filter dropdown.</param>
        /// <param name="plantId">plantIds selected for dashboard filter</param>
        /// <returns>A list of user ids</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<string> GetSearchResultForAssignedUsers(MessageDetail messageDetails, string language, PageModel pageModel, List<int> selectedUserId, List<short> roleFilterArray, int plantId);

        /// <summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<int> GetUsersIdForSamplePlan(MessageDetail messageDetails, string language, int plantId, string searchText, List<short> roleFilterArray);

        /// <summary>
        /// To get user primary location
        /// </summary>
        /// <param name="messageDetails">Message Informations</param>
        /// <param name="language">language to be used.</param>
        /// <param name="userId">userId for which we need to check user's primary location</param>
        /// <returns>User's primary location</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        int GetUserPrimaryLocation(MessageDetail messageDetails, string language, int userId);

        /// <summary>
        /// Check only admin user with plant access
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool CheckOnlyAdminUserWithPlantAccess(MessageDetail messageDetails, string language, int userId);

        /// <summary>
        /// To get user list for the users added in the organization.
        /// </summary>
        /// <param name="messageDetails">Message Informations</param>
        /// <param name="language">language detail.</param>
        /// <param name="timezoneName">Timezone name</param>
        /// <param name="locPlantArray">locPlantArray</param>
        /// <param name="pageModel">list of pagemodel object.</param>
        /// <param name="userRoles">user roles to be filtered</param>
        /// <returns>List of Users.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<UserListModel> GetUsersByOrganizationIdLocation(MessageDetail messageDetails, string language, string timezoneName, int[] locPlantArray, PageModel pageModel, List<int> userRoles);

        /// <summary>
        /// GetUserSearchSuggestion
        /// </summary>
        /// <param name="messageDetails">message details</param>
        /// <param name="language">language</param>
        /// <param name="locationPlantArray">locationPlantArray</param>
        /// <param name="userRoles">loggedInUserRole</param>
        /// <param name="pageModel">pageModel</param>
        /// <returns>availableUserIds</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<string> GetUserSearchSuggestion(MessageDetail messageDetails, string language, int[] locationPlantArray, List<int> userRoles, PageModel pageModel);

        /// <summary>
        /// To Get all user ids
        /// </summary>
        /// <param name="messageDetails">Message Information</param>
        /// <param name="language">language to be used</param>
        /// <param name="timezoneName">timezone to be used</param>
        /// <param name="LogInUser">logged in user id</param>
        /// <returns>List of user ids</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<int> GetAllUsersIds(MessageDetail messageDetails, string language, string timezoneName, int LogInUser);

        /// <summary>
        /// To check users who are selected are only admins who are assigned with locations in current plant selected.
        /// </summary>
        /// <param name="messageDetails">Message Informations</param>
        /// <param name="LoginUserId">currently logged in userId</param>
        /// <param name="UserIds">Users selected</param>
        /// <returns>List of SingleAdminUsers.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<SingleAdminUserListModel> checkUserIsLastAdmin(MessageDetail messageDetails, int LoginUserId, int[] UserIds);
    }
}
