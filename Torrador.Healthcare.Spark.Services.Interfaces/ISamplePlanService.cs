namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of SamplePlanService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface ISamplePlanService
    {
        /// <summary>
        /// This method gets the users list to assign to the sample plans
        /// </summary>
        /// <param name="messageDetails"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<UserListModel> GetAllTheUserListToAssign(MessageDetail messageDetails, string language);

        /// <summary>
        /// Get Sample Plan Details(MAIN)
        /// </summary>
        /// <param name="messageDetails">
        /// MUST be sent from API: UI-auth-ap1dataservice
        /// </param>
        /// <param name="language">Locale</param>
        /// <param name="timezoneName">name of the time zone</param>
        /// <returns>
        /// Model Containing sample plan Details
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        ListSamplePlanModel GetSamplePlanDetails(MessageDetail messageDetails, string language, string timezoneName, int samplePlanId);

        /// <summary>
        /// This method gets the sample plan Inactive status
        /// </summary>
        /// <param name="messageDetails">
        /// message detail
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <returns>
        /// true:if testPoints assigned and samplePlans not assigned
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool GetSamplePlanInactiveStatus(MessageDetail messageDetails, string language);

        /// <summary>
        /// Get Sample Plan List
        /// </summary>
        /// <param name="messageDetails">Message detail</param>
        /// <param name="language">Locale</param>
        /// <param name="timezoneName"> Name of the time zone</param>
        /// <param name="locationPlantArray">LocationPlantArray</param>
        /// <returns>List of Sample Plans</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<ListSamplePlanModel> GetSamplePlansListForOrganization(MessageDetail messageDetails, string language, string timezoneName, int[] locationPlantArray = null, List<int> statusList = null, List<string> randamization = null, int[] locationId = null);

        /// <summary>
        /// Checks if the plan ids codes in the TestPlanIdsForDeletion are associated with any test points
        /// </summary>
        /// <param name="messageDetails">messageDetails</param>
        /// <param name="language">Current language</param>
        /// <param name="lstDeleteSamplePlans">Sample plan ids</param>
        /// <returns>confirmation message</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        string GetSamplePlanDetionMessage(MessageDetail messageDetails, string language, int[] lstDeleteSamplePlans);

        /// <summary>
        /// Delete Sample Plan
        /// </summary>
        /// <param name="messageDetails">Message detail</param>
        /// <param name="language">Locale</param>
        /// <param name="lstDeleteSamplePlans"> List of sample Id to delete </param>
        /// <returns>true or exception</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool DeleteSamplePlans(MessageDetail messageDetails, string language, int[] lstDeleteSamplePlans);

        /// <summary>
        /// Save SamplePlan details
        /// </summary>
        /// <param name="messageDetails">
        /// Message detail
        /// </param>
        /// <param name="language">
        /// Locale
        /// </param>
        /// <param name="samplePlanModel">
        /// user model
        /// </param>
        /// <returns>
        /// true: if saved successfully
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        SaveSamplePlanModel SaveSamplePlanDetails(MessageDetail messageDetails, string language, ListSamplePlanModel samplePlanModel);

        /// <summary>
        /// Add SamplePlan details
        /// </summary>
        /// <param name="messageDetails">
        /// Message detail
        /// </param>
        /// <param name="language">
        /// Locale
        /// </param>
        /// <param name="addSamplePlanModel">
        /// addSamplePlanModel
        /// </param>
        /// <returns>
        /// saveSamplePlanModel
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        SaveSamplePlanModel AddSamplePlanDetails(MessageDetail messageDetails, string language, ListAddSamplePlan addSamplePlanModel);

        /// <summary>
        /// Update SamplePlan details
        /// </summary>
        /// <param name="messageDetails">
        /// Message detail
        /// </param>
        /// <param name="language">
        /// Locale
        /// </param>
        /// <param name="addSamplePlanModel">
        /// sample plan model
        /// </param>
        /// <returns>
        /// saveSamplePlanModel
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        SaveSamplePlanModel UpdateSamplePlanDetails(MessageDetail messageDetails, string language, ListAddSamplePlan addSamplePlanModel);

        /// <summary>
        /// To check If test plan name is unique while editing
        /// </summary>
        /// <param name="messageDetails"></param>
        /// <param name="language"></param>
        /// <param name="testPlanId"></param>
        /// <param name="testPlanName"></param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        void IsTestPlanNameUnique(MessageDetail messageDetails, string language, int testPlanId, string testPlanName, int plantId);

        /// <summary>
        /// Save SamplePlan details with Mapped TestPoints and users
        /// </summary>
        /// <param name="messageDetails">
        /// Message detail
        /// </param>
        /// <param name="language">
        /// Locale
        /// </param>
        /// <param name="samplePlanModel">
        /// user model
        /// </param>
        /// <param name="LocationPlantArray">
        /// location plant array
        /// </param>
        /// <returns>
        /// true: if saved successfully
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool SaveSamplePlanMappingDetails(MessageDetail messageDetails, string language, ListSamplePlanModel samplePlanModel, int[] LocationPlantArray = null);

        /// <summary>
        /// Add SamplePlan
        /// </summary>
        /// <param name="messageDetails">
        /// Message detail
        /// </param>
        /// <param name="language">
        /// Locale
        /// </param>
        /// <param name="addSamplePlanModel">
        /// sample plan model
        /// </param>
        /// <returns>
        /// test plan id
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        int AddSamplePlan(MessageDetail messageDetails, string language, ListAddSamplePlan addSamplePlanModel);

        /// <summary>
        /// Update SamplePlan
        /// </summary>
        /// <param name="messageDetails">
        /// Message detail
        /// </param>
        /// <param name="language">
        /// Locale
        /// </param>
        /// <param name="addSamplePlanModel">
        /// sample plan model
        /// </param>
        /// <returns>
        /// true: if saved successfully
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool UpdateSamplePlan(MessageDetail messageDetails, string language, ListAddSamplePlan addSamplePlanModel);

        /// <summary>
        /// This method saves bactch edit status of sample plan
        /// </summary>
        /// <param name="samplePlanIds">
        /// collection of test plan ids
        /// </param>
        /// <param name="updatedStatus">
        /// status to update
        /// </param>
        /// <param name="messageDetails">
        /// message details
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <returns>
        /// true: if saved succefully
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool SaveSamplePlanBatchEditStatus(List<int> samplePlanIds, int updatedStatus, MessageDetail messageDetails, string language);

        /// <summary>
        /// This method checks if there are any active test points for the current Plan
        /// </summary>
        /// <param name="sampleplanIds">list of sampleplan id</param>
        /// <param name="messageDetails">message details</param>
        /// <returns>returns boolean value of resul status</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool CheckActiveTestPointsForTestPlan(List<int> sampleplanIds, MessageDetail messageDetails);

        /// <summary>
        /// Same contract as CheckActiveTestPointsForTestPlan: the answer comes from the data layer
        /// for the workflow's organization, and any failure is logged and returns false.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool CheckTestPointsForMultipleLocation(List<int> sampleplanIds, MessageDetail messageDetails);

        /// <summary>
        /// This method gets the samplePlanIds
        /// </summary>
        /// <param name="messageDetails">
        /// messagedetails
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <returns>
        /// sampleplan ids
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<int> GetAllTheSamplePlanIds(MessageDetail messageDetails, string language);

        /// <summary>
        /// This Method gets the mapped TestPoints Details to based on SamplePlan Id
        /// </summary>
        /// <param name="messageDetails">
        /// messageDetails
        /// </param>
        /// <param name="language">
        /// language
        /// </param>
        /// <param name="samplePlanId">
        /// SamplePlanId
        /// </param>
        /// <returns>
        /// List of samplePlanTestPoints
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<SamplePlanTestPointModel> GetTestPointsMappedListToSamplePlan(MessageDetail messageDetails, string language, int samplePlanId);

        /// <summary>
        /// This method saves pass and fail values of test points of selected test plan
        /// </summary>
        /// <param name="messageDetails">
        /// message details
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <param name="samplePlanId">
        /// sample Plan id
        /// </param>
        /// <param name="passAndFailValues">
        /// pass and fail values
        /// </param>
        /// <param name="isToUpdateValuesOfAllTestPoints">
        /// to set values of all test points or latest ones
        /// </param>
        /// <returns>
        /// true:if saved succesfull
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool SavePassFailValuesofTestPointsOfSelectedSamplePlan(MessageDetail messageDetails, string language, int samplePlanId, int samplePlanVersion, List<ListTestMethodModel> passAndFailValues, bool isToUpdateValuesOfAllTestPoints);

        /// <summary>
        /// This method gets the TestPlans, Which are assigned to User
        /// </summary>
        /// <param name="messageDetails">
        /// message details
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <param name="organizationId">
        /// organization id
        /// </param>
        /// <param name="userId">
        /// user id
        /// </param>
        /// <returns>
        /// assigned test plans to user
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<int> GetTestPlanAssignedtoUser(MessageDetail messageDetails, string language, int organizationId, int userId);

        /// <summary>
        /// Save sample plan test point details
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void SaveSamplePlanTestPointDetails(ListSamplePlanModel samplePlanModel, int testPlanId);

        /// <summary>
        /// Add sample plan test point details
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void AddSamplePlanTestPointDetails(ListAddSamplePlan addsamplePlan, int testPlanId);

        /// <summary>
        /// Update sample plan test point details
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void UpdateSamplePlanTestPointDetails(ListAddSamplePlan addsamplePlan, int testPlanId);

        /// <summary>
        /// Gets location details from the sql database
        /// </summary>
        /// <param name="messageDetails">
        /// Message Detail.
        /// </param>
        /// <param name="language">
        /// language.
        /// </param>
        /// <returns>
        /// List of locations from the database
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<LocationModel> GetLocationDetail(MessageDetail messageDetails, string language);

        /// <summary>
        /// This method gets the sample plans list with the total count
        /// </summary>
        /// <param name="messageDetails">
        /// message detail
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <param name="pageModel">
        /// page model
        /// </param>
        /// <returns>
        /// List<ListSamplePlanModel>: sampleplans
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<ListSamplePlanModel> GetSamplePlansListWithTestPointCount(int currentUserId, MessageDetail messageDetails, string language, string timezoneName, PageModel pageModel, List<int> selectedSamplePlans, bool isEditUser, bool isEditPageTwoLoadingFirstTime, int[] locationPlantArray);

        /// <summary>
        /// This method gets the sample plan with selected test plan and associated test plans .
        /// </summary>
        /// <param name="messageDetails">
        /// message detail
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <param name="pageModel">
        /// page model
        /// </param>
        /// <returns>
        /// List<ListSamplePlanModel>: sampleplans
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<ListSamplePlanModel> GetSelectedSamplePlansList(int currentUserId, MessageDetail messageDetails, string language, string timezoneName, PageModel pageModel, List<int> selectedSamplePlans, bool isEditUser, bool isEditPageTwoLoadingFirstTime, int[] locationPlantArray);

        /// <summary>
        /// This method gets the sample plan List for the edituser.
        /// </summary>
        /// <param name="messageDetails">
        /// message detail
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <param name="locationIds">
        /// location ids
        /// </param>
        /// <returns>
        /// assigned sample plan ids
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<int> GetAssignedPlansIdsListForEditUser(int currentUserId, MessageDetail messageDetails, string language, List<int> locationIds);

        /// <summary>
        /// This method gets the sample plan List.
        /// </summary>
        /// <param name="messageDetails">
        /// message detail
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <param name="locationPlantArray">
        /// current locations
        /// </param>
        /// <returns>
        /// sample plan ids
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<int> GetSamplePlansWithAssignedLocations(int currentUserId, MessageDetail messageDetails, string language, int[] locationPlantArray);

        /// <summary>
        /// This method gets the test plan ids of sampleplans present in the current organization.
        /// </summary>
        /// <param name="messageDetails">
        /// messagedetails
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <returns>
        /// sampleplan ids
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<int> GetSamplePlansWithAssignedLocation(int currentUserId, MessageDetail messageDetails, string language, int[] locationPlantArray);

        /// <summary>
        /// Gets Search Result for Active Sample Plans
        /// </summary>
        /// <param name="messageDetails">
        /// messageDetails
        /// </param>
        /// <param name="language">
        /// language
        /// </param>
        /// <param name="pageModel">
        /// pageModel
        /// </param>
        /// <param name="selectedSamplePlans">
        /// selectedSamplePlans
        /// </param>
        /// <returns>
        /// List of search results
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<string> GetSearchResultForActiveSamplePlans(MessageDetail messageDetails, string language, PageModel pageModel, List<int> selectedSamplePlans, int[] locationPlantArray);

        /// <summary>
        /// Gets Search Result for Assigned Sample Plans
        /// </summary>
        /// <param name="messageDetails">
        /// messageDetails
        /// </param>
        /// <param name="language">
        /// language
        /// </param>
        /// <param name="pageModel">
        /// pageModel
        /// </param>
        /// <param name="selectedSamplePlans">
        /// selectedSamplePlans
        /// </param>
        /// <returns>
        /// List of search results
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<string> GetSearchResultForAssignedSamplePlans(MessageDetail messageDetails, string language, PageModel pageModel, List<int> selectedSamplePlans, int[] locationPlantArray);

        /// <summary>
        /// This method gets the test plan ids of sampleplans present in the current organization.
        /// </summary>
        /// <param name="messageDetails">
        /// messagedetails
        /// </param>
        /// <param name="language">
        /// current language
        /// </param>
        /// <param name="timezoneName"> Name of the time zone</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<int> GetAllSamplePlansIds(MessageDetail messageDetails, string language, string timezoneName, int[] locationPlantArray);
    }
}
