namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of ApplicationDataService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IApplicationDataService
    {
        /// <summary>
        /// Gets the application data to sync to the device.
        /// </summary>
        /// <param name="messageDetails">Contains source and destination information</param>
        /// <param name="requireIncrementalData">Whether only data changed since the last sync is required</param>
        /// <param name="language">The language of the messages</param>
        /// <returns>Returns application data elements</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        ApplicationData GetApplicationData(MessageDetail messageDetails, bool requireIncrementalData, string language);
    }
}
