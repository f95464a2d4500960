namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of ScheduleService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IScheduleService
    {
        /// <summary>
        /// Generates schedules for all the sample plans for which schedule exist.
        /// It runs till the schedule of the current month is generated.
        /// </summary>
        /// <returns>true - success.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool GenerateSchedule();

        /// <summary>
        /// Generates the schedule dates for preview.
        /// </summary>
        /// <returns>List of dates for which schedule to be generated.</returns>
        /// <exception cref="WebFaultException" >Throws faults</exception>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<DateTime> GenerateScheduleForPreview(MessageDetail messageDetails, ScheduleDefinitionModel scheduleDefinitionModel);

        /// <summary>
        ///  Generate and return sample plan schedule dates for provided time zone.
        /// </summary>
        /// <param name="messageDetails">details as received by service</param>
        /// <param name="timezoneName">time zone by which dates will be converted</param>
        /// <param name="samplePlanId">sampe plan id for which schedule is needed</param>
        /// <returns>List of schedule dates</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<DateTime> GetScheduleDatesForSamplePlan(MessageDetail messageDetails, string timezoneName, int samplePlanId);

        /// <summary>
        /// Notify admin for todays schedule
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool NotifyAdminForTodaysSchedule();

        /// <summary>
        /// Notify admin for missed schedule
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool NotifyAdminForMissedSchedule();

        /// <summary>
        /// Set current thread culture
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void SetCurrentThreadCulture(string loginName);

        /// <summary>
        /// Saves the schedule.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="scheduleModel">The schedule model.</param>
        /// <param name="timeZoneName">Name of the time zone.</param>
        /// <returns>
        /// The schedule model with the saved schedule id.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        GenericScheduleModel SaveSchedule(MessageDetail messageDetails, GenericScheduleModel scheduleModel, string timeZoneName);

        /// <summary>
        /// Gets the schedule by schedule source identifier.
        /// </summary>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="sourceId">The source identifier.</param>
        /// <param name="sourceType">Type of the source.</param>
        /// <returns>GenericScheduleModel</returns>
        /// <exception cref="System.ServiceModel.Web.WebFaultException{MessageDetail}">messageDetails, HttpStatusCode.BadRequest</exception>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        GenericScheduleModel GetScheduleBySourceId(MessageDetail messageDetails, int organizationId, int sourceId, int sourceType);

        /// <summary>
        /// This method returns users having access to the report.
        /// </summary>
        /// <param name="reportId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<UserListModel> GetActiveUserByReportId(int orgId, int reportId);
    }
}
