namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of AuditLogService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IAuditLogService
    {
        /// <summary>
        /// Get audit log list
        /// </summary>
        /// <param name="messageDetails">messageDetails</param>
        /// <param name="language">localization language</param>
        /// <param name="timezoneName">Timezone name for conversion</param>
        /// <returns>Audit log list </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<AuditLogModel> GetAuditLogList(MessageDetail messageDetails, string language, string timezoneName);

        /// <summary>
        /// Get audit log detail
        /// </summary>
        /// <param name="auditLogId">Audit log id</param>
        /// <param name="messageDetails">messageDetails</param>
        /// <param name="language">localization language</param>
        /// <param name="timezoneName">Timezone name for conversion</param>
        /// <returns>Audit log list </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<AuditLogDetailModel> GetAuditLogDetail(int auditLogId, MessageDetail messageDetails, string language, string timezoneName);
    }
}
