namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of CustomParameterService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface ICustomParameterService
    {
        /// <summary>
        /// Get custom parameters
        /// </summary>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="language">Selected language</param>
        /// <param name="pageModel">Page size</param>
        /// <param name="locationFilterId">Location filter list</param>
        /// <returns>List of custom parameters</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        Tuple<List<CustomParameterModel>, bool> GetCustomParameters(MessageDetail messageDetails, string language, PageModel pageModel, List<int> locationFilterId);

        /// <summary>
        /// Get test variables
        /// </summary>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="language">Selected language</param>
        /// <param name="categoryId">Category Id</param>
        /// <param name="parameterId">Parameter Id</param>
        /// <param name="parameterVersion">Parameter Version</param>
        /// <returns>Custom parameter</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CustomParameterModel GetTestVariable(MessageDetail messageDetails, string language, int categoryId, int parameterId, int parameterVersion, List<int> locationFilterId);

        /// <summary>
        /// Method to add new cleaning variables
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="variableName">new variable name</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        void AddCustomParameter(MessageDetail messageDetails, string variableName, string language, int[] assignedLocation);

        /// <summary>
        /// Method to delete cleaning variable/testpoint
        /// </summary>
        /// <param name="messageDetails">Message details</param>
        /// <param name="lstDeleteCustomParameters">List of cleaning variables</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void DeleteCustomParameters(MessageDetail messageDetails, List<CustomParameterModel> lstDeleteCustomParameters, string language);

        /// <summary>
        /// Method to update cleaning variable name
        /// </summary>
        /// <param name="variablesDetails">Custom Parameter Model</param>
        /// <returns>bool Flag - if the update is success or not</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool UpdateCustomParameter(MessageDetail messageDetails, CustomParameterModel variablesDetails, string language, List<int> locationFilterId);

        /// <summary>
        /// Get Custom parameters List for Test point.
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="testPointId">select Test Point Id</param>
        /// <param name="language">selected Language</param>
        /// <param name="locationFilterId">Location Filter Id</param>
        /// <returns>List of CustomParameterModel</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<CustomParameterModel> GetCustomParametersForTestPoint(MessageDetail messageDetails, int testPointId, string language, List<int> locationFilterId);

        /// <summary>
        /// Get custom parameter for test results
        /// </summary>
        /// <param name="organizationId">organization Id</param>
        /// <param name="resultId">Result Id</param>
        /// <param name="measurementId">Measuremnet Id</param>
        /// <param name="testPointId">Test Point Id</param>
        /// <param name="parameters">Parameters dictionary object</param>
        /// <param name="locationFilterId">Location Filter</param>
        /// <returns>list of custom parameter models object</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<CustomParameterModel> GetCustomParametersForTestResult(int organizationId, long resultId, short measurementId, int testPointId, Dictionary<string, string> parameters, List<int> locationFilterId);

        /// <summary>
        /// Method to update custom parameter.
        /// </summary>
        /// <param name="messageDetails">Message Details Model Object</param>
        /// <param name="customParameters">Custom Parameter list</param>
        /// <param name="updatedUserDefinedFields">dictionary of updated user defined fields</param>
        /// <param name="language">Language</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void UpdateCustomParameters(MessageDetail messageDetails, List<CustomParameterModel> customParameters, Dictionary<string, string> updatedUserDefinedFields, string language);

        /// <summary>
        /// Get Test methods list
        /// </summary>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="language">Selected language</param>
        /// <param name="pageModel">Page size</param>
        /// <param name="locationFilterId">locationFilterId</param>
        /// <returns>List of test methods</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<OrganizationTestMethodMasterModel> GetTestTypesList(MessageDetail messageDetails, string language, PageModel pageModel, List<int> locationFilterId, List<int> testTypeFilterArray);

        /// <summary>
        /// Method to get Result Test Types
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="language">selected Language</param>
        /// <returns>List of Result Test Types</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<KeyValuePair<int, string>> GetResultTestTypes(MessageDetail messageDetails, string language, List<int> locationFilterId, int userId, DateTime? startDate, DateTime? endDate);

        /// <summary>
        /// Method to get Test Types
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="language">selected Language</param>
        /// <returns>List of Test Types</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<OrganizationTestMethodMasterModel> GetTestTypes(MessageDetail messageDetails, string language, List<int> locationFilterId);

        /// <summary>
        /// Method to get All Test Types
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="language">selected Language</param>
        /// <returns>List of Test Types</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<OrganizationTestMethodMasterModel> GetAllTestTypes(MessageDetail messageDetails, string language, List<int> locationFilterId);

        /// <summary>
        /// Method to Get Test Type
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="testMethodId">Test Method Id</param>
        /// <returns>OrganizationTestMethodMasterModel object</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        OrganizationTestMethodMasterModel GetTestType(MessageDetail messageDetails, int testMethodId, string language);

        /// <summary>
        /// Method to update Test methods
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="testTypes">List of TestMethodMasterModel</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool UpdateTestMethods(MessageDetail messageDetails, List<OrganizationTestMethodMasterModel> testTypes, string language);

        /// <summary>
        /// Method to add new test method
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="testTypes">Test Method to Add</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void AddTestMethod(MessageDetail messageDetails, OrganizationTestMethodMasterModel testTypes, string language);

        /// <summary>
        /// Method to delete test methods
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="lstDeleteTestTypes">List of TestMethodMasterModel</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void DeleteTestMethods(MessageDetail messageDetails, List<int> lstDeleteTestTypes, string language);

        /// <summary>
        /// Method to get Unit Names
        /// </summary>
        /// <param name="messageDetails">Message Details</param>
        /// <returns>List of UnitModel</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<UnitModel> GetUnitNames(MessageDetail messageDetails, string language);

        /// <summary>
        /// Gets the ids of all test methods of the organization
        /// </summary>
        /// <param name="messageDetails">Message details</param>
        /// <param name="language">Selected language</param>
        /// <returns>List of test method ids</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<int> GetAllTestMethodIds(MessageDetail messageDetails, string language);

        /// <summary>
        /// Gets the ids of all custom parameters of the organization
        /// </summary>
        /// <param name="messageDetails">Message details</param>
        /// <param name="language">Selected language</param>
        /// <returns>List of custom parameter ids</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<int> GetAllCustomParameterIds(MessageDetail messageDetails, string language);

        /// <summary>
        /// Get Default Test Methods
        /// </summary>
        /// <param name="messageDetails">Message details</param>
        /// <param name="language">Selected language</param>
        /// <returns>List of default test methods</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<TestMethodMasterModel> GetDefaultTestMethods(MessageDetail messageDetails, string language);

        /// <summary>
        /// Method to Get Test Type By Name
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="ttName">Test type name</param>
        /// <param name="shortName">Test type short name</param>
        /// <param name="locationId">Location Id</param>
        /// <returns>OrganizationTestMethodMasterModel object</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        OrganizationTestMethodMasterModel GetDefaultTestTypeBylocation(MessageDetail messageDetails, string ttName, string shortName, int locationId, string language);

        /// <summary>
        /// Get Test Type search results
        /// </summary>
        /// <param name="messageDetails">Message details</param>
        /// <param name="language">Selected language</param>
        /// <param name="pageModel">Page model</param>
        /// <returns>List of matching test type names</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<string> GetTestTypeSearchResults(MessageDetail messageDetails, string language, PageModel pageModel, List<int> locationFilterId, string[] testtypeFilter);

        /// <summary>
        /// Get Test Variable search results
        /// </summary>
        /// <param name="messageDetails">Message details</param>
        /// <param name="language">Selected language</param>
        /// <param name="pageModel">Page model</param>
        /// <returns>List of matching test variable names</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<string> GetTestVariableSearchResults(MessageDetail messageDetails, string language, PageModel pageModel, List<int> locationFilterId);

        /// <summary>
        /// Method to get Test Types
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="language">selected Language</param>
        /// <returns>List of Test Types</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<OrganizationTestMethodMasterModel> GetTestTypesForResults(MessageDetail messageDetails, string language, List<int> locationFilterId);

        /// <summary>
        /// Method to Check whether ATP Type is Active
        /// </summary>
        /// <param name="messageDetails">messageDetails object</param>
        /// <param name="language">selected Language</param>
        /// <returns>Boolean value to check whether ATP Type is Active or not</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool IsATPTypeActive(MessageDetail messageDetails, string language);
    }
}
