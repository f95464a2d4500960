namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of UserAuthentication: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IUserAuthentication
    {
        /// <summary>
        /// Set current thread culture
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void SetCurrentThreadCulture(string loginName);

        /// <summary>
        ///  Authenticate User Credentials
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="userInformation">The login information.</param>
        /// <param name="language">The language.</param>
        /// <returns>Authenticate User Credentials and returns workflowId with Authentication Detail.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        MessageDetail AuthenticateUser(MessageDetail messageDetails, LoginUserModel userInformation, string language);

        /// <summary>
        /// Get authentication mode
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        string GetAuthenticationMode();
    }
}
