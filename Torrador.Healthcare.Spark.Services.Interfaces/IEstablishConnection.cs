namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of EstablishConnectionService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IEstablishConnection
    {
        /// <summary>
        /// This method will verify the request for establishing connection and return response
        /// </summary>
        /// <param name="messageDetails">instance of MessageDetail</param>
        /// <param name="interfaceInfo">instance of SoftwareVersion</param>
        /// <param name="platformInfo">instance of PlatformInformation</param>
        /// <returns>return response of processed operation</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        MessageDetail EstablishConnection(MessageDetail messageDetails, SoftwareVersion interfaceInfo, PlatformInformation platformInfo);

        /// <summary>
        /// This method will call the Service to delete associated workflow
        /// </summary>
        /// <returns>Boolean value whether un-associated workflow deleted or not.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool DeleteUnusedWorkflow();
    }
}
