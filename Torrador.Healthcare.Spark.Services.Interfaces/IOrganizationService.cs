namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of OrganizationService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IOrganizationService
    {
        /// <summary>
        /// Update Current Step.
        /// </summary>
        /// <param name="messageDetails">Contains Authentication details and updated service URL.</param>
        /// <param name="currentStep">Current step number.</param>
        /// <param name="configurationComplete">Is configuration step complete.</param>
        /// <param name="language">The language.</param>
        /// <param name="forceUpdateStep">if set to <c>true</c> [force update step].</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        void UpdateCurrentStep(MessageDetail messageDetails, short currentStep, bool configurationComplete, string language, bool forceUpdateStep);

        /// <summary>
        /// Deletes the assigned comment.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="commentId">The comment id.</param>
        /// <param name="language">The language.</param>
        /// <returns>True if comment is deleted, else Error message</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool DeleteComments(MessageDetail messageDetails, int[] commentId, string language);

        /// <summary>
        /// Gets the capa comments by location name.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="locationName">Name of the location.</param>
        /// <returns>List of capa comments.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<KeyValuePair<int, string>> GetLocationwiseCapaComments(MessageDetail messageDetails, string locationName);

        /// <summary>
        /// Add Capa comment.
        /// </summary>
        /// <param name="messageDetails">Contains Authentication details and updated service URL.</param>
        /// <param name="capaComment">Capa comment model</param>
        /// <param name="language">The language.</param>
        /// <returns>
        /// True if comment is added, False otherwise
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool AddCapaComment(MessageDetail messageDetails, CapaCommentsModel capaComment, string language);

        /// <summary>
        /// Get Capa comment details By Id.
        /// </summary>
        /// <param name="messageDetails">Contains Authentication details and updated service URL.</param>
        /// <param name="language">The language.</param>
        /// <param name="commentId">Comment Id.</param>
        /// <param name="locationFilterId">Filter according to more flow Ids .</param>
        /// <returns>
        /// Capa comment details
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        CapaCommentsModel GetCapaCommentById(MessageDetail messageDetails, string language, short commentId, List<int> locationFilterId);

        /// <summary>
        /// Gets the organization and product details.
        /// </summary>
        /// <param name="messageDetails">Contains Authentication details and updated service URL.</param>
        /// <param name="language">The language.</param>
        /// <param name="timezoneName">The timezone name.</param>
        /// <returns>Organization information with its registered products.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        OrganizationInformationModel GetOrganizationAndProductData(MessageDetail messageDetails, string language, string timezoneName);

        /// <summary>
        /// Check is there any product association or not
        /// </summary>
        /// <param name="messageDetails">Contains Authentication details and updated service URL.</param>
        /// <param name="language">The language.</param>
        /// <returns>Total number of associated products.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        int DashboardUpdateCurrentStep(MessageDetail messageDetails, string language);

        /// <summary>
        /// Gets the comments list.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="timezoneName">The timezone name.</param>
        /// <param name="pageModel">The page model.</param>
        /// <param name="locationFilterId">Filter according to more flow Ids .</param>
        /// <returns>
        /// List of capa comments.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<CapaCommentsModel> GetCapaCommentsList(MessageDetail messageDetails, string language, string timezoneName, PageModel pageModel, List<int> locationFilterId);

        /// <summary>
        /// Get Capa comments.
        /// </summary>
        /// <param name="messageDetails">Contains Authentication details and updated service URL.</param>
        /// <param name="language">The language.</param>
        /// <param name="timezoneName">The timezone name.</param>
        /// <returns>
        /// Capa comment details list
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<int> GetAllCapaCommentsIds(MessageDetail messageDetails, string language, string timezoneName);

        /// <summary>
        /// Updates the capa comment.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="commentModel">The comment model.</param>
        /// <param name="language">The language.</param>
        /// <param name="locationFilterId">Filter according to more flow Ids .</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        void UpdateCapaComment(MessageDetail messageDetails, CapaCommentsModel commentModel, string language, List<int> locationFilterId);

        /// <summary>
        /// Gets the assigned comments search results.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="language">The language.</param>
        /// <param name="pageModel">The page model.</param>
        /// <param name="locationFilterId">Filter according to more flow Ids .</param>
        /// <returns>
        /// List of comments.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<string> GetCommentsSearchResults(MessageDetail messageDetails, string language, PageModel pageModel, List<int> locationFilterId);

        /// <summary>
        /// Adds the state.
        /// </summary>
        /// <param name="stateName">Name of the state.</param>
        /// <param name="countryId">The country identifier.</param>
        /// <returns>State Id</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        int AddState(string stateName, int countryId);

        /// <summary>
        /// Adds the city.
        /// </summary>
        /// <param name="stateName">Name of the state.</param>
        /// <param name="stateId">The state id.</param>
        /// <param name="countryId">The country identifier.</param>
        /// <returns>
        /// City Id
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        int AddCity(string stateName, int stateId, int countryId);
    }
}
