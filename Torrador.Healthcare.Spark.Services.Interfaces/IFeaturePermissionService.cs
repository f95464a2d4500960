namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of FeaturePermissionService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IFeaturePermissionService
    {
        /// <summary>
        /// Gets the feature permissions.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="roleId">The role identifier.</param>
        /// <returns>Gets the feature permissions</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        FeaturePermissionModel GetFeaturePermissions(MessageDetail messageDetails, short roleId, string language);

        /// <summary>
        /// Gets the new feature permissions.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="roleId">The role identifier.</param>
        /// <param name="language">The language.</param>
        /// <returns>Gets the feature permissions</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        FeaturePermissionModel GetNewFeaturePermissions(MessageDetail messageDetails, short roleId, string language);

        /// <summary>
        /// Updates the permissions for role.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="model">The model.</param>
        /// <returns>updates permissions</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool UpdatePermissionsForRole(MessageDetail messageDetails, FeaturePermissionModel model, string language);

        /// <summary>
        /// Gets the feature permission models.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="organizationroleList">The organization role list.</param>
        /// <param name="language">The language</param>
        /// <returns>Gets the feature permission models</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        IList<FeaturePermissionModel> GetFeaturePermissionModels(MessageDetail messageDetails, IList<OrganizationRolesModel> organizationroleList, string language);

        /// <summary>
        /// Gets the role feature permission models.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="organizationroleList">The organization role list.</param>
        /// <param name="language">The language.</param>
        /// <returns>feture</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        IList<FeaturePermissionModel> GetRoleFeaturePermissionModels(MessageDetail messageDetails, IList<OrganizationRolesModel> organizationroleList, string language);

        /// <summary>
        /// Updates the permissions.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="models">The models.</param>
        /// <param name="language">The language</param>
        /// <returns>Updated the permissions</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool UpdatePermissions(MessageDetail messageDetails, IList<FeaturePermissionModel> models, string language);

        /// <summary>
        /// Updates the Role Permissions.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="models">The models.</param>
        /// <param name="language">The language</param>
        /// <returns>Updated the permissions</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool UpdateRolePermissions(MessageDetail messageDetails, IList<FeaturePermissionModel> models, string language);

        /// <summary>
        /// Gets the features.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language</param>
        /// <returns>Gets the Features</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        IList<FeaturePermissionMapping> GetFeatures(MessageDetail messageDetails, string language);

        /// <summary>
        /// Gets the features.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language</param>
        /// <returns>Gets the Features</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        IList<FeaturePermissionMapping> GetRoleFeaturesList(MessageDetail messageDetails, string language);

        /// <summary>
        /// Gets the application installation date.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <returns>Gets the application installation date.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        DateTime GetApplicationInstallationDate(MessageDetail messageDetails, string language);
    }
}
