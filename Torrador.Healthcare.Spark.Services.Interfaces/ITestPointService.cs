namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of TestPointService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface ITestPointService
    {
        /// <summary>
        /// Check testpoint association
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        string CheckTestpointAssociation(MessageDetail messageDetails, string language, int[] testpointIds, int testPointGroupId, int isToApplyChangesToAll);

        /// <summary>
        /// Add test point
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<int> AddTestPoint(MessageDetail messageDetails, TestPointModel model, string language);

        /// <summary>
        /// Get test point deletion message
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        string GetTestPointDeletionMessage(MessageDetail messageDetails, string language, int[] testPointId);

        /// <summary>
        /// Delete test point
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool DeleteTestPoint(MessageDetail messageDetails, int[] testPointId, string language);

        /// <summary>
        /// Get applicable test methods
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<OrganizationTestMethodMasterModel> GetApplicableTestMethods(int organizationID, Dictionary<string, string> parameters);

        /// <summary>
        /// Get custom parameters
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<CustomParameterModel> GetCustomParameters(int organizationId, Dictionary<string, string> parameters);

        /// <summary>
        /// Get all applicable entities
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        TestMethodListModel GetAllApplicableEntities(int organizationId, Dictionary<string, string> config, List<int> locationId, int? testPointId = null);

        /// <summary>
        /// Get selected test point details
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        TestPointModel GetSelectedTestPointDetails(int organizationId, int testPointId, short testPointVersion, Dictionary<string, string> parameters, List<int> locationId);

        /// <summary>
        /// Get selected test point image
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        byte[] GetSelectedTestPointImage(int organizationId, int testPointId, short testPointVersion, Dictionary<string, string> parameters);

        /// <summary>
        /// Get test point details
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<TestPointModel> GetTestPointDetails(MessageDetail messageDetails, string language, string locationList);

        /// <summary>
        /// Get test point inactive status
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool GetTestPointInactiveStatus(MessageDetail messageDetails, string language);

        /// <summary>
        /// Get test points list
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<TestPointModel> GetTestPointsList(MessageDetail messageDetails, string language, int[] LocationPlantArray);

        /// <summary>
        /// Get test points detail list
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<TestPointModel> GetTestPointsDetailList(MessageDetail messageDetails, string language, int[] LocationPlantArray, PageModel pageModel, List<int> testTypes, int TpOrSp);

        /// <summary>
        /// Get test points data list
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<TestPointModel> GetTestPointsDataList(MessageDetail messageDetails, string language, int[] locationPlantArray, List<int> testTypes, int TpOrOp, List<int> selectedTps);

        /// <summary>
        /// Get filtered test point ids
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<int> GetFilteredTestPointIds(MessageDetail messageDetails, string language, int[] LocationPlantArray, PageModel pageModel, List<int> testTypes, int TpOrSp);

        /// <summary>
        /// Get test point search suggestion
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<string> GetTestPointSearchSuggestion(MessageDetail messageDetails, string language, int[] LocationPlantArray, PageModel pageModel, List<int> testTypes, int TpOrSp);

        /// <summary>
        /// Get custom test types by location
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<KeyValuePair<string,string>> GetCustomTestTypesByLocation(MessageDetail messageDetails, string language, List<int> locationPlantList);

        /// <summary>
        /// Is inactive test point available
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool isInactiveTestPointAvailable(MessageDetail messageDetails, string language);

        /// <summary>
        /// Get test points list for test plan
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<TestPointTestPlanModel> GetTestPointsListForTestPlan(MessageDetail messageDetails, string language, int pageNumber, int testPointPerServiceCall, int[] LocationPlantArray);

        /// <summary>
        /// Get newly created test point details
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<TestPointModel> GetNewlyCreatedTestPointDetails(MessageDetail messageDetails, string language);

        /// <summary>
        /// Update test point details without location
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        void UpdateTestPointDetailsWithoutLocation(MessageDetail messageDetails, TestPointModel model, bool isToApplyChangesToAll, string language);

        /// <summary>
        /// Update test point details with location
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        Tuple<int, bool> UpdateTestPointDetailsWithLocation(MessageDetail messageDetails, TestPointModel model, bool isToApplyChangesToAll, string language);

        /// <summary>
        /// Update test point location details
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        void UpdateTestPointLocationDetails(MessageDetail messageDetails, TestPointModel model, string language);

        /// <summary>
        /// Get test point count for sample plan
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        int GetTestPointCountForSamplePlan(MessageDetail messageDetails, string language);

        /// <summary>
        /// Get location description
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<string> GetLocationDescription(MessageDetail messageDetails, string language, string[] Location);

        /// <summary>
        /// Get test point additional info for test plan
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<TestPointTestPlanModel> GetTestPointAdditionalInfoForTestPlan(MessageDetail messageDetails, string language, int testPointId, int[] LocationPlantArray);

        /// <summary>
        /// Delete test point link for sample plan
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void DeleteTestPointLinkForSamplePlan(MessageDetail messageDetails, string language, int organizationId, int testPointId, short testPointVersion, string testPointName, string[] locationId);

        /// <summary>
        /// Make sample plan inactive
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void MakeSamplePlanInactive(MessageDetail messageDetails, string language, int organizationId, int testpointId, short testPointVersion, string[] locationId);

        /// <summary>
        /// Get test point details by id
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<SamplePlanTestPointModel> GetTestPointDetailsById(MessageDetail messageDetails, string language, string testPointIds);

        /// <summary>
        /// Update test points status
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        Tuple<bool, bool> UpdateTestPointsStatus(MessageDetail messageDetails, string language, List<int> testpointsIds, int updatedStatus);

        /// <summary>
        /// Get cleaning chemicals for batch edit
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        Tuple<List<CustomParameterModel>, List<string>> GetCleaningChemicalsForBatchEdit(MessageDetail messageDetails, string language, List<int> testpointsIds, string tpLocation);

        /// <summary>
        /// Update tpcleaning variables
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        Tuple<bool, bool> UpdateTPCleaningVariables(MessageDetail messageDetails, string language, List<int> testpointsIds, List<CustomParameterModel> customParameterSelected);

        /// <summary>
        /// Get selected location
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<int> GetSelectedLocation(MessageDetail messageDetails, string language, List<int> testpointsIds);

        /// <summary>
        /// Get testtype data for batch edit
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<OrganizationTestMethodMasterModel> GetTesttypeDataForBatchEdit(MessageDetail messageDetails, string language, string tpLocation);

        /// <summary>
        /// Get selected testtypes
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        TestPointModel GetSelectedTesttypes(MessageDetail messageDetails, string language, List<int> testpointsIds, string tpLocation);

        /// <summary>
        /// Update tptest types
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        Tuple<bool, bool> UpdateTPTestTypes(MessageDetail messageDetails, string language, List<int> testpointsIds, TestPointModel testPointDetails);

        /// <summary>
        /// Update test points location
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        Tuple<bool, List<KeyValuePair<int, int>>> UpdateTestPointsLocation(MessageDetail messageDetails, string language, List<TestPointModel> testPointModels);

        /// <summary>
        /// Check test point name exist at location
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<string> CheckTestPointNameExistAtLocation(string testPointName, List<int> locations, MessageDetail messageDetails, string language);

        /// <summary>
        /// Get test types list by loc id
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<OrganizationTestMethodMasterModel> GetTestTypesListByLocId(MessageDetail messageDetails, string language, string locationIds);
    }
}
