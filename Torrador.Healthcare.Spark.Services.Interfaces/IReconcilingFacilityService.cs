/*
 * Declares the WCF contract for reconciling facility data: each of its four operations is an HTTP
 * POST with JSON bodies, takes the caller's MessageDetail and language, and may report failure as
 * a MessageDetail fault. Two operations only read (building id and name pairs, and a yes or no on
 * multi-location sample plans), while two take lists of ReconcilingFacilityModel.
 */
namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of ReconcilingFacilityService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IReconcilingFacilityService
    {
        /// <summary>
        /// Get buildings
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<KeyValuePair<int, string>> GetBuildings(MessageDetail messageDetails, string language);

        /// <summary>
        /// Is having multi location sample plan
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool isHavingMultiLocationSamplePlan(MessageDetail messageDetails, string language);

        /// <summary>
        /// Takes and returns ReconcilingFacilityModel lists; because the body style is Wrapped, the
        /// request JSON must carry messageDetails, language and facilityModels as named members.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<ReconcilingFacilityModel> GetTestTypeValuesForNewLocations(MessageDetail messageDetails, string language, List<ReconcilingFacilityModel> facilityModels);

        /// <summary>
        /// Wrapped JSON binds members by parameter name, so renaming newLevelName or newLocations
        /// changes what clients must send.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool UpgradeWithNewLocationData(MessageDetail messageDetails, string language, string newLevelName, List<ReconcilingFacilityModel> newLocations);
    }
}
