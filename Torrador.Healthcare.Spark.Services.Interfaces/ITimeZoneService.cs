namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of TimeZoneService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface ITimeZoneService
    {
        /// <summary>
        /// To Get the list of timezones in the system
        /// </summary>
        /// <param name="messageDetails">Contains the Extrenal Application name</param>
        /// <returns>List of time zone model</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<TimezoneMasterModel> GetTimeZones(MessageDetail messageDetails);

        /// <summary>
        /// TO Get Country List Based on search key
        /// </summary>
        /// <param name="messageDetails">Get Message Details</param>
        /// <param name="language">Contain user language </param>
        /// <param name="searchkey">Get key to search</param>
        /// <returns>Return List of KeyValue Pair</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<KeyValuePair<int, string>> GetCountryNames(MessageDetail messageDetails, string language, string searchkey);

        /// <summary>
        /// To GEt the state List Based on Country and Search Key
        /// </summary>
        /// <param name="messageDetails">Get Message Details</param>
        /// <param name="searchkey">get serach related key</param>
        /// <returns>Return list of state key value</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<KeyValuePair<int, string>> GetStateNames(MessageDetail messageDetails, string language, string searchkey, int countryId);

        /// <summary>
        /// To Get City List Based on Input
        /// </summary>
        /// <param name="messageDetails">Get Message Details</param>
        /// <param name="language">contain language</param>
        /// <param name="searchkey">Get serach related key</param>
        /// <param name="stateId">get state id</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<KeyValuePair<int, string>> GetCityNames(MessageDetail messageDetails, string language, string searchkey, int stateId);

        /// <summary>
        /// To Get Country Wise Time Zone List Based on search key
        /// </summary>
        /// <param name="messageDetails">Get Message Details</param>
        /// <param name="language">Contain user language </param>
        /// <param name="searchkey">Get key to search</param>
        /// <returns>Return List of time zones</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<string> GetCountryWiseTimeZones(MessageDetail messageDetails, string language, string searchkey);
    }
}
