namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of OrganizationConfigurationService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IOrganizationConfigurationService
    {
        /// <summary>
        /// This method would insert organization configuration to database.
        /// </summary>
        /// <param name="inputData">organization configuration information</param>
        /// <param name="userId">user id information</param>
        /// <param name="parameters">parameter collection</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void Add(OrganizationConfigurationModel inputData, int userId, Dictionary<string, string> parameters);

        /// <summary>
        /// This method would get delete Objects preference value.
        /// </summary>
        /// <param name="messageDetails">MessageDetails</param>
        /// <param name="language">Language</param>
        /// <returns>Delete Objects value</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool GetOrganizationConfigurationDeleteObjectValue(MessageDetail messageDetails, string language);

        /// <summary>
        /// This method would get organization configuration information
        /// </summary>
        /// <param name="messageDetails">MessageDetails</param>
        /// <param name="language">Language</param>
        /// <returns>returns organization configuration information</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        OrganizationConfigurationModel GetOrganizationConfiguration(MessageDetail messageDetails, string language);

        /// <summary>
        /// This method would update organization configuration to database.
        /// </summary>
        /// <param name="inputData">organization configuration information</param>
        /// <param name="userId">user id information</param>
        /// <param name="parameters">parameter collection</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void Update(OrganizationConfigurationModel inputData, int userId, Dictionary<string, string> parameters);

        /// <summary>
        /// This method is for getting the logo from orgainzationLogoMaster.
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        OrganizationImageMasterModel GetOrganizationLogo(int organizationId);

        /// <summary>
        /// Notify admin for device not sync
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void NotifyAdminForDeviceNotSync();

        /// <summary>
        /// This method sets the current thread UI culture from the user's preferred locale, or the organization locale.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void SetCurrentThreadCulture(string loginName);

        /// <summary>
        /// This method is for deleting the organization logo.
        /// </summary>
        /// <param name="inputData"></param>
        /// <param name="userId"></param>
        /// <param name="parameters"></param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void DeleteLogo(OrganizationConfigurationModel inputData, int userId, Dictionary<string, string> parameters);
    }
}
