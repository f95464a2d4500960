namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of ResultService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IResultService
    {
        /// <summary>
        /// AddResult is used to insert new TestPointResult.
        /// If new Result is Normal/Warning/Error/ failed, for retest
        /// than it is entered with IsRetest=true flag.
        /// if it is new test result than IsRetest flag is mapped as false.
        /// </summary>
        /// <param name="newResult"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool AddResult(ResultsAddModel newResult, MessageDetail messageDetails, string language, string timezoneName, short tempratureUnit);

        /// <summary>
        /// Facilitates editing result records.
        /// </summary>
        /// <param name="resultEditData">Edited result</param>
        /// <returns>Status.True if editing is success otherwise false</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool EditResult(ResultsEditModel resultEditData, MessageDetail messageDetails, string language);

        /// <summary>
        /// Fills Sample Test Plan dropdown list
        /// </summary>
        /// <returns>List of sample test plan mapped to KeyValuePair object</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        Dictionary<int, string> GetSampleTestPlans(MessageDetail messageDetails, string language, int[] locationPlantArray = null);

        /// <summary>
        /// Fills search results data
        /// </summary>
        /// <returns>List of SearchResultModel</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<SearchResultModel> GetSearchResults(ResultsModel searchParameters, MessageDetail messageDetails, string language, string timezoneName, int userId, int[] locationPlantArray=null);

        /// <summary>
        /// Fills Tester filter dropdown list
        /// </summary>
        /// <returns>List of Tester users mapped to KeyValuePair</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        Dictionary<int, string> GetTesterUsers(MessageDetail messageDetails, string language, int[] locationPlantArray = null);

        /// <summary>
        /// Gets the pass and fail threshold values of the test method selected
        /// </summary>
        /// <returns>for instance 'pass','fail'.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        TestMethodThresholdsModel GetThresholdsForResult(MessageDetail messageDetails, string language, int testPointId, int testMethodId);

        /// <summary>
        /// Gets the current date and time in the given time zone as a formatted string
        /// </summary>
        /// <param name="messageDetails"></param>
        /// <param name="language"></param>
        /// <param name="TimezoneName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        string UTCTimezoneNameBasedDate(MessageDetail messageDetails, string language, string TimezoneName);

        /// <summary>
        /// Gets organization locationid
        /// </summary>
        /// <returns>Location id of the result being retested.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        string RetestResultFacilityId(int ResultId, bool IsAdhoc, MessageDetail messageDetails, string language);
    }
}
