namespace Torrador.Healthcare.Spark.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Torrador.Healthcare.Spark.Model;

    /// <summary>
    /// Service contract of ReportService: its operations travel as wrapped JSON over HTTP POST.
    /// </summary>
    [ServiceContract]
    public interface IReportService
    {
        /// <summary>
        /// Email the report as an attachment
        /// </summary>
        /// <param name="messageDetails"></param>
        /// <param name="language"></param>
        /// <param name="emailAddress"></param>
        /// <param name="reportName"></param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool DispatchReportByEmail(MessageDetail messageDetails, string language, string emailAddress, string reportName, string firstname, string lastname, string dateFormat, DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter, ReportFilterAttributes filterAttributes, bool isGlobalFilterChanged, string pdfbyte);

        /// <summary>
        /// Check whether the report name exists or not in the database
        /// </summary>
        /// <param name="messageDetails"></param>
        /// <param name="language"></param>
        /// <param name="organizationId"></param>
        /// <param name="reportName"></param>
        /// <param name="reportFilterId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool DuplicateNameExists(MessageDetail messageDetails, string language, int organizationId, string reportName, int reportFilterId);

        /// <summary>
        /// Execute scheduler
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void ExecuteScheduler();

        /// <summary>
        /// Returns CSV file string.
        /// <param name="messageDetails">Object containing service message details</param>
        /// <param name="language">Language to get the data </param>
        /// <param name="dashboardFilter">Dashboard Filter applied</param>
        /// <param name="additionalFilter">Additional filter details</param>
        /// <param name="commaSeperated">Comma seperation check</param>
        /// <returns>CSV file string</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        string GetCSVFileString(MessageDetail messageDetails, string language, DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter, bool commaSeperated);

        /// <summary>
        /// Method to Export PDF Report
        /// </summary>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="language">Langauage</param>
        /// <param name="DbFiltersInSession">Session values containing the dashboard filters and report filters</param>
        /// <param name="addsnlDBFltrsInSession">Session values containing the additional filters in Dashboard</param>
        /// <returns>True or False based on result</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool GetExportedPdfReport(MessageDetail messageDetails, string language, UserModel DbFiltersInSession, AdditionalDashboardFilter addsnlDBFltrsInSession);

        /// <summary>
        /// Method to get favorite model from database
        /// </summary>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="language">Language</param>
        /// <param name="timezoneName">Time Zone Name</param>
        /// <param name="reportId"> ReportId = Report Filter Id </param>
        /// <returns>ReportDefinitionModel details</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        ReportDefinitionModel GetFavoriteReportData(MessageDetail messageDetails, string language, string timezoneName, int reportId);

        /// <summary>
        /// Method to get all favorite and history reports
        /// </summary>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="language">Language</param>
        /// <param name="timezoneName">Timezone Name</param>
        /// <returns>List of Report History Models</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<ReportHistoryModel> GetFavoriteReportsListForUser(MessageDetail messageDetails, string language, string timezoneName);

        /// <summary>
        /// Method to get ReportFilter from My Report(favorite or history).
        /// </summary>
        /// <param name="reportFilterId">Report Filter Id</param>
        /// <param name="timezoneName">Timezone Name</param>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="language">Language</param>
        /// <param name="organizationId">Organization Id</param>
        /// <returns>Dashboard Filter And Additional filter values</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        CollectiveDashboardFilter GetReportFilter(MessageDetail messageDetails, string language, int organizationId, int reportFilterId, string timezoneName);

        /// <summary>
        /// Method to remove favorite
        /// </summary>
        /// <param name="organizationId">Organization Id</param>
        /// <param name="reportFilterId">Report filter Id</param>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="cultureInfo">Culture Info</param>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        void RemoveFavorite(int organizationId, int reportFilterId, MessageDetail messageDetails, CultureInfo cultureInfo);

        /// <summary>
        /// Method to save or update report data
        /// </summary>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="ReportData">Report Definition Data</param>
        /// <param name="language">Language </param>
        /// <param name="timezoneName">Time Zone</param>
        /// <returns>true or false value if success</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool SaveReportData(MessageDetail messageDetails, string language, string timezoneName, ReportDefinitionModel ReportData);

        /// <summary>
        /// This Service Saves the report Filters
        /// </summary>
        /// <param name="messageDetails">Message detail header</param>
        /// <param name="language">Locale chosen by current user</param>
        /// <param name="dashboardFilter">dashboard filters</param>
        /// <param name="additionalFilter">Additional filters</param>
        /// <param name="filterAttributes">Filter Attributes</param>
        /// <param name="emailAddress">Email address of the user</param>
        /// <param name="dateFormat">Date format of the user</param>
        /// <param name="dispatchThroughMail">Preference of report to be delaivered via mail</param>
        /// <returns>Consists of filterId and mailSuccess boolean</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        ReportSaveModel SaveReportFilter(MessageDetail messageDetails, string language, DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter, ReportFilterAttributes filterAttributes, string emailAddress, string dateFormat, bool dispatchThroughMail);

        /// <summary>
        /// Service to sends the mail with attachment
        /// </summary>
        /// <param name="messageDetails">Message detail header</param>
        /// <param name="language">Locale chosen by current user</param>
        /// <param name="fileName">Name of the exported file to attach</param>
        /// <param name="email">Email addresses</param>
        /// <param name="reportName">ReportName</param>
        /// <returns>Success in sending the mail</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool SendMailWithAttachement(MessageDetail messageDetails, string language, string fileName, string email, string reportName);

        /// <summary>
        /// Get selected date range
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        Dictionary<string, DateTime> GetSelectedDateRange(int userSelection);

        /// <summary>
        /// Get all result locations
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<string> GetAllResultLocations(int organizationId);

        /// <summary>
        /// This method gets the reports information.
        /// </summary>
        /// <param name="messageDetails">MessageDetail object contains Workflow id details.</param>
        /// <param name="language">language</param>
        /// <param name="locationFilterId">List of location</param>
        /// <returns>List of Reports Information</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<ReportDefinitionModel> GetReportInformation(MessageDetail messageDetails, string language, List<int> locationFilterId);

        /// <summary>
        /// GetAllSavedReports
        /// </summary>
        /// <param name="messageDetails">MessageDetail object contains Workflow id details.</param>
        /// <returns>list of saved report ids</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        List<int> GetAllSavedReportsIds(MessageDetail messageDetails);

        /// <summary>
        /// This service will return saved report search results.
        /// </summary>
        /// <param name="messageDetails">MessageDetail object contains Organization details.</param>
        /// <param name="language">Locale name</param>
        /// <param name="searchText">search text</param>
        /// <param name="locationFilterId">location id associated with search string.</param>
        /// <returns> list of matching search results.</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<string> GetSavedReportSearchResults(MessageDetail messageDetails, string language, string searchText, List<int> locationFilterId);

        /// <summary>
        /// Update the last ViewedDate for a report after it is clicked
        /// </summary>
        /// <param name="messageDetails">MessageDetail object contains Organization details</param>
        /// <param name="language">language</param>
        /// <param name="reportFilterId">Report FilterId</param>
        /// <returns>Whether the date was updated</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool UpdateLastviewedDateOfReportFilter(MessageDetail messageDetails, string language, int reportFilterId);

        /// <summary>
        /// This method get selected column for custom report
        /// </summary>
        /// <param name="messageDetails">MessageDetail object contains Organization details.</param>
        /// <param name="userId">User ID</param>
        /// <returns>Selected column information</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        Tuple<string, string> GetSelectedColumnsForUser(MessageDetail messageDetails, int userId);

        /// <summary>
        /// Get the report deletion message
        /// </summary>
        /// <param name="messageDetails">MessageDetail object contains organization and user details.</param>
        /// <param name="language">language</param>
        /// <param name="reportFilterId">Report FilterId</param>
        /// <param name="userId">UserId</param>
        /// <returns>Returns a deletion message</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        Tuple<bool, List<string>> GetReportDeletionMessage(MessageDetail messageDetails, string language, int[] reportFilterId, int userId);

        /// <summary>
        /// Delete Report based on Id
        /// </summary>
        /// <param name="messageDetails">MessageDetail object contains Workflow id details.</param>
        /// <param name="reportFilterId">Report FilterId</param>
        /// <param name="language">language</param>
        /// <returns>boolean</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(MessageDetail))]
        bool DeleteReport(MessageDetail messageDetails, int[] reportFilterId, string language);
    }
}
