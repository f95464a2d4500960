namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of OrganizationRoleService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IOrganizationRoleService
    {
        /// <summary>
        /// This method would return organization roles.
        /// </summary>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="language">Language</param>
        /// <returns>Organization role information</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<OrganizationRolesModel> GetOrganizationRoles(MessageDetail messageDetails, string language);
    }
}
