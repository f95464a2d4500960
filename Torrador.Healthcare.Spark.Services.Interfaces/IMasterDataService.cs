namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of MasterDataService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IMasterDataService
    {
        /// <summary>
        /// Gets Organization Master Data for filter
        /// </summary>
        /// <param name="messageDetails">Message details from request</param>
        /// <param name="language">Locale</param>
        /// <returns>MasterDataModel</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        MasterDataModel GetOrganizationMasterDataForFilter(MessageDetail messageDetails, string language, int[] locationPlantArray = null);

        /// <summary>
        /// Gets Organization Master Data
        /// </summary>
        /// <param name="messageDetails">Message details from request</param>
        /// <param name="language">Locale</param>
        /// <returns>MasterDataModel</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        MasterDataModel GetOrganizationMasterData(MessageDetail messageDetails, string language);

        /// <summary>
        /// Gets the image data of a test point
        /// </summary>
        /// <param name="messageDetails">Message details from request</param>
        /// <param name="language">Locale</param>
        /// <param name="testPointInfo">Test point to get the image for</param>
        /// <returns>TestPointImageInfo</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        TestPointImageInfo GetTestPointImageData(MessageDetail messageDetails, string language, TestPointImageInfo testPointInfo);
    }
}
